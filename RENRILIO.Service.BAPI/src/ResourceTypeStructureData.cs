using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This class is used for the access to the resource type structure data. The private member context
    /// = null is only used for the SQL operations. This member should be initialized for EF operations.
    /// </summary>
    public class ResourceTypeStructureData : IDisposable
    {
        /// <summary>
        /// Used only by getAllResourceTypeStructures; the fill methods read through their own
        /// BAPIConnection.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        #region "Contructors"
        public ResourceTypeStructureData(MData_VollIte_Entities context)
        {
            _context = context;
        }
        #endregion

        #region  "Public methods"
        /// <summary>
        /// Load all resource type structures ordered by name.
        /// </summary>
        /// <returns>
        /// The entityobject list of all resource type structures. This list is empty if no
        /// resource type structure data exists or loading fails.
        /// </returns> 
        public List<Typenaufbau> getAllResourceTypeStructures()
        {
            List<Typenaufbau> ResultList;
            try
            {
                // Ordered by name. Any failure is logged and gives an empty list, so callers
                // cannot tell an error from missing data.
                ResultList = _context.Typenaufbau.OrderBy(ta => ta.Name).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Ressourcentypaufbaulten fehlgeschlagen. - ", ex);
                ResultList = new List<Typenaufbau>();
            }
            return ResultList;
        }

        public DataTable fillResourceTypeStructureTable(DataTable resourceTypeStructureTable)
        {
            try
            {
                DataTable newResourceTypeStructures = fillResourceTypeStructures(resourceTypeStructureTable);
                // The rows are already added to the same table by fillResourceTypeStructures, so
                // this merges the table with itself. Any exception gives null.
                resourceTypeStructureTable.Merge(newResourceTypeStructures);
                return resourceTypeStructureTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fill the DataTable with the resource type structure data.
        /// </summary>
        /// <param name="resourceTypeStructures">
        /// The DataTable object which shell contain the resource type structure data.
        /// </param>
        /// <returns>
        /// The DataTable object with the resource type structure data.
        /// </returns> 
        private DataTable fillResourceTypeStructures(DataTable resourceTypeStructures)
        {
            try
            {
                // The target table needs at least three columns: a running number, the ID as text
                // and the name.
                String sql = "SELECT ID, Name FROM [RM].Typenaufbau ORDER BY Name ASC";

                using (BAPIConnection sqlBAPIConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlReader = sqlBAPIConnection.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        DataRow row = resourceTypeStructures.NewRow();

                        // Column 0 is a running number counted from the rows already present, e.g.
                        // a table holding 2 rows numbers the next one 3.
                        row[0] = resourceTypeStructures.Rows.Count + 1;
                        // A NULL ID becomes "0" and a NULL name becomes an empty string.
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Name"]) ? "" : Convert.ToString(sqlReader["Name"]);

                        resourceTypeStructures.Rows.Add(row);
                    }
                }
                return resourceTypeStructures;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Ressourcentypaufbauliste fehlgeschlagen. - ", ex);
                // Rethrown after logging so the public wrapper returns null. "throw ex" resets the
                // stack trace.
                throw ex;
            }
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
