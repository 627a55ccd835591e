/*
 * Loads break reasons from ErrorTab in two ways: as entity objects through the injected
 * BDEEntities context, and as rows appended to a caller-supplied DataTable by a raw SQL query over
 * a BAPIConnection. Both public fill methods share fillBreakReasons, which rethrows any error so
 * that the public method logs it and returns null. The entity lookups log their failures and
 * return an empty list or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This is the data handling class for BreakReason operations.
    /// </summary>
    public class BreakReasonData : IDisposable
    {
        #region <attributes>

        /// <summary>
        /// Set once by the constructor and read only by the entity queries, since the DataTable
        /// path opens its own BAPIConnection; Dispose is empty, so this class never disposes it.
        /// </summary>
        private BDEEntities _context = null;

        #endregion <attributes>

        #region <constructor>

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="context">BDEntities</param>
        public BreakReasonData(BDEEntities context)
        {
            _context = context;
        }

        #endregion <constructor>

        #region <methods>

        /// <summary>
        /// Gets all break reasons of the ErrorTabs
        /// </summary>
        /// <returns>BreakReason list</returns>
        public List<ErrorTab> getAllBreakReasons()
        {
            try
            {
                // Sorted alphabetically by ErrorText; if the query throws, the catch below logs it
                // and returns an empty list, which callers cannot tell apart from a table with no
                // rows.
                List<ErrorTab> breakReasons = _context.ErrorTab.OrderBy(et => et.ErrorText).ToList();
                return breakReasons;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Unterbrechungsgründe fehlgeschlagen. - ", ex);
                return new List<ErrorTab>();
            }
        }

        /// <summary>
        /// Fills the BreakReason structure with all BreakReasons
        /// </summary>
        /// <param name="breakReasonStructure">BreakReason structure</param>
        /// <returns>Filled BreakReason table</returns>
        public DataSet fillBreakReasonStructure(DataSet breakReasonStructure)
        {
            try
            {
                // If the DataSet has no table named BreakReason, Tables returns null, the failure
                // inside fillBreakReasons is rethrown, and the catch below logs it and returns
                // null.
                DataTable breakReasons = fillBreakReasons(breakReasonStructure.Tables["BreakReason"]); // Returns the filled DataTable
                breakReasonStructure.Tables["BreakReason"].Merge(breakReasons);
                return breakReasonStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Unterbrechungsgrundliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Fills the BreakReason data table
        /// </summary>
        /// <param name="breakReasons">BreakReason table</param>
        /// <returns>Filled BreakReason table</returns>
        private DataTable fillBreakReasons(DataTable breakReasons)
        {
            try
            {
                #region <select statement>

                // The query has no ORDER BY, so row order is whatever the database returns, unlike
                // getAllBreakReasons, which sorts by ErrorText.
                string selectStatement = "SELECT " +
                                                 "Errornum" + ", " +
                                                 "ErrorText" +
                                          " FROM " +
                                                 "ErrorTab";

                #endregion <select statement>

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(selectStatement);
                    while (reader.Read())
                    {
                        DataRow breakReason = breakReasons.NewRow();
                        // Cells are written by position, so the target table needs at least three
                        // columns: 0 and 1 both take Errornum as text and 2 takes ErrorText. A
                        // record with Errornum 12 and a NULL ErrorText becomes "12", "12", "". A
                        // NULL Errornum becomes "0".
                        breakReason[0] = DBNull.Value.Equals(reader["Errornum"]) ? "0" : Convert.ToString(reader["Errornum"]); // Id
                        breakReason[1] = DBNull.Value.Equals(reader["Errornum"]) ? "0" : Convert.ToString(reader["Errornum"]); // KeyId
                        breakReason[2] = DBNull.Value.Equals(reader["ErrorText"]) ? "" : Convert.ToString(reader["ErrorText"]); // Name

                        breakReasons.Rows.Add(breakReason);
                    }
                }
                return breakReasons;
            }
            catch (Exception ex)
            {
                // Passes the error up so that the public caller is the one place it gets logged.
                throw ex;
            }
        }

        /// <summary>
        /// Fills the table breakReasonTable with all BreakReasons
        /// </summary>
        /// <param name="breakReasonTable">BreakReason table</param>
        /// <returns>Filled BreakReason table</returns>
        public DataTable fillBreakReasonTable(DataTable breakReasonTable)
        {
            try
            {
                // Same path as fillBreakReasonStructure with the table passed directly; rows are
                // appended to breakReasonTable itself, and any error ends in a logged null return.
                DataTable breakReasons = fillBreakReasons(breakReasonTable); // Returns the filled Table
                breakReasonTable.Merge(breakReasons);
                return breakReasonTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Unterbrechungsgrundliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the BreakReason by its ID.
        /// </summary>
        /// <param name="breakReasonID">BreakReason ID</param>
        /// <returns>BreakReason</returns>
        public ErrorTab getBreakReason(int breakReasonID)
        {
            try
            {
                // First throws when no ErrorTab has this Errornum, so a null from the catch below
                // means either no match or a failed query.
                ErrorTab breakReason = _context.ErrorTab.Where(et => et.Errornum == breakReasonID).First();
                return breakReason;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Unterbrechungsgrunds mit ErrorNum = " + Convert.ToString(breakReasonID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
        }

        #endregion <methods>
    }
}
