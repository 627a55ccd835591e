/*
 * Loads units of measure: as DataTable rows with the name column picked by language, or as
 * dictionaries that map order steps or components to their unit entities. The fill wrapper hands
 * the caller's table to a private helper. The helper opens its own BAPIConnection, appends rows
 * and returns the same table, which is then merged back. On any failure the wrapper logs and
 * returns null. The dictionary methods read whole entity sets with their units eagerly loaded,
 * keep the first unit seen per key, and return an empty dictionary on failure.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using ServiceLog;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Description of UnitData.
    /// </summary>
    public class UnitData : IDisposable
    {
        /// <summary>
        /// Supplied by the caller and not disposed here, because Dispose is empty.
        /// </summary>
        private BDEEntities _context = null;
        
        public UnitData(BDEEntities context)
        {
            _context = context;
        }
        
        #region ADO.NET
        /// <summary>
        /// On failure, including a language column that does not exist, the error is logged and
        /// null is returned.
        /// </summary>
        public DataTable fillUnitTable(DataTable unitTable, string language)
        {
            try
            {
                unitTable.Merge(fillUnits(unitTable, language));

                return unitTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Einheitenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillUnits(DataTable units, string language)
        {
            try
            {
                // The language string is used as a column name inside square brackets, with any ]
                // doubled so it stays part of the identifier. For example, X]Y becomes [X]]Y].
                string query = "SELECT IDNR, [" + language.Replace("]", "]]") + "] " +
                                "FROM EINHEIT";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);

                    while (sqlDataReader.Read())
                    {
                        DataRow row = units.NewRow();
                        // AccessKey and ID both hold IDNR, or "0" when it is NULL.
                        row[(int)UnitList.AccessKey] = (System.DBNull.Value.Equals(sqlDataReader["IDNR"])) ? "0" : Convert.ToString(sqlDataReader["IDNR"]);
                        row[(int)UnitList.ID] = (System.DBNull.Value.Equals(sqlDataReader["IDNR"])) ? "0" : Convert.ToString(sqlDataReader["IDNR"]);
                        // The name is read from the result column named by the unescaped language
                        // string, and a NULL becomes an empty string.
                        row[(int)UnitList.Name] = (System.DBNull.Value.Equals(sqlDataReader[language])) ? "" : Convert.ToString(sqlDataReader[language]);
                        units.Rows.Add(row);
                    }
                }

                return units;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        
        #region LINQ
        public Dictionary<int, BDEEINHEIT> getOrderStepUnits()
        {
            try
            {
                Dictionary<int, BDEEINHEIT> dirUnits = new Dictionary<int, BDEEINHEIT>();
                // Include loads each order step's EINHEIT in the same query.
                List<Arbeitsgang> lstOrderSteps = _context.Arbeitsgang.Select(arg => arg).Include(arg => arg.EINHEIT).ToList();

                foreach (Arbeitsgang arg in lstOrderSteps)
                {
                    // When several order steps share an ORDERSTEP value, only the first one's unit
                    // is kept. With two rows for ORDERSTEP 10, the second is ignored.
                    if (!dirUnits.ContainsKey((int) arg.ORDERSTEP))
                    {
                        dirUnits.Add((int) arg.ORDERSTEP, arg.EINHEIT);
                    }
                }

                return dirUnits;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitsgangeinheiten fehlgeschlagen. - ", ex);

                return new Dictionary<int, BDEEINHEIT>();
            }
        }
        
        
        
        public Dictionary<int, BDEEINHEIT> getComponentUnits()
        {
            try
            {
                Dictionary<int, BDEEINHEIT> dirUnits = new Dictionary<int, BDEEINHEIT>();
                List<Component> lstComponents = _context.Component.Select(c => c).Include(c => c.EINHEIT).ToList();

                foreach (Component c in lstComponents)
                {
                    // Keyed by component ID. A repeated ID keeps the unit of the first component
                    // read.
                    if (!dirUnits.ContainsKey(c.ID))
                    {
                        dirUnits.Add(c.ID, c.EINHEIT);
                    }
                }

                return dirUnits;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Komponenteneinheiten fehlgeschlagen. - ", ex);

                return new Dictionary<int, BDEEINHEIT>();
            }
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}
