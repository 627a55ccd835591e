/*
 * Appends maintenance history for one resource to a lifetime-card DataTable that the caller owns.
 * There are three levels of rows: orders ("W#"), their actions ("M#", whose PARENT_ID points at
 * "W#"), and spare parts used by an action ("E#", whose PARENT_ID points at "M#"). Each method
 * opens its own BAPIConnection and runs one query filtered by the resource ID. It reads the result
 * forward once and adds or changes rows in place. Repair orders that carry a production booking
 * are dated by their first history entry, and the order method may fill a row already in the table
 * when its SORT date matches. That merge can only happen if those rows were added before the order
 * method runs.
 */
namespace RENRILIO.Service.BAPI
{
    using RENRILIO.Model.Shared;
    using RENRILIO.Service.BAPI.Utilities;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.ServiceModel;

    /// <summary>
    /// Dieser Dienst enthält die Implementierung der BAPIService-Dienstprogrammfunktionen
    /// </summary>
    public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
    {
        /// <summary>
        /// Holt die Daten vom Instandhaltungsauftrag, Instandhaltungsmaßnahme und ErsatzteilInstandhaltungsmaßnahme  für CreateLifetimeCard
        /// </summary>
        /// <param name="oEvaluationTable">zu füllendes Data Table</param>
        /// <param name="nResourceID">ID der Ressource</param>
        /// <param name="bIsRoot">is the resource the root resource?</param>      
        /// <param name="res">resource object for getting ortskennzeichen</param>     
        /// <returns>Data Table mit alle vorhandenen Instandhaltungsaufträge, Instandhaltungsmaßnahme und ErsatzteilInstandhaltungsmaßnahme der Ressource in Parametern addiert.</returns>
        private DataTable CreateLifetimeCardByMaintenanceTasks(DataTable oEvaluationTable, int nResourceID, bool bIsRoot, Ressource res)
        {
            // Declared outside the try so the finally block can close the reader even when the
            // query or a row fails; it stays null if executeSQLReader throws.
            SqlDataReader oReader = null;
            try
            {
                // Generierung des SQL-Ausdrucks
                // Wichtig! Es muss vor dem sortieren die Datum extraiert werden.
                string strSQL = "select ia.ID, ia.Name, ia.Beschreibung, ia.Freitext, ia.ID_Buchungssatz_Produktion, ia.ID_InstandhaltungsauftragsTyp,ia.Menge_Ist as mengeIst, ia.Takte_Ist as takteIst, Laufzeit_Ist as laufzeitIst, iHisMin.ErstelltAm as minErstelltAm, iHisMinStatus.Name as minName, iHisMinBen.USERFIRSTNAME as minUSERFIRSTNAME, iHisMinBen.USERNAME as minUSERNAME, iHisMax.ErstelltAm as maxErstelltAm, iHisMaxStatus.Name as maxName, iHisMaxBen.USERFIRSTNAME as maxUSERFIRSTNAME, iHisMaxBen.USERNAME as maxUSERNAME, iPRMax.Pruefentscheid, iPRMaxBen.USERFIRSTNAME as iPRUSERFIRSTNAME, iPRMaxBen.USERNAME as iPRUSERNAME, inter.ID_Typ, interTakt.NurTaktSignal, interTakt.AlleZaehlerklassen, ia.Wert_Ist, ia.Wert_Soll, ia.WartungAm " +
                                " from [RM.WARTUNG].Instandhaltungsauftrag as ia left join [RM.WARTUNG].InstandhaltungsauftragsStatus as iaStatus on iaStatus.ID = ia.ID_InstandhaltungsauftragsStatus left join [RM.WARTUNG].InstandhaltungsauftragsTyp as iaType on iaType.ID = ia.ID_InstandhaltungsauftragsTyp left join [RM.WARTUNG].Instandhaltung_Historie as iHisMin On iHisMin.ID = (select MIN(ID) from [RM.WARTUNG].Instandhaltung_Historie where iD_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme is null ) left join [RM.WARTUNG].InstandhaltungsauftragsStatus as iHisMinStatus on iHisMinStatus.ID = iHisMin.ID_InstandhaltungsauftragsStatus left join dbo.Benutzer as iHisMinBen on iHisMinBen.USERID = iHisMin.ID_User left join [RM.WARTUNG].Instandhaltung_Historie as iHisMax On iHisMax.ID = (select Max(ID) from [RM.WARTUNG].Instandhaltung_Historie where ID_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme is null ) left join [RM.WARTUNG].InstandhaltungsauftragsStatus as iHisMaxStatus on iHisMaxStatus.ID = iHisMax.ID_InstandhaltungsauftragsStatus left join dbo.Benutzer as iHisMaxBen on iHisMaxBen.USERID = iHisMax.ID_User left join [RM.WARTUNG].Instandhaltungspruefung as iPRMax On iPRMax.ID = (select Max(ID) from [RM.WARTUNG].Instandhaltungspruefung where ID_Instandhaltungsauftrag = ia.ID) left join dbo.Benutzer as iPRMaxBen on iPRMaxBen.USERID = iPRMax.ID_Benutzer LEFT JOIN [RM.WARTUNG].Zuordnung_Wartung_Ressource AS zwr ON ia.ID_Zuordnung_Wartung_Ressource = zwr.ID LEFT JOIN [RM.WARTUNG].Wartungsintervall AS inter ON inter.ID = zwr.ID_Wartungsintervall LEFT JOIN [RM.WARTUNG].Wartungsintervall_Laufzeit AS interLauf ON interLauf.ID_Wartungsintervall = inter.ID LEFT JOIN [RM.WARTUNG].Wartungsintervall_Takt AS interTakt ON interTakt.ID_Wartungsintervall = inter.ID LEFT JOIN [RM.WARTUNG].Wartungsintervall_Zeit AS interZeit ON interZeit.ID_Wartungsintervall = inter.ID where ia.ID_Ressource = " + Convert.ToString(nResourceID);

                // The query returns one row per order of the resource. iHisMin and iHisMax are the
                // first and last order-level history entries, picked by lowest and highest ID
                // where ID_Instandhaltungsmaßnahme is null. iPRMax is the latest inspection. The
                // interval joins supply the type and counter flags used for the task value.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    oReader = oConnection.executeSQLReader(strSQL);
                    // Declared outside the loop. When maxErstelltAm is NULL, GetDateTime throws
                    // and the empty catch swallows it, so the row keeps the date of the previous
                    // row. For the first row it keeps the time taken here.
                    DateTime sortDate = DateTime.Now;
                    while (oReader.Read())
                    {
                        // add rows to table
                        bool add = true;
                        // A detached row with the table's columns; it only joins the table at the
                        // Rows.Add below, and only while add stays true.
                        DataRow newrow = oEvaluationTable.NewRow();
                        try
                        {
                            sortDate = oReader.GetDateTime(oReader.GetOrdinal("maxErstelltAm"));
                        }
                        catch { }


                        // Type 1 orders that carry a production booking are dated by their first
                        // history entry instead of their last, so they land on the same SORT value
                        // as the production row they came from. Without history the date above
                        // stays.
                        if (Convert.ToInt32(oReader["ID_InstandhaltungsauftragsTyp"]) == MaintenanceTaskType.REPAIR && oReader["ID_Buchungssatz_Produktion"] != DBNull.Value && oReader["minErstelltAm"] != DBNull.Value)
                        {
                            // For example, an order with a first history entry at 08:00 and a last
                            // one at 15:00 gets SORT 08:00 here instead of 15:00.
                            sortDate = oReader.GetDateTime(oReader.GetOrdinal("minErstelltAm"));
                            // RKBDE then get the actual row from table, where dates are the same
                            var rows = from myRow in oEvaluationTable.Rows.Cast<DataRow>()
                                       where myRow.Field<DateTime>(LTCColumnNames.SORT) == sortDate
                                       orderby myRow.Field<DateTime>(LTCColumnNames.SORT)
                                       select myRow;
                            // Needs exact DateTime equality with a SORT value already in the
                            // table; a row whose date differs by any fraction of a second is not
                            // matched, and a new row is added instead.
                            DataRow actualRow = rows.FirstOrDefault();
                            if (actualRow != null)
                            {
                                // The matched row is reused, so the assignments below overwrite
                                // its columns, including ID and PARENT_ID. The existing row
                                // becomes the order row and no second row appears.
                                newrow = actualRow;
                                add = false;
                            }
                        }

                        // Orders whose latest order-level status name is exactly "Neu angelegt"
                        // are skipped; a matched existing row is then left untouched. An order
                        // with no history gives an empty name and is kept.
                        if (oReader["maxName"].ToString() != "Neu angelegt")
                        {
                            newrow[LTCColumnNames.SORT] = sortDate;
                            newrow[LTCColumnNames.SORT_INDEX] = LTCSortIndex.MAINTENANCE;
                            // The "W#" prefix is what action rows use in their PARENT_ID to point
                            // back here; PARENT_ID "0" marks a top-level row.
                            newrow[LTCColumnNames.ID] = "W#" + Convert.ToString(oReader["ID"]);
                            newrow[LTCColumnNames.PARENT_ID] = "0";
                            // 0 marks rows of the root resource and 1 rows of a subresource, as
                            // passed in by the caller.
                            newrow[LTCColumnNames.SUBRESOURCE] = bIsRoot ? 0 : 1;
                            // The text form uses the current culture's date format, while SORT
                            // keeps the DateTime itself.
                            newrow[LTCColumnNames.RESOURCE_DATE] = sortDate.ToString();
                            newrow[LTCColumnNames.RESOURCE_NAME] = res.Name;
                            newrow[LTCColumnNames.RESOURCE_SHORTCUT] = GetMaintenanceTaskTypeName(Convert.ToInt32(oReader["ID_InstandhaltungsauftragsTyp"]), Convert.ToInt32(oReader["ID"])); ;
                            newrow[LTCColumnNames.MAINTENANCE_TASK_NAME] = oReader["Name"];
                            newrow[LTCColumnNames.MAINTENANCE_TASK_COMMENT] = oReader["Beschreibung"];
                            // The counter columns are only written when the database value is not
                            // NULL, so they otherwise keep the column default or, for a merged
                            // row, its earlier value.
                            if (oReader["mengeIst"] != System.DBNull.Value)
                            {
                                newrow[LTCColumnNames.RESOURCE_TOTAL_PIECES] = oReader["mengeIst"];
                            }
                            if (oReader["takteIst"] != System.DBNull.Value)
                            {
                                newrow[LTCColumnNames.RESOURCE_TOTAL_CYCLES] = oReader["takteIst"];
                            }
                            if (oReader["laufzeitIst"] != System.DBNull.Value)
                            {
                                // The runtime goes through a string and is parsed as Int32 before
                                // the utility turns the seconds into hours; a value outside the
                                // Int32 range throws and ends the whole method.
                                double result = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(oReader["laufzeitIst"].ToString()));
                                newrow[LTCColumnNames.RESOURCE_TOTAL_RUNTIME] = Math.Round(result, 2);
                            }
                            //Prüfung
                            newrow[LTCColumnNames.MAINTENANCE_TASK_VALUE] = GetMaintenanceTaskValue(Convert.ToInt32(oReader["ID_InstandhaltungsauftragsTyp"]), oReader["ID_Typ"], oReader["AlleZaehlerKlassen"], oReader["NurTaktSignal"], oReader["Wert_Soll"], oReader["WartungAm"]);
                            // An order without any inspection gets an empty string; otherwise the
                            // decision number of the latest inspection is turned into text.
                            newrow[LTCColumnNames.MAINTENANCE_TASK_CONTROL] = DBNull.Value.Equals(oReader["Pruefentscheid"]) ? "" : GetMaintenanceTaskResult(Convert.ToInt32(oReader["Pruefentscheid"]));
                            // The name comes from the user of the latest inspection; NULL name
                            // columns become empty strings through ToString.
                            newrow[LTCColumnNames.MAINTENANCE_TASK_USER] = UserNameBuilder(oReader["iPRUSERFIRSTNAME"].ToString(), oReader["iPRUSERNAME"].ToString());
                            // Werkzeugbau
                            newrow[LTCColumnNames.TOOL_MAKING_STATE] = oReader["maxName"];
                            newrow[LTCColumnNames.TOOL_MAKING_COMMENT] = oReader["Freitext"];
                            // The name comes from the user of the last order-level history entry,
                            // the same entry that gave the status name.
                            newrow[LTCColumnNames.TOOL_MAKING_USER] = UserNameBuilder(oReader["maxUSERFIRSTNAME"].ToString(), oReader["maxUSERNAME"].ToString());
                            if (add)
                            {
                                oEvaluationTable.Rows.Add(newrow);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Rethrows the original exception unchanged; the finally block still closes the
                // reader.
                throw;
            }
            finally
            {
                if (oReader != null)
                {
                    //Close Connection
                    oReader.Close();
                }
            }
            // The same table instance that was passed in, now holding the added or changed rows.
            return oEvaluationTable;
        }

        /// <summary>
        /// Formats a user as "Last, First" when both parts are present, for example "Last, First"
        /// from firstName "First" and lastName "Last". With one part it returns that part alone,
        /// and with neither it returns an empty string. NULL database values reach here as empty
        /// strings.
        /// </summary>
        private string UserNameBuilder(string firstName, string lastName)
        {
            if (!string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName))
            {
                return lastName + ", " + firstName;
            }
            else if (!string.IsNullOrEmpty(lastName))
            {
                return lastName;
            }
            else if (!string.IsNullOrEmpty(firstName))
            {
                return firstName;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Holt die Daten vom Instandhaltungsauftrag und Instandhaltungsmaßnahme für CreateLifetimeCard
        /// </summary>
        /// <param name="oEvaluationTable">zu füllendes Data Table</param>
        /// <param name="nResourceID">ID der Ressource</param>
        /// <param name="bIsRoot">is the resource the root resource?</param>      
        /// <returns>Data Table mit alle vorhandenen Instandhaltungsaufträge und Instandhaltungsmaßnahme der Ressource in Parametern addiert.</returns>
        private DataTable CreateLifetimeCardByMaintenaceActions(DataTable oEvaluationTable, int nResourceID, bool bIsRoot)
        {
            // Declared outside the try so the finally block can close it on any failure.
            SqlDataReader oReader = null;
            try
            {
                // Generierung des SQL-Ausdrucks
                string strSQL = "select ia.ID as iaiD, ia.ID_InstandhaltungsauftragsTyp, ia.ID_Buchungssatz_Produktion, im.ID, im.Name, im.Beschreibung, im.Freitext, im.VerbrauchtesMaterial, iHisMin.ErstelltAm as minErstelltAm, iHisMax.ErstelltAm as maxErstelltAm, iHisMaxIM.ErstelltAm as ImErstelltAm, iHisMaxIMStatus.Name as ImName, iHisMaxIMBen.USERFIRSTNAME as ImUSERFIRSTNAME, iHisMaxIMBen.USERNAME as ImUSERNAME from [RM.WARTUNG].Instandhaltungsauftrag as ia join [RM.WARTUNG].Instandhaltungsmaßnahme as im on ia.ID = im.ID_Instandhaltungsauftrag left join [RM.WARTUNG].Instandhaltung_Historie as iHisMin On iHisMin.ID = (select MIN(ID) from [RM.WARTUNG].Instandhaltung_Historie where ID_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme is null ) left join [RM.WARTUNG].Instandhaltung_Historie as iHisMax On iHisMax.ID = (select Max(ID) from [RM.WARTUNG].Instandhaltung_Historie where iD_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme is null ) left join [RM.WARTUNG].Instandhaltung_Historie as iHisMaxIM On iHisMaxIM.ID = (select Max(ID) from [RM.WARTUNG].Instandhaltung_Historie where ID_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme = im.ID ) left join [RM.WARTUNG].InstandhaltungsauftragsStatus as iHisMaxIMStatus on iHisMaxIMStatus.ID = iHisMaxIM.ID_InstandhaltungsauftragsStatus  left join dbo.Benutzer as iHisMaxIMBen on iHisMaxIMBen.USERID = iHisMaxIM.ID_User  where ia.ID_Ressource = " + Convert.ToString(nResourceID);

                // The inner join gives one row per action, so orders without actions produce
                // nothing. iHisMaxIM is the latest history entry of that action, and it supplies
                // the action's status, date and user.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    oReader = oConnection.executeSQLReader(strSQL);
                    while (oReader.Read())
                    {
                        // add rows to table
                        DataRow newrow = oEvaluationTable.NewRow();
                        // Declared inside the loop, so an order without order-level history falls
                        // back to the current time for each row instead of inheriting the previous
                        // row's date.
                        DateTime actualDate = DateTime.Now;
                        try
                        {
                            actualDate = oReader.GetDateTime(oReader.GetOrdinal("maxErstelltAm"));
                        }
                        catch { }

                        // The dating rule matches the order rows, so an action sorts next to its
                        // parent order.
                        if (Convert.ToInt32(oReader["ID_InstandhaltungsauftragsTyp"]) == MaintenanceTaskType.REPAIR && oReader["ID_Buchungssatz_Produktion"] != DBNull.Value && oReader["minErstelltAm"] != DBNull.Value)
                        {
                            actualDate = oReader.GetDateTime(oReader.GetOrdinal("minErstelltAm"));
                        }

                        // The filter uses the action's own latest status, not the status of its
                        // order.
                        if (oReader["ImName"].ToString() != "Neu angelegt")
                        {
                            newrow[LTCColumnNames.SORT] = actualDate;
                            newrow[LTCColumnNames.SORT_INDEX] = LTCSortIndex.MAINTENANCE_ACTION;
                            newrow[LTCColumnNames.ID] = "M#" + Convert.ToString(oReader["ID"]);
                            // The query names the column iaiD; SqlDataReader's name lookup falls
                            // back to a case-insensitive match, so "iaid" finds it.
                            newrow[LTCColumnNames.PARENT_ID] = "W#" + Convert.ToString(oReader["iaid"]);
                            newrow[LTCColumnNames.SUBRESOURCE] = bIsRoot ? 0 : 1;
                            // Fixed label that marks action rows in the shortcut column.
                            newrow[LTCColumnNames.RESOURCE_SHORTCUT] = "Maßnahme";
                            newrow[LTCColumnNames.MAINTENANCE_TASK_NAME] = oReader["Name"];
                            newrow[LTCColumnNames.MAINTENANCE_TASK_COMMENT] = oReader["Beschreibung"];
                            // Werkzeugbau
                            newrow[LTCColumnNames.TOOL_MAKING_STATE] = oReader["ImName"];
                            newrow[LTCColumnNames.TOOL_MAKING_COMMENT] = oReader["Freitext"];
                            newrow[LTCColumnNames.TOOL_MAKING_MATERIAL] = oReader["VerbrauchtesMaterial"];
                            newrow[LTCColumnNames.TOOL_MAKING_USER] = UserNameBuilder(oReader["ImUSERFIRSTNAME"].ToString(), oReader["ImUSERNAME"].ToString());
                            // Action rows are always added as new rows; unlike orders they never
                            // merge into an existing row.
                            oEvaluationTable.Rows.Add(newrow);
                        }
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; the reader is closed in the finally block.
                throw;
            }
            finally
            {
                if (oReader != null)
                {
                    //Close Connection
                    oReader.Close();
                }
            }
            // Returns the caller's table with the action rows appended.
            return oEvaluationTable;
        }

        /// <summary>
        /// Holt die Daten vom Instandhaltungsauftrag und Instandhaltungsmaßnahme für CreateLifetimeCard
        /// </summary>
        /// <param name="oEvaluationTable">zu füllendes Data Table</param>
        /// <param name="nResourceID">ID der Ressource</param>
        /// <param name="bIsRoot">is the resource the root resource?</param>      
        /// <returns>Data Table mit alle vorhandenen Instandhaltungsaufträge und Instandhaltungsmaßnahme der Ressource in Parametern addiert.</returns>
        private DataTable CreateLifetimeCardByMaintenaceActionSpareParts(DataTable oEvaluationTable, int nResourceID, bool bIsRoot)
        {
            // Declared outside the try so the finally block can close it on any failure.
            SqlDataReader oReader = null;
            try
            {
                // Generierung des SQL-Ausdrucks
                string strSQL = "select zuEI.ID, ia.ID as iaiD, ia.ID_InstandhaltungsauftragsTyp, ia.ID_Buchungssatz_Produktion, im.ID as imID,  iHisMin.ErstelltAm as minErstelltAm,  iHisMax.ErstelltAm as maxErstelltAm, zuEI.id as eID, zuEi.Anzahl, zuEi.Artikelname, zst.Sprachtext, iSpareBen.USERFIRSTNAME as SpareUSERFIRSTNAME, iSpareBen.USERNAME as SpareUSERNAME  from [RM.WARTUNG].Instandhaltungsauftrag as ia  join [RM.WARTUNG].Instandhaltungsmaßnahme as im on ia.ID = im.ID_Instandhaltungsauftrag  left join [RM.WARTUNG].Instandhaltung_Historie as iHisMin On iHisMin.ID = (select MIN(ID) from [RM.WARTUNG].Instandhaltung_Historie where ID_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme is null )  left join [RM.WARTUNG].Instandhaltung_Historie as iHisMax On iHisMax.ID = (select Max(ID) from [RM.WARTUNG].Instandhaltung_Historie where iD_Instandhaltungsauftrag = ia.ID and ID_Instandhaltungsmaßnahme is null )  join [RM.WARTUNG].Zuordnung_Ersatzteil_Instandhaltungsmaßnahme as zuEI on zuEI.ID_Instandhaltungsmaßnahme = im.ID  left join [RM.WARTUNG].ErgriffeneMaßnahme as em on em.ID = zuEI.ID_ErgriffeneMaßnahme  LEFT JOIN [LAN].Zuordnung_Sprachen_Texte AS zst ON em.ID_Sprachtext = zst.TextID AND zst.SprachID = 1  left join dbo.Benutzer as iSpareBen on iSpareBen.USERID = zuEI.ID_Benutzer   where ia.ID_Ressource = " + Convert.ToString(nResourceID);

                // Both inner joins mean one row per spare-part assignment; actions without spare
                // parts produce no rows. The text join is filtered to SprachID = 1 inside the left
                // join, so a missing text gives NULL instead of dropping the row.
                using (BAPIConnection oConnection = new BAPIConnection())
                {
                    oReader = oConnection.executeSQLReader(strSQL);
                    while (oReader.Read())
                    {
                        // add rows to table
                        DataRow newrow = oEvaluationTable.NewRow();
                        // An order with no order-level history (NULL maxErstelltAm) falls back to
                        // the current time, as in the other two methods.
                        DateTime actualDate = oReader["maxErstelltAm"] != DBNull.Value ? oReader.GetDateTime(oReader.GetOrdinal("maxErstelltAm")) : DateTime.Now;
                        // Same repair-with-production-booking rule as the other two methods, so a
                        // spare part sorts beside its order and action.
                        if (Convert.ToInt32(oReader["ID_InstandhaltungsauftragsTyp"]) == MaintenanceTaskType.REPAIR && oReader["ID_Buchungssatz_Produktion"] != DBNull.Value && oReader["minErstelltAm"] != DBNull.Value)
                        {
                            actualDate = oReader.GetDateTime(oReader.GetOrdinal("minErstelltAm"));
                        }

                        newrow[LTCColumnNames.SORT] = actualDate;
                        // Spare parts share the action sort index; they differ from action rows
                        // only by the "E#" prefix and their "M#" parent.
                        newrow[LTCColumnNames.SORT_INDEX] = LTCSortIndex.MAINTENANCE_ACTION;
                        // eID is the same column as zuEI.ID, so the ID is the assignment's ID.
                        newrow[LTCColumnNames.ID] = "E#" + Convert.ToString(oReader["eID"]);
                        newrow[LTCColumnNames.PARENT_ID] = "M#" + Convert.ToString(oReader["imID"]);
                        newrow[LTCColumnNames.SUBRESOURCE] = bIsRoot ? 0 : 1;
                        newrow[LTCColumnNames.RESOURCE_SHORTCUT] = "Ersatzteil";
                        // Werkzeugbau
                        newrow[LTCColumnNames.TOOL_MAKING_SPARE_PARTS] = GetSparePartString(oReader["Anzahl"], oReader["Artikelname"], oReader["Sprachtext"]);
                        newrow[LTCColumnNames.TOOL_MAKING_USER] = UserNameBuilder(oReader["SpareUSERFIRSTNAME"].ToString(), oReader["SpareUSERNAME"].ToString());
                        // There is no status filter here, so every assignment row is added.
                        oEvaluationTable.Rows.Add(newrow);
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; the reader is closed in the finally block.
                throw;
            }
            finally
            {
                // Null only when the query failed before a reader was returned.
                if (oReader != null)
                {
                    //Close Connection
                    oReader.Close();
                }
            }
            // Returns the caller's table with the spare-part rows appended.
            return oEvaluationTable;
        }
    }
}
