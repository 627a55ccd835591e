/*
 * Loads measurement descriptions from [PDE].MesswertBeschreibung. The two public fill methods
 * share fillMeasurementDescriptions, which runs a raw SQL query over a BAPIConnection and appends
 * one row per record, sorted by Name, to a caller-supplied DataTable. Errors are rethrown there so
 * that the public method logs them and returns null. getMeasurementDescription instead reads a
 * single MesswertBeschreibung through the injected BDEEntities context.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This is the data handling class for MeasurementDescription operations.
    /// </summary>
    public class MeasurementDescriptionData : IDisposable
    {
        #region <attributes>

        /// <summary>
        /// Only getMeasurementDescription reads it; Dispose is empty, so this class never disposes
        /// the context it was given.
        /// </summary>
        private BDEEntities _context = null;

        #endregion <attributes>

        #region <constructor>

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="context">BDEntities</param>
        public MeasurementDescriptionData(BDEEntities context)
        {
            _context = context;
        }

        #endregion <constructor>

        #region <methods>

        /// <summary>
        /// Fills the table measurementDescriptionStructure with all MeasurementDescriptions
        /// </summary>
        /// <param name="measurementDescriptionStructure">MeasurementDescription structure</param>
        /// <returns>Filled MeasurementDescription table</returns>
        public DataSet fillMeasurementDescriptionStructure(DataSet measurementDescriptionStructure)
        {
            try
            {
                // If the DataSet has no table named MeasurementDescription, Tables returns null
                // and the resulting exception ends in the catch below, which logs it and returns
                // null.
                DataTable measurementDescriptions = fillMeasurementDescriptions(measurementDescriptionStructure.Tables["MeasurementDescription"]); // Returns the filled DataTable
                measurementDescriptionStructure.Tables["MeasurementDescription"].Merge(measurementDescriptions);
                return measurementDescriptionStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Messwertbeschreibungsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Fills the MeasurementDescription data table
        /// </summary>
        /// <param name="measurementDescriptions">MeasurementDescription table</param>
        /// <returns>Filled MeasurementDescription table</returns>
        private DataTable fillMeasurementDescriptions(DataTable measurementDescriptions)
        {
            try
            {
                #region <select statement>

                // Rows come back sorted alphabetically by Name, not by Sortierindex; Sortierindex
                // is only copied into the fourth cell.
                string selectStatement = "SELECT " +
                                                  "ID" + ", "
                                                + "Name" + ", "
                                                + "Sortierindex" +
                                          " FROM " +
                                                  "[PDE].MesswertBeschreibung" +  
                                          " ORDER BY " + 
                                                "Name" + " ASC";

                #endregion <select statement>

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(selectStatement);
                    while (reader.Read())
                    {
                        DataRow measurementDescription = measurementDescriptions.NewRow();
                        // Cells are filled by position, so the target table needs at least four
                        // columns in the order Id, KeyId, Name, Pos. A record with ID 7, Name
                        // "Temp" and Sortierindex 3 becomes "7", "7", "Temp", "3". A NULL ID
                        // becomes "0" in both key cells, and a NULL Name becomes an empty string.
                        measurementDescription[0] = DBNull.Value.Equals(reader["ID"]) ? "0" : Convert.ToString(reader["ID"]); // Id
                        measurementDescription[1] = DBNull.Value.Equals(reader["ID"]) ? "0" : Convert.ToString(reader["ID"]); // KeyId
                        measurementDescription[2] = DBNull.Value.Equals(reader["Name"]) ? "" : Convert.ToString(reader["Name"]); // Name
                        // For a NULL Sortierindex the cell is assigned its own current value, so
                        // it keeps what NewRow put there: the column's DefaultValue, or DBNull
                        // when none is set.
                        measurementDescription[3] = DBNull.Value.Equals(reader["Sortierindex"]) ? measurementDescription[3] : Convert.ToString(reader["Sortierindex"]); // Pos
                        
                        measurementDescriptions.Rows.Add(measurementDescription);
                    }
                }
                return measurementDescriptions;
            }
            catch (Exception ex)
            {
                // Rethrown so the error is logged only once, by the public caller.
                throw ex;
            }
        }

        /// <summary>
        /// Fills the table measurementDescriptionTable with all MeasurementDescriptions
        /// </summary>
        /// <param name="measurementDescriptionTable">MeasurementDescription table</param>
        /// <returns>Filled MeasurementDescription table</returns>
        public DataTable fillMeasurementDescriptionTable(DataTable measurementDescriptionTable)
        {
            try
            {
                // Same path as fillMeasurementDescriptionStructure with the table passed directly;
                // rows are appended to measurementDescriptionTable itself, and any error ends in a
                // logged null return.
                DataTable measurementDescriptions = fillMeasurementDescriptions(measurementDescriptionTable); // Returns the filled Table
                measurementDescriptionTable.Merge(measurementDescriptions);
                return measurementDescriptionTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Messwertbeschreibungsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the MeasurementDescription by its ID.
        /// </summary>
        /// <param name="measurementDescriptionID">MeasurementDescription ID</param>
        /// <returns>MeasurementDescription</returns>
        public MesswertBeschreibung getMeasurementDescription(int measurementDescriptionID)
        {
            try
            {
                // First throws when no record has this ID, so the null from the catch below covers
                // both a missing ID and a failed query.
                MesswertBeschreibung measurementDescription = _context.MesswertBeschreibung.Where(mb => mb.ID == measurementDescriptionID).First();
                return measurementDescription;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Messwertbeschreibung mit ID = " + Convert.ToString(measurementDescriptionID) + " fehlgeschlagen. - ", ex);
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
