/*
 * Resource-management operations of the BAPI service, all working through the shared contextRM
 * object context. The private AddEntity, ModifyEntity and DeleteEntity methods each validate an
 * entity, apply it to contextRM and save. On failure they log a message naming the entity set and,
 * when it can be built, the key, and then rethrow. Public methods close and open Status_Historie
 * rows after a resource structure is dragged, then walk the ID_Base tree to push the same state or
 * a category to each sub-structure, handing every changed entity to UpdateEntity. Most other
 * methods are thin reads that create a data helper on contextRM, return its result and dispose it.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;

using RENRILIO.Model.Shared;

#endregion

namespace RENRILIO.Service.BAPI
{
    public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
    {
        #region Private Methods

        /// <summary>
        /// Validation, insertion and saving run in this order inside one try, so an entity that
        /// fails validation never reaches the context. Any exception from the three steps is logged
        /// and then rethrown with its stack trace unchanged.
        /// </summary>
        private void AddEntity(String setName, IObjectWithChangeTracker entity)
        {
            try
            {
                #region Validate

                // validateForAdd judges the entity as received. The ValidationException carries
                // the whole result, so the caller can see every failed rule rather than only the
                // first.
                ValidationResult validationResult = contextRM.validateForAdd(entity);
                if (!validationResult.IsValidated)
                    throw new ValidationException() { Validation = validationResult };

                #endregion

                #region Add

                // AddObject only queues the insert in contextRM. Nothing reaches the database
                // until SaveChanges below.
                contextRM.AddObject(setName, entity);

                #endregion

                #region Persit Changes

                // The key is built after SaveChanges because store-generated key values are only
                // known once the insert has run. Built before it, the key would still hold the
                // values set before the insert, such as an unassigned identity.
                contextRM.SaveChanges();
                ((IPrimaryKeyUpdated)entity).UniqueKey = contextRM.CreateEntityKey(setName, entity);
                // The saved entity stays tracked in this session's context; unchanged, it is not inserted again when it is read and edited
                entity.MarkAsUnchanged();
                #endregion
            }
            catch (Exception x)
            {
                #region Log Exception

                // Building the key for the message can itself throw, for instance when the entity
                // does not fit the set. The inner catch then writes the shorter message without a
                // key, so logging never replaces the original exception.
                try
                {
                    // Each key member is written as "name = value" and the members are joined with
                    // "; ". A single-member key therefore gives a fragment like "Key = ID = 7" in
                    // the message.
                    var entityKey = contextBDE.CreateEntityKey(setName, entity);
                    ServiceLog.Logging.Error(
                        "Hinzufügen der " + setName + "-Entität mit Key = " + String.Join("; ", entityKey.EntityKeyValues.Select(k => k.Key + " = " + k.Value)) + " fehlgeschlagen. - ",
                        x
                    );
                }
                catch
                {
                    ServiceLog.Logging.Error("Hinzufügen der " + setName + "-Entität fehlgeschlagen. - ", x);
                }


                #endregion

                #region Rethrow

                // A bare throw keeps the original stack trace for the caller, after the log entry
                // has been written.
                throw;

                #endregion
            }
        }

        /// <summary>
        /// Changes are not applied by attaching the incoming object. The method loads the copy that
        /// contextRM tracks, copies the incoming values onto it, and saves that copy.
        /// </summary>
        private void ModifyEntity(String setName, IObjectWithChangeTracker entity)
        {
            try
            {
                #region Validate

                // Validation runs before anything is loaded, so an invalid entity leaves contextRM
                // untouched.
                ValidationResult validationResult = contextRM.validateForModify(entity);
                if (!validationResult.IsValidated)
                    throw new ValidationException() { Validation = validationResult };
                #endregion

                #region Update
                // The first load brings the stored entity and its navigation properties into the
                // context, which updatePrimaryKeyChanges then works against.
                contextRM.getItemWithNavigationProperties(setName, entity);
                // Get Ids of  primary key structure 
                if (contextRM.updatePrimaryKeyChanges(entity as IPrimaryKeyUpdated))
                {
                    // Do after initial loading of contextRM
                    SetUpEfContext();
                    // updatePrimaryKeyChanges returning true means the key structure changed. In
                    // that case the context has just been set up again, and the navigation
                    // properties are reloaded into the rebuilt context.
                    contextRM.reloadNavigationProperties(entity as IPrimaryKeyUpdated);
                }
                // The entity is loaded a second time whether or not the key changed, so that
                // ApplyCurrentValues below finds the tracked copy in the current context.
                contextRM.getItemWithNavigationProperties(setName, entity);

                // ApplyCurrentValues copies the scalar values of the incoming entity onto the
                // tracked object with the same key. rejectPropertyChanges follows it and is given
                // the same set and entity.
                contextRM.ApplyCurrentValues(setName, entity);
                contextRM.rejectPropertyChanges(setName, entity);

                #endregion

                #region Persit Changes

                // Only here are the changes gathered in contextRM written to the database.
                contextRM.SaveChanges();

                #endregion
            }
            catch (Exception x)
            {
                #region Log Exception

                try
                {
                    var entityKey = contextBDE.CreateEntityKey(setName, entity);
                    ServiceLog.Logging.Error(
                        "Ändern der " + setName + "-Entität mit Key = " + String.Join("; ", entityKey.EntityKeyValues.Select(k => k.Key + " = " + k.Value)) + " fehlgeschlagen. - ",
                        x
                    );
                }
                catch
                {
                    ServiceLog.Logging.Error("Ändern der " + setName + "-Entität fehlgeschlagen. - ", x);
                }

                #endregion

                #region Rethrow

                throw;

                #endregion
            }
        }

        /// <summary>
        /// Unlike add and modify, validation here is done against the copy loaded from contextRM,
        /// not against the object the caller sent.
        /// </summary>
        private void DeleteEntity(String setName, IObjectWithChangeTracker entity)
        {
            try
            {
                #region Load Entity

                // getItem returns the context's own object for the set and key of the incoming
                // entity. That object, not the caller's, is what gets validated and deleted.
                Object efEntity = contextRM.getItem(setName, entity);

                #endregion

                #region Validate

                // validateForDelete receives the tracked object, so related data already loaded
                // with it can take part in the decision.
                ValidationResult validationResult = contextRM.validateForDelete(efEntity);
                if (!validationResult.IsValidated)
                    throw new ValidationException() { Validation = validationResult };

                #endregion

                #region Delete

                // Sub-entities go first, then the entity itself, and only then SaveChanges. The
                // comment below explains why the relationship types make this order matter.
                try
                {
                    // The order of deleting Subentities and entities is very important behaviour depends on the assigned RelationshipType (SetNull. etc.)
                    efEntity = contextRM.DeleteSubEntities(efEntity);
                    contextRM.getItem(setName, entity);
                    // DeleteObject is given the object returned by DeleteSubEntities, which has
                    // replaced efEntity at this point.
                    contextRM.DeleteObject(efEntity);
                    contextRM.SaveChanges();
                }
                catch 
                { 
                    // A failure in any of these steps reloads contextRM before the exception moves
                    // on to the outer catch. There it is logged and rethrown a second time.
                    contextRM.reload(); 
                    throw; 
                }
                #endregion
            }
            catch (Exception x)
            {
                #region Log Exception

                try
                {
                    var entityKey = contextBDE.CreateEntityKey(setName, entity);
                    ServiceLog.Logging.Error(
                        "Löschen der " + setName + "-Entität mit Key = " + String.Join("; ", entityKey.EntityKeyValues.Select(k => k.Key + " = " + k.Value)) + " fehlgeschlagen. - ",
                        x
                    );
                }
                catch
                {
                    ServiceLog.Logging.Error("Löschen der " + setName + "-Entität fehlgeschlagen. - ", x);
                }

                #endregion

                #region Rethrow

                throw;

                #endregion
            }
        }

        #endregion

        #region Synchronous Methods

        // The Framework cannot resolve the overload by generics. It always loads the Base Implementation
        // With the resulting error, that the client cannot resolve the overload by namespace or type
        public UpdateResponse UpdateResource(UpdateObject entityValue)
        {
            // Both public names call the same UpdateEntity with the received object unchanged.
            return UpdateEntity(entityValue);
        }

        // The Framework cannot resolve the overload by generics. It always loads the Base Implementation
        // With the resulting error, that the client cannot resolve the overload by namespace or type
        public UpdateResponse UpdateResourceCategory(UpdateObject entityValue)
        {
            return UpdateEntity(entityValue);
        }

        public UpdateResponse CopyEntity(UpdateObject entityValue)
        {
            // Null input or null Data returns a response with a "Nothing to do!" validation error
            // at once, without touching contextRM.
            if (entityValue == null || entityValue.Data == null)
                return new UpdateResponse(true, entityValue, new ValidationError("", "Nothing to do!"));

            // The as cast yields null when Data is not a change-tracking entity.
            var source = entityValue.Data as IObjectWithChangeTracker;
            var copiedEntity = contextRM.CopyEntity(source);
            // MarkAsAdded sets the copy's change state to added, whatever state CopyEntity gave
            // it, before the copy goes to UpdateEntity.
            copiedEntity.MarkAsAdded();

            return UpdateEntity(new UpdateObject(copiedEntity));
        }

        #region Ressourcenzustand aktualisieren

        /// <summary>
        /// Records the state change that follows a drag of a resource structure. The state to use
        /// comes from the new base, or from the structure itself when it has no base.
        /// </summary>
        public void updateResourceStatesForDragAndDrop(int structureID,
            Nullable<int> structureBaseID, DateTime startDate)
        {
            // Example: structureID 30 with base 12 gives id 12; structureID 30 with no base gives
            // id 30.
            int id = structureBaseID.HasValue ? Convert.ToInt32(structureBaseID) : structureID;
            //ID des Ressourcenzustands, der für die Ressource mit der BaseID verwendet wird
            var resourceState = getResourceStateForStructureBaseID(id);
            var resourceStructure = GetResourceStructure(structureID);
            // Only a structure without a base enters this branch. For it the resource is loaded,
            // its StatusWieHauptressource flag is set, and the resource is saved before any
            // history is touched.
            if (!structureBaseID.HasValue)
            {
                var resource = getResourceForStructureID(structureID);

                if (!structureBaseID.HasValue)
                    resource.StatusWieHauptressource = structureBaseID.HasValue ? resource.StatusWieHauptressource : false;
                resource.MarkAsModified();
                UpdateEntity(new UpdateObject(resource));
            }
            Status_Historie resourceStateHistory;

            if (resourceStructure != null)
            {
                // Only a resource that follows its main resource gets history rows here. A false
                // or null flag skips this block, but the sub-structures below are still updated.
                if (resourceStructure.Ressource.StatusWieHauptressource == true)
                {
                    resourceStateHistory = GetActualResourceState(resourceStructure.ID_Ressource);
                    // With no current history row, nothing is closed and no new row is opened.
                    if (resourceStateHistory != null)
                    {
                        resourceStateHistory.MarkAsModified();
                        // The current row is closed by setting its end to the drag date.
                        resourceStateHistory.Ende = startDate;
                        UpdateEntity(new UpdateObject(resourceStateHistory));

                        // A new row is opened only when the state really differs, with Start and
                        // Ende both at the drag date. Example: current state 3 and base state 5
                        // close the row and start a row with state 5. If the base state is also 3,
                        // the row is only closed.
                        if (resourceStateHistory.ID_Status != resourceState.ID_Status)
                        {
                            resourceStateHistory = new Status_Historie();

                            resourceStateHistory.ID_Ressource = resourceStructure.ID_Ressource;
                            resourceStateHistory.ID_Status = resourceState.ID_Status;
                            resourceStateHistory.Start = startDate;
                            resourceStateHistory.Ende = startDate;
                            resourceStateHistory.MarkAsAdded();
                            UpdateEntity(new UpdateObject(resourceStateHistory));
                        }
                    }


                }
                //Wenn es Unterressourcen gibt, dann wird für die als Hauptressoucren gesetzte Unterressource die Ressourcenzustandsgeschichte aktualisiert.
                UpdateSubResourcesState(resourceStructure.ID, startDate, resourceState.ID_Status);
            }
        }

        /// <summary>
        /// Helper for the drag method above. The ResourceData helper is disposed once the resource
        /// is returned.
        /// </summary>
        private Ressource getResourceForStructureID(int structureID)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.getResourceForStructureID(structureID);
            }
        }

        /// <summary>
        /// Follows the same steps as the drag method, but the caller gives the state ID. A new
        /// history row is written whenever a current row exists, even if that row already has this
        /// state.
        /// </summary>
        public void UpdateDraggedResourceState(int resourceStructureID, DateTime startDate, int resourceStateID)
        {
            var resourceStructure = GetResourceStructure(resourceStructureID);
            Status_Historie resourceState;

            if (resourceStructure != null)
            {
                if (resourceStructure.Ressource.StatusWieHauptressource == true)
                {
                    resourceState = GetActualResourceState(resourceStructure.ID_Ressource);
                    if (resourceState != null)
                    {
                        resourceState.MarkAsModified();
                        resourceState.Ende = startDate;
                        UpdateEntity(new UpdateObject(resourceState));

                        // Closing the old row and adding the new one are two separate UpdateEntity
                        // calls. The new row starts and ends at startDate.
                        resourceState = new Status_Historie();

                        resourceState.ID_Ressource = resourceStructure.ID_Ressource;
                        resourceState.ID_Status = resourceStateID;
                        resourceState.Start = startDate;
                        resourceState.Ende = startDate;
                        resourceState.MarkAsAdded();
                        UpdateEntity(new UpdateObject(resourceState));
                    }
                }
                //Wenn es Unterressourcen gibt, dann wird für die als Hauptressoucren gesetzte Unterressource die Ressourcenzustandsgeschichte aktualisiert.
                UpdateSubResourcesState(resourceStructure.ID, startDate, resourceStateID);
            }
        }

        /// <summary>
        /// Walks the structure tree depth first through ID_Base. Each direct child whose resource
        /// follows its main resource gets its current history row closed and a new row with
        /// resourceStateID; then its own children are handled the same way. Example: base 1 with
        /// children 2 and 3, and 4 under 3, handles 2, then 3, then 4. The walk needs ID_Base links
        /// that form a tree, and it stops at structures without children.
        /// </summary>
        public void UpdateSubResourcesState(int resourceStructureBaseID, DateTime startDate, int resourceStateID)
        {
            Status_Historie resourceState;
            List<Ressourcenaufbau> subResourceStructures;
            try
            {
                // The children are read into a list before the loop, so the UpdateEntity calls
                // inside never run while the query is still being read. Include loads each child's
                // Ressource in the same query for the flag check.
                subResourceStructures = contextRM.Ressourcenaufbau
                    .Where(ra => ra.ID_Base == resourceStructureBaseID)
                    .Include(r => r.Ressource).ToList();

                foreach (Ressourcenaufbau subResourceStructure in subResourceStructures)
                {
                    // Children that do not follow their main resource keep their history, but
                    // their own children are still visited.
                    if (subResourceStructure.Ressource.StatusWieHauptressource == true)
                    {
                        resourceState = GetActualResourceState(subResourceStructure.ID_Ressource);
                        if (resourceState != null)
                        {
                            resourceState.MarkAsModified();
                            resourceState.Ende = startDate;
                            UpdateEntity(new UpdateObject(resourceState));

                            resourceState = new Status_Historie();

                            resourceState.ID_Ressource = subResourceStructure.ID_Ressource;
                            resourceState.ID_Status = resourceStateID;
                            resourceState.Start = startDate;
                            resourceState.Ende = startDate;
                            resourceState.MarkAsAdded();
                            UpdateEntity(new UpdateObject(resourceState));
                        }
                    }

                    //Wenn es Unterressourcen gibt, dann wird für die als Hauptressoucren gesetzte Unterressource die Ressourcenzustandsgeschichte aktualisiert.
                    UpdateSubResourcesState(subResourceStructure.ID, startDate, resourceStateID);
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Ressourcen in Kategorien

        /// <summary>
        /// Gives every structure below the base, at every depth, the category resourceCategoryID.
        /// Each one is saved through UpdateEntity before the walk descends into its children; the
        /// base structure itself is not changed here.
        /// </summary>
        public void UpdateSubResourcesCategory(int resourceStructureBaseID, int resourceCategoryID)
        {
            List<Ressourcenaufbau> subResourceStructures;

            try
            {
                subResourceStructures = contextRM.Ressourcenaufbau
                .Where(ra => ra.ID_Base == resourceStructureBaseID)
                .Include(r => r.Ressource)
                .ToList();

                foreach (Ressourcenaufbau subResourceStructure in subResourceStructures)
                {
                    // Each child is marked modified and then given the new category before it is
                    // handed to UpdateEntity.
                    subResourceStructure.MarkAsModified();
                    subResourceStructure.ID_Kategorie = resourceCategoryID;

                    UpdateEntity(new UpdateObject(subResourceStructure));

                    //Wenn die Ressource Unterressourcen hat, dann ...
                    UpdateSubResourcesCategory(subResourceStructure.ID, resourceCategoryID);
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Ressourcentypen

        /// <summary>
        /// From here on most public methods follow one pattern. A data helper is created on the
        /// shared contextRM, the call is passed through and its result returned, and the using
        /// block disposes the helper afterwards.
        /// </summary>
        public Typ GetResourceType(int resourceTypeID)
        {
            using (ResourceTypeData resourceTypeData = new ResourceTypeData(this.contextRM))
            {
                return resourceTypeData.getResourceType(resourceTypeID);
            }
        }

        /// <summary>
        /// Uses the same helper as GetResourceType but calls getResourceTypeComplete.
        /// </summary>
        public Typ GetResourceTypeComplete(int resourceTypeID)
        {
            using (ResourceTypeData resourceTypeData = new ResourceTypeData(this.contextRM))
            {
                return resourceTypeData.getResourceTypeComplete(resourceTypeID);
            }
        }

        public List<Typ> GetAllResourceTypes()
        {
            using (ResourceTypeData resourceTypeData = new ResourceTypeData(this.contextRM))
            {
                return resourceTypeData.getAllResourceTypes();
            }
        }

        /// <summary>
        /// The DataSet is handed to the helper, and whatever the helper returns goes back to the
        /// client.
        /// </summary>
        public DataSet fillResourceTypeStructure(DataSet resourceTypeStructure)
        {
            using (ResourceTypeData resourceTypeData = new ResourceTypeData(this.contextRM))
            {
                return resourceTypeData.fillResourceTypeStructure(resourceTypeStructure);
            }
        }

        public List<Typenaufbau> GetAllResourceTypeStructures()
        {
            using (ResourceTypeStructureData resourceTypeStructureData = new ResourceTypeStructureData(this.contextRM))
            {
                return resourceTypeStructureData.getAllResourceTypeStructures();
            }
        }

        public DataTable fillResourceTypeStructureTable(DataTable resourceTypeStructureTable)
        {
            using (ResourceTypeStructureData resourceTypeStructureData = new ResourceTypeStructureData(this.contextRM))
            {
                return resourceTypeStructureData.fillResourceTypeStructureTable(resourceTypeStructureTable);
            }
        }

        /// <summary>
        /// Returns the helper's dictionary of byte arrays keyed by string, as ResourceTypeData
        /// produces it.
        /// </summary>
        public Dictionary<String, byte[]> getResourceTypeImages()
        {
            using (ResourceTypeData resourceTypeData = new ResourceTypeData(this.contextRM))
            {
                return resourceTypeData.getResourceTypeImages();
            }
        }

        #endregion

        #region Wartungen

        /// <summary>
        /// Maintenance reads. Each goes through a new MachineCareData, MachineCareKindData or
        /// MachineCareTypeData on contextRM.
        /// </summary>
        public Wartung GetMachineCare(int machineCareID)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getMachineCare(machineCareID);
            }
        }

        public Wartung GetMachineCareComplete(int machineCareID)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getMachineCareComplete(machineCareID);
            }
        }

        public List<Wartung> getAllMachineCareForResource(int resourceId)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getAllMachineCareForResource(resourceId);
            }
        }

        public DataSet fillMachineCareStructure(DataSet machineCareStructure)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.fillMachineCareStructure(machineCareStructure);
            }
        }

        /// <summary>
        /// Both IDs are nullable and are passed unchanged to fillMachineCareTableForTypeAndKind.
        /// </summary>
        public DataSet fillMachineCareStructureForTypeAndKind(DataSet machineCareStructure,
            Nullable<int> machineCareTypeID, Nullable<int> machineCareKindID)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.fillMachineCareTableForTypeAndKind(machineCareStructure, machineCareTypeID, machineCareKindID);
            }
        }

        public List<Wartung> GetAllMachineCares()
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getAllMachineCares();
            }
        }

        public DataSet fillMachineCareKindStructure(DataSet machineCareKindStructure)
        {
            using (MachineCareKindData machineCareKindData = new MachineCareKindData(this.contextRM))
            {
                return machineCareKindData.fillMachineCareKindStructure(machineCareKindStructure);
            }
        }

        public List<Wartungsart> GetAllMachineCareKinds()
        {
            using (MachineCareKindData machineCareKindData = new MachineCareKindData(this.contextRM))
            {
                return machineCareKindData.getAllMachineCareKinds();
            }
        }

        public Wartungsart GetMachineCareKind(int machineCareKindID)
        {
            using (MachineCareKindData machineCareKindData = new MachineCareKindData(this.contextRM))
            {
                return machineCareKindData.getMachineCareKind(machineCareKindID);
            }
        }

        public DataTable fillMachineCareTypeTable(DataTable machineCareTypeTable)
        {
            using (MachineCareTypeData machineCareTypeData = new MachineCareTypeData(this.contextRM))
            {
                return machineCareTypeData.fillMachineCareTypeTable(machineCareTypeTable);
            }
        }

        public List<Wartungstyp> GetAllMachineCareTypes()
        {
            using (MachineCareTypeData machineCareTypeData = new MachineCareTypeData(this.contextRM))
            {
                return machineCareTypeData.getAllMachineCareTypes();
            }
        }

        public DataTable fillMachineCareKindTable(DataTable machineCareKindTable)
        {
            using (MachineCareKindData machineCareKindData = new MachineCareKindData(this.contextRM))
            {
                return machineCareKindData.fillMachineCareKindTable(machineCareKindTable);
            }
        }

        #endregion

        #region weitere Ordner und Tabs

        // --> Wartung

        public DataSet fillMachineCareStepStructureForMachineCare(DataSet machineCareStepStructure,
            int machineCareID)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.fillMachineCareStepStructureForMachineCare(machineCareStepStructure, machineCareID);
            }
        }

        // --> Wartung --> Wartungsschritte

        public List<Wartungsschritt> GetAllMachineCareSteps(int machineCareID)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getAllMachineCareStepsForMachineCare(machineCareID);
            }
        }

        public Wartungsschritt GetMachineCareStep(int machineCareStepID)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getMachineCareStep(machineCareStepID);
            }
        }

        /// <summary>
        /// includeInactive is passed on unchanged, and MachineCareStepData decides what it filters.
        /// </summary>
        public List<Wartungsschritt> getMachineCareStepsForResource(int resourceId, Boolean includeInactive)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getMachineCareStepsForResource(resourceId, includeInactive);
            }
        }

        // --> Wartung --> Intervall

        public Wartungsintervall getMachineCareInterval(int machineCareIntervalID)
        {
            // The four interval reads take the same interval ID. They differ only in which
            // MachineCareData method they call and so which interval type they return.
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getMachineCareInterval(machineCareIntervalID);
            }
        }

        public Wartungsintervall_Takt getMachineCareClockInterval(int machineCareIntervalID)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getMachineCareClockInterval(machineCareIntervalID);
            }
        }

        public Wartungsintervall_Zeit getMachineCareTimeInterval(int machineCareIntervalID)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getMachineCareTimeInterval(machineCareIntervalID);
            }
        }

        public Wartungsintervall_Laufzeit getMachineCareRuntimeInterval(int machineCareIntervalID)
        {
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getMachineCareRuntimeInterval(machineCareIntervalID);
            }
        }

        #endregion

        #region Ressourcenaufbauten

        /// <summary>
        /// baseID may be null and is passed to the helper unchanged.
        /// </summary>
        public TrackableCollection<Ressourcenaufbau> GetAllResourceStructuresByBaseID(Nullable<int> baseID)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getAllResourceStructuresForBaseID(baseID);
            }
        }

        /// <summary>
        /// The result is nullable, so the caller must handle a missing ID.
        /// </summary>
        public Nullable<int> GetRessourcenAufbauIDByName(string name)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getResourceStructureForResourceName(name);
            }
        }

        public TrackableCollection<Ressourcenaufbau> GetAllResourceStructuresByBaseAndCategoryID(Nullable<int> baseID, int categoryID)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getAllResourceStructuresForBaseAndCategoryID(baseID, categoryID);
            }
        }

        /// <summary>
        /// Both IDs go to the helper unchanged, and baseID may be null.
        /// </summary>
        public DataTable getResourceTreeViewTableForBaseAndCategoryID(Nullable<int> baseID, int resourceCategoryID)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getResourceTreeViewTableForBaseAndCategoryID(baseID, resourceCategoryID);
            }
        }

        public DataTable fillResourceTable(DataTable resourceTable)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.fillResourceTable(resourceTable);
            }
        }

        public DataTable fillResourceTableForSearch(DataTable resourceTable)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.fillResourceTableForSearch(resourceTable);
            }
        }

        /// <summary>
        /// Builds the resource table the way fillResourceTable does, then keeps only rows for
        /// resources that have at least one maintenance mapping.
        /// </summary>
        public DataTable fillResourceTableForMachineCareMessages(DataTable resourceTable)
        {
            using(ResourceData resourceData = new ResourceData(this.contextRM))
            {
                resourceTable = resourceData.fillResourceTable(resourceTable);
            }
            // The empty list is replaced by the helper's result inside the using block below.
            List<int> resourceIds = new List<int>();
            // The mapping helper is given this service as well as contextRM.
            using(MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                resourceIds = mappingMachineCareResourceData.getAllResourceIdsWithMachineCare();
            }
            // Resources stand in the ID column as "R#<ID>", categories as "RC#<ID>"
            var rows = resourceTable.AsEnumerable().Where(row => Convert.ToString(row["ID"]).StartsWith("R#") && resourceIds.Contains(Convert.ToInt32(Convert.ToString(row["ID"]).Substring(2)))).ToList();
            // The rows go into a clone, which keeps the table name that the serialisation needs
            DataTable machineCareTable = resourceTable.Clone();
            // Only rows that passed the filter are imported. For example, "R#42" is kept when 42
            // is in resourceIds, while "RC#7" fails at StartsWith, so Substring and ToInt32 never
            // run on it.
            rows.ForEach(row => machineCareTable.ImportRow(row));
            // Clone copies only the schema, so the returned table holds just the imported rows.
            return machineCareTable;
            
        }

        public DataTable getResourceCategoryTable()
        {
            using (ResourceCategoryStructureData resourceCategoryStructureData =
                    new ResourceCategoryStructureData(this.contextRM))
            {
                return resourceCategoryStructureData.getResourceCategoryTree();
            }
        }

        public DataTable fillResourceCategoryTable(DataTable resourceCategoryTable)
        {
            using (ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this.contextRM))
            {
                return resourceCategoryData.fillResourceCategoryTable(resourceCategoryTable);
            }
        }

        public DataTable fillResourceCategoryTableForSearch(DataTable resourceCategoryTable)
        {
            using (ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this.contextRM))
            {
                return resourceCategoryData.fillResourceCategoryTableForSearch(resourceCategoryTable);
            }
        }

        /// <summary>
        /// GetAllMainResourcesForResourceId uses this as the starting list of structures for a
        /// resource.
        /// </summary>
        public List<Ressourcenaufbau> GetAllResourceStructuresByResourceID(int resourceID)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getAllResourceStructuresForResourceID(resourceID);
            }
        }

        /// <summary>
        /// Collects the main resources above a resource. A structure flagged Hauptressource adds
        /// its own resource; any other structure with a base climbs to the base's resource and
        /// repeats from there. Example: an unflagged structure under base 5 leads to the resource
        /// of structure 5, and if that one is flagged, its resource is added. The list keeps
        /// duplicates when several structures lead to the same main resource.
        /// </summary>
        public List<Ressource> GetAllMainResourcesForResourceId(int resourceId)
        {
            List<Ressource> mainRessources = new List<Ressource>();
            List<Ressourcenaufbau> ressourcenAufbeuten = GetAllResourceStructuresByResourceID(resourceId);
            Boolean isHauptRessource;
            foreach(Ressourcenaufbau ra in ressourcenAufbeuten)
            {
                isHauptRessource = false;
                try
                {
                    // A null Hauptressource makes this cast throw, and the catch counts the
                    // structure as not main.
                    isHauptRessource = (Boolean) ra.Hauptressource;
                }
                catch 
                    {
                        isHauptRessource = false;
                }
                if (isHauptRessource)
                {
                    mainRessources.Add(GetResource(ra.ID_Ressource));
                }
                else
                {
                    //Ermittle Hauptressource der Unterressource
                    if(ra.ID_Base != null)
                    {
                        // Recurses on the base structure's resource. A structure with neither the
                        // flag nor a base adds nothing.
                        mainRessources.AddRange(GetAllMainResourcesForResourceId(GetResourceStructure(Convert.ToInt32(ra.ID_Base)).ID_Ressource));
                    }
                }
            }
            // The list is empty when no structure leads to a main resource.
            return mainRessources;
        }

        public List<Ressource> getAllSubResourcesForResource(int resourceId)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getAllSubResourcesForResource(resourceId);
            }
        }

        #endregion

        #region Ressourcen

        /// <summary>
        /// Resource reads by ID or by name each go through ResourceData.
        /// </summary>
        public Ressource GetResource(int resourceID)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.getResource(resourceID);
            }
        }

        public int GetResourceIDByName(string szResourceName)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.getResourceIdForName(szResourceName);
            }
        }

        // --> weitere Tabs und Inhalte in Ressource

        // --> Ressource --> Status Ressourcenmanagement

        public List<Status> GetAllResourceStates()
        {
            // State lists are read through ResourceStateData.
            using (ResourceStateData resourceStateData = new ResourceStateData(this.contextRM))
            {
                return resourceStateData.getAllResourceStates();
            }
        }

        public DataSet fillResourceStateStructure(DataSet resourceStateStructure)
        {
            using (ResourceStateData resourceStateData = new ResourceStateData(this.contextRM))
            {
                return resourceStateData.fillResourceStateStructure(resourceStateStructure);
            }
        }

        public DataTable fillResourceStateTable(DataTable resourceStateTable)
        {
            using (ResourceStateData resourceStateData = new ResourceStateData(this.contextRM))
            {
                return resourceStateData.fillResourceStateTable(resourceStateTable);
            }
        }

        // --> Ressource --> Stammdaten

        // --> --> Finanzen

        public Stamm_Finanz GetFinance(int resourceID)
        {
            // The master data reads below (finance, storage, drawing, runtime, illustration) each
            // take the resource ID and return what the matching helper finds for it.
            using (FinanceData financeData = new FinanceData(this.contextRM))
            {
                return financeData.getFinanceForResource(resourceID);
            }
        }

        // --> --> Platzierung

        public Stamm_Lagerort GetStorage(int resourceID)
        {
            using (StorageData storageData = new StorageData(this.contextRM))
            {
                return storageData.getStorageForResource(resourceID);
            }
        }

        // --> --> Dokumentation

        public Stamm_Zeichnung GetDrawing(int resourceID)
        {
            using (DrawingData drawingData = new DrawingData(this.contextRM))
            {
                return drawingData.getDrawingForResource(resourceID);
            }
        }

        public Stamm_Laufzeit GetRuntime(int resourceID)
        {
            using (RuntimeData runtimeData = new RuntimeData(this.contextRM))
            {
                return runtimeData.getRuntimeForResource(resourceID);
            }
        }

        // --> --> Abbildung

        public Stamm_Abbildung GetIllustration(int resourceID)
        {
            using (IllustrationData illustrationData = new IllustrationData(this.contextRM))
            {
                return illustrationData.getIllustrationForResource(resourceID);
            }
        }

        /// <summary>
        /// Passes the resource ID and path to the helper and returns its answer.
        /// </summary>
        public Boolean GetIllustrationUsedByOtherResource(int resourceID, string path)
        {
            using (IllustrationData illustrationData = new IllustrationData(this.contextRM))
            {
                return illustrationData.getIllustrationUsedByOtherResource(resourceID, path);
            }
        }

        // --> --> Dokumente

        public Stamm_Dokument GetDocument(string path, int resourceID)
        {
            // Documents are looked up by path together with the resource ID, not by an ID of their
            // own.
            using (DocumentData documentData = new DocumentData(this.contextRM))
            {
                return documentData.getDocumentForPathAndResource(path, resourceID);
            }
        }

        public List<Stamm_Dokument> GetAllDocumentsByResourceID(int resourceID)
        {
            using (DocumentData documentData = new DocumentData(this.contextRM))
            {
                return documentData.getAllDocumentsByResourceID(resourceID);
            }
        }

        public Boolean GetDocumentUsedByOtherRessource(int resourceID, string path)
        {
            using (DocumentData documentData = new DocumentData(this.contextRM))
            {
                return documentData.getDocumentUsedByOtherRessource(resourceID, path);
            }
        }

        public DataSet fillDocumentStructureForResource(DataSet documentStructure, int resourceID)
        {
            using (DocumentData documentData = new DocumentData(this.contextRM))
            {
                return documentData.fillDocumentStructureForResource(documentStructure, resourceID);
            }
        }

        #endregion

        /// <summary>
        /// These three values come from this assembly's application settings and are returned as
        /// stored.
        /// </summary>
        public string getPortalPath()
        {
            return RENRILIO.Service.BAPI.Properties.Settings.Default.PortalPath;
        }

        public string getUsername()
        {
            return global::RENRILIO.Service.BAPI.Properties.Settings.Default.Username;
        }

        public string getUserPassword()
        {
            return global::RENRILIO.Service.BAPI.Properties.Settings.Default.UserPassword;
        }

        #region Wartung

        /// <summary>
        /// Maintenance mapping reads. MappingMachineCareResourceData takes this service as a second
        /// argument besides contextRM.
        /// </summary>
        public Zuordnung_Wartung_Ressource GetMappingMachineCareResource(Nullable<int> ID)
        {
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.getMappingMachineCareResource(ID);
            }
        }

        public List<Zuordnung_Wartung_Ressource> GetMachineCareMappingsByResourceIDForRM(int resourceID)
        {
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.getMachineCareMappingsByResourceIDForRM(resourceID);
            }
        }

        public List<Zuordnung_Wartung_Ressource> GetMachineCareMappingByResourceID(int resourceID)
        {
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.getMachineCareMappingByResourceID(resourceID);
            }

        }

        /// <summary>
        /// The check goes through ResourceCategoryData, with all three values passed on unchanged.
        /// </summary>
        public bool isNewIAAlreadyCreated(int resID, int IDBs, String name)
        {
            using (ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this.contextRM))
            {
                return resourceCategoryData.isNewIAAlreadyCreated(resID, IDBs, name);
            }
        }


        public List<Zuordnung_Wartung_Ressource> GetAllMachineCareMappingsByResourceID(int resourceID)
        {
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.getAllMachineCareMappingsByResourceID(resourceID);
            }
        }

        public DataSet fillMachineCareStructureForResource(DataSet machineCareStructure,
            int resourceID)
        {
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.fillMachineCareStructureForResource(machineCareStructure, resourceID);
            }
        }

        #endregion

        #region Zustände

        /// <summary>
        /// Returns the resource's current history row as the helper finds it. The drag and
        /// sub-resource methods above treat null as having no current row and then write nothing.
        /// </summary>
        public Status_Historie GetActualResourceState(int resourceID)
        {
            using (ResourceStateHistoryData resourceStateHistoryData = new ResourceStateHistoryData(this.contextRM))
            {
                return resourceStateHistoryData.getActualResourceState(resourceID);
            }
        }

        /// <summary>
        /// The drag method uses this to find the state that the new base passes on. The ID may be
        /// null.
        /// </summary>
        public Status_Historie getResourceStateForStructureBaseID(Nullable<int> structureBaseID)
        {
            using (ResourceStateHistoryData resourceStateHistoryData = new ResourceStateHistoryData(this.contextRM))
            {
                return resourceStateHistoryData.getResourceStateForStructureBaseID(structureBaseID);
            }
        }

        #endregion Zustände

        #endregion
    }
}
