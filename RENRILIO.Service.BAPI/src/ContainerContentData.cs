/*
 * Loads containers and their current contents for display. It also looks up single content
 * records. The list path runs a raw SQL join through a BAPIConnection and copies each reader row
 * into a caller-supplied DataSet table. The single-record lookup goes through the injected entity
 * context instead. Both methods log failures and return a fallback rather than throwing, so
 * callers must check for null or empty results.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klasse für den Datenbankzugriff im Zusammenhang mit ContainerContent
    /// </summary>
    public class ContainerContentData : IDisposable
    {
        /// <summary>
        /// Supplied by the caller and not disposed in Dispose, so its lifetime stays with whoever
        /// created it.
        /// </summary>
        private BDEEntities _context = null; // Datenbankverbindung

        public ContainerContentData(BDEEntities context)
        {
            _context = context;
        }

        #region Data Access Layer

        /// <summary>
        /// Metoden zum Liefern der Inhalte von Behältern
        /// </summary>
        /// <param name="containerStructure">DataSet, in dem die Container gespeichert werden sollen</param>
        public DataSet fillContainerContentStructure(DataSet containerStructure)
        {
            // Expects the DataSet to contain a table named "ContainerContent" with at least twelve
            // columns, filled by position. A missing table or a non-decimal numeric column throws
            // inside the try, so the caller receives null.
            try
            {
                DataTable containerTable = containerStructure.Tables["ContainerContent"];

                // The left join on uncleared content keeps containers with no current content in
                // the result, with the content columns NULL. filling is a percentage only when
                // Capacity is positive; for example Pieces 30 and Capacity 120 give 30/120*100 =
                // 25, and Capacity 0 or NULL yields NULL.
                string selectStatement = "select c.ID as CID, cc.ID as CCID, ct.Name, c.Code, loc.Name as Location, comp.Name as CompName, arg.STEPNAME, cc.ApprovalState, cc.Pieces, cc.Capacity, "
                                       + "case when (cc.Capacity is not null and cc.Capacity > 0) then (cc.Pieces/ cc.Capacity *100)else(NULL)end as filling, cc.Created "
                                       + "from Container as c "
                                       + "join ContainerType as ct on c.ID_ContainerType = ct.ID "
                                       + "left join ContainerContent as cc on cc.ID_Container = c.ID and cc.Cleared = 0 "
                                       + "left join Component as comp on comp.ID = cc.ID_Component "
                                       + "left join PLANDATA as p on p.CALLINDEX = cc.Callindex_Created "
                                       + "left join Arbeitsgang as arg on p.OrderStep = arg.ORDERSTEP "
                                       + "left join ContainerLocation as loc on loc.ID = c.ID_ContainerLocation";

                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlDataReader sqlReader = connection.executeSQLReader(selectStatement);

                    while (sqlReader.Read())
                    {
                        DataRow containerContentRow = containerTable.NewRow();

                        // A NULL container or content ID becomes the string "0", so an empty
                        // container shows CCID "0".
                        containerContentRow[0] = System.DBNull.Value.Equals(sqlReader["CID"])          ? "0" : System.Convert.ToString(sqlReader["CID"]);
                        containerContentRow[1] = System.DBNull.Value.Equals(sqlReader["CCID"])         ? "0" : System.Convert.ToString(sqlReader["CCID"]);
                        containerContentRow[2] = System.DBNull.Value.Equals(sqlReader["Name"])         ? "" : System.Convert.ToString(sqlReader["Name"]);
                        containerContentRow[3] = System.DBNull.Value.Equals(sqlReader["Code"])         ? "" : System.Convert.ToString(sqlReader["Code"]);
                        containerContentRow[4] = System.DBNull.Value.Equals(sqlReader["Location"])     ? "" : System.Convert.ToString(sqlReader["Location"]);
                        containerContentRow[5] = System.DBNull.Value.Equals(sqlReader["CompName"])     ? "" : System.Convert.ToString(sqlReader["CompName"]);
                        containerContentRow[6] = System.DBNull.Value.Equals(sqlReader["STEPNAME"])     ? "" : System.Convert.ToString(sqlReader["STEPNAME"]);
                        // Prefixes the state with "ApprovalState#", so a stored 2 becomes
                        // "ApprovalState#2", and NULL stays an empty string.
                        containerContentRow[7] = System.DBNull.Value.Equals(sqlReader["ApprovalState"])? "" : "ApprovalState#" + System.Convert.ToString(sqlReader["ApprovalState"]);

                        // The numeric columns keep DBNull when empty instead of a default.
                        // Math.Round on a decimal without a mode rounds halves to even, so 2.5
                        // becomes 2 and 3.5 becomes 4.
                        if (System.DBNull.Value.Equals(sqlReader["Pieces"]))
                            containerContentRow[8] = System.DBNull.Value;
                        else
                            containerContentRow[8] = Math.Round((decimal)sqlReader["Pieces"]);

                        if (System.DBNull.Value.Equals(sqlReader["Capacity"]))
                            containerContentRow[9] = System.DBNull.Value;
                        else
                            containerContentRow[9] = Math.Round((decimal)sqlReader["Capacity"],0);

                        if (System.DBNull.Value.Equals(sqlReader["filling"]))
                            containerContentRow[10] = System.DBNull.Value;
                        else
                            containerContentRow[10] = Math.Round((decimal)sqlReader["filling"],0);

                        if (System.DBNull.Value.Equals(sqlReader["Created"]))
                            containerContentRow[11] = System.DBNull.Value;
                        else
                            containerContentRow[11] = sqlReader["Created"];

                        containerTable.Rows.Add(containerContentRow);
                    }
                }

                return containerStructure;
            }
            catch (Exception ex)
            {
                // Logs and returns null instead of rethrowing. Rows already added before the
                // failure remain in the caller's table.
                ServiceLog.Logging.Error("Laden der Behälterliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Liefert die Daten der angegebenen ContainerContent-Tabelle
        /// </summary>
        /// <param name="id">ID der ContainerContent-Tabelle, die geliefert werden soll</param>
        public ContainerContent getContainerContent(int id)
        {
            try
            {
                // First throws when no row has this ID; the catch then supplies an empty object.
                // Include loads the owning Container together with the content.
                return _context.ContainerContent.Where(p => p.ID == id).Include(cc => cc.Container).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des ContainerContent mit ID = " + Convert.ToString(id) + " fehlgeschlagen. - ", ex);
                // Returns an empty ContainerContent rather than null, so "not found" can only be
                // recognised by its default field values.
                return new ContainerContent();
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
