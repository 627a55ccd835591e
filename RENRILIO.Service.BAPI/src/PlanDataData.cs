using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;
using System.Data;
using RENRILIO.Model.Shared;
using ServiceLog;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Builds and edits the PLANDATA work steps of an order. The tree uses string keys built from
    /// CallIndex with '#' suffixes, and child rows point to their parent through ParentID.
    /// </summary>
    public class PlanDataData : IDisposable
    {
        #region Membervariablen

        /// <summary>
        /// Der Context zur Datenbank
        /// </summary>
        private BDEEntities _context = null;

        /// <summary>
        /// Referenz zum BAPI-Service
        /// </summary>
        private BAPIService _bapiService = null;

        #endregion

        #region Konstruktor

        /// <summary>
        /// Konstruktur
        /// </summary>
        /// <param name="context">Der Context zur Datenbank</param>
        /// <param name="bapiService">Referenz zum BAPI-Service</param>
        public PlanDataData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Fügt zur Struktur Auftrag - Arbeitsgänge die Details Infos, Komponenten, ContainerIn und ContainerOut hinzu und gibt die Struktur zurück
        /// </summary>
        /// <param name="orderStepStructure">Die Struktur Auftrag-Arbeitsgänge</param>
        /// <param name="orderID">Der Auftrag</param>
        /// <param name="language">Die Sprache</param>
        /// <returns>Die Struktur mit Details</returns>
        public DataSet fillOrderStepStructureForOrder(DataSet orderStepStructure, string orderID, string language)
        {
            try
            {
                // Each fill method adds its rows to the table it is given and returns that table.
                DataTable orderSteps = fillOrderStepsForOrder(orderStepStructure.Tables["OrderStep"], orderID);
                orderStepStructure.Tables["OrderStep"].Merge(orderSteps);

                DataTable details = fillDetailsForOrder(orderStepStructure.Tables["Detail"], orderID);
                orderStepStructure.Tables["Detail"].Merge(details);

                DataTable informations = fillInformationsForOrder(orderStepStructure.Tables["Information"], orderID, language);
                orderStepStructure.Tables["Information"].Merge(informations);

                DataTable components = fillComponentsForOrder(orderStepStructure.Tables["Component"], orderID);
                orderStepStructure.Tables["Component"].Merge(components);

                // Container loading has its own catch, so a failure there leaves the container
                // tables as filled so far and the rest of the tree is still returned.
                try
                {
                    DataTable containerIn = fillContainerInForOrder(orderStepStructure.Tables["ContainerIn"], orderID);
                    orderStepStructure.Tables["ContainerIn"].Merge(containerIn);

                    DataTable containerOut = fillContainerOutForOrder(orderStepStructure.Tables["ContainerOut"], orderID);
                    orderStepStructure.Tables["ContainerOut"].Merge(containerOut);
                }
                catch { }

                // Runs only after every child table is merged: a Detail row survives only if some
                // child row names its ID as ParentID, so cleaning earlier would drop branches
                // whose children are loaded later.
                cleanDetailRelations(orderStepStructure);

                return orderStepStructure;
            }
            catch (Exception ex)
            {
                // Any failure outside the container block yields null instead of a partial tree.
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Laden der Arbeitgangliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Maskiert einen Wert für die Verwendung in einem SQL-Stringliteral.
        /// </summary>
        /// <param name="value">Der zu maskierende Wert</param>
        /// <returns>Der maskierte Wert</returns>
        private static string escapeSqlValue(string value)
        {
            // Doubles single quotes so the value stays inside one SQL string literal, e.g. O'Neil
            // becomes O''Neil. A null value stays null, and concatenating it yields an empty
            // literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Fuellt die Arbeitsgaenge (OrderSteps) fuer einen bestimmten Auftrag in die übergebene Tabelle und gibt die Tabelle zurück.
        /// </summary>
        /// <param name="orderSteps">Der Tabelle in die die Arbeitsgaenge geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag, für welchen die Arbeitsgaenge geladen werden sollen</param>
        /// <returns>Die Tabelle mit den Arbeitsgaengen</returns>
        private DataTable fillOrderStepsForOrder(DataTable orderSteps, string orderID)
        {
            try
            {
                // Step rows are keyed by CallIndex and ordered by it, so the tree lists steps in
                // CallIndex order regardless of CallNum or PosNum.
                string sqlCommandText = "SELECT p.ORDERNUM AS ParentID, p.CallIndex, a.StepName, p.CallNum, p.PosNum, w.STATIONNAME, p.STEPSTATUS, a.DefReihenfolge FROM PLANDATA AS p JOIN Arbeitsgang AS a ON p.OrderStep = a.OrderStep LEFT JOIN WORKSTATION AS w ON p.VTTERMNUM = w.VTTERMNUM WHERE p.ORDERNUM = '" + escapeSqlValue(orderID) + "' ORDER BY p.CallIndex ASC";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);

                    while (reader.Read())
                    {
                        DataRow row = orderSteps.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0" : System.Convert.ToString(reader["ParentID"]);
                        row[1] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0" : System.Convert.ToString(reader["CallIndex"]);
                        row[3] = System.DBNull.Value.Equals(reader["StepName"]) ? string.Empty : System.Convert.ToString(reader["StepName"]);
                        row[4] = System.DBNull.Value.Equals(reader["CallNum"]) ? 0 : System.Convert.ToInt32(reader["CallNum"]);
                        // A null PosNum or DefReihenfolge writes the cell back to itself, leaving
                        // the column default of the new row in place.
                        row[5] = System.DBNull.Value.Equals(reader["PosNum"]) ? row[5] : System.Convert.ToInt32(reader["PosNum"]);
                        row[6] = System.DBNull.Value.Equals(reader["STATIONNAME"]) ? string.Empty : System.Convert.ToString(reader["STATIONNAME"]);
                        row[7] = System.DBNull.Value.Equals(reader["STEPSTATUS"]) ? "0" : System.Convert.ToString(reader["STEPSTATUS"]);
                        row[8] = System.DBNull.Value.Equals(reader["DefReihenfolge"]) ? row[8] : System.Convert.ToInt32(reader["DefReihenfolge"]);
                       
                        orderSteps.Rows.Add(row);
                    }
                }

                return orderSteps;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Füllt für alle Arbeitsgänge von einem bestimmten Auftrag die Detailzweige in die Übergebene Tabelle und gibt diese dann zurück.
        /// Die Detailzweige sind für die Informationen des Arbeitsganges, die Komponenten, ContainerIn und ContainerOut.
        /// </summary>
        /// <param name="details">Die Struktur, in welche die Zweige geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag, bei dem die Zweige hinzugefügt werden sollen</param>
        /// <returns>Die Struktur mit den Zweigen</returns>
        private DataTable fillDetailsForOrder(DataTable details, string orderID)
        {
            try
            {
                // One query row per step produces four branch rows. For CallIndex 42 they are 42#0
                // (step data), 42#1 (components), 42#2 (ContainerIn) and 42#3 (ContainerOut).
                string sqlCommandText = "SELECT p.CALLINDEX AS ParentID FROM PLANDATA AS p WHERE p.ORDERNUM = '" + escapeSqlValue(orderID) + "'";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);

                    while (reader.Read())
                    {
                        //Zweig für Details
                        DataRow row = details.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0" : System.Convert.ToString(reader["ParentID"]);
                        // The suffix number has to match the suffix the child fill methods append
                        // to CallIndex, or cleanDetailRelations removes the branch.
                        row[1] = row[0].ToString() + "#0";
                        row[2] = "OrderStepData";
                        details.Rows.Add(row);

                        //Zweig für Komponenten
                        row = details.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0" : System.Convert.ToString(reader["ParentID"]);
                        row[1] = row[0].ToString() + "#1";
                        row[2] = "Components";
                        details.Rows.Add(row);

                        //Zweig für ContainerIn
                        row = details.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0" : System.Convert.ToString(reader["ParentID"]);
                        row[1] = row[0].ToString() + "#2";
                        row[2] = "ContainerIn";
                        details.Rows.Add(row);

                        //Zweig für ContainerOut
                        row = details.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0" : System.Convert.ToString(reader["ParentID"]);
                        row[1] = row[0].ToString() + "#3";
                        row[2] = "ContainerOut";
                        details.Rows.Add(row);
                    }
                }

                return details;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fuellt die Informationen zu den Arbeitsgaengen ein und gibt die gefüllte Tabelle zurück.
        /// </summary>
        /// <param name="orderStepDetails">Die Tabelle in die die Informationen geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag, für welchen Informationen eingetragen werden sollen</param>
        /// <param name="language">Die Sprache der Maschine</param>
        /// <returns>Die Tabelle mit Informationen</returns>
        private DataTable fillInformationsForOrder(DataTable orderStepDetails, string orderID, string language)
        {
            try
            {
                //Kommentar aus Tabelle Plandata laden
                bool showComment = _bapiService.getParameterValue("FLS_Daten", "ShowCommentInArgList", "0") == "1";

                // Inner joins to Arbeitsgang and EINHEIT mean that steps without a unit row get no
                // information lines at all.
                string sqlCommandText = "SELECT p.CALLINDEX, p.STEPSTATUS, p.IDENT, p.ErrPiece,p.ReworkPieces, p.ProdEndDate, p.StepComment, e.FAKTOR, e.GERMAN, e.English, e.Tschechisch FROM PLANDATA AS p JOIN Arbeitsgang AS arg ON p.OrderStep = arg.ORDERSTEP JOIN EINHEIT AS e ON arg.IDNR_EINHEIT = e.IDNR WHERE ORDERNUM = '" + escapeSqlValue(orderID) + "'";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);

                    while (reader.Read())
                    {
                        int orderStepState = System.DBNull.Value.Equals(reader["STEPSTATUS"]) ? 0 : System.Convert.ToInt32(reader["STEPSTATUS"]);

                        //Status
                        DataRow row = orderStepDetails.NewRow();
                        // Information rows hang under the step-data branch, CallIndex#0. Their own
                        // IDs append a fixed code: 0 status, 1 good, 2 sorted out, 3 end date, 4
                        // comment, 5 rework. For example, the good quantity of step 42 is 42#0#1.
                        row[0] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0#0" : System.Convert.ToString(reader["CallIndex"]) + "#0";
                        row[1] = row[0] + "#0";
                        row[2] = "0";
                        row[3] = getOrderStateString("STEPSTATUS", reader);
                        orderStepDetails.Rows.Add(row);

                        // Quantities and the end date are shown only once the step has left the
                        // Unmachined state. The status line itself is always added.
                        if (orderStepState != (int)OrderStepState.UNMACHINED)
                        {
                            //Menge Gut
                            row = orderStepDetails.NewRow();
                            row[0] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0#0" : System.Convert.ToString(reader["CallIndex"]) + "#0";
                            row[1] = row[0] + "#1";
                            row[2] = "1";
                            row[3] = getPiecesString("IDENT", reader, language);
                            orderStepDetails.Rows.Add(row);

                            //Menge Aussortiert
                            row = orderStepDetails.NewRow();
                            row[0] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0#0" : System.Convert.ToString(reader["CallIndex"]) + "#0";
                            row[1] = row[0] + "#2";
                            row[2] = "2";
                            row[3] = getPiecesString("ErrPiece", reader, language); ;
                            orderStepDetails.Rows.Add(row);

                            //Menge Nacharbeit
                            if (reader["ReworkPieces"] != System.DBNull.Value && reader["ReworkPieces"].ToString() != "0")
                            {
                                row = orderStepDetails.NewRow();
                                row[0] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0#0" : System.Convert.ToString(reader["CallIndex"]) + "#0";
                                row[1] = row[0] + "#5";
                                row[2] = "5";
                                row[3] = getPiecesString("ReworkPieces", reader, language);
                                orderStepDetails.Rows.Add(row);
                            }

                            //Enddatum
                            row = orderStepDetails.NewRow();
                            row[0] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0#0" : System.Convert.ToString(reader["CallIndex"]) + "#0";
                            row[1] = row[0] + "#3";
                            row[2] = "3";
                            // The end date is rendered as a short date in the service's current
                            // culture, with the time part dropped.
                            row[3] = System.DBNull.Value.Equals(reader["ProdEndDate"]) ? string.Empty : System.Convert.ToDateTime(reader["ProdEndDate"]).ToShortDateString();
                            orderStepDetails.Rows.Add(row);
                        }

                        //Kommentar
                        if (showComment)
                        {
                            row = orderStepDetails.NewRow();
                            row[0] = System.DBNull.Value.Equals(reader["CallIndex"]) ? "0#0" : System.Convert.ToString(reader["CallIndex"]) + "#0";
                            row[1] = row[0] + "#4";
                            row[2] = "4";
                            row[3] = System.DBNull.Value.Equals(reader["StepComment"]) ? string.Empty : System.Convert.ToString(reader["StepComment"]);
                            orderStepDetails.Rows.Add(row);
                        }
                    }
                }

                return orderStepDetails;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gibt zu einem bestimmten Status den entsprechenden String zurück
        /// Soll inline verwendet werden
        /// </summary>
        /// <param name="fieldName">Der Feldname unter welchem der Status im Reader zu finden ist</param>
        /// <param name="reader">Der SqlReader</param>
        /// <returns>Den String, welcher den Status repräsentiert</returns>
        private string getOrderStateString(string fieldName, SqlDataReader reader)
        {
            // Null and every value other than 1 or 2 map to "Unmachined".
            int state = System.DBNull.Value.Equals(reader[fieldName]) ? 0 : System.Convert.ToInt32(reader[fieldName]);

            switch (state)
            {
                case 1:
                    return "Ready";
                case 2:
                    return "ReadyWithPart";
                default:
                    return "Unmachined";
            }
        }

        /// <summary>
        /// Gibt zu einem bestimmten Feld der Arbeitsgänge den entsprechenden String zurück
        /// Soll inline verwendet werden
        /// </summary>
        /// <param name="fieldName">Der Feldname unter welchem der Wert im Reader zu finden ist</param>
        /// <param name="reader">Der SqlReader</param>
        /// <param name="language">Die Sprache für entsprechende Einheit</param>
        /// <returns>Den String, welcher den Wert repräsentiert</returns>
        private string getPiecesString(string fieldName, SqlDataReader reader, string language)
        {
            double value = System.DBNull.Value.Equals(reader[fieldName]) ? 0 : System.Convert.ToDouble(reader[fieldName]);
            double faktor = System.DBNull.Value.Equals(reader["FAKTOR"]) ? 1 : System.Convert.ToDouble(reader["FAKTOR"]);
            // The language is used as a column name, so it has to be one of the unit columns
            // selected in the query (GERMAN, English, Tschechisch). Any other value makes the
            // reader throw.
            string unit = "[" + reader[language] + "]";
        
            return System.Convert.ToString(value * faktor) + " " + unit;
        }

        /// <summary>
        /// Fuellt die Komponenten zu allen Arbeitsgaengen eines bestimmten Auftrags in die gegebene Tabelle ein und gibt die Gefüllte Tabelle zurück.
        /// </summary>
        /// <param name="components">Die Tabelle in welche die Komponenten geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag für welchen die Komponenten geladen werden sollen</param>
        /// <returns>Die Tabelle mit den Komponenten</returns>
        private DataTable fillComponentsForOrder(DataTable components, string orderID)
        {
            try
            {
                // The component ID combines Component.ID and Position, so the same component used
                // at two positions of one step yields two distinct rows.
                string sqlCommandText = "SELECT mpc.CallIndex AS ParentID, CAST(c.ID AS varchar) + '#' + CAST(mpc.Position AS varchar) AS ID, c.Number, c.Name, mpc.Position, mpc.ComponentChanged FROM Mapping_Plandata_Component AS mpc JOIN Component AS c ON mpc.ID_Component = c.ID JOIN PLANDATA AS p ON mpc.CallIndex = p.CALLINDEX WHERE p.ORDERNUM = '" + escapeSqlValue(orderID) + "'";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);

                    while (reader.Read())
                    {
                        DataRow row = components.NewRow();
                        // Components hang under the CallIndex#1 branch. Component 7 at position 3
                        // of step 42 gets the ID 42#1#7#3.
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0#1" : System.Convert.ToString(reader["ParentID"]) + "#1";
                        row[1] = System.Convert.ToString(row[0]) + "#" + (System.DBNull.Value.Equals(reader["ID"]) ? "0#0" : System.Convert.ToString(reader["ID"]));
                        row[2] = System.DBNull.Value.Equals(reader["Number"]) ? "0" : System.Convert.ToString(reader["Number"]);
                        row[3] = System.DBNull.Value.Equals(reader["Name"]) ? "0" : System.Convert.ToString(reader["Name"]);
                        row[4] = System.DBNull.Value.Equals(reader["Position"]) ? 0 : System.Convert.ToInt32(reader["Position"]);
                        row[5] = !System.DBNull.Value.Equals(reader["ComponentChanged"]) && Convert.ToBoolean(reader["ComponentChanged"]);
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
        /// Füllt die ContainerEin-Zweige für einen bestimmten Auftrag und fügt diese der übergebenen Tabelle hinzu welche dann zurückgegeben wird.
        /// </summary>
        /// <param name="container">Die Tabelle in welche die Komponenten geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag für welchen die Komponenten geladen werden sollen</param>
        /// <returns>Die Tabelle mit den ContainerEin-Zweigen</returns>
        private DataTable fillContainerInForOrder(DataTable container, string orderID)
        {
            try
            {
                // Incoming containers are joined through Callindex_Created: they belong to the
                // step that created the content.
                string sqlCommandText = "select p.callindex as ParentID , cc.ID, c.Code, ct.Name, cc.ApprovalState, cc.Pieces, cc.Created, cc.ID_Component, cc.Position_Component_Created from ContainerContent as cc join PLANDATA as p on p.Callindex = cc.Callindex_Created join Container as c on c.ID = cc.ID_Container join ContainerType as ct on ct.ID = c.ID_ContainerType WHERE p.ORDERNUM = '" + escapeSqlValue(orderID) + "'";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);
                    while (reader.Read())
                    {
                        DataRow row = container.NewRow();
                        // The parent key repeats the component row's ID,
                        // CallIndex#1#ID_Component#Position_Component_Created, so incoming
                        // containers nest under the producing component. Container content 15 of
                        // that component becomes 42#1#7#3#15.
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0#1" : System.Convert.ToString(reader["ParentID"]) + "#1#" + System.Convert.ToString(reader["ID_Component"]) + "#" + System.Convert.ToString(reader["Position_Component_Created"]);
                        row[1] = System.Convert.ToString(row[0]) + "#" + (System.DBNull.Value.Equals(reader["ID"]) ? "0#0" : System.Convert.ToString(reader["ID"]));
                        row[2] = System.DBNull.Value.Equals(reader["Code"]) ? string.Empty : System.Convert.ToString(reader["Code"]);
                        row[3] = System.DBNull.Value.Equals(reader["Name"]) ? string.Empty : System.Convert.ToString(reader["Name"]);
                        // The state is passed on as the text "ApprovalState#" plus the raw number,
                        // not as a readable name.
                        row[4] = System.DBNull.Value.Equals(reader["ApprovalState"]) ? string.Empty : "ApprovalState#" + System.Convert.ToString(reader["ApprovalState"]);
                        // The cast needs Pieces to arrive as decimal. F0 rounds to whole pieces,
                        // e.g. 12.6 becomes "13".
                        row[5] = System.DBNull.Value.Equals(reader["Pieces"]) ? string.Empty : ((decimal)reader["Pieces"]).ToString("F0");
                        // Created is left at the column default when it is null.
                        if (!System.DBNull.Value.Equals(reader["Created"]))
                        {
                            row[6] = reader["Created"];
                        }

                        container.Rows.Add(row);
                    }
                }

                return container;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fuellt die ComponentsOut-Zweige zu allen Arbeitsgaengen eines bestimmten Auftrags in die gegebene Tabelle ein und gibt die Gefüllte Tabelle zurück.
        /// </summary>
        /// <param name="components">Die Tabelle in welche die Komponenten geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag für welchen die Komponenten geladen werden sollen</param>
        /// <returns>Die Tabelle mit den Komponenten</returns>
        private DataTable fillComponentsOutForOrder(DataTable components, string orderID)
        {
            try
            {
                string sqlCommandText = "SELECT mpc.CallIndex AS ParentID, c.ID, c.Number, c.Name FROM Mapping_Plandata_Component_Out AS mpc JOIN Component AS c ON mpc.ID_Component = c.ID JOIN PLANDATA AS p ON mpc.CallIndex = p.CALLINDEX WHERE p.ORDERNUM = '" + escapeSqlValue(orderID) + "'";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);

                    while (reader.Read())
                    {
                        DataRow row = components.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["ParentID"]) ? "0#4" : System.Convert.ToString(reader["ParentID"]) + "#4";
                        row[1] = System.Convert.ToString(row[0]) + "#" + (System.DBNull.Value.Equals(reader["ID"]) ? "0" : System.Convert.ToString(reader["ID"]));
                        row[2] = System.DBNull.Value.Equals(reader["Number"]) ? "0" : System.Convert.ToString(reader["Number"]);
                        row[3] = System.DBNull.Value.Equals(reader["Name"]) ? "0" : System.Convert.ToString(reader["Name"]);
                        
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
        /// Füllt die ContainerAus-Zweige für einen bestimmten Auftrag und fügt diese der übergebenen Tabelle hinzu welche dann zurückgegeben wird.
        /// </summary>
        /// <param name="container">Die Tabelle in welche die Komponenten geschrieben werden sollen</param>
        /// <param name="orderID">Der Auftrag für welchen die Komponenten geladen werden sollen</param>
        /// <returns>Die Tabelle mit den ContainerAus-Zweigen</returns>
        private DataTable fillContainerOutForOrder(DataTable container, string orderID)
        {
            try
            {
                // Outgoing containers are joined through Callindex_Processed: they belong to the
                // step that processed the content. They hang directly under the CallIndex#3
                // branch.
                string sqlCommandText = "select p.callindex as ParentID, cc.ID, cc.ID_Component, c.Code, ct.Name, cc.ApprovalState, cc.Pieces, cc.Processed from ContainerContent as cc join PLANDATA as p on p.Callindex = cc.Callindex_Processed join Container as c on c.ID = cc.ID_Container join ContainerType as ct on ct.ID = c.ID_ContainerType WHERE p.ORDERNUM = '" + escapeSqlValue(orderID) + "'";

                using (BAPIConnection sqlConnection = new BAPIConnection())
                {
                    SqlDataReader reader = sqlConnection.executeSQLReader(sqlCommandText);
                    while (reader.Read())
                    {
                        DataRow row = container.NewRow();
                        row[0] = System.Convert.ToString(reader["ParentID"]) + "#3";
                        row[1] = System.Convert.ToString(row[0]) + "#" + (System.DBNull.Value.Equals(reader["ID"]) ? "0#0" : System.Convert.ToString(reader["ID"]));
                        row[2] = System.DBNull.Value.Equals(reader["Code"]) ? string.Empty : System.Convert.ToString(reader["Code"]);
                        row[3] = System.DBNull.Value.Equals(reader["Name"]) ? string.Empty : System.Convert.ToString(reader["Name"]);
                        row[4] = System.DBNull.Value.Equals(reader["ApprovalState"]) ? string.Empty : "ApprovalState#" + System.Convert.ToString(reader["ApprovalState"]);
                        row[5] = System.DBNull.Value.Equals(reader["Pieces"]) ? string.Empty : ((decimal)reader["Pieces"]).ToString("F0");
                        if (!System.DBNull.Value.Equals(reader["Processed"]))
                        {
                            row[6] = reader["Processed"];
                        }

                        container.Rows.Add(row);
                    }
                }

                return container;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gibt zu einem bestimmten Status den entsprechenden String zurück.
        /// </summary>
        /// <param name="state">Status einer Kiste: 0 = ungeprüft, 1 = geprüft, 2 = gesperrt</param>
        /// <returns>Den String, welcher den Status repräsentiert</returns>
        private string getApprovalStateString(int state)
        {
            switch (state)
            {
                case 0:
                    return "Ungeprüft";
                case 1:
                    return "Geprüft";
                case 2:
                    return "Gesperrt";
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Löscht die Zweige welche keine Daten enthalten
        /// </summary>
        /// <param name="orderStepStructure">Die Tabelle, bei der leere Zweige gelöscht werden sollen</param>
        private void cleanDetailRelations(DataSet orderStepStructure)
        {
            try
            {
                List<string> relationIDs = new List<string>();
                relationIDs = orderStepStructure.Tables["Information"].AsEnumerable().Select(mr => mr.Field<string>("ParentID")).ToList();
                relationIDs.AddRange(orderStepStructure.Tables["Component"].AsEnumerable().Select(dr => dr.Field<string>("ParentID")).ToList());
                relationIDs.AddRange(orderStepStructure.Tables["ContainerIn"].AsEnumerable().Select(dr => dr.Field<string>("ParentID")).ToList());
                relationIDs.AddRange(orderStepStructure.Tables["ContainerOut"].AsEnumerable().Select(dr => dr.Field<string>("ParentID")).ToList());
                
                DataTable detailTable = orderStepStructure.Tables["Detail"];
                // ToList materialises the matches first, so rows are removed after enumeration
                // rather than during it.
                detailTable.AsEnumerable().Where(dr => relationIDs.Where(r => r == dr["ID"].ToString()).Count() == 0).ToList().ForEach(row => detailTable.Rows.Remove(row));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gibt den Arbeitsgang mit dem angegebenen CallIndex zurück.
        /// </summary>
        /// <param name="callIndex">Der CallIndex</param>
        /// <returns>Der Arbeitsgang</returns>
        public BDEPLANDATA getOrderStepForOrder(int callIndex)
        {
            try
            {
                // First throws when no row has this CallIndex. That case is logged and returns
                // null.
                return _context.PLANDATA.Where(p => p.CALLINDEX == callIndex).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Arbeitsganges mit CALLINDEX = " + System.Convert.ToString(callIndex) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Gibt den CallIndex eines Arbeitsganges zurück.
        /// </summary>
        /// <param name="vttermNum">Die VTTermNum des Arbeitsganges</param>
        /// <param name="orderNumber">Die ORDERNUM des Arbeitsganges</param>
        /// <param name="callNumber">Die CallNum des Arbeitsganges</param>
        /// <param name="orderStepID">Die OrderStep des Arbeitsganges</param>
        /// <returns></returns>
        public int getCallIndex(int vttermNum, string orderNumber, int callNumber, int orderStepID)
        {
            try
            {
                // With no matching step, First throws and the method returns -1. With several
                // matches, the first row the database returns wins.
                return _context.PLANDATA.Where(p => p.VTTERMNUM == vttermNum && p.ORDERNUM == orderNumber && p.CallNum == callNumber && p.OrderStep == orderStepID).Select(p => p.CALLINDEX).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Ermitteln des CallIndex für Auftrag = " + orderNumber + ", CallNum = " + System.Convert.ToString(callNumber) + ", VTTermNum = " + System.Convert.ToString(vttermNum) + ", OrderStep = " + System.Convert.ToString(orderStepID) + " fehlgeschlagen. - ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Gibt das Werkzeug eines Arbeitsganges zurück.
        /// </summary>
        /// <param name="vttermNum">Die VTTermNum des Arbeitsganges</param>
        /// <param name="orderNumber">Die ORDERNUM des Arbeitsganges</param>
        /// <param name="callNumber">Die CallNum des Arbeitsganges</param>
        /// <param name="orderStepID">Die OrderStep des Arbeitsganges</param>
        /// <returns></returns>
        public string getTool(int vttermNum, string orderNumber, int callNumber, int orderStepID)
        {
            try
            {
                // Returns an empty string when no step matches or the query fails.
                return _context.PLANDATA.Where(p => p.VTTERMNUM == vttermNum && p.ORDERNUM == orderNumber && p.CallNum == callNumber && p.OrderStep == orderStepID).Select(p => p.Tool).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Ermitteln des Werkzeugs für Auftrag = " + orderNumber + ", CallNum = " + System.Convert.ToString(callNumber) + ", VTTermNum = " + System.Convert.ToString(vttermNum) + ", OrderStep = " + System.Convert.ToString(orderStepID) + " fehlgeschlagen. - ", ex);
                return "";
            }
        }

        /// <summary>
        /// Gibt alle Arbeitsgänge eines Auftrages zurück.
        /// </summary>
        /// <param name="orderID">Der zugehörige Auftrag</param>
        /// <returns>Die Liste der Arbeitsgänge</returns>
        public List<BDEPLANDATA> getOrderStepsForOrder(string orderID)
        {
            try
            {
                return _context.PLANDATA.Where(pd => pd.ORDERNUM == orderID).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Laden Arbeitsgänge fehlgeschlagen. - ", ex);
                // On failure the caller receives an empty list, the same result as an order
                // without steps.
                return new List<BDEPLANDATA>();
            }
        }

        /// <summary>
        /// Kopiert einen Arbeitsgang (Zeile in Plandata) und erstellt einen neuen CallIndex.
        /// </summary>
        /// <param name="orderID">Der Auftrag des Arbeitsganges</param>
        /// <param name="callIndex">Der zu kopierende Arbeitsgang</param>
        /// <param name="useNewCallNumber">Ermöglicht das Erstellen eines neuen Arbeitsganges, mit angegebener CallNumber</param>
        /// <returns>Die Antwort mit dem erstellten Arbeitsgang</returns>
        public UpdateResponse copyOrderStep(string orderID, int callIndex, bool useNewCallNumber)
        {
            try
            {
                using (BAPIConnection connection = new BAPIConnection())
                {
                    // Parameters are read back by position, so their order here must match the
                    // indexes used below.
                    SqlCommand command = connection.Connection.CreateCommand();

                    command.CommandText = "CopyPlandataEntry";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Clear();

                    command.Parameters.Add(new SqlParameter("@pUseNewCallNum", SqlDbType.Bit));
                    command.Parameters[0].Value = useNewCallNumber;

                    command.Parameters.Add(new SqlParameter("@pNewCallNum", SqlDbType.Int));
                    // The call number passed to the procedure is always 99.
                    command.Parameters[1].Value = 99;

                    command.Parameters.Add(new SqlParameter("@pCallindex", SqlDbType.Int));
                    command.Parameters[2].Value = callIndex;

                    command.Parameters.Add(new SqlParameter("@pUseNewOrdernum", SqlDbType.Bit));
                    // The copy is always assigned to the order given in orderID, which may differ
                    // from the order of the source step.
                    command.Parameters[3].Value = true;

                    command.Parameters.Add(new SqlParameter("@pNewOrdernum", SqlDbType.NVarChar, 32));
                    command.Parameters[4].Value = orderID;

                    command.Parameters.Add(new SqlParameter("@pNewCallindex", SqlDbType.Int));
                    command.Parameters[5].Direction = ParameterDirection.Output;

                    command.Parameters.Add(new SqlParameter("@pUseSAF", SqlDbType.Bit));
                    command.Parameters[6].Value = false;

                    connection.executeStoredProcedure(command);

                    // The new CallIndex can only be read after the procedure has run, through the
                    // output parameter.
                    int newCallIndex = Convert.ToInt32(command.Parameters[5].Value);

                    return new UpdateResponse(true, new UpdateObject(getOrderStepForOrder(newCallIndex)), null);
                }
            }
            catch (Exception ex)
            {
                Logging.Error("Kopieren des Arbeitsgangs mit CALLINDEX = " + System.Convert.ToString(callIndex) + " fehlgeschlagen. - ", ex);
                return new UpdateResponse(false, null, null);
            }
        }

        /// <summary>
        /// Fügt alle Arbeitsgänge für den angegebenen Auftrag gemäß des angegebenen Artikels dem Plandata hinzu.
        /// </summary>
        /// <param name="orderID">Der Auftrag</param>
        /// <param name="articleID">Der Artikel, aus welchem die Arbeitsgänge geholt werden sollen</param>
        /// <returns>Die Antwort</returns>
        public UpdateResponse createAllOrderStepsFromArticle(string orderID, string articleID)
        {
            UpdateResponse response = new UpdateResponse(true, null, null);

            // Existing steps are deleted before the template steps are created. The two phases run
            // separately, so steps already deleted stay deleted if creation later fails.
            response = deleteAllOrderSteps(orderID);
            if (!response.Successful)
            {
                return response;
            }

            response = createOrderStepsFromArticle(orderID, articleID);
            return response;
        }

        /// <summary>
        /// Löscht alle Arbeitsgänge für einen bestimmten Auftrag.
        /// </summary>
        /// <param name="orderID">Der Auftrag für welchen die Arbeitsgänge gelöscht werden sollen</param>
        /// <returns>Die Antwort</returns>
        private UpdateResponse deleteAllOrderSteps(string orderID)
        {
            try
            {
                // Each entry is deleted through its own update call. The loop stops at the first
                // failure, and entries deleted before it remain deleted.
                List<BDEPLANDATA> plandataEntries = _context.PLANDATA.Where(pd => pd.ORDERNUM == orderID).ToList();
                foreach (BDEPLANDATA plandataEntry in plandataEntries)
                {
                    plandataEntry.MarkAsDeleted();
                    UpdateResponse response = _bapiService.UpdateEntityBDE(new UpdateObject(plandataEntry), true);
                    if (!response.Successful)
                    {
                        Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Löschen aller Arbeitsgänge fehlgeschlagen.");
                        return response;
                    }
                }

                return new UpdateResponse(true, null, null);
            }
            catch (Exception ex)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Löschen aller Arbeitsgänge fehlgeschlagen. - ", ex);
                return new UpdateResponse(false, null, new ValidationError(string.Empty, ex.Message));
            }
        }

        /// <summary>
        /// Erstellt alle Arbeitsgänge gemäß des angegebenen Artikels für den angegebenen Auftrag.
        /// </summary>
        /// <param name="orderID">Der Auftrag für welchen die Arbeitsgänge angelegt werden sollen</param>
        /// <param name="articleID">Der Artikel, aus welchem die Arbeitsgänge geholt werden sollen</param>
        /// <returns>Die Response</returns>
        private UpdateResponse createOrderStepsFromArticle(string orderID, string articleID)
        {
            try
            {
                // Template steps are created in the order the query returns them. An article
                // without DefOrderStep rows leaves the order with no steps and still reports
                // success.
                List<DefOrderStep> orderSteps = _context.DefOrderStep.Where(dos => dos.PARTNUM == articleID).ToList();
                foreach (DefOrderStep articleOrderStep in orderSteps)
                {
                    // An exception from one step aborts the remaining steps. Steps created before
                    // it stay in place.
                    createOrderStepFromArticle(orderID, articleOrderStep);
                }

                return new UpdateResponse(true, null, null);
            }
            catch (Exception ex)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Erstellen der Arbeitsgänge für Artikel mit PARTNUM = " + articleID + " fehlgeschlagen. - ", ex);
                return new UpdateResponse(false, null, new ValidationError(string.Empty, ex.Message));
            }
        }

        /// <summary>
        /// Legt einen Schritt zum angegebenen Auftrag für den angegebenen Artikel an
        /// </summary>
        /// <param name="orderID">Der Auftrag für welchen der Arbeitsgang angelegt werden soll</param>
        /// <param name="articleOrderStep">Die Daten des Artikelarbeitsgangs</param>
        private void createOrderStepFromArticle(string orderID, DefOrderStep articleOrderStep)
        {
            // A missing template position is passed as -1. A position outside the short range
            // throws here, before the try, so it is not logged by this method.
            short posNum = articleOrderStep.PosNum.HasValue ? Convert.ToInt16(articleOrderStep.PosNum) : Convert.ToInt16(-1);

            try
            {
                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlCommand command = connection.Connection.CreateCommand();

                    command.CommandText = "CreatePlandataEntryFromArticle";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Clear();

                    command.Parameters.Add(new SqlParameter("@orderNumber", SqlDbType.VarChar, 32));
                    command.Parameters[0].Value = orderID;

                    command.Parameters.Add(new SqlParameter("@articleNumber", SqlDbType.VarChar, 50));
                    command.Parameters[1].Value = articleOrderStep.PARTNUM;

                    command.Parameters.Add(new SqlParameter("@orderStep", SqlDbType.SmallInt));
                    command.Parameters[2].Value = articleOrderStep.OrderStep;

                    command.Parameters.Add(new SqlParameter("@callNumber", SqlDbType.SmallInt));
                    command.Parameters[3].Value = articleOrderStep.CallNum;

                    command.Parameters.Add(new SqlParameter("@positionNumber", SqlDbType.SmallInt));
                    command.Parameters[4].Value = posNum;

                    command.Parameters.Add(new SqlParameter("@deliveryDate", SqlDbType.VarChar, 10));
                    // The delivery date is always passed as an empty string.
                    command.Parameters[5].Value = string.Empty;

                    connection.executeStoredProcedure(command);
                }
            }
            catch (Exception ex)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Erstellen des Arbeitsganges mit OrderStep = " + System.Convert.ToString(articleOrderStep.OrderStep) + ", CallNum = " + System.Convert.ToString(articleOrderStep.CallNum) + " für Artikel mit PARTNUM = " + articleOrderStep.PARTNUM + " fehlgeschlagen. - ", ex);
                // Rethrown so that createOrderStepsFromArticle stops and reports the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Aktualisiert den Zustand für die Gesamtmenge des Arbeitsganges.
        /// </summary>
        /// <param name="callIndex">Der zu aktualisierende CallIndex</param>
        /// <param name="orderStepState">Der neue Auftragszustand</param>
        /// <returns>Die Antwort</returns>
        public UpdateResponse updateStateForOrderStep(int callIndex, OrderStepState orderStepState)
        {
            try
            {
                // Unmachined is never written. Such a request changes nothing and still reports
                // success, so a step cannot be reset to Unmachined here.
                if (orderStepState != OrderStepState.UNMACHINED)
                {
                    string sqlCommandText = "UPDATE PLANDATA SET STEPSTATUS = " + System.Convert.ToString(Convert.ToInt32(orderStepState)) + " WHERE CALLINDEX = " + System.Convert.ToString(callIndex);
                    using (BAPIConnection connection = new BAPIConnection())
                    {
                        connection.executeNonQuery(sqlCommandText);
                    }
                }

                return new UpdateResponse(true, null, null);
            }
            catch (Exception ex)
            {
                Logging.Error("Arbeitsgang mit CALLINDEX = " + System.Convert.ToString(callIndex) + ": Setzen des Zustands = " + System.Convert.ToString(Convert.ToInt32(orderStepState)) + " fehlgeschlagen. - ", ex);
                return new UpdateResponse(false, null, new ValidationError(string.Empty, ex.Message));
            }
        }

        /// <summary>
        /// Aktualisiert den Zustand für die Gesamtmenge für alle Arbeitsgänge eines Auftrages.
        /// </summary>
        /// <param name="orderID">Der Auftrag, für dessen Arbeitsgänge alle Zustände aktualisiert werden sollen</param>
        /// <param name="orderStepState">Der neue Auftragszustand</param>
        /// <returns>Die Antwort</returns>
        public UpdateResponse updateStateForAllOrderSteps(string orderID, OrderStepState orderStepState)
        {
            try
            {
                // As with a single step, Unmachined is skipped and reported as success. Any other
                // state is written to every step of the order in one statement.
                if (orderStepState != OrderStepState.UNMACHINED)
                {
                    string sqlCommandText = "UPDATE PLANDATA SET STEPSTATUS = " + System.Convert.ToString(Convert.ToInt32(orderStepState)) + " WHERE ORDERNUM = '" + escapeSqlValue(orderID) + "'";
                    using (BAPIConnection connection = new BAPIConnection())
                    {
                        connection.executeNonQuery(sqlCommandText);
                    }
                }

                return new UpdateResponse(true, null, null);
            }
            catch (Exception ex)
            {
                Logging.Error("Auftrag mit ORDERNUM = " + orderID + ": Setzen des Zustands = " + System.Convert.ToString(Convert.ToInt32(orderStepState)) + " für alle Arbeitsgänge fehlgeschlagen. - ", ex);
                return new UpdateResponse(false, null, new ValidationError(string.Empty, ex.Message));
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Räumt das PlandataData-Objekt auf.
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion
    }
}
