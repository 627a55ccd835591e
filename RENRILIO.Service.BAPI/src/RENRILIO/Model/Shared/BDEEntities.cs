/*
 * Validation and cascade rules for the BDE entity context, written in German for users.
 * validateForModify is the public entry point: it passes the entity to TypeSwitch, and each case
 * either calls a type-specific check or calls ThrowInvalidEntityTypeException. Each check starts
 * from a new ValidationResult and runs count queries against the context. On a conflict it sets
 * IsValidated to false and adds a coded ValidationError, and it keeps going, so one result can
 * carry several messages. The delete checks follow the same pattern, except for user accounting
 * records, which trigger a cascading delete of BS rows instead of producing errors.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.Entity;
using ServiceLog;
using System.Data.Entity.Core.Objects;

namespace RENRILIO.Model.Shared
{
    public partial class BDEEntities : ITEContext, IEntityValidation
    {
        /*
         *  Global Database Items
         */ 

        private ValidationResult validateForDeleteUserAccountingRecord(BS_User entity)
        {
            ValidationResult result = new ValidationResult();

            // Reads the InsertMode setting from the Buchungssaetze sector of the Parameter table.
            // FirstOrDefault yields null when the setting is missing, and then nothing is deleted.
            Parameter parameter = (from p in this.Parameter
                                   where p.Sektor == "Buchungssaetze" && p.Eintrag == "InsertMode"
                                   select p).FirstOrDefault();

            string insertMode;
            if (parameter != null)
            {
                // The value is upper-cased, so "oneuser" and "OneUser" both match ONEUSER. Any
                // other value leaves the BS rows in place.
                insertMode = parameter.Wert.ToUpper();
                switch (insertMode)
                {
                    case "ONEUSER":
                        deleteAccountingRecord(entity);
                        break;
                }
            }

            // The result is returned exactly as constructed in every branch, so this check never
            // blocks the delete itself.
            return result;
        }


        private void deleteAccountingRecord(BS_User entity)
        {
            try
            {
                List<BS> deleteItems = new List<BS>();

                // A positive BS_MDECounter selects every BS row that shares that counter. For
                // example, a counter of 7 removes all rows with counter 7. A zero or negative
                // counter falls back to the single BS row whose ID equals entity.BS_ID.
                if (entity.BS_MDECounter > 0)
                    deleteItems = (from bs in this.BS
                                   where bs.BS_MDECounter == entity.BS_MDECounter
                                   select bs).ToList();
                else
                    deleteItems = (from bs in this.BS
                                   where bs.ID == entity.BS_ID
                                   select bs).ToList();
                
                foreach(var item in deleteItems)
                    DeleteObject(item);

                // One SaveChanges commits all the marked deletions together.
                SaveChanges();
            }
            catch (Exception ex)
            {
                // Failures are logged with the user record's ID and then swallowed, so the
                // caller's validation still goes ahead.
                Logging.Error("Benutzer-Buchungssatz mit ID = " + Convert.ToString(entity.ID) + ": Löschweitergabe fehlgeschlagen. - ", ex);
            }
        }



        private ValidationResult validateForDeleteComponent(Component entity)
        {
            ValidationResult result = new ValidationResult();
            int count;

            // Both reference checks always run. A component used by an article and by an order
            // therefore gets both CP201 and CP202.
            count = (from mdc in Mapping_DefOrderStep_Component
                     where mdc.ID_Component == entity.ID
                     select mdc).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CP201", "Diese Komponente ist mind. einem Artikel zugeordnet und kann daher nicht gelöscht werden."));
            }
            count = (from mpc in Mapping_Plandata_Component
                     where mpc.ID_Component == entity.ID
                     select mpc).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CP202", "Diese Komponente ist mind. einem Auftrag zugeordnet und kann daher nicht gelöscht werden."));
            }

            return result;
        }


        private ValidationResult validateForDeleteOrderOrderStepComponent(Mapping_Plandata_Component entity)
        {
            ValidationResult result = new ValidationResult();
            BDEPLANDATA plandata;

            // Finds the order step by the mapping's CallIndex and uses the first match only.
            plandata = (from p in this.PLANDATA
                        where p.CALLINDEX == entity.CallIndex
                        select p).FirstOrDefault();

            // The delete is blocked only when a step is found and its STEPSTATUS has a non-zero
            // value. A missing step, a null status or a status of 0 lets the delete through. For
            // example, a STEPSTATUS of 2 produces MPC201.
            if (plandata != null && plandata.STEPSTATUS != null && plandata.STEPSTATUS.Value != 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("MPC201", "Diese Komponente kann nicht gelöscht werden, da ihr Arbeitsgang bereits bearbeitet wurde."));
            }

            return result;
        }


        /*
         * End of Database Items
         */







        public ValidationResult validateForModify(object entity)
        {
            // This is the value returned when a case neither assigns a result nor throws.
            ValidationResult validationResult = new ValidationResult();

            // For the entity's type, TypeSwitch picks either its validator or
            // ThrowInvalidEntityTypeException. When the latter runs, an InvalidOperationException
            // propagates to the caller and nothing is returned. Parameter and MDEDATA are routed
            // to validateForDefault. Any type without a case goes to the Default branch, which
            // also throws.
            TypeSwitch.Do(entity,
                /*
                 *  Global Database Items
                 */
                TypeSwitch.Case<Benutzer>(e =>validationResult = validateForModifyUser(e)),
                TypeSwitch.Case<Benutzergruppe>(e =>            ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<CounterClasses>(e =>            validationResult = validateForModifyCounterClass(e)),
                TypeSwitch.Case<Abteilung>(e =>                 validationResult = validateForModifyDepartment(e)),
                TypeSwitch.Case<CUSTOMER>(e =>                  ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<Material>(e =>                  validationResult = validateForModifyMaterial(e)),
                TypeSwitch.Case<MaterialDia>(e =>               ThrowInvalidEntityTypeException()),
                TypeSwitch.Case<DefForeignPart>(e =>            ThrowInvalidEntityTypeException()),
                TypeSwitch.Case<DefOrderStep>(e =>              validationResult = validateForModifyDefOrderStep(e)),
                TypeSwitch.Case<Artikel>(e =>                   validationResult = validateForModifyArticle(e)),
                TypeSwitch.Case<Zuordnung_MesswertDefinition_DefOrderStep>(e => ThrowInvalidEntityTypeException()),
                TypeSwitch.Case<ErrorTab>(e =>                  ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<BREAKREASONS>(e =>              validationResult = validateForModifyBreakReason(e)),
                TypeSwitch.Case<BREAKREASONGROUPS>(e =>         ThrowInvalidEntityTypeException()),
                TypeSwitch.Case<MASCHINE>(e =>                  validationResult = validateforModifyMachine(e)),
                TypeSwitch.Case<Arbeitsgang>(e =>               validationResult = validateForModifyOrderStep(e)),
                TypeSwitch.Case<Zuordnung_MesswertDefinition_Workstation>(e => ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<BDEWORKSTATION>(e =>            validationResult = validateForModifyWorkstation(e)),
                TypeSwitch.Case<QSHeader>(e =>                  validationResult = validateForModifyQualityAssurance(e)),
                TypeSwitch.Case<QSInstruction>(e =>             validationResult = validateForQSInstruction(e)),
                TypeSwitch.Case<MesswertGruppe>(e =>            validationResult = validateForModifyMesswertGroup(e)),
                TypeSwitch.Case<MesswertBeschreibung>(e =>      validationResult = validateForModifyMeasurementDescription(e)),
                TypeSwitch.Case<MesswertDefinition>(e =>        validationResult = validateForModifyMeasurement(e)),
                
                /*
                 *  Plandata Tables
                 */
                TypeSwitch.Case<Commision>(e =>                 validationResult = validateForModifyCommission(e)),
                TypeSwitch.Case<BDEPLANDATA>(e =>               validationResult = validateForModifyOrderOrderStep(e)),
                TypeSwitch.Case<AllPlanGroups>(e =>             ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<PlanGroup>(e =>                 validationResult = validateForModifyPlanWorkstation(e)),
                TypeSwitch.Case<Kal_Modelle>(e =>               validationResult = validateForModifyWorkingHourModel(e)),
                TypeSwitch.Case<Kal_Standarttage>(e =>          ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<Kal_AusnahmetageAT>(e =>        ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<Parameter>(e =>                 validationResult = validateForDefault(e)),
                TypeSwitch.Case<Component>(e =>                 ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<Mapping_DefOrderStep_Component>(e => ThrowInvalidEntityTypeException() ),
                TypeSwitch.Case<Mapping_Plandata_Component>(e =>                validationResult = validateForModifyPlandataComponent(e)),
                TypeSwitch.Case<Container>(e =>                 validationResult = validateForModifyContainer(e)),
                TypeSwitch.Case<ContainerCapacity>(e =>             validationResult = validateForModifyContainerCapacity(e)),
                
                TypeSwitch.Case<MDEDATA>(e =>                   validationResult = validateForDefault(e)),

                TypeSwitch.Default(    () => ThrowInvalidEntityTypeException() )
            );

            return validationResult;
        }

        /// <summary>
        /// Für Entitätstypen ohne Änderungsvalidierung: die Änderung wird abgelehnt.
        /// </summary>
        private void ThrowInvalidEntityTypeException()
        {
            throw new InvalidOperationException("Für diesen Entitätstyp ist keine Änderungsvalidierung vorhanden.");
        }

        private ValidationResult validateForModifyUser(Benutzer entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;

            // Every duplicate check below runs on the query that getQueryWithoutEntity returns for
            // this entity. A count above zero there is reported as a conflict.
            ObjectQuery<Benutzer> query = getQueryWithoutEntity<Benutzer>(Benutzer, entity);

            // Each UserKey must be unique. A match adds B101, and the name check still runs after
            // it.
            count = (from b in query
                     where b.UserKey == entity.UserKey
                     select b).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("B101", "Ein Benutzer mit derselben Benutzernummer ist bereits vorhanden."));
            }

            // A null first name is compared explicitly against null. Because of this, "Müller"
            // with no first name conflicts with another first-name-less "Müller", but not with
            // "Anna Müller".
            if (entity.USERFIRSTNAME == null)
            {
                count = (from b in query
                         where b.USERNAME == entity.USERNAME &&
                               b.USERFIRSTNAME == null
                         select b).Count();
            }
            else
            {
                count = (from b in query
                         where b.USERNAME == entity.USERNAME &&
                               b.USERFIRSTNAME == entity.USERFIRSTNAME
                         select b).Count();
            }

            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("B106", "Ein Benutzer mit demselben Vor- und Nachnamen ist bereits vorhanden."));
            }

            return result;
        }


        private ValidationResult validateForModifyCounterClass(CounterClasses entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;
            // All of the counter class checks share this one query. Each adds its own code, so a
            // class can get CC101, CC102 and CC104 at the same time.
            ObjectQuery<CounterClasses> query = getQueryWithoutEntity<CounterClasses>(CounterClasses, entity);

            count = (from cc in query
                     where cc.ID == entity.ID
                     select cc).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CC101", "Eine Zählerklasse mit der gleichen Nummer ist bereits vorhanden."));
            }

            count = (from cc in query
                     where cc.Name == entity.Name
                     select cc).Count();

            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("CC102", "Eine Zählerklasse mit dem gleichen Namen ist bereits vorhanden."));
            }

            // Data is checked only when the key itself was changed. The old ID is read from
            // getQueryOnlyEntity, and MDEDATA_Pieces rows still pointing at that old ID block the
            // renumbering.
            if (entity.IsPrimaryKeyUpdated()) // Nummer
            {
                //The Primary Key property have been changed in the entity
                CounterClasses oldCounterClass = getQueryOnlyEntity<CounterClasses>(CounterClasses, entity).First();

                if (oldCounterClass != null)
                {
                    count = (from mdePieces in MDEDATA_Pieces
                             where mdePieces.CounterClass == oldCounterClass.ID
                             select mdePieces).Count();
                    if (count > 0)
                    {
                        result.IsValidated = false;
                        result.ValidationMessages.Add(new ValidationError("CC103", "Die Nummer kann nicht geändert werden, da für diese Zählerklasse bereits Daten erfasst wurden."));
                    }
                }
            }

            // A null or empty ExportParameter skips the uniqueness check, so any number of counter
            // classes may leave it blank. Only non-empty values must be unique.
            if (!String.IsNullOrEmpty(entity.ExportParameter))
            {
                count = (from cc in query
                         where cc.ExportParameter == entity.ExportParameter
                         select cc).Count();
                if (count > 0)
                {
                    result.IsValidated = false;
                    result.ValidationMessages.Add(new ValidationError("CC104", "Eine Zählerklasse mit dem gleichem Exportparamter ist bereits vorhanden."));
                }
            }

            return result;
        }


        private ValidationResult validateForModifyDepartment(Abteilung entity)
        {
            ValidationResult result = new ValidationResult();
            int count = 0;
            // Departments must be unique by both Bezeichner and Number. Both checks always run, so
            // a full duplicate gets both D101 and D102.
            ObjectQuery<Abteilung> query = getQueryWithoutEntity<Abteilung>(Abteilung, entity);

            count = (from a in query
                     where a.Bezeichner == entity.Bezeichner
                     select a).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("D101", "Eine Abteilung mit dem gleichen Namen ist bereits vorhanden."));
            }

            count = (from a in query
                     where a.Number == entity.Number
                     select a).Count();
            if (count > 0)
            {
                result.IsValidated = false;
                result.ValidationMessages.Add(new ValidationError("D102", "Eine Abteilung mit der gleichen Nummer ist bereits vorhanden."));
            }

            return result;
        }


    }
}
