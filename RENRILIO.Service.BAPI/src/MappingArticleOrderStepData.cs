/*
 * Loads the configured order steps of one article and lays them out as a tree-shaped DataSet of
 * linked flat tables. fillOrderStepStructureForArticle calls the private fill methods in a fixed
 * order: order steps, four group rows per step, then measurements, components, resources and
 * containers. Each of these runs its own SQL query over its own BAPIConnection, and
 * cleanDetailRelations then drops group rows without children. Rows are linked only by string keys
 * joined with '#', so a child's ParentID must equal its parent's ID exactly.
 * getOrderStepForArticle is a separate Entity Framework lookup through the shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.SqlClient;
using ServiceLog;
using System.Data;
using System.Data.Entity;


namespace RENRILIO.Service.BAPI
{
    public class MappingArticleOrderStepData : IDisposable
    {
        /// <summary>
        /// Only getOrderStepForArticle uses this context; the fill methods open their own
        /// connections. Dispose does not dispose it, so its creator keeps that duty.
        /// </summary>
        private BDEEntities _context;

        public MappingArticleOrderStepData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Nach dem übergebenen Artikel, Arbeitsgang und Identifikator wird das DefOrderStep-Objekt geladen.
        /// </summary>
        /// <param name="articleID"></param>
        /// <param name="orderStepID"></param>
        /// <param name="callNumber"></param>
        /// <returns></returns>
        public DefOrderStep getOrderStepForArticle(string articleID, int orderStepID, int callNumber)
        {
            try
            {
                // First throws when no row matches PARTNUM, OrderStep and CallNum. That case lands
                // in the catch, is logged and yields null, just like a database error. Include
                // loads Arbeitsgang and QSHeader together with the row.
                return _context.DefOrderStep.Where(dos => (dos.PARTNUM == articleID) && (dos.OrderStep == orderStepID) && (dos.CallNum == callNumber))
                    .Include(a => a.Arbeitsgang).Include(qh => qh.QSHeader).First();
            }
            catch (Exception ex)
            {
                // Fehlernachricht an den Aufrufer zurückgeben
                Logging.Error("Artikel mit PARTNUM = " + articleID + ": Laden des Arbeitsgangs mit OrderStep = "
                                 + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Füllt alle Eigenschaften der Arbeitsgangstruktur nach einem als Parameter übergebenen Artikel.
        /// </summary>
        /// <param name="orderStepStructure"></param>
        /// <param name="articleID"></param>
        /// <returns></returns>
        public DataSet fillOrderStepStructureForArticle(DataSet orderStepStructure, string articleID)
        {
            try
            {
                // Each fill method adds its rows directly to the table it is given and returns
                // that table. The DataSet must already hold tables named OrderStep, Detail,
                // Measurement, Component, Resource and Container, with columns in the positional
                // order the fill methods write.
                DataTable dataTable = fillOrderStepsForArticle(orderStepStructure.Tables["OrderStep"], articleID);
                orderStepStructure.Tables["OrderStep"].Merge(dataTable);
                // Group rows are created here but pruned only at the end, after every child table
                // that might reference them has been filled.
                dataTable = fillDetailsForArticle(orderStepStructure.Tables["Detail"], articleID);
                orderStepStructure.Tables["Detail"].Merge(dataTable);
                dataTable = fillMeasurementsForArticle(orderStepStructure.Tables["Measurement"], articleID);
                orderStepStructure.Tables["Measurement"].Merge(dataTable);
                dataTable = fillComponentsForArticle(orderStepStructure.Tables["Component"], articleID);
                orderStepStructure.Tables["Component"].Merge(dataTable);
                dataTable = fillResourcesForArticle(orderStepStructure.Tables["Resource"], articleID);
                orderStepStructure.Tables["Resource"].Merge(dataTable);
                dataTable = fillContainersForArticle(orderStepStructure.Tables["Container"], articleID);
                orderStepStructure.Tables["Container"].Merge(dataTable);

                // Löschen von Detailzeilen, für welche keine darunterliegenden Zeilen vorhanden sind
                cleanDetailRelations(orderStepStructure);
                
                return orderStepStructure;
            }
            catch (Exception e)
            {
                // On failure the caller gets null, but the tables of the passed DataSet keep
                // whatever rows were added before the error.
                Logging.Error("Artikel mit PARTNUM = " + articleID + ": Laden der Arbeitgangliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Maskiert einfache Hochkommas für die Verwendung in einem SQL-Zeichenkettenliteral.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string escapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays one literal inside the surrounding
            // quotes, e.g. O'Neil becomes O''Neil. A null stays null and then concatenates as an
            // empty string, giving PARTNUM = ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Prüft die zur Überprüfung notwendigen, übergebenen Parameter, ruft die Methode zum Ausführen
        /// der Datenbankabfrage auf und liefert das Ergebnis als DataSet wieder zurück.
        /// </summary>
        /// <param name="orderSteps">Eine initlial erzeugte Arbeitsgangstabelle.</param>
        /// <param name="articleID">Der Primärschlüssel des Artikels.</param>
        /// <returns></returns>
        private DataTable fillOrderStepsForArticle(DataTable orderSteps, string articleID)
        {
            try
            {
                // ID is the order step key from which all other keys are built: article A1,
                // OrderStep 10 and CallNum 2 give A1#10#2. ParentID is the bare article number, so
                // all steps of the article share one parent. The inner join drops steps that have
                // no matching Arbeitsgang row.
                string sqlCommand = "SELECT dos.PARTNUM AS ParentID, " +
                                "CAST(dos.PARTNUM AS varchar) + '#' + CAST(dos.OrderStep AS varchar) + '#' + CAST(dos.CallNum AS varchar) AS ID, " +
                                "arg.StepName, dos.CallNum, dos.PosNum, arg.DefReihenfolge " +
                                "FROM DefOrderStep AS dos JOIN Arbeitsgang AS arg ON dos.OrderStep = arg.OrderStep " +
                                "WHERE dos.PARTNUM = '" + escapeSqlLiteral(articleID) + "'";

                using (BAPIConnection baConnection = new BAPIConnection())
                {
                    // The reader is read to the end inside the using block, before the connection
                    // object is disposed.
                    SqlDataReader bdeReader = baConnection.executeSQLReader(sqlCommand);
                    while (bdeReader.Read())
                    {
                        DataRow dataRow = orderSteps.NewRow();
                        // Cells are written by position, so this order must match the column order
                        // of the OrderStep table.
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0" : Convert.ToString(bdeReader["ParentID"]);
                        dataRow[1] = DBNull.Value.Equals(bdeReader["ID"]) ? "0" : Convert.ToString(bdeReader["ID"]);
                        dataRow[2] = DBNull.Value.Equals(bdeReader["StepName"]) ? "" : Convert.ToString(bdeReader["StepName"]);
                        dataRow[3] = DBNull.Value.Equals(bdeReader["CallNum"]) ? "" : Convert.ToString(bdeReader["CallNum"]);
                        // When PosNum or DefReihenfolge is NULL, the cell keeps the value NewRow
                        // already placed there, which is the column default, instead of getting a
                        // placeholder string.
                        dataRow[4] = DBNull.Value.Equals(bdeReader["PosNum"]) ? dataRow[4] : Convert.ToString(bdeReader["PosNum"]);
                        dataRow[5] = DBNull.Value.Equals(bdeReader["DefReihenfolge"]) ? dataRow[5] : Convert.ToString(bdeReader["DefReihenfolge"]);

                        orderSteps.Rows.Add(dataRow);
                    }
                }

                return orderSteps;
            }
            catch (Exception e)
            {
                // Rethrown so that the single catch in fillOrderStepStructureForArticle logs the
                // failure with the article ID and returns null.
                throw e;
            }
        }

        /// <summary>
        /// Erzeugt für jeden Artikel noch die Darstellungszeilen für: Messwerten, Komponenten, Ressourcen und Containern.
        /// </summary>
        /// <param name="details"></param>
        /// <param name="articleID"></param>
        /// <returns></returns>
        private DataTable fillDetailsForArticle(DataTable details, string articleID)
        {
            try
            {
                // Zunächst wird jeder einzelne Artikel gesucht
                string sqlCommand = "SELECT CAST(dos.PARTNUM AS varchar) + '#' + CAST(dos.OrderStep AS varchar) + '#' + CAST(dos.CallNum AS varchar) AS ParentID " +
                                    "FROM DefOrderStep AS dos WHERE dos.PARTNUM = '" + escapeSqlLiteral(articleID) + "'";

                using (BAPIConnection baConnection = new BAPIConnection())
                {
                    // Selects only the order step key, built exactly like the ID in
                    // fillOrderStepsForArticle, so every group row hangs under its step.
                    SqlDataReader bdeReader = baConnection.executeSQLReader(sqlCommand);
                    // Each DefOrderStep row gets all four group rows, even a group that will get
                    // no children; cleanDetailRelations removes those later.
                    while (bdeReader.Read())
                    {
                        // Darstellungszeile für Messwerte
                        DataRow dataRow = details.NewRow();
                        // Group IDs append #0 for Measurements, #1 for Components, #2 for
                        // Resources and #3 for Container. For step A1#10#2 the Measurements group
                        // row is A1#10#2#0. The child fill methods append the same suffix to their
                        // ParentID to attach to these rows.
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0" : Convert.ToString(bdeReader["ParentID"]);
                        dataRow[1] = dataRow[0].ToString() + "#0";
                        dataRow[2] = "Measurements";
                        details.Rows.Add(dataRow);

                        // Darstellungszeile für Komponenten
                        dataRow = details.NewRow();
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0" : Convert.ToString(bdeReader["ParentID"]);
                        dataRow[1] = dataRow[0].ToString() + "#1";
                        dataRow[2] = "Components";
                        details.Rows.Add(dataRow);

                        // Darstellungszeile für Ressourcen
                        dataRow = details.NewRow();
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0" : Convert.ToString(bdeReader["ParentID"]);
                        dataRow[1] = dataRow[0].ToString() + "#2";
                        dataRow[2] = "Resources";
                        details.Rows.Add(dataRow);

                        // Darstellungszeile für Container
                        dataRow = details.NewRow();
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0" : Convert.ToString(bdeReader["ParentID"]);
                        dataRow[1] = dataRow[0].ToString() + "#3";
                        dataRow[2] = "Container";
                        details.Rows.Add(dataRow);
                    }
                }

                return details;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Füllt die Messwerttabelle im Arbeitsgangstrukturset mit den Messwertdaten nach einem als Parameter übergebenen Artikel.
        /// </summary>
        /// <param name="measurements">Die zu füllende Messwerttabelle.</param>
        /// <param name="articleID">Der als Primärschlüssel verwendete Artikel.</param>
        /// <returns></returns>
        private DataTable fillMeasurementsForArticle(DataTable measurements, string articleID)
        {
            try
            {
                // ParentID repeats the step key, and ID joins the measurement definition and group
                // IDs, so definition 5 in group 7 gives 5#7.
                string sqlCommand = "SELECT CAST(zmd.PartNum AS varchar) + '#' + CAST(zmd.OrderStep AS varchar) + '#' + CAST(zmd.CallNum AS varchar) AS ParentID, " +
                                           "CAST(md.ID AS varchar) + '#' + CAST(mg.ID AS varchar) AS ID, " +
                                           "mb.Name AS Beschreibung, mg.Name AS Gruppe, mt.Kommentar AS Wert " +
                                           "FROM [PDE].Zuordnung_MesswertDefinition_DefOrderStep AS zmd " +
                                           "JOIN [PDE].MesswertGruppe AS mg ON zmd.ID_MesswertGruppe = mg.ID " +
                                           "JOIN [PDE].MesswertDefinition AS md ON zmd.ID_MesswertDefinition = md.ID " +
                                           "JOIN [PDE].MesswertBeschreibung AS mb ON md.ID_MesswertBeschreibung = mb.ID " +
                                           " JOIN [PDE].MesswertTyp AS mt on md.ID_MesswertTyp = mt.ID " +
                                           "WHERE zmd.PartNum = '" + escapeSqlLiteral(articleID) + "'";

                using (BAPIConnection baConnection = new BAPIConnection())
                {
                    SqlDataReader bdeReader = baConnection.executeSQLReader(sqlCommand);
                    while (bdeReader.Read())
                    {
                        DataRow dataRow = measurements.NewRow();
                        // Appending #0 points the row at the Measurements group row A1#10#2#0, and
                        // the row ID then extends that key to A1#10#2#0#5#7. A NULL key still
                        // gives 0#0, so the row keeps a ParentID, though that value matches no
                        // group row.
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0#0" : Convert.ToString(bdeReader["ParentID"]) + "#0";
                        dataRow[1] = Convert.ToString(dataRow[0]) + "#" + (DBNull.Value.Equals(bdeReader["ID"]) ? "0" : Convert.ToString(bdeReader["ID"]));
                        dataRow[2] = DBNull.Value.Equals(bdeReader["Beschreibung"]) ? "" : Convert.ToString(bdeReader["Beschreibung"]);
                        dataRow[3] = DBNull.Value.Equals(bdeReader["Gruppe"]) ? "" : Convert.ToString(bdeReader["Gruppe"]);
                        dataRow[4] = DBNull.Value.Equals(bdeReader["Wert"]) ? "" : Convert.ToString(bdeReader["Wert"]);

                        measurements.Rows.Add(dataRow);
                    }
                }

                return measurements;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Füllt die Komponentetabelle im Arbeitsgangstrukturset mit den Komponentedaten nach einem als Parameter übergebenen Artikel.
        /// </summary>
        /// <param name="components">Die zu füllende Komponentetabelle.</param>
        /// <param name="articleID">Der als Primärschlüssel verwendete Artikel.</param>
        /// <returns></returns>
        private DataTable fillComponentsForArticle(DataTable components, string articleID)
        {
            try
            {
                // The component ID includes the mapping's Position, so one component mapped twice
                // to a step yields two distinct rows: component 4 at positions 1 and 2 gives 4#1
                // and 4#2.
                string sqlCommand = "SELECT CAST(mdc.PartNum AS varchar) + '#' + CAST(mdc.OrderStep AS varchar) + '#' + CAST(mdc.CallNum AS varchar) AS ParentID, " +
                                           "CAST(c.ID AS varchar) + '#' + CAST(mdc.Position AS varchar) AS ID, c.Number, c.Name, mdc.Position " +
                                           "FROM Mapping_DefOrderStep_Component AS mdc " +
                                           "JOIN Component AS c ON mdc.ID_Component = c.ID " +
                                           "WHERE mdc.PartNum = '" + escapeSqlLiteral(articleID) + "'";

                using (BAPIConnection baConnection = new BAPIConnection())
                {
                    SqlDataReader bdeReader = baConnection.executeSQLReader(sqlCommand);
                    while (bdeReader.Read())
                    {
                        DataRow dataRow = components.NewRow();
                        // Appending #1 attaches the row to the Components group row. The full ID,
                        // e.g. A1#10#2#1#4#1, is the key container rows later use as their
                        // ParentID.
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0#1" : Convert.ToString(bdeReader["ParentID"]) + "#1";
                        // A NULL component key falls back to 0#0, so the ID keeps the same number
                        // of '#' parts as a normal one.
                        dataRow[1] = Convert.ToString(dataRow[0]) + "#" + (DBNull.Value.Equals(bdeReader["ID"]) ? "0#0" : Convert.ToString(bdeReader["ID"]));
                        dataRow[2] = DBNull.Value.Equals(bdeReader["Number"]) ? "0" : Convert.ToString(bdeReader["Number"]);
                        dataRow[3] = DBNull.Value.Equals(bdeReader["Name"]) ? "0" : Convert.ToString(bdeReader["Name"]);
                        // Position is written as an int, 0 when NULL, while every other cell in
                        // this row receives a string.
                        dataRow[4] = DBNull.Value.Equals(bdeReader["Position"]) ? 0 : Convert.ToInt32(bdeReader["Position"]);

                        components.Rows.Add(dataRow);
                    }
                }

                return components;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Füllt die Ressourcentabelle im Arbeitsgangstrukturset mit den Ressourcedaten nach einem als Parameter übergebenen Artikel.
        /// </summary>
        /// <param name="resources">Die zu füllende Ressourcentabelle.</param>
        /// <param name="articleID">Der als Primärschlüssel verwendete Artikel.</param>
        /// <returns></returns>
        private DataTable fillResourcesForArticle(DataTable resources, string articleID)
        {
            try
            {
                // Resources are matched by text: a step's Tool value must equal a resource Name. A
                // step with no Tool, or a Tool that matches no resource, contributes no row here.
                string sqlCommand = "SELECT CAST(dos.PartNum AS varchar) + '#' + CAST(dos.OrderStep AS varchar) + '#' + CAST(dos.CallNum AS varchar) AS ParentID, " +
                                           "r.ID, r.Nummer, r.Name " +
                                           "FROM DefOrderStep AS dos " +
                                           "JOIN [RM].Ressource AS r ON dos.Tool = r.Name " +
                                           "WHERE dos.PartNum = '" + escapeSqlLiteral(articleID) + "'";

                using (BAPIConnection baConnection = new BAPIConnection())
                {
                    SqlDataReader bdeReader = baConnection.executeSQLReader(sqlCommand);
                    while (bdeReader.Read())
                    {
                        DataRow dataRow = resources.NewRow();
                        // Appending #2 attaches the row to the Resources group row, and the
                        // resource's ID completes the row ID.
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0#2" : Convert.ToString(bdeReader["ParentID"]) + "#2";
                        dataRow[1] = Convert.ToString(dataRow[0]) + "#" + (DBNull.Value.Equals(bdeReader["ID"]) ? "0" : Convert.ToString(bdeReader["ID"]));
                        // A NULL name becomes an empty string, so the cell is never DBNull.
                        dataRow[2] = DBNull.Value.Equals(bdeReader["Name"]) ? String.Empty : Convert.ToString(bdeReader["Name"]);

                        resources.Rows.Add(dataRow);
                    }
                }

                return resources;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Füllt die Containertabelle im Arbeitsgangstrukturset mit den Containerdaten nach einem als Parameter übergebenen Artikel.
        /// </summary>
        /// <param name="containers">Die zu füllende Containertabelle.</param>
        /// <param name="articleID">Der als Primärschlüssel verwendete Artikel.</param>
        /// <returns></returns>
        private DataTable fillContainersForArticle(DataTable containers, string articleID)
        {
            try
            {
                // A capacity row is returned only when it matches both the step (PARTNUM,
                // OrderStep, CallNum) and a component mapped to that step at the same position.
                // Capacities for components not mapped at that position are therefore left out.
                string sqlCommand = "SELECT CAST(dos.PartNum AS varchar) + '#' + CAST(dos.OrderStep AS varchar) + '#' + CAST(dos.CallNum AS varchar) AS ParentID, "
                                    + "cc.ID, ct.Name, cc.Capacity, cc.ID_Component, cc.ID_Component_Position"
                                    + " from DefOrderStep as dos"
                                    + " Join Mapping_DefOrderStep_Component as mdo on mdo.partnum = dos.partnum and mdo.orderstep = dos.Orderstep and mdo.callnum = dos.callnum"
                                    + " join ContainerCapacity as cc on dos.PARTNUM = cc.Partnum and dos.OrderStep = cc.OrderStep and dos.CallNum = cc.CallNum and mdo.ID_Component = cc.ID_Component"
                                    + " and ID_Component_Position = mdo.Position"
                                    + " join ContainerType as ct on ct.ID = cc.ID_ContainerType "
                                    + "WHERE dos.PartNum = '" + escapeSqlLiteral(articleID) + "'";

                using (BAPIConnection baConnection = new BAPIConnection())
                {
                    SqlDataReader bdeReader = baConnection.executeSQLReader(sqlCommand);
                    while (bdeReader.Read())
                    {
                        DataRow dataRow = containers.NewRow();
                        // Containers use the matching component row's ID as their ParentID. Step
                        // A1#10#2 with component 4 at position 1 gives A1#10#2#1#4#1, exactly the
                        // ID fillComponentsForArticle built, so containers nest under their
                        // component.
                        dataRow[0] = DBNull.Value.Equals(bdeReader["ParentID"]) ? "0#1" : Convert.ToString(bdeReader["ParentID"]) + "#1#" + Convert.ToString(bdeReader["ID_Component"])
                                        + "#" + Convert.ToString(bdeReader["ID_Component_Position"]);
                        dataRow[1] = Convert.ToString(dataRow[0]) + "#" + (DBNull.Value.Equals(bdeReader["ID"]) ? "0" : Convert.ToString(bdeReader["ID"]));
                        dataRow[2] = DBNull.Value.Equals(bdeReader["Name"]) ? String.Empty : Convert.ToString(bdeReader["Name"]);
                        // Capacity is cast to decimal, so a column of any other type would throw
                        // InvalidCastException. F0 prints it without decimals, e.g. 12.4 becomes
                        // 12.
                        dataRow[3] = DBNull.Value.Equals(bdeReader["Capacity"]) ? String.Empty : ((decimal)(bdeReader["Capacity"])).ToString("F0");

                        containers.Rows.Add(dataRow);
                    }
                }

                return containers;
            }
            catch (Exception e)
            {
                // Passed up to fillOrderStepStructureForArticle, which logs the error for the
                // article and returns null.
                throw e;
            }
        }

        /// <summary>
        /// Löscht aus dem DataSet alle Zeilen vom Typ Detail, welche aktuell keine weiteren Daten untergeordnet haben.
        /// </summary>
        /// <param name="orderStepStructure"></param>
        private void cleanDetailRelations(DataSet orderStepStructure)
        {
            // A Detail row survives only when its ID equals some child row's ParentID: A1#10#2#2
            // stays if a resource row carries that ParentID and is removed otherwise. The rows to
            // delete are copied into a list first, because removing from Rows while enumerating it
            // would throw. Rows.Remove then drops them outright rather than marking them Deleted.
            try
            {
                // Eine Liste der von allen Darunterliegenden Zeilen genutzen übergeordneten IDs anlegen
                List<String> relationIDs = new List<String>();
                // Each of the four child tables needs a string column named ParentID for
                // Field<String> to read. Duplicate values are harmless, since the list is only
                // searched for matches.
                relationIDs = orderStepStructure.Tables["Measurement"].AsEnumerable().Select(dr => dr.Field<String>("ParentID")).ToList();
                relationIDs.AddRange(orderStepStructure.Tables["Component"].AsEnumerable().Select(dr => dr.Field<String>("ParentID")).ToList());
                relationIDs.AddRange(orderStepStructure.Tables["Resource"].AsEnumerable().Select(dr => dr.Field<String>("ParentID")).ToList());
                relationIDs.AddRange(orderStepStructure.Tables["Container"].AsEnumerable().Select(dr => dr.Field<String>("ParentID")).ToList());

                // Alle Zeilen vom Dataset holen
                DataTable detailTable = orderStepStructure.Tables["Detail"];

                // Alle leeren vom DataSet löschen
                detailTable.AsEnumerable().Where(dr => relationIDs.Where(r => r == dr["ID"].ToString()).Count() == 0).ToList().ForEach(row => detailTable.Rows.Remove(row));
            }
            catch (Exception e)
            {
                // Passed up so that fillOrderStepStructureForArticle logs the failure and returns
                // null.
                throw e;
            }
        }

        #region // IDisposable Support

        /// <summary>
        /// The shared context is not disposed here, and each BAPIConnection is already disposed by
        /// its own using block.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
