/*
 * Holds the checks that run before quality, measurement, plan and order entities of the
 * BDEEntities context are modified. Each method starts with a fresh ValidationResult and queries
 * sets of the same context, mostly counting related or duplicate rows. For every broken rule it
 * sets IsValidated to false and adds a ValidationError with a code and a German message. The rules
 * are checked one after another rather than stopping at the first failure, so one result can carry
 * several errors. The methods only read and report and change no data.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace RENRILIO.Model.Shared
{
    public partial class BDEEntities : ITEContext, IEntityValidation
    {
        #region Validate specific Entites
        /// <summary>
        /// Runs only when IsPrimaryKeyUpdated reports a changed key. It loads the stored header and
        /// blocks the change while that header's SachNr is still referenced. A match in PLANDATA
        /// adds QAH102 and a match in DefOrderStep adds QAH103, so both can be added together.
        /// </summary>
        private ValidationResult validateForModifyQualityAssurance(QSHeader entity)
        {
            ValidationResult result = new ValidationResult();

            if( entity.IsPrimaryKeyUpdated() )
            {
                int count = 0;

                // The stored row is needed because the references in PLANDATA and DefOrderStep
                // point at the SachNr held in the database, which the incoming entity may no
                // longer carry.
                var oldEntity = this.getQueryOnlyEntity<QSHeader>(QSHeader, entity).First();

                if( oldEntity != null )
                {
                    // Prüfe ob der Prüfauftrag schon verwendet wird.
                    count = PLANDATA.Where(os => os.QSSachnummer == oldEntity.SachNr).Count();
                    if( count > 0 )
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add( new ValidationError("QAH102", "Diese Sachnummer ist mind. eine Auftrag zugeorndet und kann daher nicht geändert werden.") );
                    }


                    // Prüfe ob der Prüfauftrag schon verwendet wird.
                    count = DefOrderStep.Where(os => os.QSSachnummer == oldEntity.SachNr).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("QAH103", "Diese Sachnummer ist mind. eine Artikel zugeorndet und kann daher nicht geändert werden."));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Blocks changing the unit (ID_Einheit) or Einzelwert of a description once measured
        /// values exist for it. Example: the unit changes, Einzelwert stays the same, and three
        /// MesswertIst rows exist, so only MB102 is added.
        /// </summary>
        private ValidationResult validateForModifyMeasurementDescription(MesswertBeschreibung entity)
        {
            ValidationResult result = new ValidationResult();

            // First runs outside the try, so an ID with no stored row throws out of this method.
            // An exception inside the try is caught, and the result is returned with whatever
            // errors were already added.
            var msbDB = MesswertBeschreibung.Where(mb => mb.ID == entity.ID).First();

            try
            {
                if( msbDB.ID_Einheit != entity.ID_Einheit || (msbDB.Einzelwert != entity.Einzelwert) )
                {
                    int count = 0;
                    // Counts the MesswertIst rows whose definition belongs to this description.
                    // The join yields one row per recorded value, not one per definition, but only
                    // whether the count is above zero is used.
                    count = MesswertDefinition.Join(MesswertIst, md => md.ID, mi => mi.ID_MesswertDefinition, (md, mi) => new { md, mi } ).Where(h => h.md.ID_MesswertBeschreibung == entity.ID).Select(h => h.md).Count();

                    if( msbDB.ID_Einheit != entity.ID_Einheit && count > 0 )
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add( new ValidationError("MB102", "Die Einheit kann nicht geändert werden, da bereits Daten für diese Messwertbeschreibung erfasst wurden.") );
                    }

                    if( (msbDB.Einzelwert != entity.Einzelwert) && count > 0 )
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add( new ValidationError("MB103", "Der Einzelwert kann nicht geändert werden, da bereits Daten für diese Messwertbeschreibung erfasst wurden.") );
                    }
                }
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// Blocks changing the measurement type of a definition once it already has values. Nothing
        /// is queried unless ID_MesswertTyp differs from the stored row.
        /// </summary>
        private ValidationResult validateForModifyMeasurement(MesswertDefinition entity)
        {
            ValidationResult result = new ValidationResult();

            var mdDB = MesswertDefinition.Where(md => md.ID == entity.ID).First();
            try
            {
                if( mdDB.ID_MesswertTyp != entity.ID_MesswertTyp )
                {
                    int count = 0;
                    // The branch follows the new type, not the stored one. With a new type of 1,
                    // MesswertIst rows are counted, and with any other value, MesswertSoll rows
                    // are counted. Example: changing type 2 to 1 while MesswertIst rows exist adds
                    // MD102.
                    if( entity.ID_MesswertTyp == 1 )
                    {
                        count = MesswertIst.Where(mi => mi.ID_MesswertDefinition == entity.ID).Count();
                    }
                    else
                    {
                        count = MesswertSoll.Where(ms => ms.ID_MesswertDefinition == entity.ID).Count();
                    }

                    if( count > 0 )
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add( new ValidationError("MD102", "Der Messwerttyp kann nicht geändert werden, da bereits Daten für diesen Messwert erfasst wurden.") );
                    }
                }
            }
            catch
            {

            }
            return result;

        }

        /// <summary>
        /// Checks a plan data row in four independent steps. The order must exist (PD101), the work
        /// step must exist in Arbeitsgang (PD102), and the key combination must be unused (PD103).
        /// A QS part number, when given, must exist (PD104).
        /// </summary>
        private ValidationResult validateForModifyOrderOrderStep(BDEPLANDATA entity)
        {
            ValidationResult result = new ValidationResult();

            int count = 0;

            // Prüfe ob Auftrag vorhanden
            count = Commision.Where(c => c.ORDERNUM == entity.ORDERNUM ).Count();
            if( count == 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("PD101", "Für diesen Arbeitsgang ist kein Auftrag vorhanden.") );
            }


            // Prüfe auf Arbeitsgang
            count = Arbeitsgang.Where(arg => arg.ORDERSTEP == entity.OrderStep ).Count();
            if( count == 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("PD102", "Kein Arbeitsgang angegeben!") );
            }


            // Prüfe auf einzigartigkeit
            var q = getQueryWithoutEntity<BDEPLANDATA>(this.PLANDATA, entity );
            // Only an exact match on all four fields, ORDERNUM, OrderStep, CallNum and VTTERMNUM,
            // counts as a duplicate. A row that differs only in VTTERMNUM passes.
            count = q.Where(p => p.ORDERNUM == entity.ORDERNUM && p.OrderStep == entity.OrderStep && p.CallNum == entity.CallNum && p.VTTERMNUM == entity.VTTERMNUM ).Count();

            if( count > 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("PD103", "Ein Arbeitsgang mit gleichem Arbeitsgangnamen und Abrufindex ist bereits vorhanden.") );
            }
            // A null or empty QSSachnummer skips this lookup, so a part number is optional.
            if( !String.IsNullOrEmpty(entity.QSSachnummer) )
            {
                count = QSHeader.Where(qh => qh.SachNr == entity.QSSachnummer ).Count();
                if( count == 0 )
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("PD104", "Für diesen Arbeitsgang ist keine Sachnummer vorhanden."));
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps workstation number and name unique, with Nummer identifying the row itself. It
        /// also refuses to change the number of a workstation that is already planned.
        /// </summary>
        private ValidationResult validateForModifyPlanWorkstation(PlanGroup entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            // Check for unique workstation number
            count = PlanGroup.Where(pw => pw.Arbeitsplatznummer == entity.Arbeitsplatznummer && pw.Nummer != entity.Nummer).Count();
            if( count > 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("PW101", "Ein Planarbeitsplatz mit der gleichen Nummer ist bereits vorhanden.") );
            }

            // Check for unique name
            count = PlanGroup.Where(pw => pw.Arbeitsplatzname == entity.Arbeitsplatzname && pw.Nummer != entity.Nummer).Count();
            if( count > 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("PW102", "Ein Planarbeitsplatz mit dem gleichen Namen ist bereits vorhanden.") );
            }

            // Check on changes
            var planWorkStation = PlanGroup.Where(pw => pw.Nummer == entity.Nummer).FirstOrDefault();
            // Null when no stored row has this Nummer. The change checks are then skipped and only
            // the uniqueness checks apply.
            if( planWorkStation != null )
            {
                // Workstation number of the planWS was modified?
                if( planWorkStation.Arbeitsplatznummer != entity.Arbeitsplatznummer )
                {
                    // Check if planWs is already in use for a order
                    count = PLANDATA.Where(pd => pd.PlanAP == planWorkStation.Arbeitsplatznummer ).Count();
                    if( count > 0 )
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("PW103", "Diese Nummer kann nicht geändert werden. Sie wurde bei einem Auftrag eingeplant."));
                    }
                    else
                    {
                        // Reached only when PLANDATA has no match, so at most one PW103 is added.
                        // Here the old number blocks the change whether it appears in PlanAP or
                        // PlanAPOld.
                        count = PLANDATA_GANT.Where(pdg => pdg.PlanAP == planWorkStation.Arbeitsplatznummer || pdg.PlanAPOld == planWorkStation.Arbeitsplatznummer ).Count();
                        if( count > 0 )
                        {
                            result.IsValidated = false;
                            result.ValidationMessages.Add( new ValidationError("PW103", "Diese Nummer kann nicht geändert werden. Sie wurde bei einem Auftrag eingeplant.") );
                        }
                    }
                }
            }

            return result;
        }

        private ValidationResult validateForModifyMesswertGroup(MesswertGruppe entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            // The name clash is counted on the query that getQueryWithoutEntity returns for this
            // entity. Any match found there adds MG101.
            var query = getQueryWithoutEntity<MesswertGruppe>(MesswertGruppe, entity);
            count = query.Where(mg => mg.Name == entity.Name).Count();
            if( count > 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("MG101", "Eine Messwertgruppe mit dem gleichen Namen ist bereits vorhanden.") );
            }

            return result;
        }

        /// <summary>
        /// Keeps ORDERNUM unique. The count runs on the query from getQueryWithoutEntity, and any
        /// match adds CO101.
        /// </summary>
        private ValidationResult validateForModifyCommission(Commision entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            // Prüfe auf einzigartigkeit der Auftragsnummer
            var query = getQueryWithoutEntity<Commision>(Commision, entity);
            count = query.Where(c => c.ORDERNUM == entity.ORDERNUM).Count();
            if( count > 0 )
            {
                result.IsValidated = false;
                result.ValidationMessages.Add( new ValidationError("CO101", "Ein Auftrag mit der gleichen Nummer ist bereits vorhanden.") );
            }

            return result;
        }
        #endregion
    }
}
