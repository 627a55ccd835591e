/*
 * Reads the purchased-part list of an article in two ways. fillForeignPartStructureForArticle runs
 * a raw SQL query over DefForeignPart through a BAPIConnection and adds the rows to the caller's
 * "ForeignPart" table. getForeignPartForArticle fetches a single DefForeignPart entity through the
 * BDEEntities context from the constructor. Both public methods log failures and return null
 * instead of throwing, while the private fill helper rethrows so that the outer method does the
 * logging.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class MappingArticleForeignPartData : IDisposable
    {
        private BDEEntities _context = null;

        public MappingArticleForeignPartData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Füllt das DataSet mit den Informationen ueber die Kaufteilliste eines Artikel.
        /// </summary>
        /// <param name="foreignPartStructure">Kaufteilliste</param>
        /// <param name="articleID">Artikelnummer des Artikels</param>
        /// <returns>Das befüllte DataSet</returns>
        public DataSet fillForeignPartStructureForArticle(DataSet foreignPartStructure, string articleID)
        {
            try
            {
                // The helper adds its rows directly to the table passed in and returns that same
                // table instance.
                DataTable mergeTable = fillForeignPartsForArticle(foreignPartStructure.Tables["ForeignPart"], articleID);
                foreignPartStructure.Tables["ForeignPart"].Merge(mergeTable);

                return foreignPartStructure;
            }
            catch (Exception e)
            {
                Logging.Error("Artikel mit PARTNUM = " + articleID + ": Laden der Kaufteilliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Load the foreignpart of an article.
        /// </summary>
        /// <param name="articleID">Partnumber of the article</param>
        private DataTable fillForeignPartsForArticle(DataTable foreignParts, string articleID)
        {
            try
            {
                // Each ID joins article number and foreign part number with '#', so PARTNUM A1 and
                // Foreignpartnum K7 give A1#K7. Single quotes in articleID are doubled so they
                // stay inside the string literal, and a null articleID is queried as an empty
                // string.
                string query = "SELECT PARTNUM AS ParentID, PARTNUM + '#' + Foreignpartnum AS ID, Foreignpartnum, Foreignpartname FROM DefForeignPart WHERE PARTNUM = '" + (articleID ?? string.Empty).Replace("'", "''") + "' ORDER BY PosNum ASC";
                using (BAPI.Utilities.BAPIConnection bapiCon = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    SqlDataReader reader = bapiCon.executeSQLReader(query);
                    while (reader.Read())
                    {
                        DataRow foreignPartRow = foreignParts.NewRow();
                        // Columns are written by position, so the ForeignPart table must have
                        // parent ID, ID and name as its first three columns. A null ID becomes "0"
                        // and a null name becomes an empty string.
                        foreignPartRow[0] = DBNull.Value.Equals(reader["ParentID"]) ? "0" : Convert.ToString(reader["ParentID"]);
                        foreignPartRow[1] = DBNull.Value.Equals(reader["ID"]) ? "0" : Convert.ToString(reader["ID"]);
                        foreignPartRow[2] = DBNull.Value.Equals(reader["Foreignpartname"]) ? "" : Convert.ToString(reader["Foreignpartname"]);
                        foreignParts.Rows.Add(foreignPartRow);
                    }
                }

                return foreignParts;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Gets a spicific foreign part of an article.
        /// </summary>
        /// <param name="articleID">Partnumber of the article.</param>
        /// <param name="foreignPartNum">Number of the foreign part.</param>
        /// <returns></returns>
        public DefForeignPart getForeignPartForArticle(string articleID, string foreignPartNum)
        {
            try
            {
                // First throws when no entry matches both numbers, and the catch turns that into a
                // logged null.
                return _context.DefForeignPart.Where(dfp => dfp.PARTNUM == articleID && dfp.Foreignpartnum == foreignPartNum).First();
            }
            catch (Exception e)
            {
                Logging.Error("Artikel mit PARTNUM = " + articleID + ": Laden des Kaufteils mit Foreignpartnum = " + foreignPartNum + " fehlgeschlagen. - ", e);
                return null;
            }
        }

        public void Dispose()
        {
        }
    }
}
