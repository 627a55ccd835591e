/*
 * Reads component rows from the Component table into caller-supplied DataTables and loads single
 * Component entities through the entity context. Each public fill method hands its table to a
 * private reader that opens its own BAPIConnection, appends one row per record and rethrows any
 * failure. The public wrapper then merges the rows, logs a German error and returns null on
 * failure. Only getComponent reads _context, so the SQL paths work on an instance built with a
 * null context.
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
    /// This class is used for the access to the component data. The private member context
    /// = null is only used for the SQL operations. This member should be initialized for EF operations.
    /// </summary>
    public class ComponentData : IDisposable
    {
        private BDEEntities _context = null;

        #region "Contructors"
        public ComponentData(BDEEntities context)
        {
            _context = context;
        }
        #endregion

        #region  "Public methods"
        /// <summary>
        /// Fill the DataSet. The DataSet should contain a empty DataTable.
        /// </summary>
        /// <param name="componentStructure">
        /// The DataSet object which shell contain the component data.
        /// </param>
        /// <returns>
        /// The DataSet object with the component data.
        /// </returns> 
        public DataSet fillComponentStructure(DataSet componentStructure)
        {
            // A missing "Component" table makes the indexer yield null, the call below throws and
            // the catch returns null, so callers must check the result for null.
            try
            {
                DataTable newComponents = fillComponents(componentStructure.Tables["Component"]);
                componentStructure.Tables["Component"].Merge(newComponents);
                return componentStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Komponentenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Expects a table with at least four columns, and each reader value is stored as text: an
        /// ID of 42 becomes "42", a null ID or Number becomes "0" and a null Name becomes an empty
        /// string. Columns 0 and 1 both receive the ID text.
        /// </summary>
        private DataTable fillComponents(DataTable components)
        {
            try
            {
                String sql = "SELECT ID, Number, Name FROM Component";

                // The connection lives only for this read and is disposed when the loop ends or
                // throws.
                using (BAPIConnection sqlBAPIConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlReader = sqlBAPIConnection.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        DataRow row = components.NewRow();

                        row[0] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Number"]) ? "0" : Convert.ToString(sqlReader["Number"]);
                        row[3] = System.DBNull.Value.Equals(sqlReader["Name"]) ? "" : Convert.ToString(sqlReader["Name"]);

                        components.Rows.Add(row);
                    }
                }
                return components;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Component getComponent(int componentID)
        {
            try
            {
                var q1 = from c in _context.Component
                         where c.ID == componentID
                         select c;

                // First throws when no component has the ID; that case, like a null _context,
                // lands in the catch and yields null rather than an exception.
                return q1.First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Komponente mit ID = " + Convert.ToString(componentID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public DataTable fillComponentTableForArticle(DataTable componentTable)
        {
            try
            {
                // Same contract as fillComponentStructure but takes the table directly; any reader
                // failure is logged and turned into null.
                DataTable newComponents = fillComponentsForArticle(componentTable);
                componentTable.Merge(newComponents);
                return componentTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Komponentennummernliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Unlike fillComponents, column 0 holds a running number and a null Number becomes an
        /// empty string rather than "0"; rows arrive sorted by Number.
        /// </summary>
        private DataTable fillComponentsForArticle(DataTable components)
        {
            try
            {
                String sql = "SELECT ID, Number, Name FROM Component ORDER BY Number";

                using (BAPIConnection sqlBAPIConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlReader = sqlBAPIConnection.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        DataRow row = components.NewRow();

                        // Numbers continue from the rows already present: a table holding 3 rows
                        // gives the next row read 4, then 5.
                        row[0] = components.Rows.Count + 1;
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Number"]) ? "" : Convert.ToString(sqlReader["Number"]);
                        row[3] = System.DBNull.Value.Equals(sqlReader["Name"]) ? "" : Convert.ToString(sqlReader["Name"]);

                        components.Rows.Add(row);
                    }
                }
                return components;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Releases nothing; the context passed to the constructor is left for its owner to
        /// dispose.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
