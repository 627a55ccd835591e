/*
 * Exposes the service's data operations as thin delegating methods. Each method builds one data
 * helper in a using block on the contextBDE field, forwards its arguments and returns the helper's
 * result, so the helper is disposed at the end of the call while this file never disposes
 * contextBDE itself. The helpers for orders, plan data, workstation order step mappings, QA
 * instructions, parameters and order foreign parts also receive this service instance. That lets
 * them call back into these same methods. Fill methods take a DataSet or DataTable from the caller
 * and return what the helper gives back, and get methods return entities or lists. No method here
 * requires another to be called first, and the null check in isMaterialRectangular is the only
 * logic of its own.
 */
using System;
using RENRILIO.Model.Shared;
using System.Data;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Serviceklasse. Bietet alle Datenbank-Funktionalitäten für das Kommunikationsprogramm BDE an.
    /// </summary>
    public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
    {
        /// <summary>
        /// Each call creates its own data helper on the shared contextBDE. The using block disposes
        /// the helper when the call returns, including when the helper throws, after the return
        /// value has been computed.
        /// </summary>
        public System.Data.DataSet fillUserGroupStructureForUser(System.Data.DataSet userGroupStructure, int userID)
        {
            using (UserGroupData userGroupData = new UserGroupData(contextBDE))
            {
                // This method adds no checks on userGroupStructure or userID. A null DataSet or an
                // unknown user ID reaches fillUserGroupStructureForUser exactly as the client sent
                // it.
                return userGroupData.fillUserGroupStructureForUser(userGroupStructure, userID);
            }
        }

        /// <summary>
        /// Returns the helper's Benutzergruppe list for one user. A caller that wants the same kind
        /// of data as a DataSet uses fillExceptUserGroupStructureForUser below, which takes a
        /// nullable user ID instead of a plain int.
        /// </summary>
        public List<Benutzergruppe> GetExceptUserGroupsByUserID(int userID)
        {
            using (UserGroupData userGroupData = new UserGroupData(contextBDE))
            {
                return userGroupData.getExceptUserGroupsForUserID(userID);
            }
        }

        /// <summary>
        /// The user ID is nullable and is forwarded as is. The helper decides which groups count as
        /// excluded when no user is given.
        /// </summary>
        public DataSet fillExceptUserGroupStructureForUser(DataSet exceptUserGroupStructure, int? userID)
        {
            using (UserGroupData userGroupData = new UserGroupData(contextBDE))
            {
                return userGroupData.fillExceptUserGroupStructure(exceptUserGroupStructure, userID);
            }
        }

        /// <summary>
        /// Looks up one Zuordnung_Benutzer_Benutzergruppe record by the pair of user and group.
        /// Both IDs are ints, passed userID first, so swapping them at a call site still compiles
        /// but asks for a different pair.
        /// </summary>
        public Zuordnung_Benutzer_Benutzergruppe GetMappingUserUserGroup(int userID, int userGroupID)
        {
            using (UserGroupData userGroupData = new UserGroupData(contextBDE))
            {
                return userGroupData.getMappingUserUserGroup(userID, userGroupID);
            }
        }

        /// <summary>
        /// Categories are read through UserGroupRightCategoryData, the same helper that
        /// fillUserGroupRightStructureForUserGroupRightCategory uses. The rights inside one
        /// category come from UserGroupRightData in the next method.
        /// </summary>
        public List<Gruppenkategorie> GetAllUserGroupCategories()
        {
            using (UserGroupRightCategoryData userGroupRightCategoryData = new UserGroupRightCategoryData(contextBDE))
            {
                return userGroupRightCategoryData.getAllUserGroupCategories();
            }
        }

        /// <summary>
        /// categoryID goes straight to getUserGroupRightsForCategoryID, and the helper's
        /// Gruppenrecht list comes back unchanged.
        /// </summary>
        public List<Gruppenrecht> GetUserGroupRightsByCategoryID(int categoryID)
        {
            using (UserGroupRightData userGroupRightData = new UserGroupRightData(contextBDE))
            {
                return userGroupRightData.getUserGroupRightsForCategoryID(categoryID);
            }
        }

        public System.Data.DataSet fillUserGroupRightStructureForUserGroupRightCategory(System.Data.DataSet userGroupRightStructure, int userGroupRightCategoryID)
        {
            // The local variable is spelled userGroupRightCatgeoryData. Renaming it is a local
            // change only, because it never leaves this method.
            using (UserGroupRightCategoryData userGroupRightCatgeoryData = new UserGroupRightCategoryData(contextBDE))
            {
                return userGroupRightCatgeoryData.fillUserGroupRightStructureForUserGroupRightCategory(userGroupRightStructure, userGroupRightCategoryID);
            }
        }

        public List<Zuordnung_Benutzergruppe_Gruppenrecht> GetMappingUserGroupGroupRight(int categoryID, int userGroupID)
        {
            // The mapping is filtered by right category and user group together.
            using (MappingUserGroupGroupRight mappingUserGroupGroupRight = new MappingUserGroupGroupRight(contextBDE))
            {
                // Both this method and the helper take categoryID before userGroupID. Two ints
                // swapped by mistake would still compile and silently query another pair.
                return mappingUserGroupGroupRight.getMappingUserGroupGroupRight(categoryID, userGroupID);
            }
        }

        /// <summary>
        /// Rights for one user come from the same MappingUserGroupGroupRight helper as the
        /// group-level mapping above. The list has the same element type,
        /// Zuordnung_Benutzergruppe_Gruppenrecht, so callers can treat both results alike.
        /// </summary>
        public List<Zuordnung_Benutzergruppe_Gruppenrecht> GetUserRights(int userID)
        {
            using (MappingUserGroupGroupRight mappingUserGroupGroupRight = new MappingUserGroupGroupRight(contextBDE))
            {
                return mappingUserGroupGroupRight.getUserRightsForUser(userID);
            }
        }

        /// <summary>
        /// This narrows GetUserRights to a single category.
        /// </summary>
        public List<Zuordnung_Benutzergruppe_Gruppenrecht> GetUserRightsByCategory(int userID, int categoryID)
        {
            using (MappingUserGroupGroupRight mappingUserGroupGroupRight = new MappingUserGroupGroupRight(contextBDE))
            {
                // Here userID comes before categoryID, which is the reverse of
                // GetMappingUserGroupGroupRight, where the category is first.
                return mappingUserGroupGroupRight.getUserRightsForUserAndCategory(userID, categoryID);
            }
        }

        /// <summary>
        /// Main and sub departments each have a list getter and a table fill, four methods in all.
        /// All four go through DepartmentData on contextBDE, as do fillDepartmentStructure and
        /// getDepartment further down.
        /// </summary>
        public List<RENRILIO.Model.Shared.Abteilung> GetAllMainDepartments()
        {
            using (DepartmentData departmentData = new DepartmentData(contextBDE))
            {
                return departmentData.getAllMainDepartments();
            }
        }

        public System.Data.DataTable fillMainDepartmentTable(System.Data.DataTable mainDepartmentTable)
        {
            using (DepartmentData departmentData= new DepartmentData(contextBDE))
            {
                return departmentData.fillMainDepartmentTable(mainDepartmentTable);
            }
        }
        public List<RENRILIO.Model.Shared.Abteilung> GetAllSubDepartments()
        {
            using (DepartmentData departmentData = new DepartmentData(contextBDE))
            {
                return departmentData.getAllSubDepartments();
            }
        }
        public System.Data.DataTable fillSubDepartmentTable(System.Data.DataTable subDepartmentTable)
        {
            using (DepartmentData departmentData = new DepartmentData(contextBDE))
            {
                return departmentData.fillSubDepartmentTable(subDepartmentTable);
            }
        }

        /// <summary>
        /// The service method is called GetAllWorkingHourModels, while the helper method is
        /// getWorkingHourModels. The Kal_Modelle list is returned as the helper builds it.
        /// </summary>
        public List<RENRILIO.Model.Shared.Kal_Modelle> GetAllWorkingHourModels()
        {
            using (WorkingHourModelData workingHourModelData = new WorkingHourModelData(contextBDE))
            {
                return workingHourModelData.getWorkingHourModels();
            }
        }

        public System.Data.DataTable fillWorkingHourModelTable(System.Data.DataTable workingHourModelTable)
        {
            // This calls the helper's user variant, but no user is passed in.
            using (WorkingHourModelData WorkingHourModelData = new WorkingHourModelData(contextBDE))
            {
                return WorkingHourModelData.fillWorkingHourModelTableForUser(workingHourModelTable);
            }
        }

        /// <summary>
        /// Break reason groups are served in four shapes through BreakReasonGroupData: this list, a
        /// DataSet in fillBreakReasonGroupStructure, a DataTable in fillBreakReasonGroupTable and a
        /// single record by ID in GetBreakReasonGroup.
        /// </summary>
        public List<RENRILIO.Model.Shared.BREAKREASONGROUPS> GetAllBreakReasonGroups()
        {
            using (BreakReasonGroupData breakReasonGroupData = new BreakReasonGroupData(contextBDE))
            {
                return breakReasonGroupData.getAllBreakReasonGroups();
            }
        }
           
        public System.Data.DataSet fillBreakReasonGroupStructure(System.Data.DataSet breakReasonGroupStructure)
        {
            using (BreakReasonGroupData breakReasonGroupData = new BreakReasonGroupData(contextBDE))
            {
                return breakReasonGroupData.fillBreakReasonGroupStructure(breakReasonGroupStructure);
            }
        }

        public System.Data.DataTable fillBreakReasonGroupTable(System.Data.DataTable breakReasonGroupTable)
        {
            using (BreakReasonGroupData breakReasonGroupData = new BreakReasonGroupData(contextBDE))
            {
                return breakReasonGroupData.fillBreakReasonGroupTable(breakReasonGroupTable);
            }
        } 

        /// <summary>
        /// nBreakReasonGroupID is passed unchanged. What comes back for an ID with no matching
        /// record is decided entirely by getBreakReasonGroup.
        /// </summary>
        public BREAKREASONGROUPS GetBreakReasonGroup(int nBreakReasonGroupID)
        {
            using (BreakReasonGroupData breakReasonGroupData = new BreakReasonGroupData(contextBDE))
            {
                return breakReasonGroupData.getBreakReasonGroup(nBreakReasonGroupID);
            }
        }

        /// <summary>
        /// Counter classes follow the same pattern with CounterClassData: a DataSet fill here, a
        /// list, a single record by counterClassID, and a behaviour table and behaviour list below.
        /// </summary>
        public DataSet fillCounterClassStructure(DataSet counterClassStructure)
        {
            using (CounterClassData counterClassData = new CounterClassData(contextBDE))
            {
                return counterClassData.fillCounterClassStructure(counterClassStructure);
            }
        }

        public List<CounterClasses> GetAllCounterClasses()
        {
            using (CounterClassData counterClassData = new CounterClassData(contextBDE))
            {
                return counterClassData.getAllCounterClasses();
            }
        }

        /// <summary>
        /// counterClassID is a plain int with no range check here, so zero or negative values reach
        /// the helper as they are.
        /// </summary>
        public CounterClasses GetCounterClass(int counterClassID)
        {
            using (CounterClassData counterClassData = new CounterClassData(contextBDE))
            {
                return counterClassData.getCounterClass(counterClassID);
            }
        }

        public System.Data.DataTable fillCounterClassBehaviorTable(System.Data.DataTable counterClassBehaviorTable)
        {
            using (CounterClassData counterClassData = new CounterClassData(contextBDE))
            {
                // The helper method name is spelled this way in the helper, so it must stay as
                // written when calling it.
                return counterClassData.fillCounterClassBahaviorTable(counterClassBehaviorTable);
            }
        }

        /// <summary>
        /// Behaviours are read through the same CounterClassData helper as the counter classes
        /// themselves, built anew for this call.
        /// </summary>
        public List<CounterClasses> GetAllCounterClassBehaviors()
        {
            using (CounterClassData counterClassData = new CounterClassData(contextBDE))
            {
                return counterClassData.getAllCounterClassBehaviors();
            }
        }

        /// <summary>
        /// fills a department DataSet from DepartmentData, alongside the separate main and sub
        /// department tables above.
        /// </summary>
        public DataSet fillDepartmentStructure(DataSet departmentStructure)
        {
            using (DepartmentData departmentData = new DepartmentData(contextBDE))
            {
                return departmentData.fillDepartmentStructure(departmentStructure);
            }
        }

        /// <summary>
        /// This returns one department by ID, unlike the list methods above, which return all main
        /// or all sub departments.
        /// </summary>
        public Abteilung getDepartment(int departmentID)
        {
            using (DepartmentData departmentData = new DepartmentData(contextBDE))
            {
                return departmentData.getDepartment(departmentID);
            }
        }

        /// <summary>
        /// Customer reads use CustomerData. This DataSet fill and getCustomer by int ID share that
        /// helper with fillCustomerTableForOrder further down.
        /// </summary>
        public DataSet fillCustomerStructure(DataSet customerStructure)
        {
            using (CustomerData customerData = new CustomerData(contextBDE))
            {
                return customerData.fillCustomerStructure(customerStructure);
            }
        }

        public CUSTOMER getCustomer(int customerID)
        {
            using (CustomerData customerData = new CustomerData(contextBDE))
            {
                return customerData.getCustomer(customerID);
            }
        }
      
        /// <summary>
        /// Break reasons come back here as ErrorTab entities from BreakReasonData.
        /// getBreakReasonForBreakReasonGroup further down returns BREAKREASONS from the mapping
        /// helper, so the two reads use different entity types.
        /// </summary>
        public List<ErrorTab> GetAllBreakReasons()
        {
            using (BreakReasonData breakReasonData = new BreakReasonData(contextBDE))
            {
                return breakReasonData.getAllBreakReasons();
            }
        }

        public DataSet fillBreakReasonStructure(DataSet breakReasonStructure)
        {
            using (BreakReasonData breakReasonData = new BreakReasonData(contextBDE))
            {
                return breakReasonData.fillBreakReasonStructure(breakReasonStructure);
            }
        }

        public DataTable fillBreakReasonTable(System.Data.DataTable breakReasonTable)
        {
            using (BreakReasonData breakReasonData = new BreakReasonData(contextBDE))
            {
                return breakReasonData.fillBreakReasonTable(breakReasonTable);
            }
        }

        /// <summary>
        /// Returns one ErrorTab for nBreakReasonID, the same type as the items of
        /// GetAllBreakReasons.
        /// </summary>
        public ErrorTab GetBreakReason(int nBreakReasonID)
        {
            using (BreakReasonData breakReasonData = new BreakReasonData(contextBDE))
            {
                return breakReasonData.getBreakReason(nBreakReasonID);
            }
        }

        /// <summary>
        /// Reasons within one group are read through MappingBreakReasonBreakReasonGroupData rather
        /// than BreakReasonData. breakReasonGroupID is the only filter handed to the helper.
        /// </summary>
        public DataSet fillBreakReasonStructureForBreakReasonGroup(DataSet breakReasonStructure, int breakReasonGroupID)
        {
            using (MappingBreakReasonBreakReasonGroupData mappingBreakReasonBreakReasonGroupData = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                return mappingBreakReasonBreakReasonGroupData.fillBreakReasonStructureForBreakReasonGroup(breakReasonStructure, breakReasonGroupID);
            }
        }

        /// <summary>
        /// The break reason ID and the group ID are both passed on. The helper uses them to select
        /// the preceding break reasons within that group.
        /// </summary>
        public DataTable fillPreviousBreakReasonTableForBreakReason(DataTable previouBreakReasonTable, int breakReasonGroupID, int breakReasonID)
        {
            using (MappingBreakReasonBreakReasonGroupData mappingBreakReasonBreakReasonGroupData = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                // The order here is table, group ID, reason ID, matching the helper's parameters.
                // getBreakReasonForBreakReasonGroup below uses the same group-then-reason order
                // for its two ints.
                return mappingBreakReasonBreakReasonGroupData.fillPreviousBreakReasonTableForBreakReason(previouBreakReasonTable, breakReasonGroupID, breakReasonID);
            }
        }

        /// <summary>
        /// A single BREAKREASONS inside a group is looked up by the pair breakReasonGroupID and
        /// breakReasonID, through the same mapping helper as the two fills above.
        /// </summary>
        public BREAKREASONS getBreakReasonForBreakReasonGroup(int breakReasonGroupID, int breakReasonID)
        {
            using (MappingBreakReasonBreakReasonGroupData mappingBreakReasonBreakReasonGroupData = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                return mappingBreakReasonBreakReasonGroupData.getBreakReasonForBreakReasonGroup(breakReasonGroupID, breakReasonID);
            }
        }

        /// <summary>
        /// Material records use MaterialData, while the diameter, size and height data for a
        /// material come from MaterialDiameterData.
        /// </summary>
        public DataSet fillMaterialStructure(DataSet materialStructure)
        {
            using (MaterialData materialData = new MaterialData(contextBDE))
            {
                return materialData.fillMaterialStructure(materialStructure);
            }
        }

        public Material getMaterial(int materialID)
        {
            using (MaterialData materialData = new MaterialData(contextBDE))
            {
                return materialData.getMaterial(materialID);
            }
        }

        /// <summary>
        /// materialID is a plain int here. The table variants fillDiameterTableForArticleMaterial,
        /// fillSizeTableForArticleMaterial and fillHeightTableForArticleMaterial take int? instead.
        /// </summary>
        public DataSet fillDiameterStructureForMaterial(DataSet diameterStructure, int materialID)
        {
            using (MaterialDiameterData materialDiameterData = new MaterialDiameterData(contextBDE))
            {
                return materialDiameterData.fillDiameterStructureForMaterial(diameterStructure, materialID);
            }
        }

        /// <summary>
        /// The diameter entry is selected by the material plus the exact diameter, height and
        /// thickness. Because these are doubles, the match depends on the exact values the client
        /// sends.
        /// </summary>
        public MaterialDia getDiameter(int materialID, double diameter, double height, double thickness)
        {
            using (MaterialDiameterData materialDiameterData = new MaterialDiameterData(contextBDE))
            {
                // The doubles are passed in the order diameter, height, thickness. Because all
                // three share one type, swapping two of them at a call site still compiles.
                return materialDiameterData.getDiameter(materialID, diameter, height, thickness);
            }
        }

        public DataSet fillArticleStructure(DataSet articleStructure)
        {
            using (ArticleData articleData = new ArticleData(contextBDE))
            {
                return articleData.fillArticleStructure(articleStructure);
            }
        }

        /// <summary>
        /// Articles are keyed by a string articleID, unlike materials and machines, which take int
        /// IDs. The string reaches getArticle unchanged.
        /// </summary>
        public Artikel getArticle(string articleID)
        {
            using (ArticleData articleData = new ArticleData(contextBDE))
            {
                return articleData.getArticle(articleID);
            }
        }

        /// <summary>
        /// fills a DataTable through MachineData. fillMachineStructure and getMachine further down
        /// use the same helper for a DataSet and a single MASCHINE.
        /// </summary>
        public DataTable fillMachineTable(DataTable machineTable)
        {
            using (MachineData machineData = new MachineData(contextBDE))
            {
                return machineData.fillMachineTable(machineTable);
            }
        }

        /// <summary>
        /// The same fill is used by fillMaterialTableForOrder, so any change here also affects the
        /// order table.
        /// </summary>
        public DataTable fillMaterialTableForArticle(DataTable materialTable)
        {
            using (MaterialData materialData = new MaterialData(contextBDE))
            {
                return materialData.fillMaterialTableForArticle(materialTable);
            }
        }

        /// <summary>
        /// Order steps of an article come from MappingArticleOrderStepData and are keyed by the
        /// string articleID alone.
        /// </summary>
        public DataSet fillOrderStepStructureForArticle(DataSet orderStepStructure, string articleID)
        {
            using (MappingArticleOrderStepData mappingArticleOrderStepData = new MappingArticleOrderStepData(contextBDE))
            {
                return mappingArticleOrderStepData.fillOrderStepStructureForArticle(orderStepStructure, articleID);
            }
        }

        /// <summary>
        /// The order step for an article is identified by the article ID, the step ID and the call
        /// number together. The step ID alone is not enough.
        /// </summary>
        public DefOrderStep getOrderStepForArticle(string articleID, int orderStepID, int callNumber)
        {
            using (MappingArticleOrderStepData mappingArticleOrderStepData = new MappingArticleOrderStepData(contextBDE))
            {
                return mappingArticleOrderStepData.getOrderStepForArticle(articleID, orderStepID, callNumber);
            }
        }



        /// <summary>
        /// No ID of any kind is given. The helper's fillPlanWorkstationTableForOrderStep alone
        /// decides what goes into the plan workstation table.
        /// </summary>
        public DataTable fillPlanWorkstationTableForOrderStep(DataTable planWorkstationTable)
        {
            using (PlanWorkstationData planWorkstationData = new PlanWorkstationData(contextBDE))
            {
                return planWorkstationData.fillPlanWorkstationTableForOrderStep(planWorkstationTable);
            }
        }

        public DataTable fillOrderStepTable(DataTable orderStepTable)
        {
            using (OrderStepData orderStepData = new OrderStepData(contextBDE))
            {
                // The plain order step table is filled by the helper's article variant.
                return orderStepData.fillOrderStepTableForArticle(orderStepTable);
            }
        }

        /// <summary>
        /// Like fillPlanWorkstationTableForOrderStep, this passes only the table and no order step
        /// ID.
        /// </summary>
        public DataTable fillQualityAssuranceTableForOrderStep(DataTable qualityAssuranceTable)
        {
            using (QualityAssuranceData qualityAssuranceData = new QualityAssuranceData(contextBDE))
            {
                return qualityAssuranceData.fillQualityAssuranceTableForOrderStep(qualityAssuranceTable);
            }
        }

        /// <summary>
        /// Foreign parts of an article are keyed by articleID. fillForeignPartStructureForOrder
        /// further down reads foreign parts per order through a different helper,
        /// MappingOrderForeignPartData.
        /// </summary>
        public DataSet fillForeignPartStructureForArticle(DataSet foreignPartStructure, string articleID)
        {
            using (MappingArticleForeignPartData mappingArticleForeignPartData = new MappingArticleForeignPartData(contextBDE))
            {
                return mappingArticleForeignPartData.fillForeignPartStructureForArticle(foreignPartStructure, articleID);
            }
        }

        /// <summary>
        /// Both keys are strings, articleID and foreignPartNum, and both reach the helper
        /// unchanged, including empty or null values.
        /// </summary>
        public DefForeignPart getForeignPartForArticle(string articleID, string foreignPartNum)
        {
            using (MappingArticleForeignPartData mappingArticleForeignPartData = new MappingArticleForeignPartData(contextBDE))
            {
                return mappingArticleForeignPartData.getForeignPartForArticle(articleID, foreignPartNum);
            }
        }

        public Zuordnung_MesswertDefinition_DefOrderStep getMeasurementForOrderStep(string articleID, short orderStepID, short callNumber, int measurementDefinitionID, int measurementGroupID)
        {
            // Order step ID and call number are short here, while getOrderStepForArticle takes
            // them as int. Values outside the short range cannot reach this lookup.
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.getOrderStepMeasurementForOrderStep(articleID, orderStepID, callNumber, measurementDefinitionID, measurementGroupID);
            }
        }

        /// <summary>
        /// Reference types are read through the order step measurement mapping helper, not through
        /// a helper of their own.
        /// </summary>
        public DataTable fillMeasurementReferenceTypeTable(DataTable measurementReferenceTypeTable)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.fillMeasurementReferenceTypeTable(measurementReferenceTypeTable);
            }
        }

        /// <summary>
        /// Descriptions and groups each use their own helper, MeasurementDescriptionData and
        /// MeasurementGroupData. These helpers also back the structure fills and single-record
        /// getters further down.
        /// </summary>
        public DataTable fillMeasurementDescriptionTable(DataTable measurementDescriptionTable)
        {
            using (MeasurementDescriptionData measurementDescriptionData = new MeasurementDescriptionData(contextBDE))
            {
                return measurementDescriptionData.fillMeasurementDescriptionTable(measurementDescriptionTable);
            }
        }

        public DataTable fillMeasurementGroupTable(DataTable measurementGroupTable)
        {
            using (MeasurementGroupData measurementGroupData = new MeasurementGroupData(contextBDE))
            {
                return measurementGroupData.fillMeasurementGroupTable(measurementGroupTable);
            }
        }

        /// <summary>
        /// The table is selected by the same articleID, orderStepID and callNumber triple as
        /// getMeasurementForOrderStep, plus measurementDescriptionID. As there, the step ID and
        /// call number are shorts.
        /// </summary>
        public DataTable fillMeasurementTypeTableForOrderStep(DataTable measurementTypeTable, string articleID, short orderStepID, short callNumber, int measurementDescriptionID)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.fillMeasurementTypeTableForOrderStep(measurementTypeTable, articleID, orderStepID, callNumber, measurementDescriptionID);
            }
        }

        public DataTable fillMeasurementTypeTableForMeasurementDefinition(DataTable measurementTypeTable, int measurementDefinitionID)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.fillMeasurementTypeTableForMeasurementDefinition(measurementTypeTable, measurementDefinitionID);
            }
        }

        /// <summary>
        /// Three variants fill a measurement type table: per order step, per definition, and here
        /// per description. This variant's nullable ID reaches the helper unchanged.
        /// </summary>
        public DataTable fillMeasurementTypeTableForMeasurementDescription(DataTable measurementTypeTable, int? measurementDescriptionID)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.fillMeasurementTypeTableForMeasurementDescription(measurementTypeTable, measurementDescriptionID);
            }
        }

        /// <summary>
        /// Reference units come in two variants, by definition ID and by description ID. Both take
        /// a plain int and use MappingOrderStepMeasurementData.
        /// </summary>
        public DataTable fillMeasurementReferenceUnitTableForMeasurementDefinition(DataTable measurementReferenceUnitTable, int measurementDefinitionID)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.fillMeasurementReferenceUnitTableForMeasurementDefinition(measurementReferenceUnitTable, measurementDefinitionID);
            }
        }

        public DataTable fillMeasurementReferenceUnitTableForMeasurementDescription(DataTable measurementReferenceUnitTable, int measurementDescriptionID)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.fillMeasurementReferenceUnitTableForMeasurementDescription(measurementReferenceUnitTable, measurementDescriptionID);
            }
        }

        /// <summary>
        /// Returns the unit as a string for one description ID, read through the same mapping
        /// helper as the tables above.
        /// </summary>
        public String getUnitForMeasurementDescription(int measurementDescriptionID)
        {
            using (MappingOrderStepMeasurementData mappingOrderStepMeasurementData = new MappingOrderStepMeasurementData(contextBDE))
            {
                return mappingOrderStepMeasurementData.getUnitForMeasurementDescription(measurementDescriptionID);
            }
        }

        /// <summary>
        /// The nullable materialID is forwarded unchanged. Unlike isMaterialRectangular further
        /// down, no HasValue check happens here, so any null handling lies in the helper.
        /// </summary>
        public DataTable fillDiameterTableForArticleMaterial(DataTable diameterTable, int? materialID)
        {
            using (MaterialDiameterData materialDiameterData = new MaterialDiameterData(contextBDE))
            {
                return materialDiameterData.fillDiameterTableForArticleMaterial(diameterTable, materialID);
            }
        }

        /// <summary>
        /// Has the same signature as fillDiameterTableForArticleMaterial, and only the helper
        /// method called differs.
        /// </summary>
        public DataTable fillSizeTableForArticleMaterial(DataTable sizeTable, int? materialID)
        {
            using (MaterialDiameterData materialDiameterData = new MaterialDiameterData(contextBDE))
            {
                return materialDiameterData.fillSizeTableForArticleMaterial(sizeTable, materialID);
            }
        }

        /// <summary>
        /// Both the material ID and the diameter may be null. The helper receives both as they are.
        /// </summary>
        public DataTable fillHeightTableForArticleMaterial(DataTable heightTable, int? materialID, double? diameter)
        {
            using (MaterialDiameterData materialDiameterData = new MaterialDiameterData(contextBDE))
            {
                return materialDiameterData.fillHeightTableForArticleMaterial(heightTable, materialID, diameter);
            }
        }

        /// <summary>
        /// A material counts as rectangular only when an ID is given and a height entry exists for
        /// it in the diameter data. A null ID always yields false.
        /// </summary>
        public Boolean isMaterialRectangular(int? materialID) 
        {
            using (MaterialDiameterData materialDiameterData = new MaterialDiameterData(contextBDE))
            {
                // The null check must stay in front of the cast. The && stops evaluation when
                // materialID has no value, so a null ID returns false without querying the
                // database. Casting a null int? with (int) would throw InvalidOperationException.
                return (materialID.HasValue && materialDiameterData.existMaterialHeight((int)materialID));
            }
        }
        /// <summary>
        /// Updated das <see cref="Artikel.fGewichtFG"/> für den jeweiligen <see cref="Artikel"/> wenn <see cref="Umrechnungsfaktor"/>, <see cref="Artikel.GesamtFlaeche"/> und <see cref="Artikel.Hoehe"/> nicht null sind
        /// </summary>
        public void updateArticleWeight(string articleID)
        {
            // There is no return value. An exception thrown by updateArticleWeight leaves this
            // method after the helper has been disposed, and the caller gets that exception.
            using (ArticleData articleData = new ArticleData(contextBDE))
            {
                articleData.updateArticleWeight(articleID);
            }
        
        }
      
        public DataSet fillMachineStructure(DataSet machineStructure)
        {
            using (MachineData machineData = new MachineData(contextBDE))
            {
                return machineData.fillMachineStructure(machineStructure);
            }
        }

        /// <summary>
        /// machineID is an int, and MASCHINE is the helper's entity type for one machine.
        /// </summary>
        public MASCHINE getMachine(int machineID)
        {
            using (MachineData machineData = new MachineData(contextBDE))
            {
                return machineData.getMachine(machineID);
            }
        }

        /// <summary>
        /// Order steps have several fills through OrderStepData: this DataSet,
        /// fillBdeOrderStepTable below and fillOrderStepTable above.
        /// </summary>
        public DataSet fillOrderStepStructure(DataSet orderStepStructure)
        {
            using (OrderStepData orderStepData = new OrderStepData(contextBDE))
            {
                return orderStepData.fillOrderStepStructure(orderStepStructure);
            }
        }

        public DataTable fillBdeOrderStepTable(DataTable bdeOrderStepTable)
        {
            using (OrderStepData orderStepData = new OrderStepData(contextBDE))
            {
                return orderStepData.fillBdeOrderStepTable(bdeOrderStepTable);
            }
        }

        /// <summary>
        /// The language string is forwarded as is. fillCycleUnitTable below takes it the same way,
        /// while getCycleUnits and getOrderStepUnits take no language.
        /// </summary>
        public DataTable fillUnitTable(DataTable unitTable, string language)
        {
            using (UnitData unitData = new UnitData(contextBDE))
            {
                return unitData.fillUnitTable(unitTable, language);
            }
        }

        public DataTable fillCycleUnitTable(DataTable cycleUnitTable, string language)
        {
            using (CycleUnitData cycleUnitData = new CycleUnitData(contextBDE))
            {
                return cycleUnitData.fillCycleUnitTable(cycleUnitTable, language);
            }
        }

        /// <summary>
        /// Returns the TAKT_EINHEIT list without a language argument, unlike fillCycleUnitTable
        /// above.
        /// </summary>
        public List<TAKT_EINHEIT> getCycleUnits()
        {
            using (CycleUnitData cycleUnitData = new CycleUnitData(contextBDE))
            {
                return cycleUnitData.getCycleUnits();
            }
        }

        /// <summary>
        /// Takes an int orderStepID and returns an Arbeitsgang. getOrderStepForArticle instead
        /// returns a DefOrderStep for the article, step and call number.
        /// </summary>
        public Arbeitsgang getOrderStep(int orderStepID)
        {
            using (OrderStepData orderStepData = new OrderStepData(contextBDE))
            {
                return orderStepData.getOrderStep(orderStepID);
            }
        }

        /// <summary>
        /// Acquisition types are read through MappingWorkstationMeasurementData, the helper that
        /// also serves the measurement structure of a workstation.
        /// </summary>
        public DataTable fillAcquisitionTypeTable(DataTable acquisitionTypeTable)
        {
            using (MappingWorkstationMeasurementData mappingWorkstationMeasurementData = new MappingWorkstationMeasurementData(contextBDE))
            {
                return mappingWorkstationMeasurementData.fillAcquisitionTypeTable(acquisitionTypeTable);
            }
        }

        public DataSet fillWorkstationStructure(DataSet workstationStructure)
        {
            using (WorkstationData workstationData = new WorkstationData(contextBDE))
            {
                return workstationData.fillWorkstationStructure(workstationStructure);
            }
        }

        /// <summary>
        /// Workstations are keyed by vttermNum, a short in every workstation call in this file and
        /// a short? in fillExceptOrderStepStructureForWorkstation.
        /// </summary>
        public BDEWORKSTATION getWorkstation(short vttermNum)
        {
            using (WorkstationData workstationData = new WorkstationData(contextBDE))
            {
                return workstationData.getWorkstation(vttermNum);
            }
        }

        public DataSet fillOrderStepStructureForWorkstation(DataSet orderStepStructure, short vttermNum)
        {
            // This helper is built with the service instance as well as the shared context, so it
            // can call back into other members of this class. Any change to those members can
            // change what it returns.
            using (MappingWorkstationOrderStepData mappingWorkstationOrderStepData = new MappingWorkstationOrderStepData(contextBDE, this))
            {
                return mappingWorkstationOrderStepData.fillOrderStepStructureForWorkstation(orderStepStructure, vttermNum);
            }
        }

        public DataSet fillMeasurementStructureForWorkstation(DataSet measurementStructure, short vttermNum)
        {
            using (MappingWorkstationMeasurementData mappingWorkstationMeasurementData = new MappingWorkstationMeasurementData(contextBDE))
            {
                // The workstation measurement helper is built with contextBDE only, unlike the
                // order step mapping above, which also receives this service.
                return mappingWorkstationMeasurementData.fillMeasurementStructureForWorkstation(measurementStructure, vttermNum);
            }
        }

        /// <summary>
        /// One measurement mapping for a workstation is found by vttermNum, measurementDefinitionID
        /// and measurementGroupID together.
        /// </summary>
        public Zuordnung_MesswertDefinition_Workstation getMeasurementForWorkstation(short vttermNum, int measurementDefinitionID, int measurementGroupID)
        {
            using (MappingWorkstationMeasurementData mappingWorkstationMeasurementData = new MappingWorkstationMeasurementData(contextBDE))
            {
                return mappingWorkstationMeasurementData.getMeasurementForWorkstation(vttermNum, measurementDefinitionID, measurementGroupID);
            }
        }

        public DataSet fillExceptOrderStepStructureForWorkstation(DataSet orderStepExceptStructure, short? vttermNum)
        {
            // The workstation number is nullable here and is passed on unchanged. The helper
            // decides what a null workstation means for the excluded order steps.
            using (MappingWorkstationOrderStepData mappingWorkstationOrderStepData = new MappingWorkstationOrderStepData(contextBDE, this))
            {
                return mappingWorkstationOrderStepData.fillExceptOrderStepStructureForWorkstation(orderStepExceptStructure, vttermNum);
            }
        }

        public UpdateResponse updateMappingWorkStationOrderStep(short vttermNum, int orderStepID, MappingState relationState)
        {
            // The change requested by relationState is applied through the helper. The result
            // comes back as an UpdateResponse rather than an exception, so callers must check it.
            using (MappingWorkstationOrderStepData mappingWorkstationOrderStepData = new MappingWorkstationOrderStepData(contextBDE, this))
            {
                return mappingWorkstationOrderStepData.updateMappingWorkStationOrderStep(vttermNum, orderStepID, relationState);
            }
        }

        public DataSet fillQualityAssuranceStructure(DataSet qualityAssuranceStructure)
        {
            using (QualityAssuranceData qualityAssuranceData = new QualityAssuranceData(contextBDE))
            {
                return qualityAssuranceData.fillQualityAssuranceStructure(qualityAssuranceStructure);
            }
        }

        /// <summary>
        /// Quality assurance headers are keyed by a string articleCode, and this returns one
        /// QSHeader.
        /// </summary>
        public QSHeader getQualityAssurance(string articleCode)
        {
            using (QualityAssuranceData qualityAssuranceData = new QualityAssuranceData(contextBDE))
            {
                return qualityAssuranceData.getQualityAssurance(articleCode);
            }
        }

        public DataSet fillQAInstructionStructureForQualityAssurance(DataSet qaInstructionStructure, string articleCode)
        {
            // The QA instruction helper receives the service instance, so it can reach other
            // service members while it fills the structure.
            using (QAInstructionData qaInstructionData = new QAInstructionData(contextBDE, this))
            {
                return qaInstructionData.fillQAInstructionStructureForQualityAssurance(qaInstructionStructure, articleCode);
            }
        }

        /// <summary>
        /// Single instructions are read by an int qaInstructionID, through the same
        /// QAInstructionData helper, which is also built with this service.
        /// </summary>
        public QSInstruction getQAInstruction(int qaInstructionID)
        {
            using (QAInstructionData qaInstructionData = new QAInstructionData(contextBDE, this))
            {
                return qaInstructionData.getQAInstruction(qaInstructionID);
            }
        }

        public void updateQAInstructionControlNumbers(int qaInstructionID)
        {
            using (QAInstructionData qaInstructionData = new QAInstructionData(contextBDE, this))
            {
                // This method only delegates. Which control numbers change for the given
                // instruction is decided by the helper.
                qaInstructionData.updateQAInstructionControlNumbers(qaInstructionID);
            }
        }

        /// <summary>
        /// Measurement groups offer a DataSet fill and a single MesswertGruppe getter, next to the
        /// group table fill above, all through MeasurementGroupData.
        /// </summary>
        public DataSet fillMeasurementGroupStructure(DataSet measurementGroupStructure)
        {
            using (MeasurementGroupData measurementGroupData = new MeasurementGroupData(contextBDE))
            {
                return measurementGroupData.fillMeasurementGroupStructure(measurementGroupStructure);
            }
        }

        public MesswertGruppe getMeasurementGroup(int measurementGroupID)
        {
            using (MeasurementGroupData measurementGroupData = new MeasurementGroupData(contextBDE))
            {
                return measurementGroupData.getMeasurementGroup(measurementGroupID);
            }
        }

        public DataTable fillMeasurementUnitTable(DataTable measurementUnitTable)
        {
            using (MeasurementUnitData measurementUnitData = new MeasurementUnitData(contextBDE))
            {
                return measurementUnitData.fillMeasurementUnitTable(measurementUnitTable);
            }
        }

        /// <summary>
        /// The parameter is named measurementTypeUnitTable and is handed to
        /// MeasurementTypeData.fillMeasurementTypeTable.
        /// </summary>
        public DataTable fillMeasurementTypeTable(DataTable measurementTypeUnitTable)
        {
            using (MeasurementTypeData measurementTypeData = new MeasurementTypeData(contextBDE))
            {
                return measurementTypeData.fillMeasurementTypeTable(measurementTypeUnitTable);
            }
        }

        public DataSet fillMeasurementDescriptionStructure(DataSet measurementDescriptionStructure)
        {
            using (MeasurementDescriptionData measurementDescriptionData = new MeasurementDescriptionData(contextBDE))
            {
                return measurementDescriptionData.fillMeasurementDescriptionStructure(measurementDescriptionStructure);
            }
        }

        /// <summary>
        /// Returns one MesswertBeschreibung by description ID through MeasurementDescriptionData.
        /// </summary>
        public MesswertBeschreibung getMeasurementDescription(int measurementDescriptionID)
        {
            using (MeasurementDescriptionData measurementDescriptionData = new MeasurementDescriptionData(contextBDE))
            {
                return measurementDescriptionData.getMeasurementDescription(measurementDescriptionID);
            }
        }

        public DataSet fillMeasurementStructureForMeasurementDescription(DataSet measurementStructure, int measurementDescriptionID)
        {
            using (MeasurementDefinitionData measurementDefinitionData = new MeasurementDefinitionData(contextBDE))
            {
                return measurementDefinitionData.fillMeasurementStructureForMeasurementDefinition(measurementStructure, measurementDescriptionID);
            }
        }

        /// <summary>
        /// Reads one MesswertDefinition by ID through MeasurementDefinitionData.
        /// </summary>
        public MesswertDefinition getMeasurement(int measurementID)
        {
            using (MeasurementDefinitionData measurementDefinitionData = new MeasurementDefinitionData(contextBDE))
            {
                return measurementDefinitionData.getMeasurement(measurementID);
            }
        }

        public string getParameterValue(string sector, string entry, string defaultValue)
        {
            // Lookups go through a helper that holds the service instance. The defaultValue is
            // handed on unchanged.
            using (ParameterData parameterData = new ParameterData(contextBDE, this))
            {
                return parameterData.getParameterValue(sector, entry, defaultValue);
            }
        }

        public bool getParameterValueAsBool(string sector, string entry, bool defaultValue)
        {
            // This is the boolean counterpart of getParameterValue above, and it also passes its
            // defaultValue through unchanged.
            using (ParameterData parameterData = new ParameterData(contextBDE, this))
            {
                return parameterData.getParameterValueAsBool(sector, entry, defaultValue);
            }
        }

        /// <summary>
        /// The table list, the columns of one table and a user's column configuration each have
        /// their own helper: TableData, ColumnData and ColumnConfigurationData.
        /// </summary>
        public List<Tabellen> getAllTables()
        {
            using (TableData tableData = new TableData(contextBDE))
            {
                return tableData.getAllTables();
            }
        }

        public List<Spalte> getTableColumns(string tableName)
        {
            using (ColumnData columnData = new ColumnData(contextBDE))
            {
                return columnData.getTableColumns(tableName);
            }
        }

        /// <summary>
        /// userId is a short here, while the user group methods at the top take int user IDs.
        /// tableName and userId together select the configuration list.
        /// </summary>
        public List<Spaltenkonfiguration> getColumnConfigurationForUser(short userId, string tableName)
        {
            using (ColumnConfigurationData columnConfigurationData = new ColumnConfigurationData(contextBDE))
            {
                return columnConfigurationData.getColumnConfigurationForUser(userId, tableName);
            }
        }

        public DataTable fillArticleTableForOrder(DataTable articleTable)
        {
            using (ArticleData articleData = new ArticleData(contextBDE))
            {
                // The helper method is named fillArticlesTableForOrder, with a plural, so the call
                // must keep that spelling.
                return articleData.fillArticlesTableForOrder(articleTable);
            }
        }

        public DataTable fillCustomerTableForOrder(DataTable customerTable)
        {
            using (CustomerData customerData = new CustomerData(contextBDE))
            {
                // Customers for orders use the same CustomerData helper as fillCustomerStructure
                // and getCustomer.
                return customerData.fillCustomerTableForOrder(customerTable);
            }
        }

        public DataTable fillMaterialTableForOrder(DataTable materialTable)
        {
            using (MaterialData materialData = new MaterialData(contextBDE))
            {
                // Orders use the same material fill as articles, so both tables get the same rows.
                return materialData.fillMaterialTableForArticle(materialTable);
            }
        }

        public DataSet fillOrderStructure(DataSet orderStructure)
        {
            // The order helper receives the service instance, so filling the order structure may
            // call other members of this class.
            using (OrderData orderData = new OrderData(contextBDE, this))
            {
                return orderData.fillOrderStructure(orderStructure);
            }
        }

        /// <summary>
        /// Orders are keyed by a string orderID and come back as a Commision, the entity type as
        /// spelled in the model.
        /// </summary>
        public Commision getOrder(string orderID)
        {
            using (OrderData orderData = new OrderData(contextBDE, this))
            {
                return orderData.getOrder(orderID);
            }
        }

        /// <summary>
        /// PlanDataData serves the order steps within an order, and the language string is
        /// forwarded together with the order ID.
        /// </summary>
        public DataSet fillOrderStepStructureForOrder(DataSet orderStepStructure, string orderID, string language)
        {
            using (PlanDataData planDataData = new PlanDataData(contextBDE, this))
            {
                return planDataData.fillOrderStepStructureForOrder(orderStepStructure, orderID, language);
            }
        }

        /// <summary>
        /// Only the table is passed, with no order or step ID.
        /// </summary>
        public DataTable fillWorkstationTableForOrderStep(DataTable workstationTable)
        {
            using (WorkstationData workstationData = new WorkstationData(contextBDE))
            {
                return workstationData.fillWorkstationTableForOrderStep(workstationTable);
            }
        }

        /// <summary>
        /// Only callIndex identifies the step, and no orderID is passed. copyOrderStep, by
        /// contrast, takes orderID and callIndex together.
        /// </summary>
        public BDEPLANDATA getOrderStepForOrder(int callIndex)
        {
            using (PlanDataData planData = new PlanDataData(contextBDE,this))
            {
                return planData.getOrderStepForOrder(callIndex);
            }
        }

        /// <summary>
        /// Returns the BDEWORKSTATION list, the same type that getWorkstation returns for one
        /// vttermNum.
        /// </summary>
        public List<BDEWORKSTATION> getAllWorkstations()
        {
            using (WorkstationData workstationData = new WorkstationData(contextBDE))
            {
                return workstationData.getAllWorkstations();
            }
        }

        public UpdateResponse copyOrder(string orderID)
        {
            using (OrderData orderData = new OrderData(contextBDE, this))
            {
                // Copying goes through the same order helper as reading. Success or failure is
                // reported in the UpdateResponse.
                return orderData.copyOrder(orderID);
            }
        }

        public UpdateResponse copyOrderStep(string orderID, int callIndex, bool useNewCallNumber)
        {
            using (PlanDataData planDataData = new PlanDataData(contextBDE, this))
            {
                // useNewCallNumber is passed through unchanged. Whether the copied step keeps the
                // call number found at callIndex or gets a new one is decided by the helper.
                return planDataData.copyOrderStep(orderID, callIndex, useNewCallNumber);
            }
        }

        /// <summary>
        /// All BDEPLANDATA for one order come from the same PlanDataData helper as
        /// getOrderStepForOrder.
        /// </summary>
        public List<BDEPLANDATA> getOrderStepsForOrder(string orderID)
        {
            using (PlanDataData planDataData = new PlanDataData(contextBDE, this))
            {
                return planDataData.getOrderStepsForOrder(orderID);
            }
        }

        /// <summary>
        /// Returns the helper's dictionary of BDEEINHEIT keyed by int, and it takes no language
        /// argument, unlike fillUnitTable.
        /// </summary>
        public Dictionary<int, BDEEINHEIT> getOrderStepUnits()
        {
            using (UnitData unitData = new UnitData(contextBDE))
            {
                return unitData.getOrderStepUnits();

            }
        }

        public DataSet fillForeignPartStructureForOrder(DataSet foreignPartStructure, string orderID)
        {
            using (MappingOrderForeignPartData mappingOrderForeignPartData = new MappingOrderForeignPartData(contextBDE,this))
            {
                // The foreign-part helper for orders gets the service instance, unlike the article
                // variant, which gets only the context.
                return mappingOrderForeignPartData.fillForeignPartStructureForOrder(foreignPartStructure, orderID);
            }           
        }

        public bool checkOrderForCopyArticleData(string orderID)
        {
            using (OrderData orderData = new OrderData(contextBDE, this))
            {
                // The helper answers whether the article data may be copied for this order. This
                // method only forwards the order ID.
                return orderData.checkOrderForCopyArticleData(orderID);
            }
        }
    }
}
