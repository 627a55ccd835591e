/*
 * Exposes the BDE part of the service as thin pass-through methods, plus shared routines that add,
 * modify and delete entities in the BDE and RM contexts. Each public wrapper builds a short-lived
 * data helper on the current contextBDE (some helpers also receive this service instance),
 * forwards its arguments unchanged, returns the helper's result and disposes the helper through
 * using. AddEntityBDE, ModifyEntityBDE and DeleteEntityBDE validate against contextBDE, save, log
 * failures with the entity key and rethrow. UpdateEntity dispatches one RM change by its
 * change-tracker state, UpdateEntityList applies it item by item, and
 * CreateUpdateResponseByException turns any failure into an unsuccessful response. UpdateE2Entity
 * walks the fields of a Wartungsintervall so that the entities it references are added, modified
 * or deleted with it.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
   public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
   {
      // PlanData

      public UpdateResponse createAllOrderStepsFromArticle(string orderID, string articleID)
      {
         // The helper gets this service instance as well as contextBDE, and the using block
         // disposes it even when the forwarded call throws.
         using (PlanDataData data = new PlanDataData(this.contextBDE, this))
         {
            return data.createAllOrderStepsFromArticle(orderID, articleID);
         }
      }

      // MappingOrderForeignPart

      public UpdateResponse createAllForeignPartsFromArticle(string orderID, double orderPieces, string articleID)
      {
         using (MappingOrderForeignPartData data = new MappingOrderForeignPartData(this.contextBDE, this))
         {
            return data.createAllForeignPartsFromArticle(orderID, orderPieces, articleID);
         }
      }

      // OrderEvaluation

      public DataSet getOrderPaperData(string orderID)
      {
         // Unlike the plan-data helpers, OrderEvaluation receives only contextBDE and not this
         // service instance.
         using (OrderEvaluation evaluation = new OrderEvaluation(this.contextBDE))
         {
            return evaluation.getOrderPaperData(orderID);
         }
      }

      // Logo

      public Logo getLogo()
      {
         using (LogoData logo = new LogoData(this.contextBDE))
         {
            return logo.getLogo();
         }
      }


      // PlanDataData

      public UpdateResponse updateStateForOrderStep(int callIndex, OrderStepState orderstepState)
      {
         using (PlanDataData planData = new PlanDataData(this.contextBDE, this))
         {
            // The helper's response is returned unchanged, and only its Successful flag decides
            // whether the context is touched afterwards.
            UpdateResponse response = planData.updateStateForOrderStep(callIndex, orderstepState);
            if (response.Successful)
            {
               // After a successful state change the BDE context is set up again through
               // SetUpEfContextBDE, so later calls on this service run after that set-up. A failed
               // response leaves the context as it was.
               SetUpEfContextBDE();
            }
            return response;
         }
      }

      /// <summary>
      /// This applies the same pattern as updateStateForOrderStep to every step of one order: the
      /// context is set up again only when the response is successful.
      /// </summary>
      public UpdateResponse updateStateForAllOrderSteps(string orderID, OrderStepState orderStepState)
      {
         using (PlanDataData planData = new PlanDataData(this.contextBDE, this))
         {
            UpdateResponse response = planData.updateStateForAllOrderSteps(orderID, orderStepState);
            if (response.Successful)
            {
               SetUpEfContextBDE();
            }
            return response;
         }
      }

      // PlanGroup

      public DataTable fillPlanGroupTable(DataTable planGroupTable)
      {
         using (PlanGroupData planGroup = new PlanGroupData(this.contextBDE))
         {
            return planGroup.fillPlanGroupTable(planGroupTable);
         }
      }

      /// <summary>
      /// The search table is filled through PlanGroupData, not PlanWorkstationData;
      /// getPlanWorkstation below uses the latter.
      /// </summary>
      public DataTable fillPlanWorkstationTableForSearch(DataTable planWorkstationTable)
      {
         using (PlanGroupData planWorkstation = new PlanGroupData(this.contextBDE))
         {
            return planWorkstation.fillPlanWorkstationTableForSearch(planWorkstationTable);
         }
      }

      /// <summary>
      /// Callers should use the returned table, because whether the passed table is filled in place
      /// is decided by WorkstationData.
      /// </summary>
      public DataTable fillWorkstationTableForPlanWorkstation(DataTable workstationTable)
      {
         using (WorkstationData workstation = new WorkstationData(this.contextBDE))
         {
            return workstation.fillWorkstationTableForPlanWorkstation(workstationTable);
         }
      }

      public AllPlanGroups getPlanGroup(int planGroupID)
      {
         using (PlanGroupData planGroup = new PlanGroupData(this.contextBDE))
         {
            return planGroup.getPlanGroup(planGroupID);
         }
      }

      /// <summary>
      /// A plan workstation is returned as a PlanGroup entity, the same type the plan-group helpers
      /// work with.
      /// </summary>
      public PlanGroup getPlanWorkstation(int planWorkstationID)
      {
         using (PlanWorkstationData planWorkstation = new PlanWorkstationData(this.contextBDE))
         {
            return planWorkstation.getPlanWorkstation(planWorkstationID);
         }
      }

      // Working Hour

      public DataSet fillWorkingHourModelStructure(DataSet workingHourModelStructure)
      {
         using (WorkingHourModelData workingHourModel = new WorkingHourModelData(this.contextBDE))
         {
            return workingHourModel.fillWorkingHourModelStructure(workingHourModelStructure);
         }
      }

      public Kal_Modelle getWorkingHourModel(int workingHourModelID)
      {
         using (WorkingHourModelData workingHourModel = new WorkingHourModelData(this.contextBDE))
         {
            return workingHourModel.getWorkingHourModel(workingHourModelID);
         }
      }

      public List<Kal_Feiertage> getHolidays()
      {
         using (HolidayData holidays = new HolidayData(this.contextBDE))
         {
            return holidays.getHolidays();
         }
      }

      public List<Kal_Feiertages_Eintraege> getHolidaysForWorkingHourModel(int workingHourModelID)
      {
         using (HolidayData holidays = new HolidayData(this.contextBDE))
         {
            return holidays.getHolidaysForWorkingHourModel(workingHourModelID);
         }
      }

      /// <summary>
      /// Dates, one shift number, the model ID and vtterm are forwarded in the order TimeData
      /// expects; the result is a double.
      /// </summary>
      public double getPossibleWorkTimeForSpecifiedShiftNumber(DateTime dateBegin, DateTime dateEnd, int shiftNumber,
                                                               int workingHourModelID, int vtterm)
      {
         using (TimeData time = new TimeData(this.contextBDE))
         {
            return time.getPossibleWorkTimeForSpecifiedShiftNumber(dateBegin, dateEnd, shiftNumber, workingHourModelID, vtterm);
         }
      }

      /// <summary>
      /// The argument order differs from the single-shift variant: the model ID comes before the
      /// shift list here, and the forwarded call keeps that order.
      /// </summary>
      public double getPossibleWorktimeForMultipleShiftNumbers(DateTime dateBegin, DateTime dateEnd,
                                                               int workingHourModelID, List<int> shiftNumbers, int vtterm)
      {
         using (TimeData time = new TimeData(this.contextBDE))
         {
            return time.getPossibleWorktimeForMultipleShiftNumbers(dateBegin, dateEnd, workingHourModelID, shiftNumbers, vtterm);
         }
      }

      public double getPossibleWorkTimeForAllShifts(DateTime dateBegin, DateTime dateEnd, int workingHourModelID, int vtterm)
      {
         using (TimeData time = new TimeData(this.contextBDE))
         {
            return time.getPossibleWorkTimeForAllShifts(dateBegin, dateEnd, workingHourModelID, vtterm);
         }
      }

      public DataTable getBonusFactorTable()
      {
         using (BonusFactorData bonusFactor = new BonusFactorData(this.contextBDE))
         {
            return bonusFactor.getBonusFactorTable();
         }
      }

      public List<Kal_Standarttage> getDefaultDayShiftsForWorkingHourModel(int workingHourModelID, int defaultDayID)
      {
         using (DefaultDayData defaultDay = new DefaultDayData(this.contextBDE))
         {
            return defaultDay.getDefaultDayShiftsForWorkingHourModel(workingHourModelID, defaultDayID);
         }
      }

      public List<Kal_AusnahmetageAT> getExceptionWorkDaysForWorkingHourModel(int workingHourModelID)
      {
         using (ExceptionWorkDayData exceptionWorkDay = new ExceptionWorkDayData(this.contextBDE))
         {
            return exceptionWorkDay.getExceptionWorkDaysForWorkingHourModel(workingHourModelID);
         }
      }

      public DataSet fillExceptionDayStructure(DataSet exceptionDayStructure, int workingHourModelID)
      {
         using (ExceptionDayData exceptionDay = new ExceptionDayData(this.contextBDE))
         {
            return exceptionDay.fillExceptionDayStructure(exceptionDayStructure, workingHourModelID);
         }
      }

      public List<Kal_Ausnahmetage> getExceptionDayShiftsForWorkingHourModel(int workingHourModelID, string exceptionDayID)
      {
         using (ExceptionDayData exceptionDay = new ExceptionDayData(this.contextBDE))
         {
            return exceptionDay.getExceptionDayShiftsForWorkingHourModel(workingHourModelID, exceptionDayID);
         }
      }

      // Parameter

      public DataTable fillParameterTable(DataTable parameterTable)
      {
         using (ParameterData parameter = new ParameterData(this.contextBDE, this))
         {
            return parameter.fillParameterTable(parameterTable);
         }
      }

      public Parameter getParameter(string sector, string entry)
      {
         using (ParameterData parameter = new ParameterData(this.contextBDE, this))
         {
            return parameter.getParameter(sector, entry);
         }
      }

      /// <summary>
      /// Nothing is returned, so a failure while updating the sort indices reaches the caller only
      /// as an exception from the helper.
      /// </summary>
      public void updateParameterSortIndices(string sector, string entry)
      {
         using (ParameterData parameter = new ParameterData(this.contextBDE, this))
         {
            parameter.updateParameterSortIndices(sector, entry);
         }
      }

      public List<Parameter> getParameters()
      {
         using (ParameterData parameter = new ParameterData(this.contextBDE, this))
         {
            return parameter.getParameters();
         }
      }

      public DataTable getWorkingHourModelTable()
      {
         using (WorkingHourModelData workingHourModel = new WorkingHourModelData(this.contextBDE))
         {
            return workingHourModel.getWorkingHourModelTable();
         }
      }

      // WorkstationScheduler

      public DataTable fillWorkstationSchedulerTable(DataTable workstationSchedulerTable)
      {
         using (WorkstationSchedulerData workstationScheduler = new WorkstationSchedulerData(this.contextBDE))
         {
            // Scheduler tables are filled through WorkstationSchedulerData, which also supplies
            // the calendar areas further below.
            return workstationScheduler.fillWorkstationSchedulerTable(workstationSchedulerTable);
         }
      }


      // Workstation

      public DataTable fillWorkstationTableForSearch(DataTable workstationTable)
      {
         using (WorkstationData workstation = new WorkstationData(this.contextBDE))
         {
            return workstation.fillWorkstationTableForSearch(workstationTable);
         }
      }

      public DepartmentSchedulerInfo getDepartmentScheduler(int departmentID)
      {
         using (DepartmentData department = new DepartmentData(this.contextBDE))
         {
            return department.getDepartmentScheduler(departmentID);
         }
      }

      /// <summary>
      /// Here vttermNum identifies the workstation, as it does in the two lookups that follow.
      /// </summary>
      public WorkstationSchedulerInfo getWorkstationScheduler(int vttermNum)
      {
         using (WorkstationData workstation = new WorkstationData(this.contextBDE))
         {
            return workstation.getWorkstationScheduler(vttermNum);
         }
      }

      public List<AZModell_Schedule> getCalendarAreasForVTTermNum(int vttermNum)
      {
         using (WorkstationSchedulerData workstation = new WorkstationSchedulerData(this.contextBDE))
         {
            return workstation.getCalendarAreasForVTTermNum(vttermNum);
         }
      }

      public PlanGroup getPlanWorkstationForVTTermNum(int vttermNum)
      {
         using (PlanWorkstationData planWorkstation = new PlanWorkstationData(this.contextBDE))
         {
            return planWorkstation.getPlanWorkstationForVTTermNum(vttermNum);
         }
      }

      // AccountingRecord

      public DataSet fillOrderStructureForAccountingRecords(DataSet orderStructure)
      {
         using (OrderData order = new OrderData(this.contextBDE, this))
         {
            return order.fillOrderStructureForAccountingRecords(orderStructure);
         }
      }

      /// <summary>
      /// Both dates must be supplied even when useTime is false, because DateTime is not nullable.
      /// They are forwarded together with both flags.
      /// </summary>
      public DataSet fillOrderStructureForAccountingRecordsTimeAndErrors(DataSet orderStructure, bool useTime, DateTime startDate, DateTime endDate, bool useErrors)
      {
         using (OrderData order = new OrderData(this.contextBDE, this))
         {
            return order.fillOrderStructureForAccountingRecordsTimeAndErrors(orderStructure, useTime, startDate, endDate, useErrors);
         }
      }

      public DataSet fillUserStructureForAccountingRecords(DataSet userStructure)
      {
         using (UserData user = new UserData(this.contextBDE))
         {
            return user.fillUserStructureForAccountingRecords(userStructure);
         }
      }

      /// <summary>
      /// This method and fillAccountingRecordChoiceTreeForOrder below make the identical helper
      /// call with -1 as the third argument, so for the same inputs they do the same work.
      /// </summary>
      public DataTable fillAccountingRecordTableForOrder(DataTable accountingRecordTable, String orderID)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.fillAccountingRecordChoiceTreeForOrder(accountingRecordTable, orderID, -1);
         }
      }

      public DataTable fillAccountingRecordChoiceTreeForOrder(DataTable accountingRecordTable, String orderID)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.fillAccountingRecordChoiceTreeForOrder(accountingRecordTable, orderID, -1);
         }
      }

      /// <summary>
      /// Likewise, both user variants forward to fillAccountingRecordChoiceTreeForUser with
      /// identical arguments.
      /// </summary>
      public DataTable fillAccountingRecordTableForUser(DataTable accountingRecordTable, Int32 userID)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.fillAccountingRecordChoiceTreeForUser(accountingRecordTable, userID);
         }
      }

      public DataTable fillAccountingRecordChoiceTreeForUser(DataTable accountingRecordTable, Int32 userID)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.fillAccountingRecordChoiceTreeForUser(accountingRecordTable, userID);
         }
      }

      public List<BDEWORKSTATION> getWorkstations()
      {
         using (WorkstationData workstation = new WorkstationData(this.contextBDE))
         {
            return workstation.getWorkstations();
         }
      }

      /// <summary>
      /// The result is an Int16, so callers that add to it must stay within -32768 to 32767.
      /// </summary>
      public Int16 getMaxVttermnum()
      {
         using (WorkstationData workstation = new WorkstationData(this.contextBDE))
         {
            return workstation.getMaxVttermnum();
         }
      }

      public List<Arbeitsgang> getOrderSteps()
      {
         using (OrderStepData orderStep = new OrderStepData(this.contextBDE))
         {
            return orderStep.getOrderSteps();
         }
      }

      public List<Benutzer> getUsers()
      {
         using (UserData user = new UserData(this.contextBDE))
         {
            return user.getUsers();
         }
      }

      /// <summary>
      /// getAccountingRecordsForWorkstation and getWorkstationAccountingRecords both call
      /// getWorkstationAccountingRecords with the same four arguments.
      /// </summary>
      public List<BS> getAccountingRecordsForWorkstation(string orderID, int orderStepID, int callNumber, int vttermNum)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getWorkstationAccountingRecords(orderID, orderStepID, callNumber, vttermNum);
         }
      }

      public List<BS> getWorkstationAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getWorkstationAccountingRecords(orderID, orderStepID, callNumber, vttermNum);
         }
      }

      /// <summary>
      /// Both user record getters forward to getUserAccountingRecords with the same five arguments.
      /// </summary>
      public List<BS_User> getAccountingRecordsForUser(string orderID, int orderStepID, int callNumber, int vttermNum, int userID)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getUserAccountingRecords(orderID, orderStepID, callNumber, vttermNum, userID);
         }
      }

      public List<BS_User> getUserAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum, int userID)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getUserAccountingRecords(orderID, orderStepID, callNumber, vttermNum, userID);
         }
      }

      public List<BS_Consumption> getChargeConsumptionAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getChargeConsumptionAccountingRecords(orderID, orderStepID, callNumber, vttermNum);
         }
      }

      /// <summary>
      /// The given SQL text runs on a new BAPIConnection, outside contextBDE. It therefore does not
      /// see changes still pending in that context, and the connection is disposed after this one
      /// call.
      /// </summary>
      public DataTable executeDataTableBDE(String sql)
      {
         using (BAPIConnection connection = new BAPIConnection())
         {
            return connection.executeDataTable(sql);
         }
      }

      /// <summary>
      /// Takes a BS and returns a BS_User from the helper; getAccountingRecord below takes a
      /// BS_User and returns a BS.
      /// </summary>
      public BS_User getUserAccountingRecord(BS entity)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getUserAccountingRecord(entity);
         }
      }

      public BS getAccountingRecord(BS_User entity)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            return accountingRecord.getAccountingRecord(entity);
         }
      }

      /// <summary>
      /// Nothing is returned; lastState and finished are forwarded as given, and errors reach the
      /// caller only as exceptions.
      /// </summary>
      public void generateAccountingRecords(int userID, String orderID, int orderStepID, int callNumber, int vttermNum, int lastState, Boolean finished)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            accountingRecord.generateAccountingRecords(userID, orderID, orderStepID, callNumber, vttermNum, lastState, finished);
         }
      }

      /// <summary>
      /// The flag and the ID list are forwarded unchanged, so an empty list reaches the helper as
      /// it is.
      /// </summary>
      public void exportAccountingRecords(Boolean areUserRecords, List<String> accountingRecordIDs)
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            accountingRecord.exportAccountingRecords(areUserRecords, accountingRecordIDs);
         }
      }

      public void exportErrorAccountingRecords()
      {
         using (AccountingRecordData accountingRecord = new AccountingRecordData(this.contextBDE, this))
         {
            accountingRecord.exportErrorAccountingRecords();
         }
      }

      // Component

      public DataSet fillComponentStructure(DataSet componentStructure)
      {
         // Structure and single-component lookups share ComponentData, which is constructed
         // without this service instance.
         using (ComponentData component = new ComponentData(this.contextBDE))
         {
            return component.fillComponentStructure(componentStructure);
         }
      }

      public Component getComponent(int componentID)
      {
         using (ComponentData component = new ComponentData(this.contextBDE))
         {
            return component.getComponent(componentID);
         }
      }

      // MappingArticleOrderStepComponent

      public DataTable fillComponentTableForArticle(DataTable componentTable)
      {
         using (ComponentData component = new ComponentData(this.contextBDE))
         {
            return component.fillComponentTableForArticle(componentTable);
         }
      }

      /// <summary>
      /// The article variant takes short step and call numbers plus a position, while the ...Out
      /// variant below has no position argument.
      /// </summary>
      public Mapping_DefOrderStep_Component getComponentForArticleOrderStep(string articleID,
      short orderStepID, short callNumber, int componentID, int position)
      {
         using (MappingArticleOrderStepComponentData component = new MappingArticleOrderStepComponentData(this.contextBDE, this))
         {
            return component.getComponentForArticleOrderStep(articleID, orderStepID, callNumber, componentID, position);
         }
      }

      public Mapping_DefOrderStep_Component_Out getComponentoutForArticleOrderStep(string articleID,
      short orderStepID, short callNumber, int componentID)
      {
         using (MappingArticleOrderStepComponentOutData component = new MappingArticleOrderStepComponentOutData(this.contextBDE, this))
         {
            return component.getComponentOutForArticleOrderStep(articleID, orderStepID, callNumber, componentID);
         }
      }

      // MappingOrderStepComponent

      public Mapping_Plandata_Component getComponentForOrderOrderStep(int callIndex, int componentID, int position)
      {
         // Order-level component lookups key on callIndex instead of article, step and call
         // number.
         using (MappingPlanDataComponentData component = new MappingPlanDataComponentData(this.contextBDE, this))
         {
            return component.getComponentForOrderOrderStep(callIndex, componentID, position);
         }
      }

      /// <summary>
      /// The ...Out helper is reached through its getComponentForOrderOrderStep method, and no
      /// position is passed.
      /// </summary>
      public Mapping_Plandata_Component_Out getComponentOutForOrderOrderStep(int callIndex, int componentID)
      {
         using (MappingPlanDataComponentOutData component = new MappingPlanDataComponentOutData(this.contextBDE, this))
         {
            return component.getComponentForOrderOrderStep(callIndex, componentID);
         }
      }

      // Unit

      public Dictionary<int, BDEEINHEIT> getComponentUnits()
      {
         using (UnitData unit = new UnitData(this.contextBDE))
         {
            return unit.getComponentUnits();
         }
      }


      // MappingPlanDataMaterialComponent

      public void updateOrderMaterialComponent(string orderID)
      {
         // The plan-data updateMaterialComponent takes an order ID; the article helper's method of
         // the same name below takes an article ID.
         using (MappingPlanDataComponentData materialComponent = new MappingPlanDataComponentData(this.contextBDE, this))
         {
            materialComponent.updateMaterialComponent(orderID);
         }
      }

      // MappingArticleOrderStepMaterialComponent

      public void updateArticleMaterialComponent(string articleID)
      {
         using (MappingArticleOrderStepComponentData materialComponent = new MappingArticleOrderStepComponentData(this.contextBDE, this))
         {
            materialComponent.updateMaterialComponent(articleID);
         }
      }

      public Boolean isMaterialComponentForArticle(String articleID, Int16 orderStepID, Int16 callNumber, String componentID)
      {
         using (MappingArticleOrderStepComponentData materialComponent = new MappingArticleOrderStepComponentData(this.contextBDE, this))
         {
            return materialComponent.isMaterialComponent(articleID, orderStepID, callNumber, componentID);
         }
      }

      /// <summary>
      /// Here callIndex is a string, while the other plan-data component lookups take it as an int.
      /// </summary>
      public Boolean isMaterialComponentForOrder(String callIndex, String componentID)
      {
         using (MappingPlanDataComponentData materialComponent = new MappingPlanDataComponentData(this.contextBDE, this))
         {
            return materialComponent.isMaterialComponent(callIndex, componentID);
         }
      }

      // ContainerType

      public DataSet fillContainerTypeStructure(DataSet containerTypeStructure)
      {
         using (ContainerTypeData containerType = new ContainerTypeData(this.contextBDE))
         {
            // The structure fill returns a DataSet, and the combo-box variant below fills a single
            // DataTable through the same helper type.
            return containerType.fillContainerTypeStructure(containerTypeStructure);
         }
      }

      // ContainerType

      public DataTable fillContainerTypeStructureForComboBox(DataTable table)
      {
         using (ContainerTypeData containerType = new ContainerTypeData(this.contextBDE))
         {
            return containerType.fillContainerTypeStructureForComboBox(table);
         }
      }

      public ContainerType getContainerType(int containerTypeID)
      {
         using (ContainerTypeData containerType = new ContainerTypeData(this.contextBDE))
         {
            return containerType.getContainerType(containerTypeID);
         }
      }

      // Container

      public DataSet fillContainerStructure(DataSet containerStructure)
      {
         using (ContainerData container = new ContainerData(this.contextBDE))
         {
            return container.fillContainerStructure(containerStructure);
         }
      }
      public Container getContainer(int id)
      {
         using (ContainerData container = new ContainerData(this.contextBDE))
         {
            return container.getContainer(id);
         }
      }

      // ContainerContent

      public DataSet fillContainerContentStructure(DataSet containerStructure)
      {
         using (ContainerContentData containerContent = new ContainerContentData(this.contextBDE))
         {
            return containerContent.fillContainerContentStructure(containerStructure);
         }
      }

      // ContainerCapacity

      public ContainerCapacity getContainerCapacity(int id)
      {
         using (ContainerCapacityData containerCapacity = new ContainerCapacityData(this.contextBDE))
         {
            return containerCapacity.getContainerCapacity(id);
         }
      }

      // ContainerContent

      public ContainerContent getContainerContent(int id)
      {
         using (ContainerContentData containerContent = new ContainerContentData(this.contextBDE))
         {
            return containerContent.getContainerContent(id);
         }
      }

      // ContainerLocation

      public DataTable fillContainerLocationStructureForComboBox(DataTable table)
      {
         using (ContainerLocationData containerLocation = new ContainerLocationData(this.contextBDE))
         {
            return containerLocation.fillContainerLocationStructureForComboBox(table);
         }
      }


      /* shared methods BDE */

      void AddEntityBDE(string setName, IObjectWithChangeTracker entity)
      {
         try
         {
            object objAux = entity;
            // Validation runs before the entity is added to the context. A failed result throws a
            // ValidationException, which the catch below logs and rethrows like any other error.
            ValidationResult result = this.contextBDE.validateForAdd(objAux);
            if (result.IsValidated)
            {
               // AddObject is followed at once by SaveChanges, so the row is inserted here and
               // CreateEntityKey reads the key values as they stand after the save. The entity
               // must also implement IPrimaryKeyUpdated for the UniqueKey assignment.
               this.contextBDE.AddObject(setName, entity);

               this.contextBDE.SaveChanges();

               ((IPrimaryKeyUpdated)entity).UniqueKey = this.contextBDE.CreateEntityKey(setName, entity);
               // The saved entity stays tracked in this session's context; unchanged, it is not inserted again when it is read and edited
               entity.MarkAsUnchanged();
            }
            else
            {
               throw new ValidationException() { Validation = result };
            }
         }
         catch (Exception ex)
         {
            try
            {
               // Creating the key can itself throw. The inner catch then logs without the key, so
               // the original exception is still recorded.
               System.Data.Entity.Core.EntityKey key = this.contextBDE.CreateEntityKey(setName, entity);
               // The key is logged as name = value pairs joined by "; ". For example, an entity
               // with keys A = 1 and B = 2 logs "A = 1; B = 2".
               ServiceLog.Logging.Error("Hinzufügen der " + setName + "-Entität mit Key = " + String.Join("; ", key.EntityKeyValues.Select(k => k.Key + " = " + k.Value)) + " fehlgeschlagen. - ", ex);
            }
            catch
            {
               ServiceLog.Logging.Error("Hinzufügen der " + setName + "-Entität fehlgeschlagen. - ", ex);
            }

            // The exception is rethrown after logging, so callers still receive the failure.
            throw ex;
         }
      }

      void ModifyEntityBDE(string setName, IObjectWithChangeTracker entity, bool a_bSave)
      {
         try
         {
            object objAux = entity;
            // The detached object the caller sent is validated before any stored state is loaded.
            ValidationResult result = this.contextBDE.validateForModify(objAux);
            if (result.IsValidated)
            {
               // This loads the stored entity with its navigation properties into contextBDE, so
               // there is a tracked instance to copy values onto.
               this.contextBDE.getItemWithNavigationProperties(setName, entity);
               // When updatePrimaryKeyChanges reports true, the context is set up again and the
               // entity's navigation properties are reloaded before the values are applied.
               if (this.contextBDE.updatePrimaryKeyChanges(entity as IPrimaryKeyUpdated))
               {
                  this.SetUpEfContextBDE();
                  this.contextBDE.reloadNavigationProperties(entity as IPrimaryKeyUpdated);
               }

               // The entity is loaded again because the branch above may have set up the context
               // anew. Values are then applied to an instance the current context tracks.
               this.contextBDE.getItemWithNavigationProperties(setName, entity);

               // ApplyCurrentValues copies the caller's scalar values onto the tracked instance
               // with the same key; rejectPropertyChanges then runs for the same set and object.
               this.contextBDE.ApplyCurrentValues<object>(setName, objAux);
               this.contextBDE.rejectPropertyChanges(setName, objAux);

               // With a_bSave false the changes stay pending in contextBDE, so a caller can apply
               // several modifications and save them together. Nothing reaches the database until
               // a later SaveChanges.
               if (a_bSave)
               {
                  this.contextBDE.SaveChanges();
               }
            }
            else
            {
               throw new ValidationException() { Validation = result };
            }
         }
         catch (Exception ex)
         {
            try
            {
               System.Data.Entity.Core.EntityKey key = this.contextBDE.CreateEntityKey(setName, entity);
               ServiceLog.Logging.Error("Ändern der " + setName + "-Entität mit Key = " + String.Join("; ", key.EntityKeyValues.Select(k => k.Key + " = " + k.Value)) + " fehlgeschlagen. - ", ex);
            }
            catch
            {
               ServiceLog.Logging.Error("Ändern der " + setName + "-Entität fehlgeschlagen. - ", ex);
            }

            throw ex;
         }
      }

      void DeleteEntityBDE(string setName, IObjectWithChangeTracker entity)
      {
         try
         {
            // The tracked instance, not the caller's object, is the one that gets validated and
            // deleted.
            object objAux = this.contextBDE.getItem(setName, entity);

            ValidationResult result = this.contextBDE.validateForDelete(objAux);
            if (result.IsValidated)
            {
               try
               {
                  this.contextBDE.getItem(setName, entity);
                  // DeleteObject marks the tracked instance, and SaveChanges then removes the row.
                  // Any exception from these calls lands in the inner catch.
                  this.contextBDE.DeleteObject(objAux);
                  this.contextBDE.SaveChanges();
               }
               catch (Exception ex)
               {
                  // Changes made to the context must be rejected or the entity can be saved with the wrong data
                  this.contextBDE.reload();

                  // Error message should be shown to the user
                  result.IsValidated = false;
                  // The earlier messages are replaced by one DE001 error. It carries the direct
                  // inner exception's message when there is one, otherwise the exception's own
                  // message; only one level is unwrapped.
                  result.ValidationMessages.Clear();
                  if (ex.InnerException != null)
                  {
                     result.ValidationMessages.Add(new ValidationError("DE001", ex.InnerException.Message));
                  }
                  else
                  {
                     result.ValidationMessages.Add(new ValidationError("DE001", ex.Message));
                  }
                  // This ValidationException also passes through the outer catch, so a failed
                  // delete is both logged and rethrown to the caller.
                  throw new ValidationException() { Validation = result };
               }
            }
            else
            {
               throw new ValidationException() { Validation = result };
            }
         }
         catch (Exception ex)
         {
            try
            {
               System.Data.Entity.Core.EntityKey key = this.contextBDE.CreateEntityKey(setName, entity);
               ServiceLog.Logging.Error("Löschen der " + setName + "-Entität mit Key = " + String.Join("; ", key.EntityKeyValues.Select(k => k.Key + " = " + k.Value)) + " fehlgeschlagen. - ", ex);
            }
            catch
            {
               ServiceLog.Logging.Error("Löschen der " + setName + "-Entität fehlgeschlagen. - ", ex);
            }

            throw ex;
         }
      }

      public void InitializeRM()
      {
         // Only the RM context is set up here; contextBDE is not touched.
         this.SetUpEfContext();
      }

      /// <summary>
      /// Führt ein Single Insert/Update/Delete über den EF-Context der EntityServices durch.
      /// </summary>        
      public UpdateResponse UpdateEntity(UpdateObject entityValue)
      {
         // A null UpdateObject or null Data returns at once, before the try, with a response built
         // from true, the same object and a "Nothing to do!" message.
         if (entityValue == null ||
             entityValue.Data == null)
            return new UpdateResponse(true, entityValue, new ValidationError("", "Nothing to do!"));

         try
         {
            // If Data does not implement IObjectWithChangeTracker, entity is null and the
            // following calls throw, so the request ends in the catch as a failed response.
            IObjectWithChangeTracker entity = entityValue.Data as IObjectWithChangeTracker;
            String setName = this.contextRM.getEntitySetName(entity);

            // The change-tracker state set by the client decides the action. Unchanged or any
            // other state takes the default branch and changes nothing.
            switch (entity.ChangeTracker.State)
            {
               case ObjectState.Added:
                  this.AddEntity(setName, entity);
                  // After the add, the instance is read back from contextRM, so the caller
                  // receives it as the context holds it.
                  entity = this.contextRM.getItem(setName, entity);
                  break;
               case ObjectState.Modified:
                  this.ModifyEntity(setName, entity);
                  // Referenced entities of a Wartungsintervall are processed only in the Modified
                  // case, and only after the main entity's ModifyEntity.
                  this.UpdateE2Entity(entity);
                  entity = this.contextRM.getItem(setName, entity);
                  // Listeners are told about the modification only after the entity and its
                  // referenced entities went through without an exception.
                  ContextSynchronizer.publishRMEntityModified(this, entity);
                  break;
               case ObjectState.Deleted:
                  // The RM context is set up again before the delete; the add and modify branches
                  // do not do this.
                  this.SetUpEfContext();
                  this.DeleteEntity(setName, entity);
                  // A deleted entity comes back as null Data.
                  entity = null;
                  break;
               default:
                  return new UpdateResponse(true, entityValue, new ValidationError("", "Nothing to do!"));
            }

            entityValue.Data = entity;

            return new UpdateResponse() { Successful = true, UpdatedData = entityValue };
         }
         catch (Exception ex)
         {
            //changes are rejected and lost by exception, reload values from database
            this.SetUpEfContext();
            // At this point entityValue.Data still holds the caller's object, because Data is
            // replaced only after a successful switch; its navigation properties are reloaded on
            // the new context.
            contextRM.reloadNavigationProperties(entityValue.Data as IPrimaryKeyUpdated);
            return CreateUpdateResponseByException(ex);
         }
      }

      /// <summary>
      /// Führt Insert, Update und Delete über den EF-Context eines Entity Services durch.
      /// </summary>
      /// <param name="entityList">A list of entities that are being modified, added, or deleted.</param>
      public UpdateResponseList UpdateEntityList(List<UpdateObject> entityList)
      {
         // entityList must not be null, or the foreach throws. Successful keeps the value the
         // UpdateResponseList constructor set until an item fails.
         UpdateResponseList response = new UpdateResponseList();

         //call other method for many single updates
         foreach (UpdateObject entity in entityList)
         {
            // Each item is processed in its own UpdateEntity call, so a failure does not undo
            // items saved before it, and later items are still attempted.
            UpdateResponse ret = UpdateEntity(entity);

            if (!ret.Successful)
            {
               // Each failed item adds one more generic "Speicherfehler" message, and its own
               // messages stay in its UpdateResponse. For example, three items with the second
               // failing give one error message and three entries in UpdatedDataList, in input
               // order.
               response.Successful = false; //set to unsuccessful if something is wrong!
               response.ErrorMessages.Add(new ValidationError("", "Speicherfehler"));
            }

            response.UpdatedDataList.Add(ret);
         }

         return response;
      }

      //create error response depending on exception
      public UpdateResponse CreateUpdateResponseByException(Exception ex)
      {
         UpdateResponse response = new UpdateResponse();
         response.Successful = false;

         // Validation failures keep their own messages and codes as they are.
         ValidationException vex = ex as ValidationException;

         // A ValidationException without a Validation object falls through to the generic branch
         // below.
         if (vex != null && vex.Validation != null)
         {
            response.ErrorMessages.AddRange(vex.Validation.ValidationMessages);
         }
         else
         {
            response.ErrorMessages.Add(new ValidationError("", ex.Message));
            // This walks the whole InnerException chain. For example, an exception wrapping one
            // that wraps a third yields three messages, outermost first, each with an empty code.
            for (Exception inex = ex.InnerException; inex != null; inex = inex.InnerException)
            {
               response.ErrorMessages.Add(new ValidationError("", inex.Message));
            }
         }

         return response;
      }

      /// <summary>
      /// Applies the changes of the entities referenced by a maintenance interval to the MData_VollIte_Entities
      /// </summary>
      /// <param name="entity">The entity to synchronize for update.</param>
      private void UpdateE2Entity(IObjectWithChangeTracker entity)
      {
         Type entityType = entity.GetType();
         // Every instance field, public or not, is read, so references held in backing fields are
         // found too.
         System.Reflection.FieldInfo[] fields = entityType.GetFields(System.Reflection.BindingFlags.Public |
                                                                     System.Reflection.BindingFlags.NonPublic |
                                                                     System.Reflection.BindingFlags.Instance);
         // The type comparison is exact, so only Wartungsintervall itself qualifies. For any other
         // type, including a subclass, the method does nothing.
         if (entityType == typeof(Wartungsintervall))
         {
            foreach (System.Reflection.FieldInfo field in fields)
            {
               object entityObj = field.GetValue(entity);
               // Only fields whose current value implements IObjectWithChangeTracker are handled;
               // null fields and plain values are skipped.
               if (entityObj != null && entityObj.GetType().GetInterfaces().Contains(typeof(IObjectWithChangeTracker)))
               {
                  IObjectWithChangeTracker valueEntity = entityObj as IObjectWithChangeTracker;
                  String setName = this.contextRM.getEntitySetName(valueEntity);

                  switch (valueEntity.ChangeTracker.State)
                  {
                     case ObjectState.Added:
                        // A newly added referenced entity is handled only while the parent is
                        // Modified; otherwise it is left untouched.
                        if (entity.ChangeTracker.State == ObjectState.Modified)
                        {
                           IObjectWithChangeTracker overriddenEntity = this.contextRM.getItem(this.contextRM.getEntitySetName(entity), entity);
                           // Setting the field on the parent instance tracked in contextRM links
                           // the new entity to that instance, and the value read back is the one
                           // passed to AddEntity.
                           field.SetValue(overriddenEntity, valueEntity);
                           valueEntity = field.GetValue(overriddenEntity) as IObjectWithChangeTracker;

                           this.AddEntity(setName, valueEntity);
                           // The reassigned valueEntity is local, so the field on the caller's
                           // entity keeps the object it had.
                           valueEntity = this.contextRM.getItem(setName, valueEntity);
                        }
                        break;
                     case ObjectState.Modified:
                        // The recursion runs before the referenced entity's own modification, so
                        // its own references are handled first. The recursive call acts only if
                        // that entity is itself a Wartungsintervall.
                        this.UpdateE2Entity(valueEntity);
                        this.ModifyEntity(setName, valueEntity);
                        valueEntity = this.contextRM.getItem(setName, valueEntity);
                        // Each modified referenced entity is announced separately, before
                        // UpdateEntity announces the parent.
                        ContextSynchronizer.publishRMEntityModified(this, valueEntity);
                        break;
                     case ObjectState.Deleted:
                        // The tracked instance is looked up in contextRM before DeleteEntity
                        // removes the referenced entity.
                        this.contextRM.getItem(setName, valueEntity);
                        this.DeleteEntity(setName, valueEntity);
                        valueEntity = null;
                        break;
                  }
               }
            }
         }
      }

   }
}
