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
    /// This class is used for the access to the resource state data. The private member context
    /// = null is only used for the SQL operations. This member should be initialized for EF operations.
    /// </summary>
    public class ResourceStateData : IDisposable
    {
        /// <summary>
        /// Used only by getAllResourceStates and getResourceState; the fill methods read through
        /// their own BAPIConnection.
        /// </summary>
        private MData_VollIte_Entities _context = null;
        #region "Contructors"
        public ResourceStateData(MData_VollIte_Entities context)
        {
            _context = context;
        }
        #endregion

        #region  "Public methods"

        /// <summary>
        /// Load all resource states.
        /// </summary>
        /// <returns>
        /// The entityobject list of all resource states. This list is empty if no
        /// resource state data exists or loading fails.
        /// </returns> 
        public List<Status> getAllResourceStates()
        {
            try
            {
                var q1 = from s in _context.Status
                         select s;

                // No ordering is applied. Any failure is logged and gives an empty list.
                return q1.ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Ressourcenstatus fehlgeschlagen. - ", ex);
                return new List<Status>();
            }
        }
        /// <summary>
        /// Fill the DataSet. The DataSet should contain a empty DataTable.
        /// </summary>
        /// <param name="resourceStateStructure">
        /// The DataSet object which shell contain the resource state data.
        /// </param>
        /// <returns>
        /// The DataSet object with the resource state data.
        /// </returns> 
        public DataSet fillResourceStateStructure(DataSet resourceStateStructure)
        {
            try
            {
                // Needs a table named "ResourceState" in the set. A missing table or a failed read
                // is logged and gives null instead of the set.
                DataTable newResourceStates = fillResourceStates(resourceStateStructure.Tables["ResourceState"]);
                resourceStateStructure.Tables["ResourceState"].Merge(newResourceStates);
                return resourceStateStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Ressourcenstatusliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillResourceStates(DataTable resourceStates)
        {
            try
            {
                // No ORDER BY, so rows come in database order. The target table needs a running
                // number, the ID and the name in columns 0 to 2.
                String sql = "SELECT ID, Name " + "FROM [RM].Status";

                using (BAPIConnection sqlBAPIConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlReader = sqlBAPIConnection.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        DataRow row = resourceStates.NewRow();

                        // Column 0 counts on from the rows already in the table, e.g. 5 existing
                        // rows give the next one 6. A NULL ID becomes "0" and a NULL name an empty
                        // string.
                        row[0] = resourceStates.Rows.Count + 1;
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Name"]) ? "" : Convert.ToString(sqlReader["Name"]);

                        resourceStates.Rows.Add(row);
                    }
                }
                return resourceStates;
            }
            catch (Exception ex)
            {
                // Not logged here; both public callers log and return null.
                throw ex;
            }
        }

        public Status getResourceState(int resourceStateID)
        {
            try
            {
                var q1 = from s in _context.Status
                         where s.ID == resourceStateID
                         select s;
                // First throws when no state has this ID, so a missing ID and a database error
                // both give null after logging.
                return q1.First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Ressourcenstatus mit ID = " + Convert.ToString(resourceStateID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public DataTable fillResourceStateTable(DataTable resourceStateTable)
        {
            try
            {
                DataTable newResourceStates = fillResourceStates(resourceStateTable);
                resourceStateTable.Merge(newResourceStates);
                return resourceStateTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Ressourcenstatusliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
