/*
 * Reads cycle-unit rows from the TAKT_EINHEIT table in two forms. The first form is a DataTable
 * whose display-name column is chosen by a language string, filled through raw SQL. The second is
 * a list of entities taken from the injected context. The DataTable path logs and returns null on
 * failure, while the entity path returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;


namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klasse für den Datenbankzugriff im Zusammenhang mit der Tabelle TAKT_EINHEIT.
    /// </summary>
    public class CycleUnitData : IDisposable
    {
        /// <summary>
        /// Owned by the caller; Dispose leaves it open.
        /// </summary>
        private BDEEntities _context = null; // Datenbankverbindung

        public CycleUnitData(BDEEntities context)
        {
            _context = context;
        }

        #region Data Access Layer

        /// <summary>
        /// Metoden zum Liefern der Takteinheitenliste
        /// </summary>
        /// <param name="cycleUnitTable">DataTable, in der die Takteinheiten gespeichert werden sollen</param>
        public DataTable fillCycleUnitTable(DataTable cycleUnitTable, string language)
        {
            // Any exception from fillCycleUnits, including a language that names no existing
            // column, lands here and is turned into a logged null result.
            try{
                cycleUnitTable = this.fillCycleUnits(cycleUnitTable, language);
                cycleUnitTable.Merge(cycleUnitTable);

                return cycleUnitTable;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Takteinheitenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Methode zum Liefern der Takteinheiten
        /// </summary>
        /// <param name="units">DataTable, in der die Takteinheiten gespeichert werden sollen</param>
        /// <param name="language">Sprache für die anzuzeigenden Taknteinheiten</param>
        private DataTable fillCycleUnits(DataTable units, string language)
        {
            try
            {
                // The language string is used as a column name inside square brackets, so each "]"
                // is doubled to keep it one bracketed identifier. For example, en]x becomes
                // [en]]x].
                string selectStatement = "SELECT ID, [" + (language ?? "").Replace("]", "]]") + "], Faktor, ZeitProTakt FROM TAKT_EINHEIT";

                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlDataReader sqlReader = connection.executeSQLReader(selectStatement);

                    while (sqlReader.Read())
                    {
                        DataRow unitRow = units.NewRow();

                        // Columns 0 and 1 both receive the ID, so the target table must have at
                        // least five columns in this positional layout.
                        unitRow[0] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : System.Convert.ToString(sqlReader["ID"]);
                        unitRow[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : System.Convert.ToString(sqlReader["ID"]);
                        // The reader is indexed by the same language string, so the display text
                        // comes from whichever column the language named.
                        unitRow[2] = System.DBNull.Value.Equals(sqlReader[language]) ? "" : System.Convert.ToString(sqlReader[language]);
                        // A missing factor defaults to "1" and a missing time per cycle to "0".
                        // All five values are stored as strings.
                        unitRow[3] = System.DBNull.Value.Equals(sqlReader["Faktor"]) ? "1" : System.Convert.ToString(sqlReader["Faktor"]);
                        unitRow[4] = System.DBNull.Value.Equals(sqlReader["ZeitProTakt"]) ? "0" : System.Convert.ToString(sqlReader["ZeitProTakt"]);

                        units.Rows.Add(unitRow);
                    }
                }

                return units;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Ermittelt die Einträge aus der Tabelle TAKT_EINHEIT.
        /// </summary>
        public System.Collections.Generic.List<RENRILIO.Model.Shared.TAKT_EINHEIT> getCycleUnits()
        {
            try
            {
                // Loads the whole table with no filter or ordering; the row order is whatever the
                // database returns.
                List<TAKT_EINHEIT> cycleUnits = this._context.TAKT_EINHEIT.Select(unit => unit).ToList<TAKT_EINHEIT>();
                return cycleUnits;
            }
            catch (System.Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Zykluseinheiten fehlgeschlagen. - ", ex);
                return new System.Collections.Generic.List<RENRILIO.Model.Shared.TAKT_EINHEIT>();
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
