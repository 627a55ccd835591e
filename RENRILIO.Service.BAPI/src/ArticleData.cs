/*
 * Article (part) data is read in two ways: raw SQL through BAPIConnection readers, and the
 * BDEEntities context passed to the constructor for entity lookups. Each public fill method hands
 * the caller's table to a private filler, which adds rows to that same table in place and returns
 * it. The public method then merges that result back and returns the table, or logs and returns
 * null on any exception. Order-step lookups prefer an exact part, step and call match and fall
 * back to part and step alone.
 */
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using ServiceLog;
using System.Data.Entity;

namespace RENRILIO.Service.BAPI
{
    public class ArticleData : IDisposable
    {

        /// <summary>
        /// Supplied by the caller. Dispose leaves it untouched, so the caller keeps ownership of
        /// the context.
        /// </summary>
        BDEEntities _context = null;

        public ArticleData(BDEEntities context)
        {
            _context = context;
        }


        /// <summary>
        /// Expects a table named "Article" with at least seven columns, since rows are filled by
        /// position. Returns the same DataSet, or null after logging if loading fails.
        /// </summary>
        public DataSet fillArticleStructure(DataSet articleStructure)
        {
            try
            {
                DataTable articles = fillArticles(articleStructure.Tables["Article"]);
                articleStructure.Tables["Article"].Merge(articles);
                return articleStructure;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Artikelliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        private DataTable fillArticles(DataTable articles)
        {

            try
            {

                // The left join keeps articles that have no matching material, and their Material
                // comes back NULL. With a material named Steel numbered 42, Material reads "Steel
                // - ( 42)".
                string vQuery = "SELECT " +
                                    "a.PARTNUM AS ID, " +
                                    "a.PARTNUM, " +
                                    "a.PARTNAME, " +
                                    "a.Zeichnungsnummer, " +
                                    "a.PartNumCustomer, " +
                                    "m.Name + ' - ( ' + m.Nummer + ')' AS Material " +
                                "FROM Artikel AS a " +
                                "LEFT JOIN Material AS m ON a.Counter = m.Counter ";


                using (BAPIConnection artConn = new BAPIConnection())
                {

                    SqlDataReader sqlReader = artConn.executeSQLReader(vQuery);

                    while (sqlReader.Read())
                    {


                        DataRow workRow = articles.NewRow();

                        // Columns 0 and 1 both hold PARTNUM through the ID alias. A NULL there
                        // becomes "0", while the text columns below fall back to "".
                        workRow[0] = (DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]));
                        workRow[1] = (DBNull.Value.Equals(sqlReader["ID"]) ? "0" : Convert.ToString(sqlReader["ID"]));
                        workRow[2] = (DBNull.Value.Equals(sqlReader["PARTNUM"]) ? "" : Convert.ToString(sqlReader["PARTNUM"]));
                        workRow[3] = (DBNull.Value.Equals(sqlReader["PARTNAME"]) ? "" : Convert.ToString(sqlReader["PARTNAME"]));
                        workRow[4] = (DBNull.Value.Equals(sqlReader["Zeichnungsnummer"]) ? "" : Convert.ToString(sqlReader["Zeichnungsnummer"]));
                        workRow[5] = (DBNull.Value.Equals(sqlReader["PartNumCustomer"]) ? "" : Convert.ToString(sqlReader["PartNumCustomer"]));
                        workRow[6] = (DBNull.Value.Equals(sqlReader["Material"]) ? "" : Convert.ToString(sqlReader["Material"]));

                        // Rows are added straight into the caller's table, so the returned table
                        // is the one passed in.
                        articles.Rows.Add(workRow);

                    }
                }


                return articles;
            }
            catch (Exception e)
            {
                // Rethrown so the public wrapper logs the error and returns null.
                throw e;
            }
        }


        


        /// <summary>
        /// Loads a part with the given id from the database
        /// </summary>
        /// <param name="articleNum"></param>
        /// <returns></returns>
        public Model.Shared.Artikel getArticle(string articleNum)
        {
            try
            {
                // First throws when no article matches, so both a missing PARTNUM and a database
                // error end in a log entry and a null result. PartGeo is loaded eagerly with the
                // article.
                return _context.Artikel.Where(a=>a.PARTNUM==articleNum).Include(pg=>pg.PartGeo).First();
            }
            catch (Exception e)
            {
                Logging.Error("Laden des Artikels mit PARTNUM = " + articleNum + " fehlgeschlagen. - ", e);
                return null;
            }
        }



