/*
 * Reads measurement groups from [PDE].MesswertGruppe into DataTables and loads single
 * MesswertGruppe entities through the entity context. Both public fill methods go through the one
 * private reader fillMeasurementGroups, which opens its own BAPIConnection, appends one row per
 * record and rethrows any failure. The wrappers merge the rows, log a German error and return null
 * on failure. getMeasurementGroup is the only member that uses _context.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Data;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This class is used for the access to the measurement group data. The private member context
    /// = null is only used for the SQL operations. This member should be initialized for EF operations.
    /// </summary>
    public class MeasurementGroupData : IDisposable
    {
        private BDEEntities _context = null;

        #region "Contructors"
        public MeasurementGroupData(BDEEntities context)
        {
            _context = context;
        }
        #endregion

        #region  "Public methods"

        /// <summary>
        /// Fill the DataSet. The DataSet should contain a empty DataTable.
        /// </summary>
        /// <param name="measurementGroupStructure">
        /// The DataSet object which shell contain the measurement group data.
        /// </param>
        /// <returns>
        /// The DataSet object with the measurement group data.
        /// </returns> 
        public DataSet fillMeasurementGroupStructure(DataSet measurementGroupStructure)
        {
            try
            {
                // The DataSet must contain a table named "MeasurementGroup"; without it the
                // indexer gives null, the call throws and the method returns null.
                DataTable newMeasurementGroups = fillMeasurementGroups(measurementGroupStructure.Tables["MeasurementGroup"]);
                measurementGroupStructure.Tables["MeasurementGroup"].Merge(newMeasurementGroups);
                return measurementGroupStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Messwertgruppenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Needs a table with at least four columns. The ID goes into the first two as text, a null
        /// ID gives "0" and a null Name gives an empty string. The query has no ORDER BY, so row
        /// order is whatever the server returns.
        /// </summary>
        private DataTable fillMeasurementGroups(DataTable measurementGroups)
        {
            try
            {
                String sql = "SELECT ID, Name, Sortierindex FROM [PDE].MesswertGruppe";

                using (BAPIConnection sqlBAPIConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlReader = sqlBAPIConnection.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        DataRow row = measurementGroups.NewRow();

                        row[0] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Name"]) ? "" : Convert.ToString(sqlReader["Name"]);
                        // A null Sortierindex writes back the new row's own current value, so the
                        // column keeps whatever default the table defines for it instead of a
                        // substituted text.
                        row[3] = System.DBNull.Value.Equals(sqlReader["Sortierindex"]) ? row[3] : Convert.ToString(sqlReader["Sortierindex"]);

                        measurementGroups.Rows.Add(row);
                    }
                }
                return measurementGroups;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable fillMeasurementGroupTable(DataTable measurementGroupTable)
        {
            try
            {
                // Shares the private reader with fillMeasurementGroupStructure, so both produce
                // identical rows; this overload only skips the DataSet lookup.
                DataTable newMeasurementGroups = fillMeasurementGroups(measurementGroupTable);
                measurementGroupTable.Merge(newMeasurementGroups);
                return measurementGroupTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Messwertgruppenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public MesswertGruppe getMeasurementGroup(int measurementGroupID)
        {
            try
            {
                var q1 = from mg in _context.MesswertGruppe
                         where mg.ID == measurementGroupID
                         select mg;

                // No match makes First throw; the catch logs the ID and returns null, as it also
                // does when _context is null.
                return q1.First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Messwertgruppe mit ID = " + Convert.ToString(measurementGroupID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Does not dispose _context; whoever created the context keeps that duty.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
