/*
 * Loads every row of the [PDE].MesswertTyp table into a DataTable passed in by the caller, reading
 * it with raw SQL on a BAPIConnection. fillMeasurementTypeTable is the public entry point. It
 * calls the private fillMeasurementTypes, which adds the rows directly to that table. Any failure
 * is logged and turned into a null result. The first three columns are written by position, so the
 * table needs at least three columns in that order.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;


namespace RENRILIO.Service.BAPI
{
    public class MeasurementTypeData : IDisposable
    {
        #region Fields

        private BDEEntities _context = null;

        #endregion

        #region Constructors

        public MeasurementTypeData(BDEEntities context)
        {
            _context = context;
        }

        #endregion

        #region Methods
        public DataTable fillMeasurementTypeTable(DataTable measurementTypeTable)
        {
            try
            {
                DataTable measurementTypes = fillMeasurementTypes(measurementTypeTable);

                // fillMeasurementTypes returns the same DataTable instance it was given, so the
                // rows are already in measurementTypeTable when this merge runs.
                measurementTypeTable.Merge(measurementTypes);

                return measurementTypeTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Messwerttypenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillMeasurementTypes(DataTable measurementTypes)
        {
            try
            {
                string sql = "SELECT ID, Kommentar FROM [PDE].MesswertTyp";

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(sql);

                    while (reader.Read())
                    {
                        DataRow measurementTypeRow = measurementTypes.NewRow();

                        // Columns 0 and 1 both receive the ID as text. A NULL ID becomes "0" and a
                        // NULL Kommentar becomes an empty string.
                        measurementTypeRow[0] = (DBNull.Value.Equals(reader["ID"]))         ?   "0"   :     Convert.ToString(reader["ID"]);
                        measurementTypeRow[1] = (DBNull.Value.Equals(reader["ID"]))         ?   "0"   :     Convert.ToString(reader["ID"]);
                        measurementTypeRow[2] = (DBNull.Value.Equals(reader["Kommentar"]))  ?   ""    :     Convert.ToString(reader["Kommentar"]);
                        
                        measurementTypes.Rows.Add(measurementTypeRow);
                    }
                }

                return measurementTypes;
            }
            catch (Exception ex)
            {
                // Rethrows so that the catch in fillMeasurementTypeTable logs the failure and
                // returns null.
                throw ex;
            }
        }

        #endregion

	    #region IDisposable Members

        public void Dispose()
        {
        }
    
        #endregion
    }
}