        public void updateArticleWeight(string articleNum)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "UpdateArtikelGewicht";

                // The part number is passed as a Char parameter to UpdateArtikelGewicht.
                cmd.Parameters.Add(new SqlParameter("@Suchnummer", SqlDbType.Char));
                cmd.Parameters[0].Value = articleNum;
                using (BAPIConnection wgtConn = new BAPIConnection())
                {
                    wgtConn.executeStoredProcedure(cmd);
                }

            }
            catch (Exception e)
            {
                // Errors are only logged, so the caller gets no signal that the weight was not
                // updated.
                Logging.Error("Artikel mit PARTNUM = " + articleNum + ":  Aktualisieren des Gewichts fehlgeschlagen. - ", e);
            }
        }


        /// <summary>
        /// Expects at least four columns by position: a running number, PARTNUM twice, then
        /// PARTNAME. Returns null after logging on failure.
        /// </summary>
        public DataTable fillArticlesTableForOrder(DataTable articleTable)
        {
            try
            {
                DataTable articles = fillArticlesForOrder(articleTable);
                articleTable.Merge(articles);
                return articleTable;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Artikelliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        private DataTable fillArticlesForOrder(DataTable articles)
        {

            try
            {

                // Sorting by PARTNUM makes the running numbers follow part-number order.
                string vQuery = "SELECT PARTNUM, PARTNAME FROM Artikel ORDER BY PARTNUM ASC";


                using (BAPIConnection orderArticleConn = new BAPIConnection())
                {

                    SqlDataReader sqlReader = orderArticleConn.executeSQLReader(vQuery);

                    while (sqlReader.Read())
                    {


                        DataRow workRow = articles.NewRow();

                        // The running number continues from the rows already present. An empty
                        // table gets 1, 2, 3, and a table already holding 3 rows starts at 4.
                        workRow[0] = (articles.Rows.Count + 1);
                        workRow[1] = (DBNull.Value.Equals(sqlReader["PARTNUM"]) ? "0" : Convert.ToString(sqlReader["PARTNUM"]));
                        workRow[2] = (DBNull.Value.Equals(sqlReader["PARTNUM"]) ? "" : Convert.ToString(sqlReader["PARTNUM"]));
                        workRow[3] = (DBNull.Value.Equals(sqlReader["PARTNAME"]) ? "" : Convert.ToString(sqlReader["PARTNAME"]));

                        articles.Rows.Add(workRow);
                    }
                }


                return articles;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <returns>true, wenn die Arbeitsstation einen Operationsplatz mit einer Resource erfordert</returns>
        public bool useResourceMappingForDefOrderStep(string partnum, short orderstep, short callnum)
        {

            try
            {

                DefOrderStep defOrderStep = this.getMostSuitableDefOrderStep(partnum, orderstep, callnum);

                if (defOrderStep != null)
                {
                    return (defOrderStep.UseResourceMapping != null) ? (bool)defOrderStep.UseResourceMapping : false;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Looks first for an exact match on part, order step and call number. If there is none, it
        /// takes any row with the same part and order step, whatever its call number. For step 10
        /// and call 2 with no call-2 row, a call-1 row for step 10 is returned. Returns null when
        /// neither query matches.
        /// </summary>
        public DefOrderStep getMostSuitableDefOrderStep(string partnum, short orderstep, short callnum)
        {

            try
            {
                DefOrderStep defOrderStep;

                defOrderStep = _context.DefOrderStep
                    .Where(def =>
                            def.PARTNUM == partnum
                    && def.OrderStep == (int)orderstep
                    && def.CallNum == (int)callnum).FirstOrDefault();
                if (defOrderStep != null)
                {
                    return defOrderStep;
                }

                defOrderStep = _context.DefOrderStep
                    .Where(def =>
                            def.PARTNUM == partnum
                    && def.OrderStep == (int)orderstep).FirstOrDefault();
                
                return defOrderStep;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Nothing is released here. The context belongs to the caller, and each SQL query opens
        /// its own BAPIConnection in a using block.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
