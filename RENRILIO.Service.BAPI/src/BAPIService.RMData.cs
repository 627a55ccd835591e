/*
 * Exposes the resource-management and production reads and writes of BAPIService as thin methods.
 * Most of them build a fresh data-access helper over one of the two shared context fields, call
 * one method on it and return that result unchanged. Most helpers get contextRM, while plan data,
 * workstation and MDE helpers get contextBDE; four helper types also receive this service
 * instance. Each helper lives only inside a using block, so it is disposed whether the call
 * returns or throws, while every call reuses the same context fields. getResourceOrderForDateTime
 * is the one method that chains two helpers, reading a booking record on the RM side and then an
 * order number on the BDE side.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;

using RENRILIO.Model.Shared;

#endregion

namespace RENRILIO.Service.BAPI
{
    public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
    {
        #region Ressourcenstatus

        /// <summary>
        /// Looks up one status by its ID through a ResourceStateData helper built on contextRM.
        /// Whatever the helper returns, including for an unknown ID, is passed back unchanged.
        /// </summary>
        public Status GetResourceState(int resourceStateID)
        {
            // The helper is created for this call only. Because the return sits inside the using
            // block, the helper is disposed before the caller receives the value.
            using (ResourceStateData resourceStateData = new ResourceStateData(this.contextRM))
            {
                return resourceStateData.getResourceState(resourceStateID);
            }
        }

        /// <summary>
        /// The argument is a resource ID, not a status ID as in GetResourceState, and the whole
        /// history list for that resource comes back as the helper builds it.
        /// </summary>
        public List<Status_Historie> GetResourceStateHistory(int resourceID)
        {
            using (ResourceStateHistoryData resourceStateHistoryData = new ResourceStateHistoryData(this.contextRM))
            {
                return resourceStateHistoryData.getResourceStateHistory(resourceID);
            }
        }

        #endregion

        #region Wartungsschritte

        /// <summary>
        /// Adds nothing of its own and forwards to getMachineCareIllustrationForMachineCareStep, so
        /// a change to the lookup belongs there and both names keep behaving alike.
        /// </summary>
        public Wartungsabbildung GetMachineCareIllustration(int machineCareStepID)
        {
            return this.getMachineCareIllustrationForMachineCareStep(machineCareStepID);
        }

        /// <summary>
        /// Builds the MachineCareStepData helper over contextRM. The same helper type backs every
        /// method in this region, each with its own instance.
        /// </summary>
        public Wartungsabbildung getMachineCareIllustrationForMachineCareStep(int machineCareStepID)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getMachineCareIllustrationForMachineCareStep(machineCareStepID);
            }
        }

        /// <summary>
        /// Passes both the step ID and the path to the helper and returns its Boolean as is; the
        /// path is not checked or normalised here.
        /// </summary>
        public Boolean getDocumentUsedInOtherMachineCareSteps(int machineCareStepId, string path)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getDocumentUsedInOtherMachineCareSteps(machineCareStepId, path);
            }
        }

        /// <summary>
        /// Looks up by file path rather than by ID. The string reaches
        /// getMachineCareDocumentForFilePath unchanged, so any handling of case or separators
        /// happens only inside that helper.
        /// </summary>
        public Wartungsdokument GetMachineCareDocumentByPath(string filePath)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getMachineCareDocumentForFilePath(filePath);
            }
        }

        /// <summary>
        /// Same shape as getDocumentUsedInOtherMachineCareSteps but calls the illustration check,
        /// so documents and illustrations are tested separately for the same step and path.
        /// </summary>
        public Boolean getIllustrationUsedInOtherMachineCareSteps(int machineCareStepId, string path)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getIllustrationUsedInOtherMachineCareSteps(machineCareStepId, path);
            }
        }

        /// <summary>
        /// The caller supplies the DataSet to fill. The method returns the helper's result rather
        /// than the argument, so the returned reference is the one to use.
        /// </summary>
        public DataSet fillMachineCareStepDocumentStructureForMachineCareStep(DataSet machineCareStepDocumentStructure, int machineCareStepID)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.fillMachineCareStepDocumentStructureForMachineCareStep(machineCareStepDocumentStructure, machineCareStepID);
            }
        }

        /// <summary>
        /// Returns every document attached to one machine care step, as listed by
        /// getAllMachineCareDocumentsForMachineCareStep.
        /// </summary>
        public List<Wartungsdokument> GetAllMachineCareDocuments(int machineCareStepID)
        {
            using (MachineCareStepData machineCareStepData = new MachineCareStepData(this.contextRM))
            {
                return machineCareStepData.getAllMachineCareDocumentsForMachineCareStep(machineCareStepID);
            }
        }

        #endregion

        #region Ressourcenkategorien

        /// <summary>
        /// Takes no filter and asks the helper for all resource categories.
        /// </summary>
        public List<Kategorie> GetAllResourceCategories()
        {
            using (ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this.contextRM))
            {
                return resourceCategoryData.getAllResourceCategories();
            }
        }

        /// <summary>
        /// Returns category images as raw byte arrays keyed by string; the keys and the image
        /// format are whatever ResourceCategoryData produces.
        /// </summary>
        public Dictionary<String, byte[]> getResourceCategoryImages()
        {
            using (ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this.contextRM))
            {
                return resourceCategoryData.getResourceCategoryImages();
            }
        }

        public Kategorie GetResourceCategory(int resourceCategoryID)
        {
            using (ResourceCategoryData resourceCategoryData = new ResourceCategoryData(this.contextRM))
            {
                return resourceCategoryData.getResourceCategory(resourceCategoryID);
            }
        }

        /// <summary>
        /// baseID is nullable and passed through unchecked, so a null base reaches the helper as
        /// null. The result is a TrackableCollection rather than a plain List.
        /// </summary>
        public TrackableCollection<Kategorienaufbau> GetAllResourceCategoryStructuresByBaseID(Nullable<int> baseID)
        {
            using (ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this.contextRM))
            {
                return resourceCategoryStructureData.getAllResourceCategoryStructuresByBaseID(baseID);
            }
        }

        /// <summary>
        /// Handles baseID the same way as the method above, but the helper returns a DataTable for
        /// a tree view instead of entities.
        /// </summary>
        public DataTable getResourceCategoryTreeViewTableForBaseID(Nullable<int> baseID)
        {
            using (ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this.contextRM))
            {
                return resourceCategoryStructureData.getResourceCategoryTreeViewTableForBaseID(baseID);
            }
        }

        /// <summary>
        /// Each structure method opens its own helper, so calling this count and then the list uses
        /// two separate helper lifetimes. Rows added in between can make the two disagree.
        /// </summary>
        public int getNumberOfResourceCategoryStructuresForBaseID(Nullable<int> baseID)
        {
            using (ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this.contextRM))
            {
                return resourceCategoryStructureData.getNumberOfResourceCategoryStructuresForBaseID(baseID);
            }
        }

        /// <summary>
        /// Single structure lookup by its own ID, independent of any base ID.
        /// </summary>
        public Kategorienaufbau GetResourceCategoryStructure(int resourceCategoryStructureID)
        {
            using (ResourceCategoryStructureData resourceCategoryStructureData = new ResourceCategoryStructureData(this.contextRM))
            {
                return resourceCategoryStructureData.getResourceCategoryStructure(resourceCategoryStructureID);
            }
        }

        #endregion

        #region Ressourcenaufbauten

        /// <summary>
        /// Reads one resource structure by ID through ResourceStructureData on contextRM.
        /// </summary>
        public Ressourcenaufbau GetResourceStructure(int resourceStructureID)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getResourceStructure(resourceStructureID);
            }
        }

        /// <summary>
        /// Maps a terminal number to a resource structure ID. The return type is
        /// Nullable&lt;int&gt;, so callers must be ready for null.
        /// </summary>
        public Nullable<int> GetResourceStructureIDByVTTermNum(int vttermNum)
        {
            using (ResourceStructureData resourceStructureData = new ResourceStructureData(this.contextRM))
            {
                return resourceStructureData.getResourceStructureIdByVTTermNum(vttermNum);
            }
        }

        #endregion

        #region Ressourcen

        /// <summary>
        /// Returns the helper's lock flag for the resource as is.
        /// </summary>
        public Boolean IsResourceLocked(int resourceID)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.isResourceLocked(resourceID);
            }
        }

        public List<Ressource> GetAllResources()
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.getAllResources();
            }
        }

        /// <summary>
        /// Unlike its neighbours, this method catches every exception. Helper construction, the
        /// table query and the disposal at the end of the using block all sit inside the try.
        /// Success is reported as an UpdateResponse with true, the DataTable wrapped in an
        /// UpdateObject, and null as the third argument.
        /// </summary>
        public UpdateResponse GetAllResourcesAsDatatable()
        {
            try
            {
                using (ResourceData resourceData = new ResourceData(this.contextRM))
                {
                    return new UpdateResponse(true, new UpdateObject(resourceData.getAllResourcesAsDataTable()), null);
                }
            }
            catch (Exception excep)
            {
                // Logs the failure together with the exception before converting it, so the error
                // is recorded on the service side as well as returned.
                ServiceLog.Logging.Error("Laden aller Ressourcen als Tabelle fehlgeschlagen. - ", excep);
                // Builds the failure response from the caught exception, so errors raised inside
                // the try never propagate to the caller.
                return this.CreateUpdateResponseByException(excep);
            }
        }

        /// <summary>
        /// Passes the caller's table to the helper and returns the helper's result, which callers
        /// should use as the filled table.
        /// </summary>
        public DataTable fillMainResourceTable(DataTable mainResourceTable)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.fillMainResourceTable(mainResourceTable);
            }
        }

        /// <summary>
        /// Same pattern as fillMainResourceTable, restricted to the sub-resources of resourceID.
        /// </summary>
        public DataTable fillSubResourceTableForResource(DataTable resourceTable, int resourceID)
        {
            using (ResourceData resourceData = new ResourceData(this.contextRM))
            {
                return resourceData.fillSubResourceTableForResource(resourceTable, resourceID);
            }
        }

        // --> Ressource --> Ersatzteile

        public Stamm_Ersatzteil GetSparePart(int resourceID)
        {
            // Looks up the spare part master record keyed by a resource ID.
            // GetSpareFileInformation below is an alias of this method.
            using (SparePartData sparePartData = new SparePartData(this.contextRM))
            {
                return sparePartData.getSparePart(resourceID);
            }
        }

        /// <summary>
        /// Checks whether the spare part at path is also used by a resource other than resourceID,
        /// returning the helper's Boolean unchanged.
        /// </summary>
        public Boolean GetSparepartUsedByOtherRessource(int resourceID, string path)
        {
            using (SparePartData sparePartData = new SparePartData(this.contextRM))
            {
                return sparePartData.getSparepartUsedByOtherRessource(resourceID, path);
            }
        }

        /// <summary>
        /// Pure alias of GetSparePart, so it returns the same Stamm_Ersatzteil record rather than a
        /// separate file entity.
        /// </summary>
        public Stamm_Ersatzteil GetSpareFileInformation(int resourceId)
        {
            return this.GetSparePart(resourceId);
        }

        /// <summary>
        /// Lists the spare part mappings of one maintenance action through the
        /// MappingSparePartMaintenanceAction helper on contextRM.
        /// </summary>
        public List<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> GetUsedSpare(int actionId)
        {
            using (MappingSparePartMaintenanceAction mappingSparePartMaintenanceAction = new MappingSparePartMaintenanceAction(this.contextRM))
            {
                return mappingSparePartMaintenanceAction.getUsedSpareForMaintenanceAction(actionId);
            }
        }

        /// <summary>
        /// Both the article name and resourceId go to the helper, and the string it returns is
        /// passed back unchanged.
        /// </summary>
        public string getArticleNumberFromName(string articleName, int resourceId)
        {
            using (SparePartData sparePartData = new SparePartData(this.contextRM))
            {
                return sparePartData.getArticleNumberFromName(articleName, resourceId);
            }
        }

        #endregion

        #region Buchungssätze Produktion

        /// <summary>
        /// Forwards a_iID to getResourcePieces and returns its TrackableCollection of
        /// Ressource_Menge.
        /// </summary>
        public TrackableCollection<Ressource_Menge> GetResourceMenge(int a_iID)
        {
            using (ResourcePiecesData resourcePiecesData = new ResourcePiecesData(this.contextRM))
            {
                return resourcePiecesData.getResourcePieces(a_iID);
            }
        }

        /// <summary>
        /// Reads the runtime record for a_iID through ResourceRuntimeData.
        /// </summary>
        public Ressource_Laufzeit GetResourceLaufzeit(int a_iID)
        {
            using (ResourceRuntimeData resourceRuntimeData = new ResourceRuntimeData(this.contextRM))
            {
                return resourceRuntimeData.getResourceRuntime(a_iID);
            }
        }

        /// <summary>
        /// ReservationSentencesProductionData is handed this service instance as well as contextRM.
        /// Every method in this group creates a new one per call.
        /// </summary>
        public Buchungssatz_Produktion GetBuchungssatz_Produktion(int a_iBSID)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.getReservationSentencesProduction(a_iBSID);
            }
        }

        /// <summary>
        /// Searches the booking records of one terminal between a_dtfrom and a_dtto for one call
        /// index. The bounds are passed on as given, with no check here that a_dtfrom precedes
        /// a_dtto.
        /// </summary>
        public List<Buchungssatz_Produktion> FindBuchungssatz_ProduktionForBrRsn(int a_iVTTERMNUM, DateTime a_dtfrom, DateTime a_dtto, int a_callindex)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.FindReserverationSentencesProductionForBreakReason(a_iVTTERMNUM, a_dtfrom, a_dtto, a_callindex);
            }
        }

        /// <summary>
        /// Links booking record a_iBSID to every resource ID in a_lstRessource in one helper call,
        /// and returns the helper's Boolean.
        /// </summary>
        public Boolean CreateZuordnung_Buchungssatz_Ressource(int a_iBSID, List<int> a_lstRessource)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.createMappingReservationSentencesProductionResource(a_iBSID, a_lstRessource);
            }
        }

        /// <summary>
        /// Same pattern as the resource mapping above, but links the record to plan data call
        /// indexes.
        /// </summary>
        public Boolean CreateZuordnung_Buchungssatz_Plandata(int a_iBSID, List<int> a_lstCallindex)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.createMappingReservationSentencesProductionPlanData(a_iBSID, a_lstCallindex);
            }
        }

        /// <summary>
        /// Returns the latest booking record of a resource, as chosen by
        /// getLastReservationSentencesProductionForResource.
        /// </summary>
        public Buchungssatz_Produktion GetLastBuchungssatzForResource(int resourceID)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.getLastReservationSentencesProductionForResource(resourceID);
            }
        }

        /// <summary>
        /// Der Auftrag wird über den ersten zugeordneten Arbeitsgang (CallIndex) des Buchungssatzes ermittelt,
        /// der zum angegebenen Zeitpunkt aktiv ist. Ohne Buchungssatz oder Zuordnung wird null zurückgeliefert.
        /// </summary>
        public string getResourceOrderForDateTime(int idResource, DateTime start)
        {
            // Declared outside the first using block so the record is still in scope after that
            // helper is disposed and the BDE helper is opened.
            Buchungssatz_Produktion reservationSentence;
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                // Asks the RM helper for the booking record that covers the resource at the given
                // instant.
                reservationSentence = data.getResourceAccountingRecordForDateTime(idResource, start);
            }
            // The Count check must stay before the [0] access below, or a record with no plan data
            // mapping would throw. Both that case and a missing record end in null.
            if (reservationSentence == null || reservationSentence.Zuordnung_Buchungssatz_Plandata.Count == 0)
                return null;

            // Only the first mapping's CallIndex is used. With mappings holding CallIndex 17 and
            // then 42, only 17 is looked up and 42 is ignored. PlanDataData is built on contextBDE
            // like the other plan data methods.
            using (PlanDataData planDataData = new PlanDataData(this.contextBDE, this))
            {
                BDEPLANDATA orderStep = planDataData.getOrderStepForOrder(reservationSentence.Zuordnung_Buchungssatz_Plandata[0].CallIndex);
                // A missing order step also yields null, so callers cannot tell it apart from a
                // missing booking record by the result alone.
                return (orderStep != null) ? orderStep.ORDERNUM : null;
            }
        }

        /// <summary>
        /// Reads a quantity item using the caller's Buchungssatz_Produktion_Menge as input, and
        /// returns the helper's result rather than the argument.
        /// </summary>
        public Buchungssatz_Produktion_Menge GetBuchungssatz_Produktion_MengeItem(Buchungssatz_Produktion_Menge a_pmitem)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.getReservationSentencesProductionPieces(a_pmitem);
            }
        }

        /// <summary>
        /// Write counterpart of the method above. The item goes to
        /// writeReservationSentencesProductionPieces, and the returned item is the one the caller
        /// should keep.
        /// </summary>
        public Buchungssatz_Produktion_Menge WriteBuchungssatz_Produktion_MengeItem(Buchungssatz_Produktion_Menge a_pmitem)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.writeReservationSentencesProductionPieces(a_pmitem);
            }
        }

        /// <summary>
        /// Finds the booking record tied to one maintenance task ID.
        /// </summary>
        public Buchungssatz_Produktion GetBuchungssatzForInstandhaltungsauftrag(int idInstandhaltungsauftrag)
        {
            using (ReservationSentencesProductionData data = new ReservationSentencesProductionData(this.contextRM, this))
            {
                return data.getReservationSentencesProductionForMaintenanceTask(idInstandhaltungsauftrag);
            }
        }

        // --> Plandaten, Arbeitsplatz und MDE (BDE)

        public int GetCallIndex(int vttermNum, string orderNum, int callNum, int orderStep)
        {
            // Resolves a call index from terminal, order number, call number and order step, all
            // passed on unchanged. The int result has no null case, so any not-found value comes
            // from getCallIndex.
            using (PlanDataData planDataData = new PlanDataData(this.contextBDE, this))
            {
                return planDataData.getCallIndex(vttermNum, orderNum, callNum, orderStep);
            }
        }

        /// <summary>
        /// Uses the same four keys as GetCallIndex but returns the tool string.
        /// </summary>
        public string GetTool(int vttermNum, string orderNum, int callNum, int orderStep)
        {
            using (PlanDataData planDataData = new PlanDataData(this.contextBDE, this))
            {
                return planDataData.getTool(vttermNum, orderNum, callNum, orderStep);
            }
        }

        /// <summary>
        /// Takes the terminal number as short, unlike the int vttermNum of the plan data methods.
        /// WorkstationData gets contextBDE only, without this service.
        /// </summary>
        public string GetWorkstationName(short vtterm)
        {
            using (WorkstationData workstationData = new WorkstationData(this.contextBDE))
            {
                return workstationData.getWorkstationName(vtterm);
            }
        }

        /// <summary>
        /// Forwards to GetMdeDataForMdeCounter and returns its result unchanged.
        /// </summary>
        public MDEDATA GetMDEData(int mdeCounter)
        {
            return this.GetMdeDataForMdeCounter(mdeCounter);
        }

        /// <summary>
        /// No try/catch here, unlike GetAllResourcesAsDatatable, so the UpdateResponse is whatever
        /// updateMDEData builds. contextBDE without the this qualifier is the same field used
        /// elsewhere.
        /// </summary>
        public UpdateResponse UpdateMDEData(UpdateObject entityValue)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.updateMDEData(entityValue);
            }
        }

        #endregion

        #region Instandhaltung

        /// <summary>
        /// Maps a state name to its ID. The name is passed as given, so it must match exactly what
        /// the helper compares against.
        /// </summary>
        public int GetMaintenanceTaskStateIdFromName(string maintenancetaskStateName)
        {
            using (MaintenanceTaskStateData maintenanceTaskStateData = new MaintenanceTaskStateData(this.contextRM))
            {
                return maintenanceTaskStateData.getMaintenanceTaskStateIdForName(maintenancetaskStateName);
            }
        }

        /// <summary>
        /// Reads one task state by ID through MaintenanceTaskStateData.
        /// </summary>
        public InstandhaltungsauftragsStatus GetMaintenanceTaskState(int id)
        {
            using (MaintenanceTaskStateData maintenanceTaskStateData = new MaintenanceTaskStateData(this.contextRM))
            {
                return maintenanceTaskStateData.getMaintenanceTaskState(id);
            }
        }

        /// <summary>
        /// Returns the user IDs in one action's history as nullable shorts, so the list type allows
        /// null entries.
        /// </summary>
        public List<Int16?> GetUsersInMaintenanceHistoryForMaintenanceAction(int actionId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getUsersInMaintenanceHistoryForMaintenanceAction(actionId);
            }
        }

        /// <summary>
        /// Same as the action variant above, but collects user IDs across the history of a whole
        /// task.
        /// </summary>
        public List<Int16?> GetUsersInMaintenanceHistoryForMaintenanceTask(int taskId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getUsersInMaintenanceHistoryForMaintenanceTask(taskId);
            }
        }

        /// <summary>
        /// Returns the action entities of one task.
        /// </summary>
        public List<Instandhaltungsmaßnahme> GetMaintenanceActionsForTask(int taskId)
        {
            using (MaintenanceActionData maintenanceActionData = new MaintenanceActionData(this.contextRM))
            {
                return maintenanceActionData.getMaintenanceActionsForTask(taskId);
            }
        }

        /// <summary>
        /// Uses the same task ID as GetMaintenanceActionsForTask, but returns
        /// MaintenanceActionDetails objects instead of Instandhaltungsmaßnahme entities.
        /// </summary>
        public List<MaintenanceActionDetails> getMaintenanceActionDetailsForTask(int taskId)
        {
            using (MaintenanceActionData maintenanceActionData = new MaintenanceActionData(this.contextRM))
            {
                return maintenanceActionData.getMaintenanceActionDetailsForTask(taskId);
            }
        }

        /// <summary>
        /// Lists maintenance actions by resource rather than by task.
        /// </summary>
        public List<Instandhaltungsmaßnahme> GetMaintenanceActionsForResource(int resourceId)
        {
            using (MaintenanceActionData maintenanceActionData = new MaintenanceActionData(this.contextRM))
            {
                return maintenanceActionData.getMaintenanceActionsForResource(resourceId);
            }
        }

        public Instandhaltungsmaßnahme GetMaintenanceAction(int id)
        {
            using (MaintenanceActionData maintenanceActionData = new MaintenanceActionData(this.contextRM))
            {
                return maintenanceActionData.getMaintenanceAction(id);
            }
        }

        /// <summary>
        /// This and the next lookup, plus GetMaintenanceTaskWithHist, take a task ID and differ
        /// only in which helper method they call.
        /// </summary>
        public Instandhaltungsauftrag GetMaintenanceTask(int id)
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getMaintenanceTask(id);
            }
        }

        /// <summary>
        /// Calls getMaintenanceTaskComplete for the same ID that GetMaintenanceTask takes.
        /// </summary>
        public Instandhaltungsauftrag GetMaintenanceTaskComplete(int maintenanceTaskID)
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getMaintenanceTaskComplete(maintenanceTaskID);
            }
        }

        /// <summary>
        /// Returns all tasks without a filter.
        /// </summary>
        public List<Instandhaltungsauftrag> GetAllMaintenanceTasks()
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getAllMaintenanceTasks();
            }
        }

        /// <summary>
        /// Returns only the tasks the helper treats as open.
        /// </summary>
        public List<Instandhaltungsauftrag> GetOpenMaintenanceTasks()
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getAllOpenMaintenanceTasks();
            }
        }

        /// <summary>
        /// Single-task counterpart of GetOpenMaintenanceTasks, so the open filter applies to this
        /// lookup too.
        /// </summary>
        public Instandhaltungsauftrag GetOpenMaintenanceTask(int taskId)
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getOpenMaintenanceTask(taskId);
            }
        }

        /// <summary>
        /// Calls getMaintenanceTaskWithHistory for the same ID that GetMaintenanceTask takes.
        /// </summary>
        public Instandhaltungsauftrag GetMaintenanceTaskWithHist(int id)
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getMaintenanceTaskWithHistory(id);
            }
        }

        /// <summary>
        /// resourceIds is passed through unchanged, so an empty list or null reaches the helper as
        /// is.
        /// </summary>
        public List<MaintenanceTaskListInfo> getAllMaintenanceTaskListInfo(List<int> resourceIds)
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getAllMaintenanceTaskListInfo(resourceIds);
            }
        }

        /// <summary>
        /// Single-task counterpart of getAllMaintenanceTaskListInfo.
        /// </summary>
        public MaintenanceTaskListInfo getMaintenanceTaskListInfo(int taskId)
        {
            using (MaintenanceTaskData maintenanceTaskData = new MaintenanceTaskData(this.contextRM))
            {
                return maintenanceTaskData.getMaintenanceTaskListInfo(taskId);
            }
        }

        // --> Instandhaltung --> Historie

        public List<Instandhaltung_Historie> GetAllMaintenanceHistories()
        {
            // Returns the whole maintenance history without a filter.
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getAllMaintenanceHistories();
            }
        }

        /// <summary>
        /// Filters the history by task ID.
        /// </summary>
        public List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceTask(int taskId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getMaintenanceHistoryForMaintenanceTask(taskId);
            }
        }

        /// <summary>
        /// Filters the history by action ID.
        /// </summary>
        public List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceAction(int actionId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getMaintenanceHistoryForMaintenanceAction(actionId);
            }
        }

        /// <summary>
        /// userId is an int here, while the user lists above hold Int16?, so IDs taken from those
        /// lists must be unwrapped from null and converted first.
        /// </summary>
        public List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceTaskAndUser(int maintenanceTaskId, int userId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getMaintenanceHistoryForMaintenanceTaskAndUser(maintenanceTaskId, userId);
            }
        }

        /// <summary>
        /// Same user filter as the task variant above, applied to one action's history.
        /// </summary>
        public List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceActionAndUser(int maintenanceActionId, int userId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getMaintenanceHistoryForMaintenanceActionAndUser(maintenanceActionId, userId);
            }
        }

        /// <summary>
        /// Returns the one history entry the helper identifies as the creation record of the task.
        /// </summary>
        public Instandhaltung_Historie GetCreatedEntryForMaintenanceTask(int taskId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getCreatedEntryForMaintenanceTask(taskId);
            }
        }

        /// <summary>
        /// Reads a single history entry by its own ID.
        /// </summary>
        public Instandhaltung_Historie GetMaintenanceHistory(int historyId)
        {
            using (MaintenanceHistoryData maintenanceHistoryData = new MaintenanceHistoryData(this.contextRM))
            {
                return maintenanceHistoryData.getMaintenanceHistory(historyId);
            }
        }

        // --> Instandhaltung --> Ergriffene Maßnahmen

        public List<ErgriffeneMaßnahme> GetAllActionDone()
        {
            // Returns all taken-action entries through ActionDoneData on contextRM.
            using (ActionDoneData actionDoneData = new ActionDoneData(this.contextRM))
            {
                return actionDoneData.getAllActionDone();
            }
        }

        /// <summary>
        /// Looks up by text ID, not by the primary key that GetActionDone below expects.
        /// </summary>
        public ErgriffeneMaßnahme GetActionDoneFromTextId(int textId)
        {
            using (ActionDoneData actionDoneData = new ActionDoneData(this.contextRM))
            {
                return actionDoneData.getActionDoneFromTextID(textId);
            }
        }

        /// <summary>
        /// Primary key lookup, as opposed to the text ID lookup above.
        /// </summary>
        public ErgriffeneMaßnahme GetActionDone(int actionDoneId)
        {
            using (ActionDoneData actionDoneData = new ActionDoneData(this.contextRM))
            {
                return actionDoneData.getActionDone(actionDoneId);
            }
        }

        // --> Instandhaltung --> Reparaturtexte

        public List<Reparaturtext> GetAllRepairTextByBreakReasonID(int nBreakReasonID)
        {
            // Lists the repair texts of one break reason ID.
            using (RepairTextData repairTextData = new RepairTextData(this.contextRM))
            {
                return repairTextData.getAllRepairTextByBreakReasonID(nBreakReasonID);
            }
        }

        /// <summary>
        /// Fills the caller's DataSet for one break reason and returns the helper's result, as with
        /// the other fill methods.
        /// </summary>
        public DataSet fillRepairTextStructureForBreakReason(DataSet repairTextStructure, int breakReasonID)
        {
            using (RepairTextData repairTextData = new RepairTextData(this.contextRM))
            {
                return repairTextData.fillRepairTextStructureForBreakReason(repairTextStructure, breakReasonID);
            }
        }

        /// <summary>
        /// Reads one repair text by its ID.
        /// </summary>
        public Reparaturtext GetRepairText(int nRepairTextID)
        {
            using (RepairTextData repairTextData = new RepairTextData(this.contextRM))
            {
                return repairTextData.getRepairText(nRepairTextID);
            }
        }

        #endregion

        #region Wartungen

        public List<Wartung> GetAllMachineCaresComplete()
        {
            // Returns all machine care records, in whatever depth getAllMachineCaresComplete
            // loads.
            using (MachineCareData machineCareData = new MachineCareData(this.contextRM))
            {
                return machineCareData.getAllMachineCaresComplete();
            }
        }

        public List<Zuordnung_Wartung_Ressource> GetZeitintervallWartungen()
        {
            // Builds MappingMachineCareResourceData with contextRM and this service, and returns
            // the mappings selected by getMachineCaresWithClockInterval.
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.getMachineCaresWithClockInterval();
            }
        }

        public UpdateResponse createMappingMachineCareResource(int machineCareID, int resourceID)
        {
            // Returns the helper's UpdateResponse for the new machine care to resource mapping
            // unchanged. There is no try/catch here, so exceptions from the helper reach the
            // caller.
            using (MappingMachineCareResourceData mappingMachineCareResourceData = new MappingMachineCareResourceData(this.contextRM, this))
            {
                return mappingMachineCareResourceData.createMappingMachineCareResource(machineCareID, resourceID);
            }
        }

        #endregion
    }
}
