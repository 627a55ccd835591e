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
    /// This class is used for the access to the repair text data. The private member context
    /// = null is only used for the SQL operations. This member should be initialized for EF operations.
    /// </summary>
    public class RepairTextData : IDisposable
    {
        /// <summary>
        /// Used only by the EF query methods; the fill methods read through their own
        /// BAPIConnection.
        /// </summary>
        private MData_VollIte_Entities _context = null;
        #region "Contructors"
        public RepairTextData(MData_VollIte_Entities context)
        {
            _context = context;
        }
        #endregion

        #region  "Public methods"
        /// <summary>
        /// Load all repair texts of a break reason.
        /// </summary>
        /// <returns>
        /// The entityobject list of the repair texts. This list is empty if no repair
        /// text data exists or loading fails.
        /// </returns> 
        public List<Reparaturtext> getAllRepairTextByBreakReasonID(int breakReasonID)
        {
            try
            {
                // Errornum holds the break reason. Results are sorted by sort index, then short
                // description. Any failure is logged and gives an empty list.
                var q1 = from rt in _context.Reparaturtext
                         where rt.Errornum == breakReasonID
                         orderby rt.Sortierindex, rt.Kurzbeschreibung
                         select rt;

                return q1.ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Unterbrechunggrund mit ErrorNum = " + Convert.ToString(breakReasonID) + ": Laden der aller Reparaturtext fehlgeschlagen. - ", ex);
                return new List<Reparaturtext>();
            }
        }

        /// <summary>
        /// Fill the DataSet. The DataSet should contain a empty DataTable.
        /// </summary>
        /// <param name="repairTextStructure">
        /// The DataSet object which shell contain the repair text data.
        /// </param>
        /// <returns>
        /// The DataSet object with the repair text data.
        /// </returns> 
        public DataSet fillRepairTextStructureForBreakReason(DataSet repairTextStructure, int breakReasonID)
        {
            try
            {
                // Needs a table named "RepairText". A missing table or failed read is logged and
                // gives null.
                DataTable newRepairText = fillRepairTextForBreakReason(repairTextStructure.Tables["RepairText"], breakReasonID);
                repairTextStructure.Tables["RepairText"].Merge(newRepairText);
                return repairTextStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Unterbrechunggrund mit ErrorNum = " + Convert.ToString(breakReasonID) + ": Laden der Reparaturtextliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillRepairTextForBreakReason(DataTable repairText, int breakReasonID)
        {
            try
            {
                // breakReasonID is an int, so only digits and a sign go into the SQL text. No
                // ORDER BY, so rows come in database order.
                String sql = "SELECT ID, Kurzbeschreibung, Sortierindex FROM [RM].Reparaturtext WHERE Errornum = " + Convert.ToString(breakReasonID);

                using (BAPIConnection sqlBAPIConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlReader = sqlBAPIConnection.executeSQLReader(sql);
                    while (sqlReader.Read())
                    {
                        DataRow row = repairText.NewRow();

                        // Columns 0 and 1 both take the ID, and a NULL ID becomes "0" in both.
                        row[0] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]);
                        row[2] = System.DBNull.Value.Equals(sqlReader["Kurzbeschreibung"]) ? "" : Convert.ToString(sqlReader["Kurzbeschreibung"]);
                        // With a NULL sort index, column 3 keeps the value NewRow gave it, which
                        // is the column default or DBNull.
                        row[3] = System.DBNull.Value.Equals(sqlReader["Sortierindex"]) ? row[3] : Convert.ToString(sqlReader["Sortierindex"]);

                        repairText.Rows.Add(row);
                    }
                }
                return repairText;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Reparaturtext getRepairText(int repairTextID)
        {
            try
            {
                var q1 = from rt in _context.Reparaturtext
                         where rt.ID == repairTextID
                         select rt;

                // First throws when no text has this ID, so a missing ID is logged and gives null.
                return q1.First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Reparaturtextes mit ID = " + Convert.ToString(repairTextID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
