/*
 * Delete validations for the data context: each method receives the entity about to be removed,
 * counts the rows elsewhere that still refer to it, and returns a ValidationResult holding coded
 * German messages for every rule it breaks. The checks in a method run one after another without
 * stopping, so a single call can report several errors at once. Most checks run LINQ queries
 * against the context's own sets; the plan-group check sends raw SQL through a separate
 * BAPIConnection. The accounting-record path is the one place that deletes data: depending on a
 * stored parameter, it removes linked per-user rows and saves.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    public partial class BDEEntities : ITEContext, IEntityValidation
    {
        #region Validation

        /// <summary>
        /// Joins each definition of this description to its order-step mappings. A definition with
        /// three mappings adds three to the count, but only whether the count is above zero decides
        /// MB201.
        /// </summary>
        private ValidationResult validateForDeleteMeasurementDescription(MesswertBeschreibung entity)
        {
            ValidationResult vr = new ValidationResult();
            int i = 0;

            i = MesswertDefinition
                .Join(Zuordnung_MesswertDefinition_DefOrderStep, md => md.ID, zmd => zmd.ID_MesswertDefinition, (md, zmd) => new { md = md, zmd = zmd })
                .Where(h => h.md.ID_MesswertBeschreibung == entity.ID)
                .Select(h => h.md)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("MB201", "Diese Messwertbeschreibung kann nicht gelöscht werden, da mind. ein Messwert einem Artikel zugeordnet ist."));
            }

            // The same join runs again against workstation mappings, so a description used in both
            // places gets both MB201 and MB202.
            i = MesswertDefinition
                .Join(Zuordnung_MesswertDefinition_Workstation, md => md.ID, zmw => zmw.ID_MesswertDefinition, (md, zmw) => new { md = md, zmw = zmw })
                .Where(h => h.md.ID_MesswertBeschreibung == entity.ID)
                .Select(h => h.md)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("MB202", "Diese Messwertbeschreibung kann nicht gelöscht werden, da mind. ein Messwert einem Arbeitsplatz zugeordnet ist."));
            }

            return vr;
        }

        /// <summary>
        /// Checks the mapping tables directly for this definition's ID. For example, one order-step
        /// mapping and no workstation mapping yields only MD201.
        /// </summary>
        private ValidationResult validateForDeleteMeasurement(MesswertDefinition entity)
        {
            ValidationResult vr = new ValidationResult();
            int i = 0;

            i = Zuordnung_MesswertDefinition_DefOrderStep
                .Where(zmd => zmd.ID_MesswertDefinition == entity.ID)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("MD201", "Dieser Messwert ist mind. einem Artikel zugeordnet und kann daher nicht gelöscht werden."));
            }

            i = Zuordnung_MesswertDefinition_Workstation
                .Where(zmw => zmw.ID_MesswertDefinition == entity.ID)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("MD202", "Dieser Messwert ist mind. einem Arbeitsplatz zugeordnet und kann daher nicht gelöscht werden."));
            }

            return vr;
        }

        /// <summary>
        /// Public, unlike the other checks in this file, and it takes a workstation and an order
        /// step rather than a single entity. IsValidated is only ever set to false here.
        /// </summary>
        public ValidationResult validateForMappingWorkstationOrderStep(BDEWORKSTATION workstation, Arbeitsgang orderStep)
        {
            ValidationResult vr = new ValidationResult();
            int i = 0;

            // Plan rows must match on both the terminal number and the order step; a match on only
            // one of them is not counted.
            i = PLANDATA
                .Where(p => p.VTTERMNUM == workstation.VTTERMNUM && p.OrderStep == orderStep.ORDERSTEP)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WSOS201", "Dieser Arbeitsgang ist mind. einem Auftrag zugeordnet und kann daher nicht gelöscht werden."));
            }

            // Needs no query: it fails when the step being unmapped is the one stored on the
            // workstation itself.
            if (workstation.ORDERSTEP == orderStep.ORDERSTEP)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WSOS202", "Dieser Arbeitsgang kann nicht gelöscht werden, da es sich um einen Standard-Arbeitsgang handelt."));
            }

            return vr;
        }

        /// <summary>
        /// Makes two separate count queries over PLANDATA for the same order number. Rows whose
        /// ZustandPlan is 1 give CO201, and rows whose STEPSTATUS is 2 give CO202.
        /// </summary>
        private ValidationResult validateForDeleteOrder(Commision entity)
        {
            ValidationResult vr = new ValidationResult();
            int i = 0;

            i = PLANDATA
                .Where(p => p.ORDERNUM == entity.ORDERNUM 
                    && p.ZustandPlan.HasValue == true && p.ZustandPlan == 1)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("CO201", "Dieser Auftrag kann nicht gelöscht werden, da er noch eingeplante Arbeitsgänge besitzt."));
            }

            i = PLANDATA
                .Where(p => p.ORDERNUM == entity.ORDERNUM 
                    && p.STEPSTATUS.HasValue == true && p.STEPSTATUS == 2)
                .Count();
           
            if(i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("CO202", "Dieser Auftrag kann nicht gelöscht werden, da mind. ein Arbeitsgang momentan bearbeitet wird."));
            }

            return vr;
        }

        /// <summary>
        /// Checks the same two status values as the order check, but on the single plan row passed
        /// in, so it runs no database query. A null status passes its check.
        /// </summary>
        private ValidationResult validateForDeleteOrderOrderStep(BDEPLANDATA entity)
        {
            ValidationResult vr = new ValidationResult();

            if(entity.ZustandPlan.HasValue && entity.ZustandPlan == 1)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("PD201", "Dieser Arbeitsgang kann nicht gelöscht werden, da er eingeplant ist."));
            }

            if(entity.STEPSTATUS.HasValue && entity.STEPSTATUS == 2)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("PD202", "Dieser Arbeitsgang kann nicht gelöscht werden, da er momentan bearbeitet wird."));
            }

            return vr;
        }

        /// <summary>
        /// Raw SQL run through BAPIConnection instead of the context. A row comes back only for a
        /// plan workstation of this group that has a non-null count above zero in PLANDATA or in
        /// PLANDATA_GANT. Gantt rows count when either PlanAP or PlanAPOld matches. The group ID is
        /// concatenated into the text.
        /// </summary>
        private ValidationResult validateForDeletePlanGroup(AllPlanGroups entity)
        {
            ValidationResult vr = new ValidationResult();
            String query = "SELECT pg.Arbeitsplatznummer, pd.Anzahl, pdg.Anzahl FROM PlanGroup AS pg " +
                "LEFT JOIN ( " +
                    "SELECT pg.Arbeitsplatznummer, COUNT(*) AS Anzahl " +
                    "FROM PLANDATA AS pd " +
                    "JOIN PlanGroup AS pg ON pd.PlanAP = pg.Arbeitsplatznummer " +
                    "GROUP BY pg.Arbeitsplatznummer " +
                ") AS pd ON pg.Arbeitsplatznummer = pd.Arbeitsplatznummer " +
                "LEFT JOIN( " +
                    "SELECT pg.Arbeitsplatznummer, COUNT(*) AS Anzahl " +
                    "FROM PLANDATA_GANT AS pdg " +
                    "JOIN PlanGroup AS pg ON pdg.PlanAP = pg.Arbeitsplatznummer OR pdg.PlanAPOld = pg.Arbeitsplatznummer " +
                    "GROUP BY pg.Arbeitsplatznummer " +
                ") AS pdg ON pg.Arbeitsplatznummer = pdg.Arbeitsplatznummer WHERE pg.PlanGroupID = " + entity.PlanGroupID.ToString() +
                " AND ((pd.Anzahl > 0 AND pd.Anzahl is not null) OR (pdg.Anzahl > 0 AND pdg.Anzahl is not null))";

            // The using block disposes the connection once the table has been read, whether or not
            // a row came back.
            using (RENRILIO.Service.BAPI.Utilities.BAPIConnection bapi = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
            {
                System.Data.DataTable result = bapi.executeDataTable(query);
                
                // The WHERE clause already drops workstations without usage, so any returned row,
                // even one, is enough to reject the group.
                if(result.Rows.Count > 0)
                {
                    vr.IsValidated = false;
                    vr.ValidationMessages.Add(new ValidationError("PG201", "Diese Plangruppe kann nicht gelöscht werden, da mind. ein Planarbeitsplatz einem Auftrag zugeordnet ist."));
                }
            }

            return vr;
        }

        /// <summary>
        /// Counts the usage of this workstation number in the plan table and in the Gantt table
        /// separately, matching on PlanAP.
        /// </summary>
        private ValidationResult validateForDeletePlanWorkstation(PlanGroup entity)
        {
            ValidationResult vr = new ValidationResult();
            int i = 0;

            i = PLANDATA
                .Where(pd => pd.PlanAP == entity.Arbeitsplatznummer)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("PW201", "Dieser Planarbeitsplatz kann nicht gelöscht werden, da er noch genutzt wird."));
            }

            // This check adds the same PW201 code as the check before it, so a workstation used in
            // both tables gets two identical entries.
            i = PLANDATA_GANT
                .Where(pdg => pdg.PlanAP == entity.Arbeitsplatznummer)
                .Count();

            if (i > 0)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("PW201", "Dieser Planarbeitsplatz kann nicht gelöscht werden, da er noch genutzt wird."));
            }

            return vr;
        }

        // Arbeitszeitmodell

        private ValidationResult validateForDeleteWorkingHourModel(Kal_Modelle entity)
        {
            ValidationResult vr = new ValidationResult();
            // The assignment check comes from canDeleteWorkingHourModel, which the holiday,
            // default-day and exception-day checks also call with their own ID_Model.
            bool canDelete = canDeleteWorkingHourModel(entity.ID_Model);
            if (!canDelete)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WHM201", "Dieses Arbeitszeitmodell mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht gelöscht werden."));
            }

            // A null or zero Standart_Model passes. Any other value, for example 1, adds WHM202,
            // whether or not the assignment check also failed.
            if(entity.Standart_Model.HasValue && entity.Standart_Model.GetValueOrDefault() != 0 && entity.Standart_Model.HasValue)
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WHM202", "Dieses Arbeitszeitmodell wird als Standard-Arbeitszeitmodell verwendet und kann daher nicht gelöscht werden."));
            }

            return vr;
        }

        /// <summary>
        /// Deleting a holiday entry is treated as a change to its model, so the message uses the
        /// code WHM102 ("cannot be changed") instead of a delete code.
        /// </summary>
        private ValidationResult validateForDeleteHoliday(Kal_Feiertages_Eintraege entity)
        {
            ValidationResult vr = new ValidationResult();
            
            if(!canDeleteWorkingHourModel(entity.ID_Model))
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
            }

            return vr;
        }

        /// <summary>
        /// Uses the same rule and the same WHM102 message as the holiday check, applied to the
        /// model that owns this default day.
        /// </summary>
        private ValidationResult validateForDeleteDefaultDay(Kal_Standarttage entity)
        {
            ValidationResult vr = new ValidationResult(); 

            if (!canDeleteWorkingHourModel(entity.ID_Model))
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
            }

            return vr;
        }

        /// <summary>
        /// Follows the same pattern for exception days: the owning model's assignment status alone
        /// decides the outcome.
        /// </summary>
        private ValidationResult validateForDeleteExceptionWorkDay(Kal_AusnahmetageAT entity)
        {
            ValidationResult vr = new ValidationResult();

            if (!canDeleteWorkingHourModel(entity.ID_Model))
            {
                vr.IsValidated = false;
                vr.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
            }

            return vr;
        }

        // Buchungssatz

        private ValidationResult validateForDeleteAccountingRecord(BS entity)
        {
            ValidationResult vr = new ValidationResult();

            // Reads the first parameter row with sector "Buchungssaetze" and entry "InsertMode".
            // If no such row exists, nothing more happens.
            Parameter p = Parameter
                .Where(par => par.Sektor == "Buchungssaetze" && par.Eintrag == "InsertMode")
                .FirstOrDefault();

            if(p != null)
            {
                // The value is upper-cased before the comparison, so "MultiUser" and "multiuser"
                // both choose the deletion branch. ONEUSER and any unlisted value leave everything
                // unchanged.
                switch(p.Wert.ToUpper())
                {
                    case "ONEUSER":
                        break;
                    case "MULTIUSER":
                        deleteUserAccountingRecord(entity);
                        break;
                }
            }

            return vr;
        }

        /// <summary>
        /// Removes the BS_User rows that belong to this record and saves at once, before the caller
        /// goes on with its own delete.
        /// </summary>
        private void deleteUserAccountingRecord(BS entity)
        {
            try
            {
                List<BS_User> entries = new List<BS_User>();

                // A positive BS_MDECounter picks the rows by counter. A zero or negative counter
                // falls back to matching BS_ID against the record's ID.
                if(entity.BS_MDECounter > 0)
                {
                    entries = BS_User
                        .Where(bs => bs.BS_MDECounter == entity.BS_MDECounter)
                        .ToList();
                }
                else
                {
                    entries = BS_User
                        .Where(bs => bs.BS_ID == entity.ID)
                        .ToList();
                }

                foreach (BS_User item in entries)
                {
                    // DeleteObject only marks each row as deleted. Nothing is removed from the
                    // database until SaveChanges runs below.
                    BS_User.DeleteObject(item);
                }

                // SaveChanges commits every pending change this context tracks, not only the
                // deletions marked above.
                SaveChanges();
            }
            catch(Exception ex)
            {
                // The failure is logged with the record ID and is not rethrown, so the caller and
                // its validation result never learn about it.
                ServiceLog.Logging.Error("Buchungssatz mit ID = " + Convert.ToString(entity.ID) + ": Löschweitergabe fehlgeschlagen. - ", ex);
            }
        }

        #endregion
    }
}
