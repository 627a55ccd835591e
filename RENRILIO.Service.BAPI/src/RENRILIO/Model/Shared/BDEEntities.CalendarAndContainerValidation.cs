/*
 * Validation and change-rejection helpers for the partial BDEEntities context. Each
 * validateForModify method builds a fresh ValidationResult and queries context sets for
 * conflicting rows, such as duplicate names, codes or key combinations. On each conflict it sets
 * IsValidated to false and appends a coded German message, so one result can carry several errors.
 * The working-hour-model check reuses canDeleteWorkingHourModel to refuse timing changes while the
 * model is still referenced. rejectPropertyChanges looks up the tracked state entry for an entity
 * and, for BDEPLANDATA, reverts three properties.
 */
namespace RENRILIO.Model.Shared
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.ServiceModel;

    using RENRILIO.Service.BAPI.Utilities;

    public partial class BDEEntities : ITEContext, IEntityValidation
    {
        #region Validations
        /// <summary>
        /// Runs two independent checks into one result, so a model can fail with both WHM101 and
        /// WHM102; for example, renaming model 5 to a name already used by model 7 gives WHM101.
        /// </summary>
        private ValidationResult validateForModifyWorkingHourModel(Kal_Modelle entity)
        {
            ValidationResult validationResult = new ValidationResult();
            int count = 0;

            // Excluding the entity's own ID stops an update that keeps its current name from
            // matching itself.
            count = (from whm in this.Kal_Modelle where whm.AZ_ModelName == entity.AZ_ModelName && whm.ID_Model != entity.ID_Model select whm).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("WHM101", "Ein Arbeitszeitmodell mit dem gleichen Namen ist bereits vorhanden."));
            }

            // The stored row is read by ID; if none exists, the timing guard below is skipped
            // entirely.
            Kal_Modelle existingModel = this.Kal_Modelle.Where(whm => whm.ID_Model == entity.ID_Model).FirstOrDefault();
            if (existingModel != null)
            {
                // Null flags are compared as false and nullable integers are normalized with
                // ifIsNullInteger, so a null against its default is not counted as a change;
                // BeginAuswerteTag is compared as is.
                if (existingModel.Standart_Dauer.ifIsNullBoolean(false) != entity.Standart_Dauer.ifIsNullBoolean(false) ||
                    existingModel.BeginAuswerteTag != entity.BeginAuswerteTag ||
                    existingModel.Ende_folgetag.ifIsNullInteger() != entity.Ende_folgetag.ifIsNullInteger() ||
                    existingModel.Begin_Vortag.ifIsNullInteger() != entity.Begin_Vortag.ifIsNullInteger())
                {
                    // The usage check runs only when a timing field differs, so other fields of a
                    // model in use can still be edited.
                    if (!canDeleteWorkingHourModel(entity.ID_Model))
                    {
                        validationResult.IsValidated = false;
                        validationResult.ValidationMessages.Add(new ValidationError("WHM102", "Dieses Arbeitszeitmodell ist mind. einem Arbeitsplatz, einem Benutzer, einer Plangruppe oder einem Planarbeitsplatz zugeordnet und kann daher nicht geändert werden."));
                    }
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Checks seven sets in turn and returns false at the first one holding a reference to the
        /// model ID; true only when every count is zero.
        /// </summary>
        private bool canDeleteWorkingHourModel(int workingHourModelID)
        {
            int count = 0;

            count = (from ws in this.WORKSTATION where ws.ID_Model == workingHourModelID select ws).Count();
            if (count > 0)
            {
                return false;
            }

            count = (from pg in this.AllPlanGroups where pg.AZModell == workingHourModelID select pg).Count();
            if (count > 0)
            {
                return false;
            }

            count = (from pws in this.PlanGroup where pws.AZModell == workingHourModelID select pws).Count();
            if (count > 0)
            {
                return false;
            }

            count = (from whmc in this.AZModell_Change where whmc.AZModell_Num == workingHourModelID select whmc).Count();
            if (count > 0)
            {
                return false;
            }

            count = (from whms in this.AZModell_Schedule where whms.ID_Kal_Modelle == workingHourModelID select whms).Count();
            if (count > 0)
            {
                return false;
            }

            count = (from u in this.Benutzer where u.ID_Model == workingHourModelID select u).Count();
            if (count > 0)
            {
                return false;
            }

            count = (from whmuc in this.AZModell_Benutzer_Change where whmuc.AZModell_Num == workingHourModelID select whmuc).Count();
            if (count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The processed-step check and the duplicate check are independent, so MPC102 and MPC103
        /// can be reported together.
        /// </summary>
        private ValidationResult validateForModifyPlandataComponent(Mapping_Plandata_Component entity)
        {
            ValidationResult validationResult = new ValidationResult();


            // Only the first plandata row with this CallIndex is examined; if none is found,
            // nothing is blocked.
            BDEPLANDATA plandata = this.PLANDATA.Where(p => p.CALLINDEX == entity.CallIndex).FirstOrDefault();

            // A null or zero STEPSTATUS lets the change through; for example, STEPSTATUS 2 adds
            // MPC102.
            if (plandata != null && plandata.STEPSTATUS.HasValue && plandata.STEPSTATUS.Value != 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MPC102", "Diese Komponente kann nicht geändert werden, da ihr Arbeitsgang bereits bearbeitet wurde."));
            }


            int count = 0;
            // The duplicate search runs over the query that getQueryWithoutEntity builds from the
            // set and this entity, matching on CallIndex, component ID and Position.
            ObjectQuery<Mapping_Plandata_Component> mappingPlandataComponents = this.getQueryWithoutEntity<Mapping_Plandata_Component>(this.Mapping_Plandata_Component, entity);
            count = (from mpc in mappingPlandataComponents where mpc.CallIndex == entity.CallIndex && mpc.ID_Component == entity.ID_Component && mpc.Position == entity.Position select mpc).Count();
            if (count > 0)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("MPC103", "Diese Komponente ist bereits vorhanden."));
            }

            return validationResult;
        }

        private ValidationResult validateForModifyContainer(Container entity)
        {
            ValidationResult validationResult = new ValidationResult();
            // Container codes must be unique among containers with a different ID.
            Container container = this.Container.FirstOrDefault(p => p.Code == entity.Code && p.ID != entity.ID);
            if (container != null)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CON101", "Ein Container mit gleichem Code ist bereits vorhanden."));
            }
            return validationResult;
        }

        private ValidationResult validateForModifyContainerCapacity(ContainerCapacity entity)
        {
            ValidationResult validationResult = new ValidationResult();
            // A capacity is a duplicate when another ID has the same part number, order step, call
            // number and container type.
            ContainerCapacity containerCapacity = this.ContainerCapacity.FirstOrDefault(p => p.Partnum == entity.Partnum && p.OrderStep == entity.OrderStep && p.CallNum == entity.CallNum && p.ID_ContainerType == entity.ID_ContainerType && p.ID != entity.ID);
            if (containerCapacity != null)
            {
                validationResult.IsValidated = false;
                validationResult.ValidationMessages.Add(new ValidationError("CONC101", "Für diesen Arbeitsgang ist der Behältertyp bereits definiert."));
            }
            return validationResult;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// GetObjectStateEntry throws if the key built from setName and entity is not tracked by
        /// the ObjectStateManager, so the entity must already be attached.
        /// </summary>
        public void rejectPropertyChanges(string setName, object entity)
        {
            ObjectStateEntry entryToUpdate = ObjectStateManager.GetObjectStateEntry(CreateEntityKey(setName, entity));

            // TypeSwitch has a case only for BDEPLANDATA; entities of other types leave the entry
            // unchanged.
            RENRILIO.Service.BAPI.Utilities.TypeSwitch.Do(
                entity,
                RENRILIO.Service.BAPI.Utilities.TypeSwitch.Case<BDEPLANDATA>(x => rejectPropertyForBDEPlandata(entryToUpdate))
                );
        }

        /// <summary>
        /// Each RejectPropertyChanges call puts the property back to its original value, so IDENT,
        /// ReworkPieces and ErrPiece are not saved, while other modified properties on the entry
        /// stay pending.
        /// </summary>
        private void rejectPropertyForBDEPlandata(ObjectStateEntry entryToUpdate)
        {
            entryToUpdate.RejectPropertyChanges("IDENT");
            entryToUpdate.RejectPropertyChanges("ReworkPieces");
            entryToUpdate.RejectPropertyChanges("ErrPiece");
        }
        #endregion
    }
}
