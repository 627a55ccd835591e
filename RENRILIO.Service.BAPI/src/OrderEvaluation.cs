/*
 * Loads the data for an order paper by running three SQL queries, each filtered by the given order
 * number, and collecting the results in one DataSet. getOrderPaperData is the entry point. It
 * calls the three create methods in turn; each one builds its query text, inserts the order number
 * through escapeSqlLiteral, runs it on a new BAPIConnection and names the returned table. Any
 * error from these steps reaches getOrderPaperData, which logs it and returns null rather than a
 * partly filled DataSet.
 */
using System;
using System.Data;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class OrderEvaluation : IDisposable
    {
        private BDEEntities _context = null;

        public OrderEvaluation(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Füllt ein DataSet mit den Daten, die für das Auftragspapier benötigt werden.
        /// </summary>
        /// <returns>
        /// DataSet, wenn alles gut gelaufen ist.
        /// null, wenn ein Fehler aufgetreten ist
        /// </returns>
        public DataSet getOrderPaperData(string orderID)
        {
            try
            {
                // The tables go into the DataSet in this order: Order, OrderStep, Article.
                DataSet report = new DataSet();

                // Copy gives a table that belongs to no DataSet, which Tables.Add requires,
                // whatever executeDataTable did with the original.
                DataTable orderTable = createOrderTable(orderID).Copy();
                report.Tables.Add(orderTable);
                DataTable orderStepTable = createOrderStepTable(orderID).Copy();
                report.Tables.Add(orderStepTable);
                DataTable articleTable = createArticleTable(orderID).Copy();
                report.Tables.Add(articleTable);

                // Reached only when all three queries succeeded.
                return report;
            }
            catch (Exception ex)
            {
                // Callers must check for null. The log entry carries the order number and the
                // exception.
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Laden der Auftragspapier-Daten fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Erzeugt die Haupttabelle mit den Auftragsdaten zum Auftragspapier.
        /// </summary>
        public DataTable createOrderTable(string orderID)
        {
            try
            {
                // The LEFT JOINs keep the order row when geometry, material or customer data is
                // missing; those columns are then DBNull. Material is matched through Counter, and
                // the customer through CUSTUMERNUM.
                string command = "SELECT Commision.ORDERNUM, Commision.CUSTUMERNUM, Commision.PARTNUM, "
                                + "Commision.Behaeltermenge, "
                                + "Geometrie.GeoNum1, Geometrie.GeoNum2, Geometrie.GeoNum3, Geometrie.GeoNum4, Geometrie.GeoNum11, Geometrie.GeoNum20, "
                                + "Commision.SHEETNUM, Commision.KW, Commision.Counter, Commision.Diameter, Commision.MatLength, Commision.Thickness, Commision.Year, Commision.ORDERPIECE, Commision.DELIVERDAY, "
                                + "Material.Name, Material.Nummer, Material.Quality , Material.Specgravity, "
                                + "CUSTOMER.ShortCut, CUSTOMER.COMPANY "
                                + "FROM Commision "
                                + "LEFT JOIN Geometrie ON Commision.ORDERNUM = Geometrie.ORDERNUM "
                                + "LEFT JOIN Material ON Commision.Counter = Material.Counter "
                                + "LEFT JOIN CUSTOMER ON Commision.CUSTUMERNUM = CUSTOMER.CUSTUMERNUM "
                                + "WHERE Commision.ORDERNUM = '" + escapeSqlLiteral(orderID) + "'";

                BAPIConnection conn = new BAPIConnection();
                DataTable orderTable = conn.executeDataTable(command);
                // Consumers find the table in the DataSet by this name. The three create methods
                // use distinct names, so adding all three tables to one DataSet does not collide.
                orderTable.TableName = "Order";
                return orderTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Erzeugt die Haupttabelle mit den Arbeitsgangdaten zum Auftragspapier.
        /// </summary>
        public DataTable createOrderStepTable(string orderID)
        {
            try
            {
                // Returns every PLANDATA column plus the station, machine, step and plan group
                // names. Rows are sorted by position, then CallNum, then the default step order.
                string command = "SELECT PLANDATA.*, "
                                + "WORKSTATION.STATIONNUM, WORKSTATION.STATIONNAME, "
                                + "MASCHINE.Name, "
                                + "Arbeitsgang.STEPNAME, "
                                + "PlanGroup.Arbeitsplatzname "
                                + "FROM PLANDATA "
                                + "LEFT JOIN WORKSTATION ON PLANDATA.VTTERMNUM = WORKSTATION.VTTERMNUM "
                                + "LEFT JOIN MASCHINE ON WORKSTATION.MACHINENUM = MASCHINE.MACHINENUM "
                                + "LEFT JOIN Arbeitsgang ON PLANDATA.ORDERSTEP = Arbeitsgang.ORDERSTEP "
                                + "LEFT JOIN PlanGroup ON PLANDATA.PlanAP = PlanGroup.Nummer "
                                + "WHERE PLANDATA.ORDERNUM = '" + escapeSqlLiteral(orderID) + "' "
                                + "ORDER BY PLANDATA.PosNum, PLANDATA.CallNum, Arbeitsgang.DefReihenfolge ";

                BAPIConnection conn = new BAPIConnection();
                DataTable orderStepTable = conn.executeDataTable(command);
                orderStepTable.TableName = "OrderStep";
                return orderStepTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Erzeugt die Haupttabelle mit den Artikeldaten zum Auftragspapier.
        /// </summary>
        public DataTable createArticleTable(string orderID)
        {
            try
            {
                // The query starts from Commision, so an order with no matching article still
                // yields a row, with all Artikel columns DBNull.
                string command = "SELECT Artikel.* FROM Commision LEFT JOIN Artikel ON Commision.PARTNUM = Artikel.PARTNUM " 
                    + "WHERE Commision.ORDERNUM = '" + escapeSqlLiteral(orderID) + "'";

                BAPIConnection conn = new BAPIConnection();
                DataTable articleTable = conn.executeDataTable(command);
                articleTable.TableName = "Article";
                return articleTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maskiert einfache Anführungszeichen für die Verwendung in einem SQL-Zeichenkettenliteral.
        /// </summary>
        private static string escapeSqlLiteral(string value)
        {
            // Each single quote is doubled so that the value stays inside the quoted literal; for
            // example, A'1 becomes A''1. A null stays null, and concatenating it into the query
            // gives the comparison ORDERNUM = ''.
            return value == null ? null : value.Replace("'", "''");
        }

        public void Dispose()
        {

        }
    }
}
