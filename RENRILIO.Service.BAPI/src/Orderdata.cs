/*
 * Reads order data from the production database into a caller-supplied DataSet, loads single
 * orders through the Entity Framework context, copies an order together with its plan steps, and
 * decides whether article data may be taken over for an order. The list methods fill the DataSet's
 * "Order" table by column position: each private fill method runs a raw SQL query on its own
 * BAPIConnection, appends one row per result to the table it was given and returns that same
 * table. Private fill methods rethrow errors, and the public entry points catch them, log them and
 * return null, false, true or a failed UpdateResponse instead. Copying runs in a fixed order: a
 * stored procedure creates the new order row first, then each plan step of the original order is
 * copied to it through the BAPIService, and finally the new order is reloaded.
 */
using RENRILIO.Model.Shared;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Service.BAPI.Utilities;
using System.Data;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This class holds all operations to access, write and copy order data.
    /// </summary>
    public class OrderData : IDisposable
    {
        /// <summary>
        /// For data access
        /// </summary>
        private BDEEntities _context = null;
        /// <summary>
        /// For updating Data
        /// </summary>
        private BAPIService _bapiService = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public OrderData(BDEEntities context, BAPIService bapiService)
        {
            // Both dependencies are stored as given, without null checks; _context serves getOrder
            // and checkOrderForCopyArticleData, _bapiService serves only copyOrder, and neither is
            // disposed by this class.
            _context     = context;
            _bapiService = bapiService; 
        }

        #region - Get Order structure -

        /// <summary>
        /// Fill datatable with orders
        /// </summary>
        /// <param name="orderStructure"></param>
        /// <returns></returns>
        public DataSet fillOrderStructure(DataSet orderStructure)
        {            
            // Builds the order list in three passes over the same table, so rows appear as
            // unmachined, then ready, then ready-with-part orders, each pass sorted by ORDERNUM.
            // Each pass is timed and the elapsed time is written to the debug log.
            try
            {
                // Each fill method returns the table it was passed, so after the first call
                // MergedTable is the same instance as orderStructure.Tables["Order"] and each
                // later pass appends to it.
                DataTable MergedTable = null;
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();

                // Fill table for unmachined Orders
                MergedTable = fillUnmachinedOrders(orderStructure.Tables["Order"]);
                sw.Stop();
                // Milliseconds / 10 gives hundredths of a second, so 1 s 234 ms is logged as
                // 00:00:01.23; Hours is only the hours component, so whole days would not show.
                TimeSpan ts = sw.Elapsed;
                // Format and display the TimeSpan value.
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    ts.Hours, ts.Minutes, ts.Seconds,
                    ts.Milliseconds / 10);
                // The label names the pass, so the timing of each query can be told apart in the
                // debug log.
                Logging.Debug("fillUnmachinedOrders " + elapsedTime);

                // Restart and fill table for ready orders
                sw.Restart();
                MergedTable = fillReadyOrders(MergedTable);
                sw.Stop();
                ts = sw.Elapsed;
                // Format and display the TimeSpan value.
                elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    ts.Hours, ts.Minutes, ts.Seconds,
                    ts.Milliseconds / 10);
                Logging.Debug("fillReadyOrders " + elapsedTime);

                // Restart and fill table for semi orders
                sw.Restart();
                MergedTable = fillReadyWithPartOrders(MergedTable);
                sw.Stop();
                ts = sw.Elapsed;
                // Format and display the TimeSpan value.
                elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    ts.Hours, ts.Minutes, ts.Seconds,
                    ts.Milliseconds / 10);
                Logging.Debug("fillReadyWithPartOrders " + elapsedTime);

                // Restart and merge them together
                sw.Restart();
                // The rows are already in orderStructure.Tables["Order"] at this point, because
                // MergedTable refers to that table; this call merges the table with itself.
                orderStructure.Tables["Order"].Merge(MergedTable);
                sw.Stop();
                ts = sw.Elapsed;
                // Format and display the TimeSpan value.
                elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    ts.Hours, ts.Minutes, ts.Seconds,
                    ts.Milliseconds / 10);
                Logging.Debug("Merge " + elapsedTime);

                return orderStructure;
            }
            catch (Exception ex)
            {
                // Any exception from the three passes, which rethrow, ends here: it is logged and
                // null is returned, and rows added by passes that finished before the failure stay
                // in the caller's table.
                Logging.Error("Laden der Auftragsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Fill Unmachined Orders
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        private DataTable fillUnmachinedOrders(DataTable orders)
        {
            
            try
            {
                // Selects orders that have no PLANDATA step with STEPSTATUS 1 or 2, which includes
                // orders with no PLANDATA rows at all. The LEFT JOINs keep an order even without a
                // geometry, material or customer row, and those columns then come back as DBNull.
                string strSQL = "SELECT c.ORDERNUM, c.PARTNUM, g.GeoNum20, c.KW, c.Year, c.DELIVERDAY, c.PLANSTART, m.Name, m.Nummer, cu.ShortCut, c.SHEETNUM " +
                    " FROM Commision AS c" +
                    " LEFT JOIN Geometrie AS g ON c.ORDERNUM = g.ORDERNUM" +
                    " LEFT JOIN Material AS m ON c.Counter = m.Counter" +
                    " LEFT JOIN CUSTOMER AS cu ON c.CUSTUMERNUM = cu.CUSTUMERNUM" +
                    " WHERE c.ORDERNUM NOT IN (" +
                    "  SELECT ORDERNUM FROM PLANDATA WHERE STEPSTATUS = 2 OR STEPSTATUS = 1" + 
                    " )" +
                    " ORDER BY c.ORDERNUM ASC"; ;

                // The connection is disposed when the block ends, after all rows have been read
                // from the reader it produced.
                using (BAPIConnection Conn = new BAPIConnection())
                {
                    SqlDataReader reader = Conn.executeSQLReader(strSQL);

                    // Each result row becomes one new row appended to the caller's table; an empty
                    // result adds nothing and the table is returned unchanged.
                    while (reader.Read())
                    {                        
                        // Values are written by column position, so the "Order" table needs at
                        // least 13 columns in this layout: 0 to 2 the order number, 3 PARTNUM, 4
                        // GeoNum20, 5 status label, 6 KW, 7 Year, 8 and 9 dates, 10 material text,
                        // 11 SHEETNUM, 12 ShortCut.
                        DataRow r = orders.NewRow();

                        // A DBNull order number becomes "0" in columns 0 and 1 but an empty string
                        // in column 2; every other nullable column becomes an empty string.
                        r[0] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[1] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[2] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? string.Empty : Convert.ToString(reader["ORDERNUM"]);
                        r[3] = System.DBNull.Value.Equals(reader["PARTNUM"]) ? string.Empty : Convert.ToString(reader["PARTNUM"]);
                        r[4] = System.DBNull.Value.Equals(reader["GeoNum20"]) ? string.Empty : Convert.ToString(reader["GeoNum20"]);
                        // Fixed label telling which query produced the row; fillReadyOrders and
                        // fillReadyWithPartOrders write their own labels in this column.
                        r[5] = "Unmachined";
                        r[6] = System.DBNull.Value.Equals(reader["KW"]) ? string.Empty : Convert.ToString(reader["KW"]);
                        r[7] = System.DBNull.Value.Equals(reader["Year"]) ? string.Empty : Convert.ToString(reader["Year"]);
                        // Dates are reduced to the short date string of the current thread
                        // culture, dropping the time of day.
                        r[8] = System.DBNull.Value.Equals(reader["DELIVERDAY"]) ? string.Empty : Convert.ToDateTime(reader["DELIVERDAY"]).ToShortDateString();
                        r[9] = System.DBNull.Value.Equals(reader["PLANSTART"]) ? string.Empty : Convert.ToDateTime(reader["PLANSTART"]).ToShortDateString();
                        r[10] = getMaterialString(reader);
                        r[11] = System.DBNull.Value.Equals(reader["SHEETNUM"]) ? string.Empty : Convert.ToString(reader["SHEETNUM"]);
                        r[12] = System.DBNull.Value.Equals(reader["ShortCut"]) ? string.Empty : Convert.ToString(reader["ShortCut"]);

                        orders.Rows.Add(r);
                    }
                }

                return orders;
            }
            catch (Exception ex)
            {
                // Rethrows to fillOrderStructure, which logs the error and returns null.
                throw ex;
            }
        }
        /// <summary>
        /// Returns a displayable Version of Material Nummer and Name
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private string getMaterialString(SqlDataReader reader)
        {
            // Reads the Name and Nummer columns, which only the three order list queries select,
            // so the reader must be positioned on a row of one of them.
            string Nummer = System.DBNull.Value.Equals(reader["Nummer"]) ? string.Empty : Convert.ToString(reader["Nummer"]);
            string Name = System.DBNull.Value.Equals(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
            // Returns empty only when both parts are missing; otherwise both are joined, so Name
            // "Steel" with no Nummer yields "Steel - ()" and Nummer "42" with no Name yields " -
            // (42)".
            if (Nummer == string.Empty && Name == string.Empty)
                return string.Empty;
            else
                return Name + " - (" + Nummer + ")";

        }
        /// <summary>
        /// Fill Ready Orders
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        private DataTable fillReadyOrders(DataTable orders)
        {
            try
            {
                // Selects orders whose PLANDATA steps all have STEPSTATUS 1: HAVING keeps an order
                // only when its total step count equals its count of status-1 steps. For steps 1,
                // 1, 1 both counts are 3 and the order is ready; for 1, 1, 0 the counts are 3 and
                // 2 and it is left out. Orders without PLANDATA rows form no group and are never
                // selected here.
                string strSQL =
                    @"SELECT c.ORDERNUM, c.PARTNUM, g.GeoNum20, c.KW, c.Year, c.DELIVERDAY, c.PLANSTART, m.Name, m.Nummer, cu.ShortCut, c.SHEETNUM 
                    FROM Commision AS c 
                    LEFT JOIN Geometrie AS g ON c.ORDERNUM = g.ORDERNUM
                    LEFT JOIN Material AS m ON c.Counter = m.Counter
                    LEFT JOIN CUSTOMER AS cu ON c.CUSTUMERNUM = cu.CUSTUMERNUM
                    WHERE c.ORDERNUM IN (
                        SELECT p.ORDERNUM
                        FROM
                        (
                            SELECT ORDERNUM, COUNT(CASE WHEN STEPSTATUS = 1 THEN 1 END) AS ReadyOrderStepCount, COUNT (*) AS TotalOrderStepCount
                            FROM PLANDATA
                            GROUP BY ORDERNUM
                            HAVING COUNT (*) = COUNT (CASE WHEN STEPSTATUS = 1 THEN 1 END)
                        )
                        AS p
                    )
                    ORDER BY c.ORDERNUM ASC";                    
                    
                // Opened per call like the other list queries, so each pass uses its own
                // connection.
                using (BAPIConnection Conn = new BAPIConnection())
                {
                    SqlDataReader reader = Conn.executeSQLReader(strSQL);

                    while (reader.Read())
                    {                        
                        DataRow r = orders.NewRow();

                        r[0] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[1] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[2] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? string.Empty : Convert.ToString(reader["ORDERNUM"]);
                        r[3] = System.DBNull.Value.Equals(reader["PARTNUM"]) ? string.Empty : Convert.ToString(reader["PARTNUM"]);
                        r[4] = System.DBNull.Value.Equals(reader["GeoNum20"]) ? string.Empty : Convert.ToString(reader["GeoNum20"]);
                        // Same row layout as fillUnmachinedOrders, differing only in this label.
                        r[5] = "Ready";
                        r[6] = System.DBNull.Value.Equals(reader["KW"]) ? string.Empty : Convert.ToString(reader["KW"]);
                        r[7] = System.DBNull.Value.Equals(reader["Year"]) ? string.Empty : Convert.ToString(reader["Year"]);
                        r[8] = System.DBNull.Value.Equals(reader["DELIVERDAY"]) ? string.Empty : Convert.ToDateTime(reader["DELIVERDAY"]).ToShortDateString();
                        r[9] = System.DBNull.Value.Equals(reader["PLANSTART"]) ? string.Empty : Convert.ToDateTime(reader["PLANSTART"]).ToShortDateString();
                        r[10] = getMaterialString(reader);
                        r[11] = System.DBNull.Value.Equals(reader["SHEETNUM"]) ? string.Empty : Convert.ToString(reader["SHEETNUM"]);
                        r[12] = System.DBNull.Value.Equals(reader["ShortCut"]) ? string.Empty : Convert.ToString(reader["ShortCut"]);

                        orders.Rows.Add(r);
                    }
                }

                return orders;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fill Ready with part orders
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        private DataTable fillReadyWithPartOrders(DataTable orders)
        {
            try
            {
                // Selects orders that have at least one step with STEPSTATUS 2, or both a step
                // with status 1 and a step with status 0. DISTINCT keeps one entry per order even
                // when several steps match. Steps 1, 0 or 0, 2 qualify; steps 1, 1 or 0, 0 do not,
                // as those land in the ready and unmachined lists.
                string strSQL =
                    @"SELECT c.ORDERNUM, c.PARTNUM, g.GeoNum20, c.KW, c.Year, c.DELIVERDAY, c.PLANSTART, m.Name, m.Nummer, cu.ShortCut, c.SHEETNUM 
                    FROM Commision AS c
                    LEFT JOIN Geometrie AS g ON c.ORDERNUM = g.ORDERNUM
                    LEFT JOIN Material AS m ON c.Counter = m.Counter
                    LEFT JOIN CUSTOMER AS cu ON c.CUSTUMERNUM = cu.CUSTUMERNUM
                    WHERE c.ORDERNUM IN (
                        SELECT p.ORDERNUM
                        FROM
                        (
                            SELECT DISTINCT ORDERNUM
                            FROM PLANDATA
                            WHERE STEPSTATUS = 2
                            OR (ORDERNUM IN (SELECT ORDERNUM FROM PLANDATA WHERE STEPSTATUS = 1) AND ORDERNUM IN (SELECT ORDERNUM FROM PLANDATA WHERE STEPSTATUS = 0))
                        )
                        AS p
                    )
                    ORDER BY c.ORDERNUM ASC";
                
                using (BAPIConnection Conn = new BAPIConnection())
                {
                    SqlDataReader reader = Conn.executeSQLReader(strSQL);

                    while (reader.Read())
                    {
                        DataRow r = orders.NewRow();

                        r[0] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[1] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[2] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? string.Empty : Convert.ToString(reader["ORDERNUM"]);
                        r[3] = System.DBNull.Value.Equals(reader["PARTNUM"]) ? string.Empty : Convert.ToString(reader["PARTNUM"]);
                        r[4] = System.DBNull.Value.Equals(reader["GeoNum20"]) ? string.Empty : Convert.ToString(reader["GeoNum20"]);
                        r[5] = "ReadyWithPart";
                        r[6] = System.DBNull.Value.Equals(reader["KW"]) ? string.Empty : Convert.ToString(reader["KW"]);
                        r[7] = System.DBNull.Value.Equals(reader["Year"]) ? string.Empty : Convert.ToString(reader["Year"]);
                        r[8] = System.DBNull.Value.Equals(reader["DELIVERDAY"]) ? string.Empty : Convert.ToDateTime(reader["DELIVERDAY"]).ToShortDateString();
                        r[9] = System.DBNull.Value.Equals(reader["PLANSTART"]) ? string.Empty : Convert.ToDateTime(reader["PLANSTART"]).ToShortDateString();
                        r[10] = getMaterialString(reader);
                        r[11] = System.DBNull.Value.Equals(reader["SHEETNUM"]) ? string.Empty : Convert.ToString(reader["SHEETNUM"]);
                        r[12] = System.DBNull.Value.Equals(reader["ShortCut"]) ? string.Empty : Convert.ToString(reader["ShortCut"]);

                        orders.Rows.Add(r);
                    }
                }
                return orders;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion -----------------------------------------------------------------

        #region - Edit Order -

        /// <summary>
        /// Get Order by ID
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public Commision getOrder(string orderID)
        {
            try
            {
                // Include eager-loads the Geometrie navigation property with the order. First
                // throws when no order has this ORDERNUM, and that exception is caught below, so a
                // missing order gives null rather than an error.
                Commision commision = _context.Commision.Where(c => c.ORDERNUM == orderID).Include(g => g.Geometrie).First();
                return commision;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Auftrags mit ORDERNUM = " + orderID + " fehlgeschlagen. - " , ex);
                return null;
            }            
        }

        #endregion ----------------------------------------------------------------

        #region - Copying Order -

        /// <summary>
        /// Executes SQL Procedure to copy ordernum witrh all steps and position data to order with new ordernum. 
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public UpdateResponse copyOrder(string orderID)
        {
            // Example: a 30-character order number is cut to its first 28 characters and "copy" is
            // appended, giving 32 characters, the size of the stored procedure's VarChar
            // parameters; a 10-character number becomes 14 characters. createNewOrder still
            // receives the full original number to find the source row.
            try
            {
                // Reduce orderID to a max of 28 characters so it doesnt get bigger then 32 chars
                string origOrderID = orderID.Length > 28 ? orderID.Substring(0, 28) : orderID; 
                // and add the part "copy" to the name
                string newOrderID = origOrderID + "copy";

                // Create new order
                createNewOrder(newOrderID, orderID);

                // Get all plandata for this order
                List<BDEPLANDATA> steps = _bapiService.getOrderStepsForOrder(orderID);

                // Steps are read from the original order and each one is copied onto newOrderID by
                // its CALLINDEX; createNewOrder has already run, so the new order row exists when
                // its steps are copied.
                foreach (BDEPLANDATA step in steps)
                {
                    // Copy plandata entry
                    UpdateResponse response = _bapiService.copyOrderStep(newOrderID, step.CALLINDEX, false);

                    // The first failed step stops the loop; the exception is caught below and a
                    // failed response is returned, while the new order and any steps copied before
                    // it are not removed by this method.
                    if (response.Successful == false)
                    {
                        throw new Exception("Kopieren des Arbeitsgangs mit CALLINDEX = " + Convert.ToString(step.CALLINDEX) + " fehlgeschlagen.");
                    }
                }

                // The response carries the new order as reloaded by getOrder, which is null if
                // that lookup fails.
                return new UpdateResponse(true, new UpdateObject(getOrder(newOrderID)));
            }
            catch (Exception ex)
            {
                // Also catches the exception rethrown by createNewOrder, so a failure there is
                // logged twice with the same text.
                Logging.Error("Kopieren des Auftrags mit ORDERNUM = " + orderID + " fehlgeschlagen. - ", ex);
                return new UpdateResponse(false, null);
            }
        }

        /// <summary>
        /// Creates the new order entry as a copy of the original one by executing the stored procedure CopyCommisionEntry
        /// </summary>
        /// <param name="newOrderID"></param>
        /// <param name="orderID"></param>
        private void createNewOrder(string newOrderID, string orderID)
        {
            try
            {
                using  (BAPIConnection Conn = new BAPIConnection())
                {
                    // The command is built on the BAPIConnection's own connection, and parameter
                    // values are set by index, so they depend on the order of the Add calls below.
                    SqlCommand command = Conn.Connection.CreateCommand();
                    command.CommandText = "CopyCommisionEntry";
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Clear();
                    // Both order number parameters are VarChar of size 32, matching the
                    // 32-character limit copyOrder keeps for the new number.
                    command.Parameters.Add(new SqlParameter("@pOrigOrdernum", SqlDbType.VarChar, 32));
                    command.Parameters[0].Value = orderID;

                    command.Parameters.Add(new SqlParameter("@pNewOrdernum", SqlDbType.VarChar, 32));
                    command.Parameters[1].Value = newOrderID;

                    command.Parameters.Add(new SqlParameter("@pUseSAF", SqlDbType.Bit));
                    // @pUseSAF is always sent as false from this method.
                    command.Parameters[2].Value = false;
                    
                    // Execute
                    Conn.executeStoredProcedure(command);
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows so that copyOrder stops before copying any steps.
                Logging.Error("Kopieren des Auftrags mit ORDERNUM = " + orderID + " fehlgeschlagen. - ", ex);
                throw ex;
            }            
        }

        /// <summary>
        /// Check if order contains a started or ready step
        /// </summary>
        /// <returns></returns>
        public bool checkOrderForCopyArticleData(string orderID)
        {
            try
            {
                // An order with any step whose ZustandPlan is 1 is refused regardless of its step
                // status.
                bool hasPlannedStep = _context.PLANDATA.Where(pd => pd.ORDERNUM == orderID && pd.ZustandPlan != null && pd.ZustandPlan.HasValue && pd.ZustandPlan == 1).Count () > 0;
                // True when no step has a STEPSTATUS other than 0, which also holds when the order
                // has no PLANDATA rows at all.
                bool noStepStarted = _context.PLANDATA.Where(pd => pd.ORDERNUM == orderID && pd.STEPSTATUS != 0).Count () == 0; // Or no step is started

                // Example: steps with ZustandPlan null and STEPSTATUS 0, 0 give true; one step
                // with STEPSTATUS 1 gives false; one step with ZustandPlan 1 gives false even when
                // every STEPSTATUS is 0.
                return hasPlannedStep == true ? false : noStepStarted;

            }
            catch (Exception ex)
            {
                Logging.Error("Auftrags mit ORDERNUM = " + orderID +": Abfrage, ob Artikeldaten übernommen werden dürfen fehlgeschlagen. - ", ex);
                // On a query failure the check returns true, the same answer as for an order with
                // no started steps.
                return true;
            }
        }
        #endregion -----------------------------------------------------------------------------

        #region - Get Orderstructure for Accountingrecords -

        /// <summary>
        /// Get OrderStructure for Accountingrecords
        /// </summary>
        /// <param name="orderStructure"></param>
        /// <returns></returns>
        public DataSet fillOrderStructureForAccountingRecords (DataSet orderStructure)
        {
            // Unlike fillOrderStructure there are no status passes: one query fills the table, and
            // the returned table, being the same instance, is merged into itself.
            try 
	        {
                DataTable OrderTable = null;

                // Orders
                OrderTable = fillOrdersForAccountingRecords(orderStructure.Tables["Order"]);

                // Merge them together
                orderStructure.Tables["Order"].Merge(OrderTable);

                return orderStructure;
	        }
	        catch (Exception ex)
	        {
                // Errors from the fill method, which rethrows, are logged here and null is
                // returned.
                Logging.Error("Laden der Auftragsliste für Buchungssätze fehlgeschlagen. - ", ex);
                return null;
	        }
        }

        /// <summary>
        /// Fill Orders with Bookingdata
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        private DataTable fillOrdersForAccountingRecords(DataTable orders)
        {
            try
            {
                // Read
                string strSQL = "SELECT ORDERNUM FROM Commision";

                // Reads every order number in Commision with no filter and no ORDER BY, so row
                // order is whatever the database returns.
                using (BAPIConnection Conn = new BAPIConnection())
                {
                    SqlDataReader reader = Conn.executeSQLReader(strSQL);
                    while (reader.Read())
                    {
                        DataRow r = orders.NewRow();

                        // Only columns 0 to 2 are filled, each with the order number or "0" for
                        // DBNull; the other columns of the new row keep their default values.
                        r[0] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[1] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[2] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        orders.Rows.Add(r);
                    }
                }
                return orders;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        ///  Get OrderStructure for Accountingrecords with Timeborder or Errormark
        /// </summary>
        /// <param name="orderStructure"></param>
        /// <returns></returns>
        public DataSet fillOrderStructureForAccountingRecordsTimeAndErrors(DataSet orderStructure, bool useTime, DateTime startDate, DateTime endDate, bool useErrors)
        {
            // Passes the flags and bounds straight to the fill method and merges its result as the
            // unfiltered variant does; startDate and endDate have no effect when useTime is false.
            try
            {
                DataTable OrderTable = null;

                // Orders
                OrderTable = fillOrdersForAccountingRecordsTimeAndErrors(orderStructure.Tables["Order"], useTime, startDate, endDate, useErrors);

                // Merge them together
                orderStructure.Tables["Order"].Merge(OrderTable);

                return orderStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Auftragsliste für Buchungssätze fehlgeschlagen. - ", ex);
                return null;
            }
           
        }

        /// <summary>
        /// Fill Orders with Bookingdata
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        private DataTable fillOrdersForAccountingRecordsTimeAndErrors(DataTable orders, bool useTime, DateTime startDate, DateTime endDate, bool useErrors)
        {
            // Lists each order that has MDEDATA rows joined to BS rows through the MDE counter;
            // DISTINCT collapses an order with many joined rows to one entry.
            try
            {
                // Read
                string strSQL = "SELECT DISTINCT mde.ORDERNUM FROM MDEDATA AS mde JOIN " +
                                "BS ON mde.MDECounter = BS.BS_MDECounter ";

                // The WHERE clause follows the flags: neither flag gives no WHERE, useTime alone
                // gives the date range, useErrors alone gives the error filter, and both join the
                // two conditions with AND before ORDER BY mde.ORDERNUM.
                if (useTime || useErrors)
                {
                    strSQL += "WHERE ";
                    
                    if (useTime)
                    {
                        // Both bounds are inclusive and are written as date text in the
                        // culture-independent yyyyMMdd format.
                        strSQL += "mde.Evaldate >= '" + startDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "' AND mde.Evaldate <= '" + endDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "' ";

                        // The connecting AND is only added when the error filter follows, so a
                        // time-only query goes straight on to ORDER BY.
                        if (useErrors)
                        {
                            strSQL += "AND ";
                        }
                    }
                    if (useErrors)
                    {
                        strSQL += "ExportError = 1 and NoExport = 0 ";
                    }
                }

                // Every appended fragment ends with a space, so ORDER BY can be added directly in
                // each of the four flag combinations.
                strSQL += "ORDER BY mde.ORDERNUM";

                using (BAPIConnection Conn = new BAPIConnection())
                {

                    SqlDataReader reader = Conn.executeSQLReader(strSQL);
                    while (reader.Read())
                    {
                        DataRow r = orders.NewRow();

                        // Same three-column layout as fillOrdersForAccountingRecords, so both
                        // accounting lists fit the same table.
                        r[0] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[1] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        r[2] = System.DBNull.Value.Equals(reader["ORDERNUM"]) ? "0" : Convert.ToString(reader["ORDERNUM"]);
                        orders.Rows.Add(r);
                    }
                }
                return orders;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion ----------------------------------------------------------------------

        #region - IDisposable -

        /// <summary>
        /// Nothing is released here; the context and BAPIService given to the constructor stay with
        /// the caller, and each query opens and disposes its own BAPIConnection.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
