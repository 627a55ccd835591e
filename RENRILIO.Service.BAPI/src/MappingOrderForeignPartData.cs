using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Reads an order's purchased parts and rebuilds them from the article definitions; persistence
    /// goes through BAPIService.UpdateEntityBDE.
    /// </summary>
    public class MappingOrderForeignPartData : IDisposable
    {
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;

        public MappingOrderForeignPartData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        /// <summary>
        /// Füllt das DataSet mit den Informationen über die Kaufteilliste eines Auftrages.
        /// </summary>
        /// <param name="foreignPartStructure">Kaufteilliste</param>
        /// <param name="orderID">Auftragsnummer des Auftrages</param>
        /// <returns>Das befüllte DataSet</returns>
        public DataSet fillForeignPartStructureForOrder(DataSet foreignPartStructure, string orderID)
        {
            try
            {
                DataTable mergeTable = fillForeignPartsForOrder(foreignPartStructure.Tables["ForeignPart"], orderID);
                foreignPartStructure.Tables["ForeignPart"].Merge(mergeTable);

                return foreignPartStructure;
            }
            catch (Exception e)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Laden der Kaufteilliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Load the foreignpart of an order.
        /// </summary>
        /// <param name="orderID">Ordernumber of the order</param>
        private DataTable fillForeignPartsForOrder(DataTable foreignParts, string orderID)
        {
            try
            {
                // Single quotes are doubled so the order number stays inside the SQL literal; rows
                // are sorted by part name, and that order fixes the generated IDs.
                string query = "SELECT fp.ForeignPartnum, dfp.Foreignpartname, fp.AmountPerOrder FROM ForeignPart AS fp JOIN DefForeignPart AS dfp ON fp.ForeignPartnum = dfp.Foreignpartnum WHERE fp.ORDERNUM = '" + (orderID ?? string.Empty).Replace("'", "''") + "' ORDER BY dfp.Foreignpartname ASC";
                using (BAPI.Utilities.BAPIConnection bapiCon = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    SqlDataReader reader = bapiCon.executeSQLReader(query);
                    while (reader.Read())
                    {
                        DataRow foreignPartRow = foreignParts.NewRow();
                        // Rows.Count before the Add is a running index, so ID and parent both get
                        // 0, 1, 2 … and are unique only within this table.
                        foreignPartRow[0] = foreignParts.Rows.Count;
                        foreignPartRow[1] = foreignParts.Rows.Count;
                        foreignPartRow[2] = DBNull.Value.Equals(reader["Foreignpartname"]) ? "" : Convert.ToString(reader["Foreignpartname"]);
                        // A null amount is stored as 0.
                        foreignPartRow[3] = DBNull.Value.Equals(reader["AmountPerOrder"]) ? 0 : Convert.ToSingle(reader["AmountPerOrder"]);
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
        /// Creates all necessary foreignparts to an order from its article and pieces.
        /// </summary>
        /// <param name="orderID">Order number.</param>
        /// <param name="orderPieces">Pieces of the order.</param>
        /// <param name="articleID">Partnumber of the article.</param>
        public UpdateResponse createAllForeignPartsFromArticle(string orderID, double orderPieces, string articleID)
        {
            UpdateResponse updateResult = new UpdateResponse(true, null, null);

            // Delete all foreignparts of the order
            updateResult = deleteAllForeignParts(orderID);
            if (!updateResult.Successful)
            {
                return updateResult;
            }

            // Create all foreignparts from article
            updateResult = createForeignPartsFromArticle(orderID, orderPieces, articleID);

            return updateResult;
        }

        /// <summary>
        /// Deletes all foreignparts of an order.
        /// </summary>
        /// <param name="orderID">Order number.</param>
        private UpdateResponse deleteAllForeignParts(string orderID)
        {
            List<RENRILIO.Model.Shared.ForeignPart> foreignPartsOfOrder = _context.ForeignPart.Where(pd => pd.ORDERNUM == orderID).ToList();
            foreach (var foreignPart in foreignPartsOfOrder)
            {
                // Each deletion is saved on its own; a failure stops the loop, leaving earlier
                // parts deleted and later ones in place.
                foreignPart.MarkAsDeleted();
                UpdateResponse updateResult = _bapiService.UpdateEntityBDE(new UpdateObject(foreignPart), true);
                if (!updateResult.Successful)
                {
                    Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Löschen aller Kaufteile fehlgeschlagen.");
                    return updateResult;
                }
            }

            return new UpdateResponse(true, null, null);
        }

        /// <summary>
        /// Creates all foreignpart of one order.
        /// </summary>
        /// <param name="orderID">Order number.</param>
        /// <param name="orderPieces">Pieces of the order.</param>
        /// <param name="articleID">Partnumber of the article.</param>
        private UpdateResponse createForeignPartsFromArticle(string orderID, double orderPieces, string articleID)
        {
            try
            {
                // First throws when the order is missing, so the null check below never fails; the
                // catch reports the missing order as a failed response.
                RENRILIO.Model.Shared.Commision order = _context.Commision.Where(c => c.ORDERNUM == orderID).First();

                if (order != null)
                {
                    List<RENRILIO.Model.Shared.DefForeignPart> articleForeignParts = _context.DefForeignPart.Where(dfp => dfp.PARTNUM == articleID).ToList();
                    foreach (var articleForeignPart in articleForeignParts)
                    {
                        // An insert that is not saved throws, which ends the loop and turns the
                        // whole call into a failure.
                        createForeignPart(order, orderPieces, articleForeignPart);
                    }
                }

                return new UpdateResponse(true, null, null);
            }
            catch (Exception e)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Erstellen der Kaufteile für Artikel mit PARTNUM = " + articleID + " fehlgeschlagen. - ", e);
                return new UpdateResponse(false, null, new ValidationError(string.Empty, e.Message));
            }
        }

        /// <summary>
        /// Creates a foreignpart from a order with defined foreign part of article.
        /// </summary>
        /// <param name="order">Order for the foreignparts.</param>
        /// <param name="orderPieces">Pieces of the order.</param>
        /// <param name="articleForeignPart">Definition of the foreign part.</param>
        private void createForeignPart(RENRILIO.Model.Shared.Commision order, double orderPieces, RENRILIO.Model.Shared.DefForeignPart articleForeignPart)
        {
            try
            {
                // The export flag is re-read for every part; only the parameter value "1" enables
                // it, and the default is "0".
                bool export = _bapiService.getParameterValue("Kaufteile", "Export", "0") == "1" ? true : false;
                // Pieces times amount per piece, plus a percentage surcharge, e.g. 10 pieces × 2
                // per piece with 5 percent gives 10 × 2 × 1.05 = 21. Computed as float, so large
                // counts lose precision.
                float amountPerOrder = Convert.ToSingle(orderPieces) * articleForeignPart.AmountPerPiece * (1 + (articleForeignPart.AmountPercent / 100));

                ForeignPart foreignPart = new ForeignPart();
                foreignPart.MarkAsAdded();
                foreignPart.ORDERNUM = order.ORDERNUM;
                foreignPart.PARTNUM = articleForeignPart.PARTNUM;
                foreignPart.ForeignPartnum = articleForeignPart.Foreignpartnum;
                foreignPart.Export = export;
                foreignPart.AmountPerOrder = amountPerOrder;

                UpdateResponse updateResult = _bapiService.UpdateEntityBDE(new UpdateObject(foreignPart), true);
                if (!updateResult.Successful)
                {
                    throw new Exception("Speichern des Kaufteils fehlgeschlagen.");
                }
            }
            catch (Exception e)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + order.ORDERNUM + ": Erstellen des Kaufteils mit ForeignPartnum = " + articleForeignPart.Foreignpartnum + " für Artikel mit PARTNUM = " + articleForeignPart.PARTNUM + " fehlgeschlagen. - ", e);
                throw e;
            }
        }

        public void Dispose()
        {
        }
    }
}
