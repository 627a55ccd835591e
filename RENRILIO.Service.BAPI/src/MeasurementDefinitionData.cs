/*
 * Loads the measurement definitions of one measurement description into the "Measurement" table of
 * a caller-supplied DataSet through a plain SQL reader, and looks up single definitions through
 * the Entity Framework context. The public fill method hands that table to the private helper,
 * which adds rows straight into it and returns the same table, which is then merged back into the
 * set. Both public methods catch errors, log them with the ID and return null. The context comes
 * from the caller and is kept for lookups only; Dispose leaves it untouched.
 */
using RENRILIO.Model.Shared;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using System.Data.Entity;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Callers create it with a context they own and read either whole measurement lists or single
    /// definitions.
    /// </summary>
    public class MeasurementDefinitionData : IDisposable
    {
        #region fields
        private BDEEntities _context = null;
        #endregion


        #region constructors

        public MeasurementDefinitionData(BDEEntities context)
        {
            _context = context;
        }

        #endregion


        #region setData

        /// <summary>
        /// Returns the same DataSet instance that was passed in, now holding the loaded rows, or
        /// null after a logged failure.
        /// </summary>
        public DataSet fillMeasurementStructureForMeasurementDefinition(DataSet measurementStructure, int measurementDescriptionID)
        {
            try
            {
                DataTable data = fillMeasurementsForMeasurementDescription(measurementStructure.Tables["Measurement"], measurementDescriptionID);
                measurementStructure.Tables["Measurement"].Merge(data);

                return measurementStructure;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwertbeschreibung mit ID = " + Convert.ToString(measurementDescriptionID) + ": Laden der Messwertliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Appends one row per definition whose ID_MesswertBeschreibung matches, and returns the
        /// table it was given.
        /// </summary>
        private DataTable fillMeasurementsForMeasurementDescription(DataTable measurements, int measurementDescriptionID)
        {
            try
            {
                string sql = "SELECT md.ID_MesswertBeschreibung AS ParentID, md.ID, mt.Kommentar, md.Sortierindex " +
                             "FROM [PDE].MesswertDefinition AS md JOIN [PDE].MesswertTyp AS mt ON mt.ID = md.ID_MesswertTyp " +
                             "WHERE md.ID_MesswertBeschreibung = " + Convert.ToString(measurementDescriptionID);

                using (var con = new BAPIConnection())
                {
                    SqlDataReader sqlReader = con.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        // Columns are set by position, so the table's first four columns must be
                        // parent ID, ID, comment and sort index, in that order.
                        DataRow row = measurements.NewRow();
                        // Null IDs become "0", and a null comment becomes an empty string; every
                        // value is stored as a string.
                        row[0] = System.DBNull.Value.Equals(sqlReader["ParentID"]) ? "0" : Convert.ToString(sqlReader["ParentID"]);
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Kommentar"]) ? "" : Convert.ToString(sqlReader["Kommentar"]);
                        // A null sort index keeps whatever default the new row already holds in
                        // that column.
                        row[3] = System.DBNull.Value.Equals(sqlReader["Sortierindex"]) ? row[3] : Convert.ToString(sqlReader["Sortierindex"]);
                        measurements.Rows.Add(row);
                    }
                }

                return measurements;
            }
            
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion


        #region get data

        /// <summary>
        /// First throws when no definition has this ID; that case is caught below, so a missing ID
        /// yields null.
        /// </summary>
        public MesswertDefinition getMeasurement(int measurementID)
        {
            try
            {
                return _context.MesswertDefinition.Where(md => md.ID == measurementID).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Messwerts mit ID = " + Convert.ToString(measurementID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Does nothing, so disposing this object neither closes nor disposes the context.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
