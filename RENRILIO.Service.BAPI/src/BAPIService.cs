/*
 * Builds report tables for resources in a WCF service that keeps one instance per client session
 * and lets calls run in parallel. There are three reports: production bookings for a resource, the
 * current state of a resource and all its sub-resources, and a lifetime card of state changes and
 * related entries. Most data is read with raw SQL through BAPIConnection readers. Rows are
 * appended to a DataTable that the caller passes in, and a numbering pass then writes a ROW_NUMBER
 * such as "1", "2" or "2.1". Rows must be added before numbering, and the lifetime card is sorted
 * before it is numbered. Only the lifetime card uses the session's entity contexts, and it reaches
 * them through properties that first apply entities queued by other sessions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using RENRILIO.Service.BAPI.Utilities;
using System.Data;
using System.Data.SqlClient;
using Microsoft.CSharp.RuntimeBinder;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
    {
        /// <summary>
        /// Parent ID for top-level rows; the numbering passes compare PARENT_ID as a string against
        /// it. Reservation, actual-state and state-history rows built here all get it, so their
        /// numbering is flat: 1, 2, 3.
        /// </summary>
        private const string BASE_PARENT_ID = "0";

        /// <summary>
        /// Backing fields for the per-session contexts. Read them through the contextRM/contextBDE
        /// properties so that queued entities are synced first.
        /// </summary>
        private MData_VollIte_Entities _contextRM;
        private BDEEntities _contextBDE;

        // Entities saved by other sessions; they are refreshed on this session's own thread when it
        // next uses its context, never on the thread of the session that saved them.
        private readonly ConcurrentQueue<object> _modifiedRM = new ConcurrentQueue<object>();
        private readonly ConcurrentQueue<object> _modifiedBDE = new ConcurrentQueue<object>();

        /// <summary>
        /// Each get runs sync_modifiedEntities on the matching queue before returning the context.
        /// Every use therefore takes in pending entities first. The setter only stores the value
        /// and does not sync.
        /// </summary>
        private MData_VollIte_Entities contextRM
        {
            get { sync_modifiedEntities(_contextRM, _modifiedRM); return _contextRM; }
            set { _contextRM = value; }
        }

        private BDEEntities contextBDE
        {
            get { sync_modifiedEntities(_contextBDE, _modifiedBDE); return _contextBDE; }
            set { _contextBDE = value; }
        }

        #region Methods
        /// <summary>
        /// Gets a list of all subresources for the given resource.
        /// </summary>
        /// <returns>List of IDs</returns>
        public List<int> getSubResources(int resourceID)
        {
            // Declared outside the try so the finally block can close the reader even if the query
            // or a read throws.
            SqlDataReader oReader = null;
            List<int> oResult = new List<int>();

            try
            {
                // Runs in two steps. The inner query finds the structure rows whose ID_Ressource
                // is the given resource. The outer query returns the resources whose ID_Base
                // points at one of those rows, so only direct children are returned, not
                // grandchildren. Example: if resource 7 sits in structure row 40, every row with
                // ID_Base 40 adds its ID_Ressource. A resource with no children gives an empty
                // list.
                string szQuery = "SELECT ra1.ID_Ressource " +
                                 "FROM [RM].Ressourcenaufbau AS ra1 " +
                                 "WHERE ra1.ID_Base IN (" +
                                 "   SELECT ID FROM [RM].Ressourcenaufbau AS ra2" +
                                 "   WHERE ra2.ID_Ressource = " + Convert.ToString(resourceID) +
                                 ")";

                // The connection is disposed when the using block ends, and the reader is closed
                // afterwards in the finally block.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    //open connection
                    oReader = oConnection.executeSQLReader(szQuery);
                    
                    //read objects from database
                    while (oReader.Read())
                    {
                        // The ID column is converted to int for each row, in the order the
                        // database returns them; no ordering is requested.
                        oResult.Add(Convert.ToInt32(oReader["ID_Ressource"]));
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack unchanged; the finally block
                // still runs and closes the reader.
                throw;
            }
            finally
            {
                if (oReader != null)
                    oReader.Close();
            }

            // Returns an empty list when the resource has no children or does not exist.
            return oResult;
        }

        /// <summary>
        /// Augments the given EvaluationTable (structure will be created) with the reservation sentences for the 
        /// specified resource.
        /// </summary>
        public DataTable createReservationSentencesEvaluation(System.Data.DataTable oEvaluationTable, int nResourceID)
        {
            // Kept outside the try so the finally block can close it whatever happens.
            SqlDataReader oReader = null;

            try
            {
                // Returns one row per production booking that the assignment table links to the
                // resource. STATIONNAME comes from a left join on VTTERMNUM, so it is NULL when no
                // workstation matches. The two grouped subqueries split Menge by counter type:
                // type 5 is summed as bspCycles and all other types as bspPieces. A booking with
                // no quantities of one kind gets NULL there. Rows are ordered by Start, so rows
                // are added to the table in time order.
                string szQuery = "SELECT " +
                                    "bsp.ID, " +
                                    "w.STATIONNAME, " +
                                    "bsp.Start, " +
                                    "bsp.Ende, " +
                                    "bsp.ZeitInRuesten, " +
                                    "bsp.ZeitInProduktion, " +
                                    "bsp.ZeitInUnterbrechung, " +
                                    "bsp.ZeitInUnterbrechungWKZBedingt, " +
                                    "bspm2.bspPieces, " +
                                    "bspm1.bspCycles " +
                                 "FROM [RM].Buchungssatz_Produktion AS bsp " +
                                 "JOIN [RM].Zuordnung_Buchungssatz_Ressource AS zbr " +
                                    "ON bsp.ID\t= zbr.ID_Buchungssatz_Prod " +
                                 "LEFT JOIN WORKSTATION AS w " +
                                    "ON bsp.VTTERMNUM = w.VTTERMNUM " +
                                 "LEFT JOIN (SELECT bspm.ID_Buchungssatz_Produktion,  SUM(bspm.Menge) AS bspCycles " +
                                             "FROM [RM].Buchungssatz_Produktion_Menge AS bspm " +
                                             "            WHERE bspm.ID_CounterType = 5 " +
                                             "            GROUP BY bspm.ID_Buchungssatz_Produktion) AS bspm1 " +
                                    "ON bspm1.ID_Buchungssatz_Produktion = bsp.ID " +
                                 "LEFT JOIN (SELECT bspm.ID_Buchungssatz_Produktion,  SUM(bspm.Menge) AS bspPieces " +
                                             "FROM [RM].Buchungssatz_Produktion_Menge AS bspm " +
                                             "            WHERE bspm.ID_CounterType <> 5 " +
                                             "            GROUP BY bspm.ID_Buchungssatz_Produktion) AS bspm2 " +
                                    "ON bspm2.ID_Buchungssatz_Produktion = bsp.ID " +
                                 "WHERE zbr.ID_Ressource = " + Convert.ToString(nResourceID) +
                                 " Order by bsp.Start";

                // The reader belongs to this connection, so every row is read inside the using
                // block.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    //open connection
                    oReader = oConnection.executeSQLReader(szQuery);

                    //read objects from database
                    while (oReader.Read())
                    { 
                        // NewRow uses the caller's table schema, so the table must already have
                        // every RSColumnNames column used below, including ROW_NUMBER for the
                        // numbering pass.
                        DataRow dr = oEvaluationTable.NewRow();

                        // The booking ID is stored as a string; the numbering pass later uses it
                        // as its dictionary key.
                        dr[RSColumnNames.ID]                = Convert.ToString(oReader["ID"]);
                        // Every booking becomes a top-level row, so these rows get the plain
                        // numbers 1, 2, 3.
                        dr[RSColumnNames.PARENT_ID]         = BASE_PARENT_ID;
                        // NULL station, start or end becomes an empty string. Dates are turned
                        // into text with Convert.ToString, so their format follows the current
                        // culture.
                        dr[RSColumnNames.MACHINE]           = System.DBNull.Value.Equals(oReader["STATIONNAME"]) ? String.Empty : Convert.ToString(oReader["STATIONNAME"]);
                        dr[RSColumnNames.START_DATE]        = System.DBNull.Value.Equals(oReader["Start"]) ? String.Empty : Convert.ToString(oReader["Start"]);
                        dr[RSColumnNames.END_DATE]          = System.DBNull.Value.Equals(oReader["Ende"]) ? String.Empty : Convert.ToString(oReader["Ende"]);
                        // The four time columns go through convertSecondsToHours, after an int
                        // conversion with no DBNull check.
                        dr[RSColumnNames.RIGGING_TIME]      = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(oReader["ZeitInRuesten"]));
                        dr[RSColumnNames.PRODUCTION_TIME]   = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(oReader["ZeitInProduktion"]));
                        dr[RSColumnNames.FALIURE_TIME]      = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(oReader["ZeitInUnterbrechung"]));
                        dr[RSColumnNames.FAILURE_TIME_TOOL] = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(oReader["ZeitInUnterbrechungWKZBedingt"]));
                        // A missing sum is written as 0. Example: a booking with quantities only
                        // of counter type 5, summing to 12, gets 0 pieces and 12 cycles.
                        dr[RSColumnNames.TOTAL_PIECES]      = System.DBNull.Value.Equals(oReader["bspPieces"]) ? 0 : Convert.ToDouble(oReader["bspPieces"]);
                        dr[RSColumnNames.TOTAL_CYCLES]      = System.DBNull.Value.Equals(oReader["bspCycles"]) ? 0 : Convert.ToDouble(oReader["bspCycles"]);

                        // Rows are added in the query's Start order; numbering follows this table
                        // order.
                        oEvaluationTable.Rows.Add(dr);
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged; the reader is closed in finally and no numbering pass runs.
                throw;
            }
            finally
            {
                // Closes the reader if the query got far enough to create one.
                if (oReader != null)
                    oReader.Close();
            }

            //write correct RowNumber to dataTable
            oEvaluationTable = CreateReservationSentencesRowNumbers(oEvaluationTable);

            // Returns the same table instance that was passed in, with the new rows added and
            // every row numbered.
            return oEvaluationTable;
        }

        /// <summary>
        /// Writes the row numbers into the given reservation sentences EvaluationTable.
        /// </summary>
        private DataTable CreateReservationSentencesRowNumbers(System.Data.DataTable oEvaluationTable)
        {
            //write correct RowNumber to dataTable
            Dictionary<string, RowDefinition> oRowStorage = new Dictionary<string, RowDefinition>();

            // Counter for top-level numbers, starting at 1. A child whose parent cannot be found
            // also takes a value from it.
            int nEvaluationRows = 1;
            RowDefinition oRowDefinition, oRowParentItem;
            string szRowNumber;

            // Walks every row in the table, including rows that were there before this call, and
            // renumbers them. A child can only be nested if its parent comes earlier in the table.
            foreach (DataRow dr in oEvaluationTable.Rows)
            {
                // Top-level rows take the next counter value and are stored under their ID so
                // later children can find them. Example: three top-level rows get "1", "2", "3".
                if (Convert.ToString(dr[RSColumnNames.PARENT_ID]) == BASE_PARENT_ID)
                {
                    dr[RSColumnNames.ROW_NUMBER] = Convert.ToString(nEvaluationRows);
                    oRowDefinition = new RowDefinition(Convert.ToString(nEvaluationRows), Convert.ToString(dr[RSColumnNames.ID]), 0);
                    // Dictionary.Add throws ArgumentException for a duplicate ID. Here that is
                    // outside the try, so the exception leaves the method.
                    oRowStorage.Add(oRowDefinition.szID, oRowDefinition);
                    nEvaluationRows++;
                }
                else
                {
                    try
                    {
                        // Throws KeyNotFoundException when the parent has not been seen yet, which
                        // sends the row to the catch block.
                        oRowParentItem = oRowStorage[Convert.ToString(dr[RSColumnNames.PARENT_ID])];
                        // The child's number is the parent's number, a dot, and the parent's
                        // sub-row count plus one. Example: parent "2" with one sub-row already
                        // gives "2.2"; a child of "2.2" with none gives "2.2.1".
                        szRowNumber = oRowParentItem.szRowNumber + "." + Convert.ToString(oRowParentItem.nCountSubRows + 1);

                        //add row number to dataTable
                        dr[RSColumnNames.ROW_NUMBER] = szRowNumber;

                        //create new rowDefinition
                        oRowDefinition = new RowDefinition(szRowNumber, Convert.ToString(dr[RSColumnNames.ID]), 0);
                        // Storing the child lets it be a parent for deeper rows. A duplicate ID
                        // throws here, after ROW_NUMBER was already written, and falls into the
                        // catch block.
                        oRowStorage.Add(oRowDefinition.szID, oRowDefinition);

                        //and actualise the parentDefinition
                        oRowParentItem.nCountSubRows++;
                    }
                    catch
                    {
                        //add row number to dataTable
                        dr[RSColumnNames.ROW_NUMBER] = Convert.ToString(nEvaluationRows);
                        // Fallback: a row whose parent is unknown is numbered as a new top-level
                        // row and uses up a counter value. If the ID is already in the dictionary,
                        // the Add below throws again and that exception leaves the method.
                        oRowDefinition = new RowDefinition(Convert.ToString(nEvaluationRows), Convert.ToString(dr[RSColumnNames.ID]), 0);
                        oRowStorage.Add(oRowDefinition.szID, oRowDefinition);
                        nEvaluationRows++;
                    }
                }
            }
            // The same table instance, changed in place.
            return oEvaluationTable;
        }
        
        /// <summary>
        /// Fills the resource table of the given evaluation structure with the actual state of the resource.
        /// </summary>
        public DataSet fillActualResourceEvaluationStructureForResource(System.Data.DataSet evaluationStructure, int resourceID)
        {
            // Passes the DataSet's "Resource" table itself as the target. That table must exist
            // and have the ASColumnNames columns, and it gets the new rows directly.
            DataTable oEvaluationTable = createActualResourceStateEvaluation(evaluationStructure.Tables["Resource"], resourceID);

            evaluationStructure.Tables["Resource"].Merge(oEvaluationTable);
            // Returns the same DataSet that was passed in.
            return evaluationStructure;

        }

        /// <summary>
        /// Augments the given EvaluationTable (structure will be created) with the actual state for the specified 
        /// resource.
        /// </summary>
        public DataTable createActualResourceStateEvaluation(DataTable oEvaluationTable, int nResourceID)
        {
            try
            {
                // Passing null starts a new list. The list comes back with the resource first and
                // its sub-resources depth-first. Example: resource 1 with children 2 and 3, where
                // 2 has child 4, gives the order 1, 2, 4, 3.
                List<ResourceInfo> oResourceInfoList = CreateActualResourceInfoList(null, nResourceID);

                // The list always has at least the requested resource, so at least one row is
                // added.
                foreach (ResourceInfo oResourceInfo in oResourceInfoList)
                {
                    // NewRow uses the caller's schema, so the ASColumnNames columns must already
                    // exist.
                    DataRow oRow = oEvaluationTable.NewRow();

                    oRow[ASColumnNames.ID] = oResourceInfo.ID;
                    // CreateResourceInfoObject sets ParentID to BASE_PARENT_ID for every resource,
                    // so sub-resources also come out as top-level rows numbered 1, 2, 3, 4, not
                    // nested.
                    oRow[ASColumnNames.PARENT_ID] = oResourceInfo.ParentID;
                    oRow[ASColumnNames.RESOURCE] = oResourceInfo.ResourceName;
                    oRow[ASColumnNames.STATE] = oResourceInfo.ResourceState;

                    // Current place
                    oRow[ASColumnNames.ACTUAL_PLACE] = oResourceInfo.ActualPlace;

                    // Total amounts
                    oRow[ASColumnNames.TOTAL_PIECES] = oResourceInfo.TotalPieces;
                    // These totals come from summed quantities and runtime; missing values arrive
                    // as 0.
                    oRow[ASColumnNames.TOTAL_CYCLES] = oResourceInfo.TotalCycles;
                    oRow[ASColumnNames.TOTAL_RUNTIME] = oResourceInfo.TotalRuntime;

                    // Remaining amounts
                    oRow[ASColumnNames.REMAINING_PIECES] = oResourceInfo.RemainingPieces;
                    oRow[ASColumnNames.REMAINING_CYCLES] = oResourceInfo.RemainingCycles;
                    // Remaining values are 0 when no lifetime limit is stored for the resource.
                    oRow[ASColumnNames.REMAINING_RUNTIME] = oResourceInfo.RemainingRuntime;

                    // Maintenance
                    oRow[ASColumnNames.MAINTENANCE_APPLIED] = (oResourceInfo.MaintenanceApplied ? "Ja" : "Nein");
                    
                    // Rows are added in list order, which sets the order of the row numbers.
                    oEvaluationTable.Rows.Add(oRow);
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged; no numbering pass runs after a failure.
                throw;
            }

            //write correct RowNumber to dataTable
            oEvaluationTable = CreateActualResourceStateRowNumbers(oEvaluationTable);

            // The same table instance, with all rows numbered.
            return oEvaluationTable;
        }

        /// <summary>
        /// Create a List of ResourceInfo objects which represents the actual state for the given resource. 
        /// Check for all detected subresources also.
        /// </summary>
        public List<ResourceInfo> CreateActualResourceInfoList(List<ResourceInfo> oResourceInfoList, int nResourceID)
        {
            try
            {
                // Callers pass null at the top; each recursive call passes the list built so far,
                // so everything ends up in one list.
                if (oResourceInfoList == null)
                {
                    oResourceInfoList = new List<ResourceInfo>();
                }

                //get/create ResourceInfo object of the given resource and add it to the list
                oResourceInfoList.Add(CreateResourceInfoObject(nResourceID));

                // Each resource costs one child query here plus the queries in
                // CreateResourceInfoObject, so the work grows with the size of the tree. Nothing
                // tracks resources already visited, so a resource reachable by two paths is added
                // twice.
                List<int> oSubResourceList = getSubResources(nResourceID);
                foreach (int nSubID in oSubResourceList)
                {
                    // The recursive call returns the same list with the sub-tree appended; a
                    // parent is always added before its children.
                    oResourceInfoList = CreateActualResourceInfoList(oResourceInfoList, nSubID);
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged; an error anywhere in the tree stops the whole list.
                throw;
            }

            // The list passed in, or the one created at the top call.
            return oResourceInfoList;
        }

        /// <summary>
        /// Create a ResourceInfo object which represents the actual state of aspects for 
        /// the given resource.
        /// </summary>
        private ResourceInfo CreateResourceInfoObject(int nResourceID)
        {
            // If the query returns no row, this default-constructed object is returned as is, with
            // no ID or name filled in.
            ResourceInfo oResourceInfo = new ResourceInfo();
            SqlDataReader oReader = null;
            double dTotalPieces = 0;
            double dTotalCycles = 0;
            double dTotalRuntime = 0;

            try
            {
                // Builds one row per resource. The status comes from the history entry with the
                // highest ID, not the latest Start. Quantities are split like bookings: counter
                // type 5 counts as cycles, all others as pieces. rTime sums ZeitInProduktion.
                // iaCount counts maintenance orders whose status is neither 4 nor 10. If storage
                // or runtime master data has several rows for the resource, several rows come back
                // and the loop keeps the last one.
                string szQuery = "SELECT r.ID, r.Name, s.Name AS Status, slo.AktuellerOrt, rm2.rPieces, rm1.rCycles, rl.rTime, " +
                                        "slz.LebensdauerMenge, slz.LebensdauerTakte, slz.LebensdauerStunden, ia.iaCount " +
                                 "FROM [RM].Ressource AS r " +
                                 "LEFT JOIN [RM].Stamm_Lagerort AS slo " +
                                    "ON r.ID = slo.ID_Ressource " +
                                 "LEFT JOIN [RM].Stamm_Laufzeit AS slz " +
                                    "ON r.ID = slz.ID_Ressource " +
                                 "LEFT JOIN [RM].Status_Historie AS sh1 " +
                                    "ON sh1.ID = (SELECT MAX(sh2.ID) " + 
                                                    "FROM [RM].Status_Historie AS sh2 " +
                                                    "WHERE sh2.ID_Ressource = " + Convert.ToString(nResourceID) + ") " +
                                 "LEFT JOIN [RM].Status AS s " +
                                    "ON sh1.ID_Status = s.ID " +
                                 "LEFT JOIN (SELECT ID_Ressource, SUM(Menge) AS rCycles " +
                                             "FROM [RM].Ressource_Menge " +
                                             "WHERE ID_CounterType = 5 " +
                                             "GROUP BY ID_Ressource) AS rm1 " +
                                    "ON r.ID = rm1.ID_Ressource " +
                                 "LEFT JOIN (SELECT ID_Ressource, SUM(Menge) AS rPieces " +
                                             "FROM [RM].Ressource_Menge " +
                                             "WHERE ID_CounterType <> 5 " +
                                             "GROUP BY ID_Ressource) AS rm2 " +
                                    "ON r.ID = rm2.ID_Ressource " +
                                 "LEFT JOIN (SELECT ID_Ressource, SUM(ZeitInProduktion) rTime " +
                                             "FROM [RM].Ressource_Laufzeit " +
                                             "GROUP BY ID_Ressource) AS rl " +
                                    "ON r.ID = rl.ID_Ressource " +
                                 "LEFT JOIN (SELECT ID_Ressource, COUNT(ID) AS iaCount " +
                                             "FROM [RM.WARTUNG].Instandhaltungsauftrag " +
                                             "WHERE ID_InstandhaltungsauftragsStatus <> 4 " + 
                                             "AND ID_InstandhaltungsauftragsStatus <> 10 " +
                                             "GROUP BY ID_Ressource) AS ia " +
                                    "ON r.ID = ia.ID_Ressource " +
                                 "WHERE r.ID = " + Convert.ToString(nResourceID);
                
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    //open connection
                    oReader = oConnection.executeSQLReader(szQuery);

                    //read objects from database
                    while (oReader.Read())
                    {
                        // Missing quantity sums become 0 so the remaining-value differences below
                        // still get a number.
                        dTotalPieces = System.DBNull.Value.Equals(oReader["rPieces"]) 
                                            ? 0
                                            : Convert.ToDouble(oReader["rPieces"]);
                        dTotalCycles = System.DBNull.Value.Equals(oReader["rCycles"]) 
                                            ? 0 
                                            : Convert.ToDouble(oReader["rCycles"]);
                        // Runtime is divided by 3600; for example 7200 becomes 2.0. The
                        // remaining-runtime difference below uses this scaled value.
                        dTotalRuntime = System.DBNull.Value.Equals(oReader["rTime"])
                                            ? 0
                                            : Convert.ToDouble(oReader["rTime"]) / 3600;
                    
                        // The ID is stored as a string; CreateMaintenanceTaskInfoObjects puts it
                        // into its SQL, so it must be set before that call.
                        oResourceInfo.ID                   = Convert.ToString(oReader["ID"]);
                        // Every resource, sub-resources included, is marked as top-level.
                        oResourceInfo.ParentID             = BASE_PARENT_ID;
                        // NULL name, status or place becomes an empty string.
                        oResourceInfo.ResourceName         = System.DBNull.Value.Equals(oReader["Name"])  ? String.Empty :  Convert.ToString(oReader["Name"]);
                        oResourceInfo.ResourceState        = System.DBNull.Value.Equals(oReader["Status"])    ? String.Empty : Convert.ToString(oReader["Status"]);
                        oResourceInfo.ActualPlace          = System.DBNull.Value.Equals(oReader["AktuellerOrt"]) ? String.Empty : Convert.ToString(oReader["AktuellerOrt"]);

                        oResourceInfo.TotalPieces          = dTotalPieces;
                        oResourceInfo.TotalCycles          = dTotalCycles;
                        oResourceInfo.TotalRuntime         = dTotalRuntime; 

                        // Remaining values come from diffDouble on the lifetime limit and the
                        // matching total. With no stored limit the remaining value is set to 0 and
                        // not computed.
                        oResourceInfo.RemainingPieces      = System.DBNull.Value.Equals(oReader["LebensdauerMenge"]) ? 0 : Utilities.Utilities.diffDouble(Convert.ToDouble(oReader["LebensdauerMenge"]), dTotalPieces);
                        oResourceInfo.RemainingCycles      = System.DBNull.Value.Equals(oReader["LebensdauerTakte"]) ? 0 : Utilities.Utilities.diffDouble(Convert.ToDouble(oReader["LebensdauerTakte"]), dTotalCycles);
                        oResourceInfo.RemainingRuntime     = System.DBNull.Value.Equals(oReader["LebensdauerStunden"]) ? 0 : Utilities.Utilities.diffDouble(Convert.ToDouble(oReader["LebensdauerStunden"]), dTotalRuntime);  

                        // True only when the count of open orders is above 0. Example: iaCount 3
                        // gives true; NULL or 0 gives false.
                        oResourceInfo.MaintenanceApplied   = (System.DBNull.Value.Equals(oReader["iaCount"]) ? 0 : Convert.ToInt32(oReader["iaCount"]) > 0 ? 1 : 0) != 0;

                        // Wartungsaufträge ergänzen
                        // falls vorhanden -> n Wartungsaufträge (es kann nur einen geben).
                        if (oResourceInfo.MaintenanceApplied)
                        {
                            // Runs only when the count above is positive and adds each task row
                            // for this resource. The returned object is the same instance.
                            oResourceInfo = CreateMaintenanceTaskInfoObjects(oResourceInfo);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged; the finally block still closes the reader.
                throw;
            }
            finally
            {
                //close reader
                if (oReader != null)
                    oReader.Close();
            }

            // Holds the values of the last row read, or defaults if there was none.
            return oResourceInfo;
        }

        /// <summary>
        /// Adds the existing maintenance task information to the given ResourceInfo object.
        /// </summary>
        private ResourceInfo CreateMaintenanceTaskInfoObjects(ResourceInfo oResourceInfo)
        {
            // Outside the try so the finally block can close it.
            SqlDataReader oReader = null;

            try
            {
                // Leaves out only status 10. A task with status 4 is listed here even though it is
                // not counted in iaCount. Newest tasks come first (ID descending). ID_Typ,
                // AlleZaehlerklassen and NurTaktSignal are NULL when the interval chain has no
                // match. The resource ID is put into the SQL text as is, so it must be a number
                // string.
                string szQuery = "SELECT ia.ID, iat.ID AS ID_InstandhaltungsTyp, iat.Name AS iatName, ias.Name AS iasName, ia.Name, wt.ID AS ID_Typ, ia.WartungAm, ia.Wert_Soll, wit.AlleZaehlerklassen, wit.NurTaktSignal " +
                                 "FROM [RM.WARTUNG].Instandhaltungsauftrag AS ia " +
                                 "LEFT JOIN [RM.WARTUNG].InstandhaltungsauftragsTyp AS iat " +
                                    "on ia.ID_InstandhaltungsauftragsTyp = iat.ID " +
                                 "LEFT JOIN [RM.WARTUNG].InstandhaltungsauftragsStatus AS ias " +
                                    "ON ia.ID_InstandhaltungsauftragsStatus = ias.ID " +
                                 "LEFT JOIN [RM.WARTUNG].Zuordnung_Wartung_Ressource AS zwr " +
                                    "ON ia.ID_Zuordnung_Wartung_Ressource = zwr.ID " +
                                 "LEFT JOIN [RM.WARTUNG].Wartungsintervall AS wi " +
                                    "ON zwr.ID_Wartungsintervall = wi.ID " +
                                 "LEFT JOIN [RM.WARTUNG].Wartungstyp AS wt " +
                                    "ON wi.ID_Typ = wt.ID " +
                                 "LEFT JOIN [RM.WARTUNG].Wartungsintervall_Takt AS wit " +
                                    "ON wit.ID_Wartungsintervall = wi.ID " +
                                 "WHERE ia.ID_InstandhaltungsauftragsStatus <> 10 " +
                                 "AND ia.ID_Ressource = " + oResourceInfo.ID + " " +
                                 "ORDER BY ia.ID DESC";

                // All rows are read inside this block while the connection is open.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    //open connection
                    oReader = oConnection.executeSQLReader(szQuery);

                    //read objects from database
                    while (oReader.Read())
                    {
                        // Each row becomes one MaintenanceTaskInfo, added in descending ID order.
                        oResourceInfo.addMaintenanceTaskInfo(CreateMaintenanceTaskInfoObject(oReader));
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged; tasks added before the failure stay on the object.
                throw;
            }
            finally
            {
                //close reader
                if (oReader != null)
                    oReader.Close();
            }

            // Returns the same ResourceInfo that was passed in.
            return oResourceInfo;
        }

        /// <summary>
        /// Creates a MaintenanceTaskInfo object which contains the information of the given sql data reader object.
        /// </summary>
        private MaintenanceTaskInfo CreateMaintenanceTaskInfoObject(SqlDataReader oReader)
        {
            // Reads the reader's current row; the caller must already have called Read.
            MaintenanceTaskInfo oMaintenanceTaskInfo = new MaintenanceTaskInfo();

            // The ID is converted without a NULL check; name, type and state fall back to empty
            // strings.
            oMaintenanceTaskInfo.ID     = Convert.ToString(oReader["ID"]);
            oMaintenanceTaskInfo.Name   = System.DBNull.Value.Equals(oReader["Name"]) ? String.Empty : Convert.ToString(oReader["Name"]);
            oMaintenanceTaskInfo.Type   = System.DBNull.Value.Equals(oReader["iatName"]) ? String.Empty : Convert.ToString(oReader["iatName"]);
            oMaintenanceTaskInfo.State  = System.DBNull.Value.Equals(oReader["iasName"]) ? String.Empty : Convert.ToString(oReader["iasName"]);

            // With no maintenance type, Date, Pieces, Cycles and OperatingHours are not set here.
            if (!System.DBNull.Value.Equals(oReader["ID_Typ"]))
            {
                int nMaintenanceTypeID = Convert.ToInt32(oReader["ID_Typ"]);
                
                // Set standard values for all but wenn the type matches
                oMaintenanceTaskInfo.Date = new DateTime();
                // These presets stay on every measure the matching case does not set. Example: a
                // runtime task keeps Pieces and Cycles at -1 and Date at the DateTime default.
                oMaintenanceTaskInfo.Pieces = -1;
                oMaintenanceTaskInfo.Cycles = -1;
                oMaintenanceTaskInfo.OperatingHours = -1;

                // A type ID that matches no case keeps every preset, and case 2 also leaves them
                // unchanged.
                switch (nMaintenanceTypeID)
                {
                    //VOs
                    case MachineCareType.COUNT_INTERVAL: // VO
                        {
                            // Standard: all counterclasses
                            bool bAllCounterclasses = System.DBNull.Value.Equals(oReader["AlleZaehlerklassen"]) ? false : Convert.ToBoolean(oReader["AlleZaehlerklassen"]);
                            // If both flags are true, AlleZaehlerklassen wins and the target value
                            // goes to Pieces only. If neither is true, nothing is set and both
                            // stay -1. A NULL flag counts as false.
                            bool bOnlyCycleSignals = System.DBNull.Value.Equals(oReader["NurTaktSignal"]) ? false : Convert.ToBoolean(oReader["NurTaktSignal"]);

                            if (bAllCounterclasses)
                            {
                                // A NULL target value gives 0, which differs from the -1 preset.
                                oMaintenanceTaskInfo.Pieces = System.DBNull.Value.Equals(oReader["Wert_Soll"]) ? 0 : Convert.ToDouble(oReader["Wert_Soll"]);
                            }
                            else if (bOnlyCycleSignals)
                            {
                                oMaintenanceTaskInfo.Cycles = System.DBNull.Value.Equals(oReader["Wert_Soll"]) ? 0 : Convert.ToDouble(oReader["Wert_Soll"]);
                            }
                            
                            break;
                        }
                    //Event VOs
                    case 2:         // Event VO
                        {
                            break;
                        }
                    //Time VOs
                    case MachineCareType.TIME_INTERVAL:     // Termin VO
                        {
                            // A NULL maintenance date gives the DateTime default, the same as the
                            // preset.
                            oMaintenanceTaskInfo.Date = System.DBNull.Value.Equals(oReader["WartungAm"]) ? new DateTime() : Convert.ToDateTime(oReader["WartungAm"]);
                            break;
                        }

                    //Operation Hours VO
                    case MachineCareType.RUNTIME:      // Betriebsstunden VO
                        {
                            // The target value is stored as operating hours; NULL gives 0.
                            oMaintenanceTaskInfo.OperatingHours = System.DBNull.Value.Equals(oReader["Wert_Soll"]) ? 0 : Convert.ToDouble(oReader["Wert_Soll"]);
                            break;
                        }
                }
            }
            
            // Returns the object whether or not a type was found.
            return oMaintenanceTaskInfo;
        }

        /// <summary>
        /// Writes the row numbers into the given actual resource state EvaluationTable.
        /// </summary>
        private DataTable CreateActualResourceStateRowNumbers(System.Data.DataTable oEvaluationTable)
        {
            //write correct RowNumber to dataTable
            Dictionary<string, RowDefinition> oRowStorage = new Dictionary<string, RowDefinition>();

            // Same numbering scheme as the reservation pass, but on the ASColumnNames columns:
            // top-level rows count up from 1, and known children get parent.n.
            int nEvaluationRows = 1;
            RowDefinition oRowDefinition, oRowParentItem;
            string szRowNumber;

            // Every row in the table is renumbered, including rows added before this call.
            foreach (DataRow dr in oEvaluationTable.Rows)
            {
                if (Convert.ToString(dr[ASColumnNames.PARENT_ID]) == BASE_PARENT_ID)
                {
                    dr[ASColumnNames.ROW_NUMBER] = Convert.ToString(nEvaluationRows);
                    oRowDefinition = new RowDefinition(Convert.ToString(nEvaluationRows), Convert.ToString(dr[ASColumnNames.ID]), 0);
                    oRowStorage.Add(oRowDefinition.szID, oRowDefinition);
                    nEvaluationRows++;
                }
                else
                {
                    try
                    {
                        // An unknown parent throws KeyNotFoundException and goes to the catch
                        // block; a duplicate child ID throws at the Add below.
                        oRowParentItem = oRowStorage[Convert.ToString(dr[ASColumnNames.PARENT_ID])];
                        szRowNumber = oRowParentItem.szRowNumber + "." + Convert.ToString(oRowParentItem.nCountSubRows + 1);
                        
                        //add row number to dataTable
                        dr[ASColumnNames.ROW_NUMBER] = szRowNumber;

                        //create new rowDefinition
                        oRowDefinition = new RowDefinition(szRowNumber, Convert.ToString(dr[ASColumnNames.ID]), 0);
                        oRowStorage.Add(oRowDefinition.szID, oRowDefinition);
                        
                        //and actualise the parentDefinition
                        oRowParentItem.nCountSubRows++; 
                    }
                    catch
                    {
                        //add row number to dataTable
                        dr[ASColumnNames.ROW_NUMBER] = Convert.ToString(nEvaluationRows);
                        // An orphan child becomes a new top-level row; a duplicate ID throws again
                        // here and leaves the method.
                        oRowDefinition = new RowDefinition(Convert.ToString(nEvaluationRows), Convert.ToString(dr[ASColumnNames.ID]), 0);
                        oRowStorage.Add(oRowDefinition.szID, oRowDefinition);
                        nEvaluationRows++;
                    }
                }
            }
            // The same table, changed in place.
            return oEvaluationTable;

        }

        #region LifeTimeCard
        /// <summary>
        /// Creates the lifetimecard evaluation for the given resource, sorted and with row numbers.
        /// </summary>
        public DataTable createLifetimeCardEvaluation(System.Data.DataTable oEvaluationTable, int nResourceID, bool bLoadSubResources)
        {
            // DataColumn.DataType cannot be changed once the table holds data, so the table must
            // be empty when passed in. Setting DateTime and Int32 makes the sort below compare
            // dates and numbers, not text.
            oEvaluationTable.Columns[LTCColumnNames.SORT].DataType       = Type.GetType("System.DateTime");
            oEvaluationTable.Columns[LTCColumnNames.SORT_INDEX].DataType = Type.GetType("System.Int32");
            
            // The requested resource is the root; sub-resource rows are marked when
            // bLoadSubResources is true.
            oEvaluationTable=CreateLifeTimeCard(oEvaluationTable, nResourceID, bLoadSubResources, true);
            
            // The default view belongs to the filled table, so the sort applies to all rows
            // gathered above.
            DataView dv = oEvaluationTable.DefaultView;
            // Rows are sorted by date, then by sort index, so entries with the same timestamp keep
            // a fixed order by entry kind.
            dv.Sort = string.Format("{0} ASC, {1} ASC", oEvaluationTable.Columns[LTCColumnNames.SORT].ColumnName, oEvaluationTable.Columns[LTCColumnNames.SORT_INDEX].ColumnName);
            // createTable builds a table from the sorted view, and its result replaces the
            // reference. From here on the code works with the returned table, not the one passed
            // in.
            oEvaluationTable = Utilities.Utilities.createTable(dv);
            
            // Numbering comes after sorting, so row numbers follow the time order.
            oEvaluationTable = CreateLifetimeCardRowNumbers(oEvaluationTable);

            // Returns the numbered table from createTable, not necessarily the instance passed in.
            return oEvaluationTable;
        }

        /// <summary>
        /// Get the id of the state with the given name.
        /// </summary>
        private int getStateIdForName(string name)
        {
            // Each call loads the full state list again.
            List<Status> states = this.GetAllResourceStates();
            // SingleOrDefault throws InvalidOperationException if two states share the name. No
            // match gives -1.
            return (states.SingleOrDefault(s => s.Name == name) ?? new Status { ID = -1 }).ID;
        }

        /// <summary>
        /// Get the name of the state with the given id.
        /// </summary>
        private string getStateNameForId(int id)
        {
            // Each call loads the full state list again.
            List<Status> states = this.GetAllResourceStates();
            // SingleOrDefault throws if two states share the ID. No match returns the Name of a
            // fresh Status object.
            return (states.SingleOrDefault(s => s.ID == id) ?? new Status { ID = -1 }).Name;
        }

        /// <summary>
        /// Create the lifetimecard information and augment the given EvaluationTable (structure will be created) 
        /// with the information.
        /// The tables will be recusivly filled.
        /// </summary>
        private DataTable CreateLifeTimeCard(System.Data.DataTable oEvaluationTable, int nResourceID, bool bLoadSubResources, bool bIsRoot)
        {
            Ressource oRessource;
            // Goes through the contextRM property, so queued entities are synced first. First
            // throws InvalidOperationException when no resource has this ID, before any rows are
            // added.
            oRessource = contextRM.Ressource.Where(r => r.ID == nResourceID).First();
            
            //1 - sh
            oEvaluationTable=CreateLifetimeCardByStateHistory(oEvaluationTable, nResourceID, bIsRoot);

            //2 - ia
            oEvaluationTable = CreateLifetimeCardByMaintenanceTasks(oEvaluationTable, nResourceID, bIsRoot, oRessource);
            
            //3 - ib
            oEvaluationTable = CreateLifetimeCardByMaintenaceActions(oEvaluationTable, nResourceID, bIsRoot);

            //3.5 - spare parts
            oEvaluationTable = CreateLifetimeCardByMaintenaceActionSpareParts(oEvaluationTable, nResourceID, bIsRoot);

            // Append info's about production entries to lifetimecard data for the resource
            oEvaluationTable = CreateLifetimeCardAddBSInfo(oEvaluationTable, nResourceID, bIsRoot);

            // Each step above adds rows to the same table. Their order only matters until
            // createLifetimeCardEvaluation sorts by date and sort index.
            if (bLoadSubResources)
            {
                //hole alle unterresourcen
                List<int> lUnterressourcen = getSubResources(nResourceID);
                // The recursive call already appends the booking info for the sub-resource. A cycle
                // in the structure recurses without end.
                foreach (int nID in lUnterressourcen)
                {
                    // Passing false marks every row of a sub-resource with SUBRESOURCE 1.
                    oEvaluationTable = CreateLifeTimeCard(oEvaluationTable, nID, bLoadSubResources, false);
                }
            }

            // The same table the caller passed in, with this resource's rows and those of its
            // sub-resources added.
            return oEvaluationTable;
        }

        
        /// <summary>
        /// Augments the given EvaluationTable (structure will be created) with the state-changes for the 
        /// specified resource.
        /// </summary>
        private DataTable CreateLifetimeCardByStateHistory(System.Data.DataTable oEvaluationTable, int nResourceID, bool bIsRoot)
        {
            // Reused for each history row.
            DataRow dr;
            SqlDataReader oReader = null;

            try
            {
                // The inner join on Status drops history entries whose status is missing, so they
                // never reach the card. Rows are ordered by Start, then ID.
                string szQuery = "SELECT sh.ID, sh.ID_Ressource, res.Name AS resName, sh.ID_Benutzer, sh.Start, s.Name, sh.ID_Benutzer " +
                                 "FROM [RM].Status_Historie AS sh " +
                                 "JOIN [RM].Status AS s " +
                                    "ON sh.ID_Status = s.ID " +
                                 "LEFT JOIN [RM].Ressource AS res " +
                                    "ON sh.ID_Ressource = res.ID " +
                                 "WHERE sh.ID_Ressource =  " + Convert.ToString(nResourceID) + " " +
                                 "ORDER BY sh.Start, sh.ID";
                                 
                // Rows are read while the connection is open.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    //open connection
                    oReader = oConnection.executeSQLReader(szQuery);

                    //read objects from database
                    while (oReader.Read())
                    {
                        // NewRow needs SORT to be DateTime and SORT_INDEX to be Int32, which the
                        // public entry point sets before rows are added.
                        dr = oEvaluationTable.NewRow();
                        // A NULL Start becomes the DateTime default, so such rows sort before all
                        // dated entries.
                        dr[LTCColumnNames.SORT]          = System.DBNull.Value.Equals(oReader["Start"]) ? new DateTime() : Convert.ToDateTime(oReader["Start"]);
                        // Sets the tie-break among entries with the same timestamp.
                        dr[LTCColumnNames.SORT_INDEX]    = LTCSortIndex.STATUS;
                        // Example: history ID 15 becomes "S#15"; a NULL ID gives "S#0".
                        dr[LTCColumnNames.ID]            = System.DBNull.Value.Equals(oReader["ID"])  ? "S#0" : "S#" + Convert.ToString(oReader["ID"]);
                        dr[LTCColumnNames.PARENT_ID]     = BASE_PARENT_ID;
                        // 0 for the root resource, 1 for rows from a sub-resource.
                        dr[LTCColumnNames.SUBRESOURCE]   = bIsRoot ? 0 : 1;
                        dr[LTCColumnNames.RESOURCE_NAME] = System.DBNull.Value.Equals(oReader["resName"]) ? String.Empty : Convert.ToString(oReader["resName"]);
                        // The raw Start value is stored here, not a string, unlike the reservation
                        // report.
                        dr[LTCColumnNames.RESOURCE_DATE]   = System.DBNull.Value.Equals(oReader["Start"]) ? String.Empty : oReader["Start"];
                        dr[LTCColumnNames.RESOURCE_STATE]  = System.DBNull.Value.Equals(oReader["Name"])  ? String.Empty : oReader["Name"];

                        // Each history entry is a top-level row, so its number is a plain counter
                        // after sorting.
                        oEvaluationTable.Rows.Add(dr);
                    }
                }

            }
            catch (Exception)
            {
                // Rethrows unchanged; rows already added stay in the table.
                throw;
            }
            finally
            {
                //close reader
                if (oReader != null)
                    oReader.Close();
            }

            // The same table instance, with the state history rows added.
            return oEvaluationTable;
        }
        #endregion
        #endregion
    }
}
