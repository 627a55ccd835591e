/*
 * Reads a working-hour model's exception days from Kal_Ausnahmetage. fillExceptionDayStructure
 * uses a raw SQL query over a BAPIConnection that returns each distinct Datum once and appends one
 * row per date to the DataSet's ExceptionDay table. getExceptionDayShiftsForWorkingHourModel uses
 * the injected BDEEntities context to fetch every entry for one of those dates, ordered by Pos.
 * Errors in the fill path are rethrown to the public method, which logs them and returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This is the data handling class for ExceptionDay operations.
    /// </summary>
    public class ExceptionDayData : IDisposable
    {
        #region <attributes>

        /// <summary>
        /// Read only by getExceptionDayShiftsForWorkingHourModel; the SQL path does not use it, and
        /// the empty Dispose never disposes it.
        /// </summary>
        private BDEEntities _context = null;

        #endregion <attributes>

        #region <constructor>

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="context">BDEntities</param>
        public ExceptionDayData(BDEEntities context)
        {
            _context = context;
        }

        #endregion <constructor>

        #region <methods>

        /// <summary>
        /// Fills the ExceptionDay structure for a specific WorkingHourModel
        /// </summary>
        /// <param name="exceptionDayStructure">ExceptionDay structure</param>
        /// <param name="workingHourModelID">WorkingHourModel ID</param>
        /// <returns>Filled ExceptionDay table</returns>
        public DataSet fillExceptionDayStructure(DataSet exceptionDayStructure, int workingHourModelID)
        {
            try
            {
                // A missing ExceptionDay table, a table with fewer than three columns or an
                // unconvertible date all end in the catch below, which logs the error and returns
                // null.
                DataTable exceptionDays = fillExceptionDays(exceptionDayStructure.Tables["ExceptionDay"], workingHourModelID); // Returns the filled DataTable
                exceptionDayStructure.Tables["ExceptionDay"].Merge(exceptionDays);
                return exceptionDayStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Ausnahmetagliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Fills the ExceptionDay data table
        /// </summary>
        /// <param name="exceptionDays">ExceptionDay table</param>
        /// <param name="workingHourModelID">WorkingHourModel ID</param>
        /// <returns>Filled ExceptionDay table</returns>
        private DataTable fillExceptionDays(DataTable exceptionDays, int workingHourModelID)
        {
            try
            {
                #region <select statement>

                // DISTINCT collapses all entries sharing one Datum into a single row. The filter
                // is built from the integer id, so workingHourModelID 5 gives WHERE ID_Model = 5.
                // Sorting is by the Date alias, so it follows how Datum sorts in the database.
                string selectStatement = "SELECT " +
                                                  "DISTINCT(" + "Datum" + ") AS Date" +
                                          " FROM " +
                                                  "Kal_Ausnahmetage" +
                                          " WHERE " +
                                                 "ID_Model" + " = " + Convert.ToString(workingHourModelID) + 
                                          " ORDER BY " + 
                                                "Date" + " ASC";

                #endregion <select statement>

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(selectStatement);
                    while (reader.Read())
                    {
                        DataRow exceptionDay = exceptionDays.NewRow();
                        // Cells 0 and 1 both hold Datum as text, the same form
                        // getExceptionDayShiftsForWorkingHourModel compares against its
                        // exceptionDayID; a NULL Datum becomes an empty string.
                        exceptionDay[0] = DBNull.Value.Equals(reader["Date"]) ? "" : Convert.ToString(reader["Date"]); // Id
                        exceptionDay[1] = DBNull.Value.Equals(reader["Date"]) ? "" : Convert.ToString(reader["Date"]); // ExternalKeyId
                        // If Date arrives as a string, Convert.ToDateTime parses it with the
                        // current culture and throws when it cannot; a NULL is stored as
                        // DateTime.MinValue.
                        exceptionDay[2] = DBNull.Value.Equals(reader["Date"]) ? DateTime.MinValue : Convert.ToDateTime(reader["Date"]); // Date
                        
                        exceptionDays.Rows.Add(exceptionDay);
                    }
                }
                return exceptionDays;
            }
            catch (Exception ex)
            {
                // Rethrown so that fillExceptionDayStructure logs it once and returns null.
                throw ex;
            }
        }

        /// <summary>
        /// Returns the ExceptionDays with their ExceptionDayShifts for a certain WorkingHourModel and ExceptionDay ID.
        /// </summary>
        /// <param name="workingHourModelID">WorkingHourModel ID</param>
        /// <param name="exceptionDayID">ExceptionDay ID</param>
        /// <returns>ExceptionDay list</returns>
        public List<Kal_Ausnahmetage> getExceptionDayShiftsForWorkingHourModel(int workingHourModelID, string exceptionDayID)
        {
            try
            {
                // Matches the model and the exact Datum string, so an exceptionDayID written
                // differently from the stored text finds nothing. On failure the error is logged
                // and an empty list is returned, the same result as a date with no entries.
                List<Kal_Ausnahmetage> exceptiondayShifts = _context.Kal_Ausnahmetage.Where(ed => ed.ID_Model == workingHourModelID && ed.Datum == exceptionDayID).OrderBy(ed => ed.Pos).ToList();
                return exceptiondayShifts;
            }
            catch (Exception ex)
            {
                Logging.Error("Arbeitszeitmodell mit ID_Model = " + Convert.ToString(workingHourModelID) + ": Laden des Ausnahmetages " +
                              exceptionDayID
                              + " fehlgeschlagen. - ", ex);
                return new List<Kal_Ausnahmetage>();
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
