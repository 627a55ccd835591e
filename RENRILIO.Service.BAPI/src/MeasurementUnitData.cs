/*
 * Reads the rows of the [PDE].Einheit table through a BAPIConnection and appends them to a
 * DataTable the caller supplies. The public fill method delegates to a private reader loop that
 * adds rows straight into the given table and returns that same table, which is then merged back
 * into it. Any error is logged and reported as a null result. The stored context is not read by
 * either method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class MeasurementUnitData: IDisposable
    {
        /**
         * Daten-Context
         */
        private BDEEntities _context = null;

        /**
         * Konstruktor
         * 
         * MeasurementUnitData-Objekt
         */
        public MeasurementUnitData(BDEEntities context)
        {
            _context = context;
        }

        /**
         * Erzeugt eine Messwerteinheitsliste aus der Datenbank und liefert diese 
         * als DataTable zurück 
         */
        public DataTable fillMeasurementUnitTable(DataTable measurementUnitTable)
        {
            try
            {
                DataTable measurementUnits = fillMeasurementUnits(measurementUnitTable);
                measurementUnitTable.Merge(measurementUnits);

                return measurementUnitTable;
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden der Messwerteinheitliste fehlgeschlagen. - ", e);
                // Rows added before the failure stay in the caller's table, because the helper
                // writes into it directly.
                return null;
            }
        } //fillMeasurementUnitTable

        /**
         * Felder der MeasurementUnitTable
         */
        private DataTable fillMeasurementUnits(DataTable measurementUnits)
        {
            try
            {
                String sqlStatement = "SELECT ID, Einheit " +
                                      "FROM [PDE].Einheit";

                using (RENRILIO.Service.BAPI.Utilities.BAPIConnection bapiConnection = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    SqlDataReader dataReader = bapiConnection.executeSQLReader(sqlStatement);
                    while (dataReader.Read())
                    {
                        DataRow dataRow = measurementUnits.NewRow();
                        // The ID is written to both column 0 and column 1. A NULL ID becomes the
                        // string "0" and a NULL unit name an empty string, so the target columns
                        // must accept strings.
                        dataRow[0] = (DBNull.Value.Equals(dataReader["ID"]) ? "0" :  Convert.ToString(dataReader["ID"]));
                        dataRow[1] = (DBNull.Value.Equals(dataReader["ID"]) ? "0" :  Convert.ToString(dataReader["ID"]));
                        dataRow[2] = (DBNull.Value.Equals(dataReader["Einheit"]) ? "" :  Convert.ToString(dataReader["Einheit"]));
                        measurementUnits.Rows.Add(dataRow);
                    }
                }

                return measurementUnits;
            }
            catch (Exception e)
            {
                // Errors go up to fillMeasurementUnitTable, which logs them.
                throw e;
            }

        } //fillMeasurementUnits

        /**
         * IDispusable
         */
        public void Dispose()
        {

        }
        
    } //MeasurementUnitData

} // namespace
