using System;
using System.Collections.Generic;
using System.ServiceModel;
using RENRILIO.Service;
using System.ServiceModel.Activation;
using RENRILIO.Model.Shared;
using System.Data;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Service contract for the BDE data: the operations cover entity updates, user and rights
    /// data, master data, orders and accounting records. Sessions are allowed but not required, so
    /// the binding decides whether calls from one client share a session. Operations such as
    /// UncheckedItemNext, UncheckedItemsCount and ClearMDEDataList take no list argument, so the
    /// list they walk must be kept on the service side between calls. Whether that list survives
    /// from one call to the next depends on the binding and the instancing mode, not on this
    /// contract. WCF operation names come from the method names, so every name here must stay
    /// unique. Renaming an operation changes its action and breaks clients that were built against
    /// the old name. The default value of a_bSave in UpdateEntityBDE is not carried into the
    /// service metadata. A generated proxy therefore requires the caller to pass it explicitly.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IBAPIServiceBDE
    {
        #region Base Functions

        /// <summary>
        /// Initializes BDE
        /// </summary>
        [OperationContract]
        void InitializeBDE();

        /// <summary>
        /// Updates a BDE entity value
        /// </summary>
        /// <param name="entityValue">UpdateObject containing the value</param>
        [OperationContract]
        UpdateResponse UpdateEntityBDE(UpdateObject entityValue, bool a_bSave = true);

        /// <summary>
        /// Updates a list of BDE entities
        /// </summary>
        /// <param name="entityList">List of UpdateObjects containing the values</param>
        [OperationContract]
        UpdateResponseList UpdateEntityBDEList(List<UpdateObject> entityList);
        #endregion

        #region User Interface

        /// <summary>
        /// Returns the userid from the username and password
        /// </summary>
        [OperationContract]
        int? GetUserID(string userName, string password);

        /// <summary>
        /// Returns the userid from the username
        /// </summary>
        [OperationContract]
        short? GetUserIdFromName(string username);

        #endregion

        #region Connectivity functions

        /// <summary>
        /// Checks, if a BAPI service is alive
        /// </summary>
        [OperationContract]
        bool alive();

        #endregion        

        #region Standing
        
        /// <summary>
        /// Returns, if error class has error conditions for the specified machine
        /// </summary>
        [OperationContract]
        bool? IsBreakReasonConditionedByTool(int vttermNum, short breakReasonID);

        /// <summary>
        /// Returns a specified error class' repair text conditioned by the specified tool
        /// </summary>
        [OperationContract]
        string GetBreakReasonConditionedReparaturtext(int vttermNum, short breakReasonID);
        
        /// <summary>
        /// Returns a specified error class' error text conditioned by the specified tool
        /// </summary>
        [OperationContract]
        string GetBreakReasonConditionedErrorText(int vttermNum, short breakReasonID);

        /// <summary>
        /// Returns a specified error class' error tab item conditioned by the specified tool
        /// </summary>
        [OperationContract]
        ErrorTab GetBreakReasonErrorTabItem(int vttermNum, short? breakReasonID);

        /// <summary>
        /// Gets the counter behavior for the supplied counter class
        /// </summary>
        [OperationContract]
        int? GetCounterClassBehavior(int counterClassID);

        #endregion
        

        #region MDE Data Functions
        /// <summary>
        /// Returns MdeData from BDE
        /// </summary>
        [OperationContract]
        List<RENRILIO.Model.Shared.MDEDATA> GetMdeDataUncheckedDateIntervall(DateTime a_datefrom, DateTime a_dateto);

        /// <summary>
        /// Returns MdeData from BDE
        /// </summary>
        [OperationContract]
        List<RENRILIO.Model.Shared.MDEDATA> GetMdeDataUncheckedIntervall(int a_iMDECounter, int a_iRange);

        /// <summary>
        /// Returns MdeData from BDE
        /// </summary>
        [OperationContract]
        List<RENRILIO.Model.Shared.MDEDATA> GetMdeDataUncheckedIndexIntervall(int a_iIndex, int a_iRange);
        /// <summary>
        /// Returns MdeData from BDE
        /// </summary>
        [OperationContract]
        List<RENRILIO.Model.Shared.MDEDATA> GetUncheckedDataForOrderOnMachine(string a_sordenum, int a_iindex, int a_ivttermnum, int a_iorderstep);

        /// <summary>
        /// Returns a MdeData Object
        /// </summary>
        [OperationContract]
        RENRILIO.Model.Shared.MDEDATA GetMdeDataForMdeCounter(int a_iMdeCounter);

        /// <summary>
        /// Returns a MdeData Object
        /// </summary>
        [OperationContract]
        bool CheckMdeData(int a_iMdeCounter, bool a_bSaveImmediately);

        /// <summary>
        /// Returns a list of MdeData_Pieces Objects
        /// </summary>
        [OperationContract]
        List<RENRILIO.Model.Shared.MDEDATA_Pieces> GetMdeData_PiecesForMdeCounter(int a_iMdeCounter);
        
        //
        // Controlling Memory Handling
        //

        /// <summary>
        /// Returns the last open unchecked mdedata item in list
        /// </summary>
        [OperationContract]
        RENRILIO.Model.Shared.MDEDATA LastUncheckedOpenItem(RENRILIO.Model.Shared.MDEDATA a_curritem);

        /// <summary>
        /// Clear the list of unchecked open mdedata items
        /// </summary>
        [OperationContract]
        void ClearMDEDataList();

        /// <summary>
        /// Returns the first unchecked mdedata item in list
        /// </summary>
        [OperationContract]
        RENRILIO.Model.Shared.MDEDATA UncheckedItemFirst();

        /// <summary>
        /// Returns the last unchecked mdedata item in list
        /// </summary>
        [OperationContract]
        RENRILIO.Model.Shared.MDEDATA UncheckedItemLast();

        /// <summary>
        /// Returns the next unchecked mdedata item in list
        /// </summary>
        [OperationContract]
        RENRILIO.Model.Shared.MDEDATA UncheckedItemNext(RENRILIO.Model.Shared.MDEDATA a_item);

        /// <summary>
        /// Returns the item count of the unchecked mdedata item in list
        /// </summary>
        [OperationContract]
        int UncheckedItemsCount();

        #endregion

        #region Common
        /// <summary>
        /// Save all changed entities
        /// </summary>
        [OperationContract]
        void SaveChangesBDE();

        /// <summary>
        /// Returns the user name
        /// </summary>
        [OperationContract]
        string GetUserName(int? userID);
        #endregion

        #region User Structure
        /// <summary>
        /// Returns a list of all users
        /// </summary>
        [OperationContract]
        List<Benutzer> GetAllUsers();

        /// <summary>
        /// Returns the user structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillUserStructure(DataSet userStructure);

        /// <summary>
        /// Returns the complete user
        /// </summary>
        [OperationContract]
        Benutzer GetUserComplete(int userID);
        #endregion

        #region User Group Structure

        /// <summary>
        /// Returns a list of all user groups
        /// </summary>
        [OperationContract]
        List<Benutzergruppe> GetAllUserGroups();

        /// <summary>
        /// Returns the user group structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillUserGroupStructure(DataSet userGroupStructure);

        /// <summary>
        /// Returns the complete user group
        /// </summary>
        [OperationContract]
        Benutzergruppe GetUserGroupComplete(int userGroupID);

        /// <summary>
        /// Returns a list of user groups for a specified user
        /// </summary>
        [OperationContract]
        List<Benutzergruppe> GetUserGroupsByUserID(int userID);

        /// <summary>
        /// Returns a dataset containing the user groups that a specified user is assigned to
        /// </summary>
        [OperationContract]
        DataSet fillUserGroupStructureForUser(DataSet userGroupStructure, int userID);

        /// <summary>
        /// Returns a list of user groups that isn't associated with a specified user
        /// </summary>
        [OperationContract]
        List<Benutzergruppe> GetExceptUserGroupsByUserID(int userID);

        /// <summary>
        /// Returns a dataset containing the user groups that a specified user isn't assigned to
        /// </summary>
        [OperationContract]
        DataSet fillExceptUserGroupStructureForUser(DataSet userGroupExceptStructure, int? userID);

        /// <summary>
        /// Returns the mapping between given user and user group
        /// </summary>
        [OperationContract]
        Zuordnung_Benutzer_Benutzergruppe GetMappingUserUserGroup(int userID, int userGroupID);
        #endregion

        #region User UserGroup User Group Rights Structure

        /// <summary>
        /// Returns a list of all user group user group rights categories
        /// </summary>
        [OperationContract]
        List<Gruppenkategorie> GetAllUserGroupCategories();

        /// <summary>
        /// Returns a list of user group user group rights for a specified user group user group rights category
        /// </summary>
        [OperationContract]
        List<Gruppenrecht> GetUserGroupRightsByCategoryID(int categoryID);

        /// <summary>
        /// Returns a dataset containing the user group user group rights
        /// </summary>
        [OperationContract]
        DataSet fillUserGroupRightStructureForUserGroupRightCategory(DataSet userGroupRightStructure, int userGroupRightCategoryID);

        /// <summary>
        /// Returns the user group user group right mappings for a specified user group user group right category and id.
        /// </summary>
        [OperationContract]
        List<Zuordnung_Benutzergruppe_Gruppenrecht> GetMappingUserGroupGroupRight(int categoryID, int userGroupID);

        /// <summary>
        /// Returns a list of all user rights for a specified user
        /// </summary>
        [OperationContract]
        List<Zuordnung_Benutzergruppe_Gruppenrecht> GetUserRights(int userID);

        /// <summary>
        /// Returns a list of all user rights for a specified user and category
        /// </summary>
        [OperationContract]
        List<Zuordnung_Benutzergruppe_Gruppenrecht> GetUserRightsByCategory(int userID, int categoryID);
        #endregion

        #region Department Structure

        /// <summary>
        /// Returns a list of all main departments
        /// </summary>
        [OperationContract]
        List<Abteilung> GetAllMainDepartments();

        /// <summary>
        /// Returns a datatable containing the main departments
        /// </summary>
        [OperationContract]
        DataTable fillMainDepartmentTable(DataTable mainDepartmentTable);

        /// <summary>
        /// Returns a list of all sub departments
        /// </summary>
        [OperationContract]
        List<Abteilung> GetAllSubDepartments();

        /// <summary>
        /// Returns a datatable containing the sub departments
        /// </summary>
        [OperationContract]
        DataTable fillSubDepartmentTable(DataTable subDepartmentTable);

        /// <summary>
        /// Returns a list of all working hour models
        /// </summary>
        [OperationContract]
        List<Kal_Modelle> GetAllWorkingHourModels();

        /// <summary>
        /// Returns a datatable containing the working hour models
        /// </summary>
        [OperationContract]
        DataTable fillWorkingHourModelTable(DataTable workingHourModelTable);
        #endregion

        #region Break Reason Group Structure

        /// <summary>
        /// Returns a list of all break reason groups
        /// </summary>
        [OperationContract]
        List<BREAKREASONGROUPS> GetAllBreakReasonGroups();

        /// <summary>
        /// Returns the dataset containing all break reason groups
        /// </summary>
        [OperationContract]
        DataSet fillBreakReasonGroupStructure(DataSet breakReasonGroupStructure);

        /// <summary>
        /// Returns a datatable containing the break reason groups
        /// </summary>
        [OperationContract]
        DataTable fillBreakReasonGroupTable(DataTable breakReasonGroupTable);

        /// <summary>
        /// Returns the break reason group
        /// </summary>
        [OperationContract]
        BREAKREASONGROUPS GetBreakReasonGroup(int nBreakReasonGroupID);
        #endregion

        #region Table Admin

        /// <summary>
        /// Gets all the tables in the DB.
        /// </summary>
        [OperationContract]
        List<Tabellen> getAllTables();

        /// <summary>
        /// Gets the columns for the specified table.
        /// </summary>
        [OperationContract]
        List<Spalte> getTableColumns(string tableName);

        /// <summary>
        /// Gets the columnconfiguration for the specified user
        /// </summary>
        [OperationContract]
        List<Spaltenkonfiguration> getColumnConfigurationForUser(short userId, string tableName);

        #endregion

        #region Parameter Administration

        /// <summary>
        /// Returns the parameter table
        /// </summary>
        [OperationContract]
        DataTable fillParameterTable(DataTable parameterTable);

        /// <summary>
        /// Returns a specified parameter value
        /// </summary>
        [OperationContract]
        Parameter getParameter(string sector, string entry);

        /// <summary>
        /// Updates the sort order indices, when modifying a specific parameter
        /// </summary>
        [OperationContract]
        void updateParameterSortIndices(string sector, string entry);

        /// <summary>
        /// Returns all saved parameters
        /// </summary>
        [OperationContract]
        List<Parameter> getParameters();
        #endregion

        #region Counter Class Structure
        /// <summary>
        /// The DataSet is serialized to the service and a new instance is serialized back. Changes
        /// the service makes reach the caller only through the return value, never through the
        /// argument the caller passed in. The same holds for every fill operation in this contract
        /// that takes a DataSet or a DataTable.
        /// </summary>
        [OperationContract]
        DataSet fillCounterClassStructure(DataSet counterClassStructure);

        /// <summary>
        /// Returns full CounterClasses entities, whereas fillCounterClassStructure returns them as
        /// DataSet rows.
        /// </summary>
        [OperationContract]
        List<CounterClasses> GetAllCounterClasses();

        /// <summary>
        /// Single-entity lookup by int ID. Its result type matches the element type of
        /// GetAllCounterClasses.
        /// </summary>
        [OperationContract]
        CounterClasses GetCounterClass(int counterClassID);

        /// <summary>
        /// The table comes back as a new serialized instance, so the caller must bind to the
        /// returned DataTable, not to the one it passed in.
        /// </summary>
        [OperationContract]
        DataTable fillCounterClassBehaviorTable(DataTable counterClassBehavior);
        
        /// <summary>
        /// Returns the same element type as GetAllCounterClasses. The behaviour for a single class
        /// is read through GetCounterClassBehavior, which returns a nullable int instead of a
        /// CounterClasses.
        /// </summary>
        [OperationContract]
        List<CounterClasses> GetAllCounterClassBehaviors();

        #endregion

        #region Department

        /// <summary>
        /// Returns the department structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillDepartmentStructure(DataSet departmentStructure);

        /// <summary>
        /// Returns a specified department
        /// </summary>
        [OperationContract]
        Abteilung getDepartment(int departmentID);

        #endregion

        #region Customer

        /// <summary>
        /// Returns the customer structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillCustomerStructure(DataSet customerStructure);

        /// <summary>
        /// Returns a specified customer
        /// </summary>
        [OperationContract]
        CUSTOMER getCustomer(int customerID);

        #endregion

        #region Break Reasons
        /// <summary>
        /// Returns a List of all the breakreasons
        /// </summary>
        [OperationContract]
        List<ErrorTab> GetAllBreakReasons();

        /// <summary>
        /// Returns the breakreason structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillBreakReasonStructure(DataSet breakReasonStructure);
        
        /// <summary>
        /// Returns the breakreason datatable
        /// </summary>
        [OperationContract]
        DataTable fillBreakReasonTable(DataTable breakReasonTable);

        /// <summary>
        /// Returns a specified breakreason
        /// </summary>
        [OperationContract]
        ErrorTab GetBreakReason(int nBreakReasonID);
        #endregion

        #region Break Reason Structure For Break Reason Group

        /// <summary>
        /// Returns the break reason structure for a specified break reason group
        /// </summary>
        [OperationContract]
        DataSet fillBreakReasonStructureForBreakReasonGroup(DataSet breakReasonStructure, int breakReasonGroupID);

        /// <summary>
        /// Returns a previously used break reason for a specified break reason group 
        /// </summary>
        [OperationContract]
        DataTable fillPreviousBreakReasonTableForBreakReason(DataTable previouBreakReasonTable, int breakReasonGroupID, int breakReasonID);

        /// <summary>
        /// Returns a specified break reason for a specified break reason group
        /// </summary>
        [OperationContract]
        BREAKREASONS getBreakReasonForBreakReasonGroup(int nBreakReasonGroupID, int nBreakReasonID);
        #endregion

        #region Material Structure

        /// <summary>
        /// Returns the material structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillMaterialStructure(DataSet materialStructure);

        /// <summary>
        /// Returns a specified material
        /// </summary>
        [OperationContract]
        Material getMaterial(int materialID);

        /// <summary>
        /// Returns the material diameter structure for a specified material
        /// </summary>
        [OperationContract]
        DataSet fillDiameterStructureForMaterial(DataSet materialDiameterStructure, int materialID);

        /// <summary>
        /// Returns a specified material diameter
        /// </summary>
        [OperationContract]
        MaterialDia getDiameter(int materialID, double diameter, double height, double thickness);
        #endregion

        #region Article Structure

        /// <summary>
        /// Returns the article structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillArticleStructure(DataSet articleStructure);

        /// <summary>
        /// Returns a specified article
        /// </summary>
        [OperationContract]
        Artikel getArticle(string articleNum);

        /// <summary>
        /// Returns the machine datatable for article
        /// </summary>
        [OperationContract]
        DataTable fillMachineTable(DataTable machineTable);

        /// <summary>
        /// Returns the material datatable for article
        /// </summary>
        [OperationContract]
        DataTable fillMaterialTableForArticle(DataTable materialTable);

        /// <summary>
        /// Returns the orderstep structure for a specified article
        /// </summary>
        [OperationContract]
        DataSet fillOrderStepStructureForArticle(DataSet orderStepStructure, string articleNum);

        /// <summary>
        /// Returns a specified orderstep an article
        /// </summary>
        [OperationContract]
        DefOrderStep getOrderStepForArticle(string articleNum, int orderStep, int callNum);

        /// <summary>
        /// Returns the planworkstation datatable for orderstep
        /// </summary>
        [OperationContract]
        DataTable fillPlanWorkstationTableForOrderStep(DataTable planWorkstationTable);

        /// <summary>
        /// Returns the orderstep datatable for article
        /// </summary>
        [OperationContract]
        DataTable fillOrderStepTable(DataTable orderStepTable);

        /// <summary>
        /// Returns the qualityassurance datatable for orderstep
        /// </summary>
        [OperationContract]
        DataTable fillQualityAssuranceTableForOrderStep(DataTable qualityAssuranceTable);


        /// <summary>
        /// Returns the foreignpart structure for a specified article
        /// </summary>
        [OperationContract]
        DataSet fillForeignPartStructureForArticle(DataSet foreignPartStructure, string articleNum);

        /// <summary>
        /// Returns a specified foreignpart for an article
        /// </summary>
        [OperationContract]
        DefForeignPart getForeignPartForArticle(string articleNum, string foreignPartNum);
        
        /// <summary>
        /// Returns a specified measurement for a specified orderstep
        /// </summary>
        [OperationContract]
        Zuordnung_MesswertDefinition_DefOrderStep getMeasurementForOrderStep(string articleNum, short orderStep, short callNum, int measurementDefinitionID, int measurementGroupID);

        /// <summary>
        /// Returns the measurementreferencetype datatable
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementReferenceTypeTable(DataTable measurementReferenceTypeTable);

        /// <summary>
        /// Returns the measurementdescription datatable
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementDescriptionTable(DataTable measurementDescriptionTable);

        /// <summary>
        /// Returns the measurementgroup datatable
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementGroupTable(DataTable measurementGroupTable);

        /// <summary>
        /// Returns the measurementtype datatable for Orderstep
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementTypeTableForOrderStep(DataTable measurementTypeTable, string articleNum, short orderStep, short callNum, int measurementDescriptionID);

        /// <summary>
        /// Returns the measurementtype datatable for Measurement Definition
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementTypeTableForMeasurementDefinition(DataTable measurementTypeTable, int measurementDefinitionID);

        /// <summary>
        /// Returns the measurementtype datatable for Measurement Description
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementTypeTableForMeasurementDescription(DataTable measurementTypeTable, int? measurementDescriptionID);

        /// <summary>
        /// Returns the measurementreferenceunit datatable for MeasurementDefinition
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementReferenceUnitTableForMeasurementDefinition(DataTable measurementReferenceUnitTable, int measurementDefinitionID);

        /// <summary>
        /// Returns the measurementreferenceunit datatable for MeasurementDescription
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementReferenceUnitTableForMeasurementDescription(DataTable measurementReferenceUnitTable, int measurementDescriptionID);

        /// <summary>
        /// Returns the unit for the measurementDescription (MeasurementType)
        /// </summary>
        [OperationContract]
        string getUnitForMeasurementDescription(int measurementDescriptionID);

        /// <summary>
        /// Returns the diameter datatable for article material
        /// </summary>
        [OperationContract]
        DataTable fillDiameterTableForArticleMaterial(DataTable diameterTable, int? materialID);

        /// <summary>
        /// Returns the size datatable for article material
        /// </summary>
        [OperationContract]
        DataTable fillSizeTableForArticleMaterial(DataTable sizeTable, int? materialID);

        /// <summary>
        /// Returns the height datatable for article material
        /// </summary>
        [OperationContract]
        DataTable fillHeightTableForArticleMaterial(DataTable heightTable, int? materialID, double? diameter);

        /// <summary>
        /// Checks if a material is rectangular
        /// </summary>
        [OperationContract]
        bool isMaterialRectangular(int? materialID);

        /// <summary>
        /// Updates the weight of an article from a specified orderstep
        /// </summary>
        /// <param name="articleNum">The article</param>
        [OperationContract]
        void updateArticleWeight(string articleNum);
  
        #endregion

        #region Machine Structure

        /// <summary>
        /// Returns the machine structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillMachineStructure(DataSet machineStructure);

        /// <summary>
        /// Returns a specified machine
        /// </summary>
        [OperationContract]
        MASCHINE getMachine(int machineID);

        #endregion

        #region OrderStep Structure

        /// <summary>
        /// Returns the orderstep structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillOrderStepStructure(DataSet orderStepStructure);

        /// <summary>
        /// Returns the article datatable for orderstep
        /// </summary>
        [OperationContract]
        DataTable fillBdeOrderStepTable(DataTable bdeOrderStepTable);

        /// <summary>
        /// Returns the unit datatable
        /// </summary>
        [OperationContract]
        DataTable fillUnitTable(DataTable unitTable, string language);

        /// <summary>
        /// Returns the cycle unit datatable
        /// </summary>
        [OperationContract]
        DataTable fillCycleUnitTable(DataTable cycleUnitTable, string language);

        /// <summary>
        /// Returns all cycle units
        /// </summary>
        [OperationContract]
        List<TAKT_EINHEIT> getCycleUnits();


        /// <summary>
        /// Returns a specified orderstep
        /// </summary>
        [OperationContract]
        Arbeitsgang getOrderStep(int orderStepID);

        /// <summary>
        /// Returns the acquisitiontype datatable
        /// </summary>
        [OperationContract]
        DataTable fillAcquisitionTypeTable(DataTable acquisitionTypeTable);

        #endregion

        #region Workstation Structure

        /// <summary>
        /// Returns the workstation structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillWorkstationStructure(DataSet workstationStructure);

        /// <summary>
        /// Returns a specified workstation
        /// </summary>
        [OperationContract]
        BDEWORKSTATION getWorkstation(short vttermNum);

        #endregion

        #region OrderStep Structure For Workstation

        /// <summary>
        /// Returns the orderstep structure for a specified workstation
        /// </summary>
        [OperationContract]
        DataSet fillOrderStepStructureForWorkstation(DataSet orderStepStructure, short vttermNum);

        /// <summary>
        /// Returns the measurement structure for a specified workstation
        /// </summary>
        [OperationContract]
        DataSet fillMeasurementStructureForWorkstation(DataSet measurementStructure, short vttermNum);

        /// <summary>
        /// Returns a specified measurement for a specified workstation
        /// </summary>
        [OperationContract]
        Zuordnung_MesswertDefinition_Workstation getMeasurementForWorkstation(short vttermNum, int measurementDefinitionID, int measurementGroupID);

        /// <summary>
        /// Returns the orderstep structure for a specified workstation without orderstep mappings
        /// </summary>
        [OperationContract]
        DataSet fillExceptOrderStepStructureForWorkstation(DataSet orderStepExceptStructure, short? vttermNum);

        /// <summary>
        /// Update the mapping between a specified workstation and orderstep
        /// </summary>
        [OperationContract]
        UpdateResponse updateMappingWorkStationOrderStep(short vttermNum, int orderStepID, MappingState mappingState);

        #endregion

        #region Qualityassurance Structure

        /// <summary>
        /// Returns the qualityassurance structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillQualityAssuranceStructure(DataSet qualityAssuranceStructure);

        /// <summary>
        /// Returns a specified qualityassurance
        /// </summary>
        [OperationContract]
        QSHeader getQualityAssurance(string articleCode);

        /// <summary>
        /// Returns the qainstruction structure for a specified qualityassurance
        /// </summary>
        [OperationContract]
        DataSet fillQAInstructionStructureForQualityAssurance(DataSet qaInstructionStructure, string articleCode);

        /// <summary>
        /// Returns a specified qainstruction
        /// </summary>
        [OperationContract]
        QSInstruction getQAInstruction(int qaInstructionID);

        /// <summary>
        /// Updates the count of QA checks and sample pieces
        /// </summary>
        [OperationContract]
        void updateQAInstructionControlNumbers(int qaInstructionID);

        #endregion

        #region Measurement Structures

        /// <summary>
        /// Returns the measurement group structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillMeasurementGroupStructure(DataSet measurementGroupStructure);

        /// <summary>
        /// Returns a specified measurement group
        /// </summary>
        [OperationContract]
        MesswertGruppe getMeasurementGroup(int measurementGroupID);

        /// <summary>
        /// Returns the unit datatable
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementUnitTable(DataTable measurementUnitTable);

        /// <summary>
        /// Returns the measurement type datatable
        /// </summary>
        [OperationContract]
        DataTable fillMeasurementTypeTable(DataTable measurementTypeTable);

        /// <summary>
        /// Returns the measurement description structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillMeasurementDescriptionStructure(DataSet measurementDescriptionStructure);

        /// <summary>
        /// Returns a specified measurement description
        /// </summary>
        [OperationContract]
        MesswertBeschreibung getMeasurementDescription(int measurementDescriptionID);

        /// <summary>
        /// Returns the measurement structure for a specified measurement description
        /// </summary>
        [OperationContract]
        DataSet fillMeasurementStructureForMeasurementDescription(DataSet measurementStructure, int measurementDescriptionID);
        
        /// <summary>
        /// Returns a specified measurement definition
        /// </summary>
        [OperationContract]
        MesswertDefinition getMeasurement(int measurementID);

        #endregion

        #region Parameter

        /// <summary>
        /// Returns a specified parameter value
        /// </summary>
        [OperationContract]
        string getParameterValue(string sector, string entry, string defaultValue);

        /// <summary>
        /// Returns a specified parameter value
        /// </summary>
        [OperationContract]
        bool getParameterValueAsBool(string sector, string entry, bool defaultValue);
        #endregion

        #region Commissioning

        #region Order Structure

        /// <summary>
        /// Retrurns the order structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillOrderStructure(DataSet orderStructure);

        /// <summary>
        /// Returns the article datatable for order
        /// </summary>
        [OperationContract]
        DataTable fillArticleTableForOrder(DataTable articleTable);

        /// <summary>
        /// Returns the customer datatable for order
        /// </summary>
        [OperationContract]
        DataTable fillCustomerTableForOrder(DataTable customerTable);

        /// <summary>
        /// Returns the material datatable for order
        /// </summary>
        [OperationContract]
        DataTable fillMaterialTableForOrder(DataTable articleTable);

        /// <summary>
        /// Returns a specified order
        /// </summary>
        [OperationContract]
        Commision getOrder(string orderID);

        #endregion

        #region OrderStep Structure For Order

        /// <summary>
        /// Returns the orderstep structure for a specified order
        /// </summary>
        [OperationContract]
        DataSet fillOrderStepStructureForOrder(DataSet orderStepStructure, string orderID, string language);

        /// <summary>
        /// Returns the workstation datatable for an orderstep
        /// </summary>
        [OperationContract]
        DataTable fillWorkstationTableForOrderStep(DataTable workstationTable);
        #endregion

        #region Workstations

        /// <summary>
        /// Returns all workstations
        /// </summary>
        [OperationContract]
        List<BDEWORKSTATION> getAllWorkstations();
        #endregion

        #region Methods

        /// <summary>
        /// Copies an order
        /// </summary>
        [OperationContract]
        UpdateResponse copyOrder(string orderID);

        /// <summary>
        /// Copies an orderstep to a specified callIndex
        /// </summary>
        [OperationContract]
        UpdateResponse copyOrderStep(string orderID, int callIndex, bool useNewCallNumber);

        /// <summary>
        /// Returns a specified orderstep for order
        /// </summary>
        [OperationContract]
        BDEPLANDATA getOrderStepForOrder(int callIndex);

        /// <summary>
        /// Returns the orderstep units
        /// </summary>
        [OperationContract]
        Dictionary<int, BDEEINHEIT> getOrderStepUnits();

        /// <summary>
        /// Returns the foreignpart from a specified order
        /// </summary>
        [OperationContract]
        DataSet fillForeignPartStructureForOrder(DataSet foreignPartStructure, string orderID);

        /// <summary>
        /// Checks, if the data of a specified article can be copied to the order
        /// </summary>
        /// <param name="orderID">The order id of the current order</param>
        [OperationContract]
        bool checkOrderForCopyArticleData(string orderID);

        /// <summary>
        /// creates all orderSteps from a specified article
        /// </summary>
        /// <param name="orderID">The order id of the current order</param>
        /// <param name="articleID">The article id, from which the OrderSteps should be copied</param>
        [OperationContract]
        UpdateResponse createAllOrderStepsFromArticle(string orderID, string articleID);

        /// <summary>
        /// Creates all foreign parts of a specified article
        /// </summary>
        /// <param name="orderID">The order id of the current order</param>
        /// <param name="orderPieces">The order pieces</param>
        /// <param name="articleID">The article id, from which the foreign parts should be copied</param>
        [OperationContract]
        UpdateResponse createAllForeignPartsFromArticle(string orderID, double orderPieces, string articleID);

        /// <summary>
        /// Returns the order paper report data of a specified order
        /// </summary>
        [OperationContract]
        DataSet getOrderPaperData(string orderID);

        /// <summary>
        /// Returns the logo data
        /// </summary>
        [OperationContract]
        Logo getLogo();

        /// <summary>
        /// Updates the state of a specified orderstep
        /// </summary>
        /// <param name="callIndex">The calindex to be updated</param>
        /// <param name="orderStepState">The state to be updated</param>
        [OperationContract]
        UpdateResponse updateStateForOrderStep(int callIndex, OrderStepState orderStepState);

        /// <summary>
        /// Updates the state of all ordersteps of a specified order
        /// </summary>
        /// <param name="orderID">The order id of the current order</param>
        /// <param name="orderStepState">The state to be updated</param>
        [OperationContract]
        UpdateResponse updateStateForAllOrderSteps(string orderID, OrderStepState orderStepState);
        #endregion

        #region Workstation Plan Structure

        /// <summary>
        /// Returns the plan group datatable
        /// </summary>
        [OperationContract]
        DataTable fillPlanGroupTable(DataTable planGroupTable);

        /// <summary>
        /// Returns the workstation datatable for a searching plan workstation
        /// </summary>
        [OperationContract]
        DataTable fillPlanWorkstationTableForSearch(DataTable planWorkstationTable);

        /// <summary>
        /// Returns the workstation datatable for a plan workstation
        /// </summary>
        [OperationContract]
        DataTable fillWorkstationTableForPlanWorkstation(DataTable workstationTable);

        /// <summary>
        /// Returns a specified plan group
        /// </summary>
        [OperationContract]
        AllPlanGroups getPlanGroup(int planGroupID);

        /// <summary>
        /// Returns a specified plan workstation
        /// </summary>
        [OperationContract]
        PlanGroup getPlanWorkstation(int planWorkstationID);
        #endregion

        #region Workinghourmodel Structure

        /// <summary>
        /// Returns the working hour structure
        /// </summary>
        [OperationContract]
        DataSet fillWorkingHourModelStructure(DataSet workingHourModelStructure);

        /// <summary>
        /// Returns a specified workinghourmodel
        /// </summary>
        [OperationContract]
        Kal_Modelle getWorkingHourModel(int workingHourModelID);

        /// <summary>
        /// Returns a list of all holidays
        /// </summary>
        [OperationContract]
        List<Kal_Feiertage> getHolidays();

        /// <summary>
        /// Returns a list of all holidaysfor specified workinghourmodel
        /// </summary>
        [OperationContract]
        List<Kal_Feiertages_Eintraege> getHolidaysForWorkingHourModel(int workingHourModelID);

        /// <summary>
        /// Returns the possible worktimes for a timespan for a specified shiftNumber
        /// </summary>
        [OperationContract]
        double getPossibleWorkTimeForSpecifiedShiftNumber(DateTime dateBegin, DateTime dateEnd, int shiftNumber, int workingHourModelID, int vtterm);

        /// <summary>
        /// Returns the possible worktimes for a timespan for a list of shiftnumbers
        /// </summary>
        [OperationContract]
        double getPossibleWorktimeForMultipleShiftNumbers(DateTime dateBegin, DateTime dateEnd, int workingHourModelID, List<int> shiftNumbers, int vtterm);

        /// <summary>
        /// Returns the possible worktimes for a timespan for all shiftnumbers
        /// </summary>
        [OperationContract]
        double getPossibleWorkTimeForAllShifts(DateTime dateBegin, DateTime dateEnd, int workingHourModelID, int vtterm);

        /// <summary>
        /// Returns the bonusfactors table as datatable
        /// </summary>
        [OperationContract]
        DataTable getBonusFactorTable();

        /// <summary>
        /// Returns the default dayshift for the specified default week day number and workinghourmodel
        /// </summary>
        [OperationContract]
        List<Kal_Standarttage> getDefaultDayShiftsForWorkingHourModel(int workingHourModelID, int defaultDayID);

        /// <summary>
        /// Returns the exception workdays for the specified workinghourmodel
        /// </summary>
        [OperationContract]
        List<Kal_AusnahmetageAT> getExceptionWorkDaysForWorkingHourModel(int workingHourModelID);

        /// <summary>
        /// Returns the exception day structure
        /// </summary>
        [OperationContract]
        DataSet fillExceptionDayStructure(DataSet exceptionDayStructure, int workingHourModelID);

        /// <summary>
        /// Returns the dayshifts for a specified exception day
        /// </summary>
        [OperationContract]
        List<Kal_Ausnahmetage> getExceptionDayShiftsForWorkingHourModel(int workingHourModelID, string exceptionDayID); 
        #endregion

        #region GraphicalScheduler
        /// <summary>
        /// Unlike the fill operations, this takes no table and returns a newly built DataTable.
        /// </summary>
        [OperationContract]
        DataTable getWorkingHourModelTable();

        /// <summary>
        /// The scheduler table is sent and returned by value. Only the returned instance holds the
        /// service's rows.
        /// </summary>
        [OperationContract]
        DataTable fillWorkstationSchedulerTable(DataTable workstationSchedulerTable);

        /// <summary>
        /// Distinct from fillPlanWorkstationTableForSearch, although the names are close. The
        /// returned table replaces the argument.
        /// </summary>
        [OperationContract]
        DataTable fillWorkstationTableForSearch(DataTable workstationTable);

        /// <summary>
        /// Keyed by the same int departmentID that getDepartment uses, but it returns a
        /// DepartmentSchedulerInfo instead of an Abteilung.
        /// </summary>
        [OperationContract]
        DepartmentSchedulerInfo getDepartmentScheduler(int departmentID);

        /// <summary>
        /// Takes vttermNum as an int, whereas getWorkstation takes a short. Callers that hold the
        /// short form can pass it directly; the reverse direction needs a cast.
        /// </summary>
        [OperationContract]
        WorkstationSchedulerInfo getWorkstationScheduler(int vttermNum);

        /// <summary>
        /// Returns a list of AZModell_Schedule entries for one workstation number. The list may be
        /// empty; the contract does not return null for "none".
        /// </summary>
        [OperationContract]
        List<AZModell_Schedule> getCalendarAreasForVTTermNum(int vttermNum);

        /// <summary>
        /// Returns the same PlanGroup type as getPlanWorkstation, but looks it up by workstation
        /// number instead of by plan workstation ID.
        /// </summary>
        [OperationContract]
        PlanGroup getPlanWorkstationForVTTermNum(int vttermNum);

        #endregion
        #endregion

        #region AccountingRecord
        /// <summary>
        /// Accounting-record variant of the order structure; it is separate from
        /// fillOrderStructure. Use the returned DataSet.
        /// </summary>
        [OperationContract]
        DataSet fillOrderStructureForAccountingRecords(DataSet orderStructure);

        /// <summary>
        /// startDate and endDate are non-nullable DateTime values. A caller must send some date
        /// even when useTime is false. The two flags travel separately from the dates, so the dates
        /// alone do not say whether a time filter applies.
        /// </summary>
        [OperationContract]
        DataSet fillOrderStructureForAccountingRecordsTimeAndErrors(DataSet orderStructure, bool useTime, DateTime startDate, DateTime endDate, bool useErrors);

        /// <summary>
        /// Accounting-record variant of the user structure; it is separate from fillUserStructure.
        /// Use the returned DataSet.
        /// </summary>
        [OperationContract]
        DataSet fillUserStructureForAccountingRecords(DataSet userStructure);

        /// <summary>
        /// orderID is a string here, matching getOrder and copyOrder, while the user variants below
        /// take an int userID.
        /// </summary>
        [OperationContract]
        DataTable fillAccountingRecordTableForOrder(DataTable accountingRecordTable, string orderID);

        /// <summary>
        /// Same arguments as fillAccountingRecordTableForOrder but a separate operation. The
        /// returned table replaces the one passed in.
        /// </summary>
        [OperationContract]
        DataTable fillAccountingRecordChoiceTreeForOrder(DataTable accountingRecordTable, string orderID);

        /// <summary>
        /// Keyed by an int userID. The returned table replaces the argument on the caller's side.
        /// </summary>
        [OperationContract]
        DataTable fillAccountingRecordTableForUser(DataTable accountingRecordTable, int userID);

        /// <summary>
        /// Same arguments as fillAccountingRecordTableForUser but a separate operation. Use the
        /// returned table.
        /// </summary>
        [OperationContract]
        DataTable fillAccountingRecordChoiceTreeForUser(DataTable accountingRecordTable, int userID);

        /// <summary>
        /// Returns the same element type as getAllWorkstations. The two are distinct operations, so
        /// callers cannot assume they return the same set.
        /// </summary>
        [OperationContract]
        List<BDEWORKSTATION> getWorkstations();

        /// <summary>
        /// Returns a short, while several operations take vttermNum as an int. Widening the result
        /// to int is implicit. Passing an int vttermNum into getWorkstation or
        /// fillOrderStepStructureForWorkstation, which take a short, needs a cast that overflows
        /// above 32767.
        /// </summary>
        [OperationContract]
        short getMaxVttermnum();

        /// <summary>
        /// Returns a list of the same type that getOrderStep returns for a single ID.
        /// </summary>
        [OperationContract]
        List<Arbeitsgang> getOrderSteps();

        /// <summary>
        /// Returns the same element type as GetAllUsers through a separate operation.
        /// </summary>
        [OperationContract]
        List<Benutzer> getUsers();

        /// <summary>
        /// Takes the same four keys as getWorkstationAccountingRecords and returns the same element
        /// type. The two are separate operations with separate actions, so a change to one does not
        /// carry over to the other.
        /// </summary>
        [OperationContract]
        List<BS> getAccountingRecordsForWorkstation(string orderID, int orderStepID, int callNumber, int vttermNum);

        /// <summary>
        /// Same parameters and result type as getAccountingRecordsForWorkstation, but a distinct
        /// operation name and therefore a distinct action.
        /// </summary>
        [OperationContract]
        List<BS> getWorkstationAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum);

        /// <summary>
        /// Takes the workstation key plus a userID and returns BS_User records instead of BS
        /// records.
        /// </summary>
        [OperationContract]
        List<BS_User> getAccountingRecordsForUser(string orderID, int orderStepID, int callNumber, int vttermNum, int userID);

        /// <summary>
        /// Same parameters and result type as getAccountingRecordsForUser, but a distinct
        /// operation.
        /// </summary>
        [OperationContract]
        List<BS_User> getUserAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum, int userID);

        /// <summary>
        /// Takes the same four keys as the workstation record operations but returns BS_Consumption
        /// entries.
        /// </summary>
        [OperationContract]
        List<BS_Consumption> getChargeConsumptionAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum);

        /// <summary>
        /// The SQL text travels as a plain string and the result returns as a serialized DataTable.
        /// Any column types in the result must be serializable for the reply to reach the client.
        /// </summary>
        [OperationContract]
        DataTable executeDataTableBDE(string sql);

        /// <summary>
        /// Takes a BS and returns the matching BS_User. getAccountingRecord maps in the opposite
        /// direction, so the two operations form a pair.
        /// </summary>
        [OperationContract]
        BS_User getUserAccountingRecord(BS entity);

        /// <summary>
        /// Reverse of getUserAccountingRecord: takes a BS_User and returns a BS.
        /// </summary>
        [OperationContract]
        BS getAccountingRecord(BS_User entity);

        /// <summary>
        /// Although this returns void, it is not marked one-way. The caller therefore waits until
        /// the service has finished, and a service-side failure comes back to the caller as a
        /// fault. lastState is a plain int and finished a plain bool, so both must always be
        /// supplied.
        /// </summary>
        [OperationContract]
        void generateAccountingRecords(int userID, string orderID, int orderStepID, int callNumber, int vttermNum, int lastState, bool finished);

        /// <summary>
        /// areUserRecords decides how the IDs are read, so one call handles only one kind of
        /// record. The IDs are strings even though the other accounting operations identify users
        /// and workstations by integers. Like generateAccountingRecords, this is request-reply, so
        /// the caller blocks until the export returns or faults.
        /// </summary>
        [OperationContract]
        void exportAccountingRecords(bool areUserRecords, List<string> accountingRecordIDs);

        /// <summary>
        /// Takes no arguments, so the service alone determines which records are exported.
        /// </summary>
        [OperationContract]
        void exportErrorAccountingRecords();
        #endregion

        #region Component Structure

        /// <summary>
        /// Returns the component structure dataset
        /// </summary>
        [OperationContract]
        DataSet fillComponentStructure(DataSet componentStructure);

        /// <summary>
        /// Returns a specified component
        /// </summary>
        [OperationContract]
        Component getComponent(int componentID);        

        /// <summary>
        /// Returns the component datatable for article
        /// </summary>
        [OperationContract]
        DataTable fillComponentTableForArticle(DataTable componentTable);


        /// <summary>
        /// Returns a specified orderstepcomponent
        /// </summary>
        [OperationContract]
        Mapping_DefOrderStep_Component getComponentForArticleOrderStep(string articleID, short orderStepID, short callNumber, int componentID, int position);

        /// <summary>
        /// Returns a specified orderstepcomponent out
        /// </summary>
        [OperationContract]
        Mapping_DefOrderStep_Component_Out getComponentoutForArticleOrderStep(string articleID, short orderStepID, short callNumber, int componentID);

        /// <summary>
        /// Returns a specified orderstepcomponent
        /// </summary>
        [OperationContract]
        Mapping_Plandata_Component getComponentForOrderOrderStep(int callIndex, int componentID, int position);

        /// <summary>
        /// Returns a specified orderstepcomponent out
        /// </summary>
        [OperationContract]
        Mapping_Plandata_Component_Out getComponentOutForOrderOrderStep(int callIndex, int componentID);

        /// <summary>
        /// Returns the component units
        /// </summary>
        [OperationContract]
        Dictionary<int, BDEEINHEIT> getComponentUnits();

        /// <summary>
        /// Updates a specified order's material component
        /// </summary>
        [OperationContract]
        void updateOrderMaterialComponent(string orderID);

        /// <summary>
        /// Updates a specified article's material component
        /// </summary>
        [OperationContract]
        void updateArticleMaterialComponent(string articleID);

        /// <summary>
        /// Returns, if the orderstep has a component as material
        /// </summary>
        [OperationContract]
        bool isMaterialComponentForArticle(string articleID, short orderStepID, short callNumber, string componentID);

        /// <summary>
        /// Returns, if the orderstep has a component as material
        /// </summary>
        [OperationContract]
        bool isMaterialComponentForOrder(string callIndex, string componentID);

        #endregion

        #region Container Structure
        /// <summary>
        /// Fills the containertype structure
        /// </summary>
        [OperationContract]
        DataSet fillContainerTypeStructure(DataSet containerTypeStructure);   

        /// <summary>
        /// Fills a table containing required containertype data that is compatible with WPF's combobox
        /// </summary>
        [OperationContract]
        DataTable fillContainerTypeStructureForComboBox(DataTable table);

        /// <summary>
        /// Gets the container type
        /// </summary>
        [OperationContract]
        ContainerType getContainerType(int containerTypeID);


        /// <summary>
        /// Fills the container structure
        /// </summary>
        [OperationContract]
        DataSet fillContainerStructure(DataSet containerStructure);

        /// <summary>
        /// Gets the specified container
        /// </summary>
        [OperationContract]
        Container getContainer(int id);


        /// <summary>
        /// Fills the containercontent structure
        /// </summary>
        [OperationContract]
        DataSet fillContainerContentStructure(DataSet containerStructure);

        /// <summary>
        /// Gets the specified containercapacity
        /// </summary>
        [OperationContract]
        ContainerCapacity getContainerCapacity(int id);

        /// <summary>
        /// Gets the specified containercontent
        /// </summary>
        [OperationContract]
        ContainerContent getContainerContent(int id);
        
        /// <summary>
        /// Fills a table containing required containerlocation data that is compatible with WPF's combobox
        /// </summary>
        [OperationContract]
        DataTable fillContainerLocationStructureForComboBox(DataTable table);

        #endregion
    }
}
