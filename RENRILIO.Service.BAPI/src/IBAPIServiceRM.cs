/*
 * Defines the WCF service contract through which clients read and change the resource,
 * machine-care, maintenance, booking and evaluation data held in the model types of
 * RENRILIO.Model.Shared. Every interface method carries [OperationContract], so each is a
 * separately callable remote operation whose arguments and results are serialized between client
 * and service. Several writes take an UpdateObject and answer with UpdateResponse or
 * UpdateResponseList. Reads return single model objects, Lists, TrackableCollection instances, or
 * DataSet and DataTable objects, many through fill operations that take a table or set and return
 * one of the same type. The MappingState enum and syncEventHandler delegate share the namespace.
 */
using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// SessionMode.Allowed lets the binding decide whether a transport session exists; it neither
    /// requires nor rejects one, so no operation in this contract can rely on per-session state
    /// being present.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IBAPIServiceRM
    {
        //Initialize RM
        [OperationContract]
        void InitializeRM();

        //Update Entity
        [OperationContract]
        UpdateResponse UpdateEntity(UpdateObject entityValue);

        /// <summary>
        /// Batch form of UpdateEntity: a List of UpdateObject goes in and a single
        /// UpdateResponseList comes back, so the whole batch is answered in one reply rather than
        /// one UpdateResponse per entry.
        /// </summary>
        [OperationContract]
        UpdateResponseList UpdateEntityList(List<UpdateObject> entityList);

        //Update resource
        [OperationContract]
        UpdateResponse UpdateResource(UpdateObject entityValue);

        //Update resourceCategory
        [OperationContract]
        UpdateResponse UpdateResourceCategory(UpdateObject entityValue);

        //Copy entity
        [OperationContract]
        UpdateResponse CopyEntity(UpdateObject entityValue);

        //Update resource states with drag and drop
        [OperationContract]
        void updateResourceStatesForDragAndDrop(Int32 structureID, Int32? structureBaseID, DateTime startDate);

        /// <summary>
        /// Unlike updateResourceStatesForDragAndDrop, the target state is named explicitly through
        /// resourceStateID. IsOneWay is not set on any void operation here, so the client call
        /// still waits for the service reply and receives any fault it raises.
        /// </summary>
        [OperationContract]
        void UpdateDraggedResourceState(Int32 resourceStructureID, DateTime startDate, Int32 resourceStateID);

        /// <summary>
        /// Keyed by a structure base ID instead of a single structure ID, with the same startDate
        /// and resourceStateID pair as UpdateDraggedResourceState; since nothing is returned, a
        /// failure reaches the caller only as a fault.
        /// </summary>
        [OperationContract]
        void UpdateSubResourcesState(Int32 resourceStructureBaseID, DateTime startDate, Int32 resourceStateID);

        //Update resource categorys with drag and drop
        [OperationContract]
        void UpdateSubResourcesCategory(Int32 resourceStructureBaseID, Int32 resourceCategoryID);


        //
        //ResourceTypes
        //

        //Get actual ResourceType
        [OperationContract]
        Typ GetResourceType(Int32 resourceTypeID);

        /// <summary>
        /// WCF does not let two operations of one contract share a name unless a Name is set, so
        /// variants such as this one differ from GetResourceType by name, not by overload, while
        /// taking the same resourceTypeID.
        /// </summary>
        [OperationContract]
        Typ GetResourceTypeComplete(Int32 resourceTypeID);

        //Get all ResourceTypes
        [OperationContract]
        List<Typ> GetAllResourceTypes();

        //Fill ResourceTypeStructure with all ResourceTypes
        [OperationContract]
        DataSet fillResourceTypeStructure(DataSet resourceTypeStructure);

        //Get all ResourceTypeStructures
        [OperationContract]
        List<Typenaufbau> GetAllResourceTypeStructures();

        //Get ResourceType ComboBox Structure
        [OperationContract]
        DataTable fillResourceTypeStructureTable(DataTable resourceTypeStructureTable);

        //Get ResourceType Images
        [OperationContract]
        Dictionary<string, byte[]> getResourceTypeImages();


        //MachineCare


        //Get single MachineCare dependend on ID
        [OperationContract]
        Wartung GetMachineCare(Int32 machineCareID);

        /// <summary>
        /// Filters by resource ID rather than machine-care ID, so it answers with a List of Wartung
        /// where GetMachineCare returns a single one.
        /// </summary>
        [OperationContract]
        List<Wartung> getAllMachineCareForResource(int resourceId);


        /// <summary>
        /// Same key and return type as GetMachineCare; the two are separate operations, and a
        /// client picks one only by its name.
        /// </summary>
        [OperationContract]
        Wartung GetMachineCareComplete(Int32 machineCareID);


        //Fill MachineCareTreeViewStructure with all MachineCare
        [OperationContract]
        DataSet fillMachineCareStructure(DataSet machineCareStructure);

        /// <summary>
        /// Both filter arguments are Int32?, so a client may pass null for either. The DataSet
        /// argument is serialized to the service, so the caller's own instance is not filled in
        /// place; only the returned DataSet carries the result.
        /// </summary>
        [OperationContract]
        DataSet fillMachineCareStructureForTypeAndKind(DataSet machineCareStructure, Int32? machineCareTypeID, Int32? machineCareKindID);

        //Get all machineCares as flat list
        [OperationContract]
        List<Wartung> GetAllMachineCares();

        //Fill MachineCareKind ComboBox with needed structure
        [OperationContract]
        DataSet fillMachineCareKindStructure(DataSet machineCareKindStrucuture);

        //Get all machineCareKinds
        [OperationContract]
        List<Wartungsart> GetAllMachineCareKinds();

        //Get MachineCareKind
        [OperationContract]
        Wartungsart GetMachineCareKind(int machineCareKindID);

        //Fill MachineCareType ComboBox with needed structure
        [OperationContract]
        DataTable fillMachineCareTypeTable(DataTable machineCareTypeTable);

        //Get all machine care Types
        [OperationContract]
        List<Wartungstyp> GetAllMachineCareTypes();

        //Fill MachineCareKind ComboBox with needed structure
        [OperationContract]
        DataTable fillMachineCareKindTable(DataTable machineCareKindTable);

        //MachineCareStep

        //Fill MachineCareStepTreeViewStructure with all machineCareSteps for an machineCareID
        [OperationContract]
        DataSet fillMachineCareStepStructureForMachineCare(DataSet machineCareStepStructure, int machineCareID);

        //Get all machineCareSteps for an machineCareID
        [OperationContract]
        List<Wartungsschritt> GetAllMachineCareSteps(int machineCareID);

        //Get single machineCareStep dependend on ID
        [OperationContract]
        Wartungsschritt GetMachineCareStep(int machineCareStepID);

        //Get machineCareSteps for an ResourceID
        [OperationContract]
        List<Wartungsschritt> getMachineCareStepsForResource(int resourceId, bool includeInactive);


        //MachineCareInterval
        [OperationContract]
        Wartungsintervall getMachineCareInterval(int machineCareIntervalID);


        /// <summary>
        /// These three interval getters take the same machineCareIntervalID as
        /// getMachineCareInterval and differ only in the type they return: Wartungsintervall_Takt,
        /// Wartungsintervall_Zeit or Wartungsintervall_Laufzeit.
        /// </summary>
        [OperationContract]
        Wartungsintervall_Takt getMachineCareClockInterval(int machineCareIntervalID);

        [OperationContract]
        Wartungsintervall_Zeit getMachineCareTimeInterval(int machineCareIntervalID);

        [OperationContract]
        Wartungsintervall_Laufzeit getMachineCareRuntimeInterval(int machineCareIntervalID);


        //ResourceStructure(Ressourcenaufbau)

        //Get all ResourceStructure from database by BaseID
        [OperationContract]
        TrackableCollection<Ressourcenaufbau> GetAllResourceStructuresByBaseID(Int32? baseID);

        /// <summary>
        /// Returns Int32?, so a null result is possible for a name lookup, unlike
        /// GetResourceIDByName, which returns a plain int.
        /// </summary>
        [OperationContract]
        Int32? GetRessourcenAufbauIDByName(String name);

        //Get all main ressources for the current ressource
        [OperationContract]
        List<Ressource> GetAllMainResourcesForResourceId(int resourceId);


        //Get all sub ressources for the current ressource
        [OperationContract]
        List<Ressource> getAllSubResourcesForResource(int resourceId);



        //ResourceCategoryStructure

        [OperationContract]
        TrackableCollection<Ressourcenaufbau> GetAllResourceStructuresByBaseAndCategoryID(Int32? baseID, Int32 categoryID);

        /// <summary>
        /// baseID is nullable while resourceCategoryID is not, as in
        /// GetAllResourceStructuresByBaseAndCategoryID; no DataTable is passed in, so the returned
        /// table is the whole result.
        /// </summary>
        [OperationContract]
        DataTable getResourceTreeViewTableForBaseAndCategoryID(Int32? baseID, Int32 resourceCategoryID);

        /// <summary>
        /// Table-in, table-out: because the argument is serialized across the WCF channel, the
        /// client's own DataTable is left as it was and only the returned DataTable holds what the
        /// service produced.
        /// </summary>
        [OperationContract]
        DataTable fillResourceTable(DataTable resourceTable);

        /// <summary>
        /// Same DataTable-in, DataTable-out shape as fillResourceTable, distinguished only by its
        /// name suffix.
        /// </summary>
        [OperationContract]
        DataTable fillResourceTableForSearch(DataTable resourceTable);

        /// <summary>
        /// Same shape again as fillResourceTable; the caller must keep the returned table.
        /// </summary>
        [OperationContract]
        DataTable fillResourceTableForMachineCareMessages(DataTable resourceTable);


        /// <summary>
        /// Returns a List of Ressourcenaufbau, whereas the base-ID lookups above return
        /// TrackableCollection, so results of the two kinds cannot be swapped without converting.
        /// </summary>
        [OperationContract]
        List<Ressourcenaufbau> GetAllResourceStructuresByResourceID(Int32 resourceID);

        [OperationContract]
        Ressource GetResource(Int32 resourceID);

        /// <summary>
        /// Returns a plain int, so unlike GetRessourcenAufbauIDByName the contract offers no null
        /// result.
        /// </summary>
        [OperationContract]
        int GetResourceIDByName(String szResourceName);


        //ResourceState

        //Get all ResourceStates
        [OperationContract]
        List<Status> GetAllResourceStates();

        //Fill ResourceStateStructure with all resource states
        [OperationContract]
        DataSet fillResourceStateStructure(DataSet resourceStateStructure);

        //Fill ResourceState ComboBox with needed structure
        [OperationContract]
        DataTable fillResourceStateTable(DataTable resourceStateTable);

        //Get finance values 
        [OperationContract]
        Stamm_Finanz GetFinance(Int32 resourceID);

        //Get storage values
        [OperationContract]
        Stamm_Lagerort GetStorage(int resourceID);

        //Get drawing values
        [OperationContract]
        Stamm_Zeichnung GetDrawing(Int32 resourceID);

        //Get runtime 
        [OperationContract]
        Stamm_Laufzeit GetRuntime(Int32 resourceID);

        //Get illustration 
        [OperationContract]
        Stamm_Abbildung GetIllustration(Int32 resourceID);

        /// <summary>
        /// Takes a resource ID and a path and answers only true or false;
        /// GetDocumentUsedByOtherRessource and GetSparepartUsedByOtherRessource follow the same
        /// (int, String) to bool shape.
        /// </summary>
        [OperationContract]
        bool GetIllustrationUsedByOtherResource(int resourceID, String path);

        /// <summary>
        /// Parameter order is path first, then resourceID, the reverse of the usage checks around
        /// it, so positional callers must not swap them.
        /// </summary>
        [OperationContract]
        Stamm_Dokument GetDocument(String path, Int32 resourceID);

        /// <summary>
        /// Same resourceID key as GetDocument but without a path, so every matching Stamm_Dokument
        /// comes back in one List.
        /// </summary>
        [OperationContract]
        List<Stamm_Dokument> GetAllDocumentsByResourceID(Int32 resourceID);

        [OperationContract]
        bool GetDocumentUsedByOtherRessource(int resourceID, String path);

        // filldocumentStructureForResource
        [OperationContract]
        DataSet fillDocumentStructureForResource(DataSet documentStructure, int resourceID);

        //Get current file path that is used to find the right documents
        [OperationContract]
        String getPortalPath();

        [OperationContract]
        String getUsername();

        [OperationContract]
        String getUserPassword();


        //Get a specific mapping ressource-machineCare 
        [OperationContract]
        Zuordnung_Wartung_Ressource GetMappingMachineCareResource(Int32? ID);

        //Get all mappings ressource-machineCare 
        [OperationContract]
        List<Zuordnung_Wartung_Ressource> GetAllMachineCareMappingsByResourceID(Int32 resourceID);

        //Fill MachineCareStructure for Resource
        [OperationContract]
        DataSet fillMachineCareStructureForResource(DataSet machineCareStructure, int resourceID);

        //Get all mappings ressource-machineCare for ResourceManager
        [OperationContract]
        List<Zuordnung_Wartung_Ressource> GetMachineCareMappingsByResourceIDForRM(Int32 resourceID);

        //Get mappings ressource-machineCare for a resource
        [OperationContract]
        List<Zuordnung_Wartung_Ressource> GetMachineCareMappingByResourceID(Int32 resourceID);

        //check if resource structure entry is already there
        [OperationContract]
        bool isNewIAAlreadyCreated(int resID, int IDBs, string name);

        //Get actual resource state 
        [OperationContract]
        Status_Historie GetActualResourceState(Int32 resourceID);

        //Get resource state with structureBaseID (e.g. for scrollbar functionality)
        [OperationContract]
        Status_Historie getResourceStateForStructureBaseID(Int32? structureBaseID);

        //Get resource state
        [OperationContract]
        Status GetResourceState(Int32 resourceStateID);

        //Get machine care Illustration
        [OperationContract]
        Wartungsabbildung GetMachineCareIllustration(Int32 machineCareStepID);

        //Get machine care Illustration row
        [OperationContract]
        Wartungsabbildung getMachineCareIllustrationForMachineCareStep(int machineCareStepID);

        //Check if document is used in other machineCareSteps
        [OperationContract]
        bool getDocumentUsedInOtherMachineCareSteps(int machineCareStepId, String path);

        /// <summary>
        /// Looks up by file path alone, with no machine-care step ID, unlike
        /// getDocumentUsedInOtherMachineCareSteps.
        /// </summary>
        [OperationContract]
        Wartungsdokument GetMachineCareDocumentByPath(String filePath);

        //Check if illustration is used in other machineCareSteps
        [OperationContract]
        bool getIllustrationUsedInOtherMachineCareSteps(int machineCareStepId, String path);

        //Fill MachineCareStepDocumentStructure dependend on the machineCareStepID
        [OperationContract]
        DataSet fillMachineCareStepDocumentStructureForMachineCareStep(DataSet machineCareStepDocumentStructure, Int32 machineCareStepID);

        //Get all MachineCareDocuments dependend on machinCareStepID
        [OperationContract]
        List<Wartungsdokument> GetAllMachineCareDocuments(Int32 machineCareStepID);


        //ResourceCategory


        //ResourceCategory functions

        //Get all ResourceCategories from database
        [OperationContract]
        List<Kategorie> GetAllResourceCategories();

        //Get ResourceCategory Images
        [OperationContract]
        Dictionary<string, byte[]> getResourceCategoryImages();

        /// <summary>
        /// Written with System.Int32 where most operations use Int32; both name the same type, so
        /// the operation's signature is the same either way.
        /// </summary>
        [OperationContract]
        Kategorie GetResourceCategory(System.Int32 resourceCategoryID);


        //ResourceCategoryStructure functions

        //Get all ResourceCategoryStructure from database by BaseID
        [OperationContract]
        TrackableCollection<Kategorienaufbau> GetAllResourceCategoryStructuresByBaseID(Int32? baseID);



        //ResourceCategoryStructure

        [OperationContract]
        DataTable getResourceCategoryTreeViewTableForBaseID(Int32? baseID);

        /// <summary>
        /// The only operation in this category-table group without parameters; the others take a
        /// base ID or a DataTable to fill.
        /// </summary>
        [OperationContract]
        DataTable getResourceCategoryTable();

        /// <summary>
        /// Same table-in, table-out rule as fillResourceTable: only the returned DataTable holds
        /// the result.
        /// </summary>
        [OperationContract]
        DataTable fillResourceCategoryTable(DataTable resourceCategoryTable);

        [OperationContract]
        DataTable fillResourceCategoryTableForSearch(DataTable resourceCategoryTable);

        /// <summary>
        /// Accepts a nullable base ID but returns a plain int count, so the result itself is never
        /// null.
        /// </summary>
        [OperationContract]
        int getNumberOfResourceCategoryStructuresForBaseID(Int32? baseID);

        /// <summary>
        /// Takes the structure's own ID rather than a base ID and returns a single Ressourcenaufbau
        /// instead of a collection.
        /// </summary>
        [OperationContract]
        Ressourcenaufbau GetResourceStructure(Int32 resourceStructureID);

        /// <summary>
        /// Same pattern as GetResourceStructure, returning one Kategorienaufbau.
        /// </summary>
        [OperationContract]
        Kategorienaufbau GetResourceCategoryStructure(Int32 resourceCategoryStructureID);

        //Functions for locking

        //Check if a resource is locked
        [OperationContract]
        bool IsResourceLocked(Int32 resourceID);


        // BOOK Production

        [OperationContract]
        TrackableCollection<Ressource_Menge> GetResourceMenge(System.Int32 a_iID);

        /// <summary>
        /// Takes the same a_iID argument type as GetResourceMenge but returns one
        /// Ressource_Laufzeit, where GetResourceMenge returns a TrackableCollection of
        /// Ressource_Menge.
        /// </summary>
        [OperationContract]
        Ressource_Laufzeit GetResourceLaufzeit(System.Int32 a_iID);

        //Get booking sentence
        [OperationContract]
        Buchungssatz_Produktion GetBuchungssatz_Produktion(System.Int32 a_iBSID);

        /// <summary>
        /// a_dtfrom and a_dtto give the time window, alongside a_iVTTERMNUM and a_callindex, and
        /// every matching Buchungssatz_Produktion comes back in one List.
        /// </summary>
        [OperationContract]
        List<Buchungssatz_Produktion> FindBuchungssatz_ProduktionForBrRsn(System.Int32 a_iVTTERMNUM, DateTime a_dtfrom, DateTime a_dtto, int a_callindex);

        /// <summary>
        /// Links one a_iBSID to every ID in a List&lt;int&gt; in a single call, reporting the
        /// outcome only as a bool.
        /// </summary>
        [OperationContract]
        bool CreateZuordnung_Buchungssatz_Ressource(System.Int32 a_iBSID, List<int> a_lstRessource);

        /// <summary>
        /// Same shape as CreateZuordnung_Buchungssatz_Ressource, with a_lstCallindex values in
        /// place of resource IDs.
        /// </summary>
        [OperationContract]
        bool CreateZuordnung_Buchungssatz_Plandata(System.Int32 a_iBSID, List<int> a_lstCallindex);

        /// <summary>
        /// Returns one Buchungssatz_Produktion for a resource; no time or index argument is given,
        /// so the service alone picks which record is returned.
        /// </summary>
        [OperationContract]
        Buchungssatz_Produktion GetLastBuchungssatzForResource(Int32 resourceID);

        [OperationContract]
        String getResourceOrderForDateTime(int idResource, DateTime start);

        /// <summary>
        /// MDEDATA is read by an int counter and written back through UpdateMDEData, which uses the
        /// same UpdateObject and UpdateResponse pair as UpdateEntity.
        /// </summary>
        [OperationContract]
        MDEDATA GetMDEData(int mdeCounter);

        [OperationContract]
        UpdateResponse UpdateMDEData(UpdateObject entityValue);


        //
        //Maintenance History
        //

        //Get resouceStateHistory for a specific resource
        [OperationContract]
        List<Status_Historie> GetResourceStateHistory(Int32 resourceID);

        /// <summary>
        /// Maps a state name to an int; the return type is not nullable.
        /// </summary>
        [OperationContract]
        int GetMaintenanceTaskStateIdFromName(string maintenancetaskStateName);

        /// <summary>
        /// Returns List&lt;Int16?&gt;, so individual entries may be null, not only the list;
        /// callers must check each element before using it as a number.
        /// </summary>
        [OperationContract]
        List<Int16?> GetUsersInMaintenanceHistoryForMaintenanceAction(int actionId);

        [OperationContract]
        List<Int16?> GetUsersInMaintenanceHistoryForMaintenanceTask(int taskId);

        [OperationContract]
        List<Instandhaltungsmaßnahme> GetMaintenanceActionsForTask(int taskId);

        /// <summary>
        /// Same taskId argument as GetMaintenanceActionsForTask, but the elements are
        /// MaintenanceActionDetails rather than Instandhaltungsmaßnahme.
        /// </summary>
        [OperationContract]
        List<MaintenanceActionDetails> getMaintenanceActionDetailsForTask(int taskId);

        [OperationContract]
        List<Instandhaltungsmaßnahme> GetMaintenanceActionsForResource(int resourceId);

        [OperationContract]
        InstandhaltungsauftragsStatus GetMaintenanceTaskState(Int32 id);

        [OperationContract]
        Instandhaltungsmaßnahme GetMaintenanceAction(Int32 id);

        [OperationContract]
        Instandhaltungsauftrag GetMaintenanceTask(Int32 id);

        /// <summary>
        /// GetMaintenanceTask, GetMaintenanceTaskComplete, GetOpenMaintenanceTask and
        /// GetMaintenanceTaskWithHist all return one Instandhaltungsauftrag from an int ID, so the
        /// choice between them is made by name, not by type.
        /// </summary>
        [OperationContract]
        Instandhaltungsauftrag GetMaintenanceTaskComplete(Int32 maintenanceTaskID);

        [OperationContract]
        List<Instandhaltungsauftrag> GetAllMaintenanceTasks();

        /// <summary>
        /// Parameterless like GetAllMaintenanceTasks and returning the same List type.
        /// </summary>
        [OperationContract]
        List<Instandhaltungsauftrag> GetOpenMaintenanceTasks();

        [OperationContract]
        Instandhaltungsauftrag GetOpenMaintenanceTask(int taskId);

        [OperationContract]
        List<Instandhaltung_Historie> GetAllMaintenanceHistories();

        [OperationContract]
        List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceTask(Int32 taskId);

        [OperationContract]
        List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceAction(Int32 actionId);

        /// <summary>
        /// Takes userId as int, while the GetUsersInMaintenanceHistory operations hand back Int16?
        /// values, so a caller feeding one into the other must unwrap the nullable short first.
        /// </summary>
        [OperationContract]
        List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceTaskAndUser(int maintenanceTaskId, int userId);

        [OperationContract]
        List<Instandhaltung_Historie> GetMaintenanceHistoryForMaintenanceActionAndUser(int maintenanceActionId, int userId);

        [OperationContract]
        Instandhaltung_Historie GetCreatedEntryForMaintenanceTask(Int32 taskId);

        [OperationContract]
        Instandhaltung_Historie GetMaintenanceHistory(Int32 historyId);


        //Technical data sync


        [OperationContract]
        List<Wartung> GetAllMachineCaresComplete();


        [OperationContract]
        List<Ressource> GetAllResources();

        /// <summary>
        /// The return type is UpdateResponse, not DataTable, so the caller reads the result from
        /// the UpdateResponse object.
        /// </summary>
        [OperationContract]
        UpdateResponse GetAllResourcesAsDatatable();

        [OperationContract]
        Stamm_Ersatzteil GetSparePart(Int32 resourceID);

        [OperationContract]
        bool GetSparepartUsedByOtherRessource(int resourceID, String path);

        [OperationContract]
        Stamm_Ersatzteil GetSpareFileInformation(Int32 resourceId);

        [OperationContract]
        List<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> GetUsedSpare(Int32 actionId);

        /// <summary>
        /// Needs both the article name and a resource ID; the result is a String.
        /// </summary>
        [OperationContract]
        String getArticleNumberFromName(String articleName, int resourceId);

        [OperationContract]
        List<ErgriffeneMaßnahme> GetAllActionDone();

        [OperationContract]
        ErgriffeneMaßnahme GetActionDoneFromTextId(Int32 textId);

        [OperationContract]
        ErgriffeneMaßnahme GetActionDone(Int32 actionDoneId);

        /// <summary>
        /// GetCallIndex and GetTool share the same four-part key: vttermNum, orderNum as a String,
        /// callNum and orderStep, passed in that order.
        /// </summary>
        [OperationContract]
        int GetCallIndex(int vttermNum, String orderNum, int callNum, int orderStep);

        [OperationContract]
        String GetTool(int vttermNum, String orderNum, int callNum, int orderStep);

        //Gets the Buchungssatz_Produktion_Menge item matching the given item
        [OperationContract]
        Buchungssatz_Produktion_Menge GetBuchungssatz_Produktion_MengeItem(Buchungssatz_Produktion_Menge a_pmitem);

        /// <summary>
        /// Takes and returns a Buchungssatz_Produktion_Menge; over WCF the reply is a separate
        /// instance, so the caller must use the returned item rather than its argument.
        /// </summary>
        [OperationContract]
        Buchungssatz_Produktion_Menge WriteBuchungssatz_Produktion_MengeItem(Buchungssatz_Produktion_Menge a_pmitem);

        [OperationContract]
        List<Zuordnung_Wartung_Ressource> GetZeitintervallWartungen();

        [OperationContract]
        Instandhaltungsauftrag GetMaintenanceTaskWithHist(Int32 id);

        /// <summary>
        /// Nullable int result keyed by an int vttermNum.
        /// </summary>
        [OperationContract]
        int? GetResourceStructureIDByVTTermNum(int vttermNum);

        /// <summary>
        /// Takes vtterm as short, so an int terminal number above Int16.MaxValue, for example 40000
        /// coming from GetResourceStructureIDByVTTermNum's int parameter, cannot be passed without
        /// an explicit conversion.
        /// </summary>
        [OperationContract]
        string GetWorkstationName(short vtterm);

        [OperationContract]
        Buchungssatz_Produktion GetBuchungssatzForInstandhaltungsauftrag(int idInstandhaltungsauftrag);

        [OperationContract]
        List<Reparaturtext> GetAllRepairTextByBreakReasonID(int nBreakReasonID);

        [OperationContract]
        DataSet fillRepairTextStructureForBreakReason(DataSet repairTextStructure, int breakReasonID);

        [OperationContract]
        Reparaturtext GetRepairText(int nRepairTextID);

        /// <summary>
        /// Builds a mapping from two plain IDs and still answers with UpdateResponse, unlike the
        /// UpdateObject-based writes.
        /// </summary>
        [OperationContract]
        UpdateResponse createMappingMachineCareResource(int machineCareID, int resourceID);


        //Gets the tree structure of main resources.

        [OperationContract]
        DataTable fillMainResourceTable(DataTable mainResourceTable);

        /// <summary>
        /// The DataTable comes first and resourceID second, the same order as the other
        /// fill-for-resource operations.
        /// </summary>
        [OperationContract]
        DataTable fillSubResourceTableForResource(DataTable resourceTable, int resourceID);


        //NewOrder mapping.

        //Get all mapping entries for an article order step and call number.
        [OperationContract]
        List<Mapping_DefOrderStep_Ressource> getArticleOrderStepResources(string articleID, int orderStepID, int callNumber, int rootResourceID);

        //Deletes all mapping entries for an article order step and call number.
        [OperationContract]
        void deleteAllArticleOrderStepResources(string articleID, int orderStepID, int callNumber, int rootResourceID);

        //Checks if a mapping entry for an article order step and call number exists.
        [OperationContract]
        bool useResourceMappingForDefOrderStep(string articleID, Int16 orderStepID, Int16 callNumber);

        //Get the active resources from the resource mapping for an article order step and call number.
        [OperationContract]
        List<Int32> getActiveResourcesForDefOrderStep(string articleID, Int16 orderStepID, Int16 callNumber);

        /// <summary>
        /// Same table-in, table-out rule as fillMainResourceTable; the search variant is told apart
        /// only by name.
        /// </summary>
        [OperationContract]
        DataTable fillMainResourceTableForSearch(DataTable mainResourceTable);
        

        //Last change date for a resource.
        [OperationContract]
        Nullable<DateTime> GetLastChangesDate(int resourceID);


        //System evaluation:
        //-------------------
        [OperationContract]
        UpdateResponse GetActualStateEvaluation(DataTable evaluationTable, int resourceID, int categoryID);

        /// <summary>
        /// Each Get...Evaluation operation returns UpdateResponse, while its matching fill
        /// operation takes a DataTable and resource ID and returns a DataTable.
        /// </summary>
        [OperationContract]
        DataTable fillActualStateEvaluationTableForResource(DataTable actualStateEvaluationTable, int resourceID);

        [OperationContract]
        DataSet fillActualResourceEvaluationStructure(DataSet evaluationStructure, int resourceID);


        //LifetimeCard evaluation:
        //-------------------
        [OperationContract]
        UpdateResponse GetLifetimeCardEvaluation(DataTable evaluationTable, int resourceID, bool loadSubResources);

        /// <summary>
        /// Takes the same three arguments in the same order as GetLifetimeCardEvaluation, but
        /// returns a DataTable instead of an UpdateResponse.
        /// </summary>
        [OperationContract]
        DataTable fillLifetimeCardEvaluationTable(DataTable lifetimeCardEvaluationTable, int resourceID, bool loadSubResources);


        //ReservationSentences evaluation:
        //-------------------
        [OperationContract]
        UpdateResponse GetReservationSentencesEvaluation(DataTable evalutationTable, int resourceID);

        /// <summary>
        /// Takes the same arguments as GetReservationSentencesEvaluation and returns a DataTable
        /// instead of an UpdateResponse.
        /// </summary>
        [OperationContract]
        DataTable fillReservationSentencesEvaluationTableForResource(DataTable reservationSentencesEvaluationTable, int resourceID);


        //SpareParts evaluation:
        //-------------------
        [OperationContract]
        UpdateResponse GetSparePartEvaluation(DataTable evaluationTable, int resourceID, bool loadSubResources, bool includeSummary);

        /// <summary>
        /// loadSubResources and includeSummary follow resourceID in the same order as in
        /// GetSparePartEvaluation, so both booleans must be passed in that order.
        /// </summary>
        [OperationContract]
        DataTable fillSparePartEvaluationTableForResource(DataTable sparePartEvaluationTable, int resourceID, bool loadSubResources, bool includeSummary);


        [OperationContract]
        List<ResourceInfo> GetResourceInfoList(string szResourceName);

        /// <summary>
        /// Returns the same ResourceInfo list type as GetResourceInfoList, but without a name
        /// filter.
        /// </summary>
        [OperationContract]
        List<ResourceInfo> GetAllResourceMaintenanceStates();
       

        /// <summary>
        /// Takes a List&lt;int&gt; of resource IDs and returns a List of MaintenanceTaskListInfo;
        /// getMaintenanceTaskListInfo returns a single entry for one task ID.
        /// </summary>
        [OperationContract]
        List<MaintenanceTaskListInfo> getAllMaintenanceTaskListInfo(List<int> resourceIds);
      

        [OperationContract]
        MaintenanceTaskListInfo getMaintenanceTaskListInfo(int taskId);


        /// <summary>
        /// Returns a double, not an int, for the given maintenance task.
        /// </summary>
        [OperationContract]
        double getCurrentIntervalValue(Int32 maintenanceTaskID);

        [OperationContract]
        Instandhaltungsauftrag getPreviousMaintenanceTask(Int32 maintenanceTaskID);

        /// <summary>
        /// WCF matches operations by name, so clients must call getChosenResouceSetups spelled
        /// exactly as declared.
        /// </summary>
        [OperationContract]
        List<ChosenResourceSetup> getChosenResouceSetups(Int32 ID);
    }


    /// <summary>
    /// No explicit values are given, so ADD is 0 and REMOVE is 1; reordering the members or
    /// inserting one before them changes those numbers for any code that casts or stores the
    /// integer.
    /// </summary>
    public enum MappingState
    {
        ADD,
        REMOVE
    }


    /// <summary>
    /// Both parameters are typed object, so a handler must cast entity to the type it expects and
    /// cope with any other type it receives.
    /// </summary>
    public delegate void syncEventHandler(object sender, object entity);

}
