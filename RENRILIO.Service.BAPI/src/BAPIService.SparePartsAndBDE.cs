/*
 * Builds spare-part and resource-state evaluation tables from hand-written SQL, and exposes BDE
 * operations on a shared entity context. For spare parts, CreateSparePartByMaintenanceAction reads
 * one resource's bookings into detail rows, with optional per-group summary rows, and uses
 * CreateSparePartTreeID to give each detail row a '#'-joined ID. CleanSparePartEvaluation copies
 * the rows with a group sort time, and CreateSparePartRowNumbers assigns hierarchical numbers such
 * as "1" and "1.2". CreateActualResourceStateRow fills one row with a resource's status, counters
 * and remaining lifetime. The BDE part applies tracked entity changes to contextBDE according to
 * their change state; each getter wraps one call on a short-lived data helper built over that same
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
    {
        #region Spare Parts
        /// <summary>
        /// Appends one detail row per spare-part booking of the resource to the passed table and
        /// returns that same table. Bookings come in order of resource, part name, action text and
        /// time. Consecutive bookings with the same action ID and part name form a group. With
        /// bIncludeSummary, each group is followed by a summary row whose ID is the group's parent
        /// node and whose SPARE_PART_PIECES is the group's summed Anzahl.
        /// </summary>
        private DataTable CreateSparePartByMaintenanceAction(DataTable oEvaluationTable, int nResourceID, bool bIncludeSummary)
        {
            System.Data.SqlClient.SqlDataReader reader = null;
            DataRow row;

            // Keeps a summary from being written before this call has read any group, even when
            // the passed table already holds rows.
            bool bFirstRow = true;
            // Running sum of Anzahl for the current group; it restarts at each group change.
            int nSparePartNumber = 0;
            // Action ID and part name of the current group; together they decide when a new group
            // starts.
            string szSpareMaintenanceAction = string.Empty;
            string szSparePartName = string.Empty;
            // Parent node string that every detail row of the current group points to when
            // summaries are on.
            string szParentNode = string.Empty;

            try
            {
                // Each booking is joined to its order, measure, taken action, the action's text
                // for SprachID 1 and the resource. The correlated subquery picks the production
                // booking with the highest ID that started before the booking time, which supplies
                // cumulative pieces and cycles. Because these are inner joins, a booking without
                // such an earlier production booking or without a text row is not returned at all.
                string szSQL = "SELECT zei.ID AS ID_Ersatzteil, " + 
                                        "ia.ID_Ressource, " +
                                        "zei.ID_ErgriffeneMaßnahme, " +
                                        "zei.Uhrzeit, " +
                                        "r.Name AS Ressource, " +
                                        "ia.ID_InstandhaltungsauftragsTyp, " +
                                        "im.ID_Instandhaltungsauftrag," +
                                        "bspOuter.Gesamtmenge_kumuliert, " +
                                        "bspOuter.Takte_kumuliert, " +
                                        "[RM].CalcLaufzeit(zei.Uhrzeit, ia.ID_Ressource) AS Laufzeit, " +
                                        "zei.Anzahl, " +
                                        "zei.Artikelnummer, " +
                                        "zei.Artikelname, " +
                                        "zst.Sprachtext, " +
                                        "zei.ID_Benutzer " +
                                        "FROM [RM.WARTUNG].Instandhaltungsauftrag AS ia JOIN " +
                                        "[RM.WARTUNG].Instandhaltungsmaßnahme AS im ON im.ID_Instandhaltungsauftrag = ia.ID JOIN " +
                                        "[RM.WARTUNG].Zuordnung_Ersatzteil_Instandhaltungsmaßnahme AS zei ON zei.ID_Instandhaltungsmaßnahme = im.ID JOIN " +
                                        "[RM.WARTUNG].ErgriffeneMaßnahme AS em ON em.ID = zei.ID_ErgriffeneMaßnahme JOIN " +
                                        "[LAN].Zuordnung_Sprachen_Texte AS zst ON zst.TextID = em.ID_Sprachtext AND zst.SprachID = 1 JOIN " +
                                        "[RM].Ressource AS r ON ia.ID_Ressource = r.ID JOIN " +
                                        "[RM].Buchungssatz_Produktion AS bspOuter ON bspOuter.ID = ( " +
                                            "SELECT MAX(bspInner.ID) " +
                                            "FROM [RM].Buchungssatz_Produktion AS bspInner " +
                                            "JOIN [RM].Zuordnung_Buchungssatz_Ressource AS zbr ON zbr.ID_Buchungssatz_Prod = bspInner.ID " +
                                            "WHERE zbr.ID_Ressource = ia.ID_Ressource AND bspInner.Start < zei.Uhrzeit ) " +
                                        "WHERE ia.ID_Ressource = " + Convert.ToString(nResourceID) + " ORDER BY Ressource, Artikelname, Sprachtext, Uhrzeit ASC";

                using (RENRILIO.Service.BAPI.Utilities.BAPIConnection oDBManager = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    // The reader is held in the outer variable so the finally block can close it
                    // on both success and failure.
                    reader = oDBManager.executeSQLReader(szSQL);
                    while (reader.Read())
                    {
                        // A group change happens when either the action ID or the part name
                        // differs from the previous row. For example, part "Filter" with action 3
                        // followed by part "Seal" with action 3 starts a new group.
                        if (Convert.ToString(reader["ID_ErgriffeneMaßnahme"]) != szSpareMaintenanceAction || Convert.ToString(reader["Artikelname"]) != szSparePartName)
                        {
                            // fill in the previous maintenance action summary count
                            if (bIncludeSummary)
                            {
                                // The previous group's summary is built from the table's last row,
                                // which at this point is that group's last detail row.
                                if (oEvaluationTable.Rows.Count > 0)
                                {
                                    if (!bFirstRow)
                                    {
                                        row = oEvaluationTable.NewRow();
                                        row[SPColumnNames.SORT] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SORT];                                        
                                        // The last detail row's PARENT_ID is the group's parent
                                        // node, e.g. "7#Filter#3#0", so the summary takes it as
                                        // its ID and becomes the root of those details.
                                        row[SPColumnNames.ID] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.PARENT_ID];
                                        row[SPColumnNames.PARENT_ID] = "0";
                                        row[SPColumnNames.RESOURCE_DATE] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.RESOURCE_DATE];
                                        row[SPColumnNames.RESOURCE_NAME] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.RESOURCE_NAME];
                                        // The summary carries the group's accumulated count, not
                                        // the last row's own Anzahl.
                                        row[SPColumnNames.SPARE_PART_PIECES] = nSparePartNumber;
                                        row[SPColumnNames.SPARE_PART_NUMBER] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SPARE_PART_NUMBER];
                                        row[SPColumnNames.SPARE_PART_NAME] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SPARE_PART_NAME];
                                        row[SPColumnNames.SPARE_PART_ACTION] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SPARE_PART_ACTION];
                                        oEvaluationTable.Rows.Add(row);
                                    }
                                }
                            }
                            szSpareMaintenanceAction = Convert.ToString(reader["ID_ErgriffeneMaßnahme"]);
                            szSparePartName = Convert.ToString(reader["Artikelname"]);

                            // Matches the form CreateSparePartTreeID gives detail rows, with "0"
                            // in place of a spare-part ID. Example: resource 7, part "Filter",
                            // action 3 gives "7#Filter#3#0".
                            szParentNode = Convert.ToString(nResourceID) + "#" + szSparePartName + "#" + szSpareMaintenanceAction + "#0";   // initial starting counter is 0

                            // A new group starts with this row's Anzahl; a NULL counts as 0.
                            nSparePartNumber = (System.DBNull.Value.Equals(reader["Anzahl"])) ? 0 : Convert.ToInt32(reader["Anzahl"]);
                            bFirstRow = false;
                        }
                        else
                        {
                            // Same group, so the count accumulates; for example, Anzahl 2 then 1
                            // gives 3 for the summary.
                            nSparePartNumber += (System.DBNull.Value.Equals(reader["Anzahl"])) ? 0 : Convert.ToInt32(reader["Anzahl"]);
                        }

                        row = oEvaluationTable.NewRow();
                        // SORT holds the booking time as a DateTime; a NULL becomes
                        // default(DateTime).
                        row[SPColumnNames.SORT] = (System.DBNull.Value.Equals(reader["Uhrzeit"])) ? default(DateTime) : Convert.ToDateTime(reader["Uhrzeit"]);
                        // Detail ID is "resource#name#action#sparePartID", unique per booking row.
                        row[SPColumnNames.ID] = CreateSparePartTreeID(nResourceID, reader["ID_Ersatzteil"], reader["ID_ErgriffeneMaßnahme"], reader["Artikelname"]);
                        // Without summaries, every detail row is its own root.
                        row[SPColumnNames.PARENT_ID] = (bIncludeSummary == true) ? szParentNode : "0";    // "0" indicated Parent node
                        row[SPColumnNames.RESOURCE_DATE] = (System.DBNull.Value.Equals(reader["Uhrzeit"])) ? "" : Convert.ToString(reader["Uhrzeit"]);
                        row[SPColumnNames.RESOURCE_NAME] = (System.DBNull.Value.Equals(reader["Ressource"])) ? "" : Convert.ToString(reader["Ressource"]);
                        // The shortcut text comes from GetMaintenanceTaskTypeName using the order
                        // type and order ID of the booking.
                        row[SPColumnNames.RESOURCE_SHORTCUT] = (System.DBNull.Value.Equals(reader["ID_InstandhaltungsauftragsTyp"])) ? "" : 
                            GetMaintenanceTaskTypeName(Convert.ToInt32(reader["ID_InstandhaltungsauftragsTyp"]), Convert.ToInt32(reader["ID_Instandhaltungsauftrag"]));
                        row[SPColumnNames.RESOURCE_TOTAL_PIECES] = (System.DBNull.Value.Equals(reader["Gesamtmenge_kumuliert"])) ? 0 : Convert.ToDouble(reader["Gesamtmenge_kumuliert"]);
                        row[SPColumnNames.RESOURCE_TOTAL_CYCLES] = (System.DBNull.Value.Equals(reader["Takte_kumuliert"])) ? 0 : Convert.ToDouble(reader["Takte_kumuliert"]);
                        // Laufzeit is divided by 3600; for example, 5400 gives 1.5.
                        row[SPColumnNames.RESOURCE_TOTAL_RUNTIME] = (System.DBNull.Value.Equals(reader["Laufzeit"])) ? 0 : Convert.ToDouble(reader["Laufzeit"]) / 3600f;
                        row[SPColumnNames.SPARE_PART_PIECES] = (System.DBNull.Value.Equals(reader["Anzahl"])) ? 0 : Convert.ToInt32(reader["Anzahl"]);
                        row[SPColumnNames.SPARE_PART_NUMBER] = (System.DBNull.Value.Equals(reader["Artikelnummer"])) ? "" : Convert.ToString(reader["Artikelnummer"]);
                        row[SPColumnNames.SPARE_PART_NAME] = (System.DBNull.Value.Equals(reader["Artikelname"])) ? "" : Convert.ToString(reader["Artikelname"]);
                        row[SPColumnNames.SPARE_PART_ACTION] = (System.DBNull.Value.Equals(reader["Sprachtext"])) ? "" : Convert.ToString(reader["Sprachtext"]);
                        // One GetUserName lookup is made per detail row that has a user ID.
                        row[SPColumnNames.SPARE_PART_USER] = System.DBNull.Value.Equals(reader["ID_Benutzer"]) ? "" : GetUserName(Convert.ToInt32(reader["ID_Benutzer"]));
                        oEvaluationTable.Rows.Add(row);
                    }
    
                    // The last group has no later group change to write its summary, so it is
                    // written here. HasRows is false when no booking matched, and then nothing is
                    // added.
                    if (reader.HasRows)
                    {
                        // fill in the previous maintenance action summary count
                        if (bIncludeSummary)
                        {
                            if (oEvaluationTable.Rows.Count > 0)
                            {
                                row = oEvaluationTable.NewRow();
                                row[SPColumnNames.SORT] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SORT];
                                row[SPColumnNames.ID] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.PARENT_ID];
                                row[SPColumnNames.PARENT_ID] = "0";
                                row[SPColumnNames.RESOURCE_DATE] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.RESOURCE_DATE];
                                row[SPColumnNames.RESOURCE_NAME] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.RESOURCE_NAME];
                                row[SPColumnNames.SPARE_PART_PIECES] = nSparePartNumber;
                                row[SPColumnNames.SPARE_PART_NUMBER] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SPARE_PART_NUMBER];
                                row[SPColumnNames.SPARE_PART_NAME] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SPARE_PART_NAME];
                                row[SPColumnNames.SPARE_PART_ACTION] = oEvaluationTable.Rows[oEvaluationTable.Rows.Count - 1][SPColumnNames.SPARE_PART_ACTION];
                                oEvaluationTable.Rows.Add(row);
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closes the reader whether reading finished or threw; the catch above rethrows
                // the exception unchanged.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return oEvaluationTable;
        }

        /// <summary>
        /// Joins resource, part name, action and spare-part ID with '#'. For example, 7, 12, 3,
        /// "Filter" gives "7#Filter#3#12". A DBNull spare-part ID or action becomes an empty
        /// segment.
        /// </summary>
        private string CreateSparePartTreeID(int nResourceID, object oSpartPartID, object oActionID, object oSparePartName)
        {
            string szspartID = (System.DBNull.Value.Equals(oSpartPartID)) ? "" : Convert.ToString(oSpartPartID);
            string szaction = (System.DBNull.Value.Equals(oActionID)) ? "" : Convert.ToString(oActionID);
            string szsparepartname = (System.DBNull.Value.Equals(oSpartPartID)) ? "" : Convert.ToString(oSparePartName);

            return Convert.ToString(nResourceID) + "#" + szsparepartname + "#" + szaction + "#" + szspartID;
        }

        /// <summary>
        /// Returns a new table with the same columns, since Copy then Clear keeps the schema and
        /// drops the rows. Rows are copied field by field in table order; ROW_NUMBER and any
        /// unlisted columns keep their defaults in the copy.
        /// </summary>
        private DataTable CleanSparePartEvaluation(DataTable oEvaluationTable)
        {
            DataTable oCleanedTable = oEvaluationTable.Copy();
            oCleanedTable.Clear();

            DataRow row;
            string szParentResource = string.Empty;
            // Holds the SORT of the most recent root row reached so far; rows met before any root
            // get default(DateTime).
            DateTime srtTimeNode = new DateTime();

            try
            {
                foreach (DataRow oRow in oEvaluationTable.Rows)
                {
                    // A root row (PARENT_ID "0") sets the sort time for itself and the rows after
                    // it. For example, the order S1(t1), c1, c2, S2(t2) gives c1 and c2 the time
                    // t1.
                    if (Convert.ToString(oRow[SPColumnNames.PARENT_ID]) == "0")
                    {
                        srtTimeNode = Convert.ToDateTime(oRow[SPColumnNames.SORT]);
                    }

                    row = oCleanedTable.NewRow();
                    row[SPColumnNames.SORT] = srtTimeNode;
                    row[SPColumnNames.ID] = oRow[SPColumnNames.ID];
                    row[SPColumnNames.PARENT_ID] = oRow[SPColumnNames.PARENT_ID];
                    row[SPColumnNames.RESOURCE_DATE] = oRow[SPColumnNames.RESOURCE_DATE];
                    row[SPColumnNames.RESOURCE_NAME] = oRow[SPColumnNames.RESOURCE_NAME];
                    row[SPColumnNames.RESOURCE_SHORTCUT] = oRow[SPColumnNames.RESOURCE_SHORTCUT];
                    row[SPColumnNames.RESOURCE_TOTAL_PIECES] = oRow[SPColumnNames.RESOURCE_TOTAL_PIECES];
                    row[SPColumnNames.RESOURCE_TOTAL_CYCLES] = oRow[SPColumnNames.RESOURCE_TOTAL_CYCLES];
                    row[SPColumnNames.RESOURCE_TOTAL_RUNTIME] = oRow[SPColumnNames.RESOURCE_TOTAL_RUNTIME];
                    row[SPColumnNames.SPARE_PART_PIECES] = oRow[SPColumnNames.SPARE_PART_PIECES];
                    row[SPColumnNames.SPARE_PART_NUMBER] = oRow[SPColumnNames.SPARE_PART_NUMBER];
                    row[SPColumnNames.SPARE_PART_NAME] = oRow[SPColumnNames.SPARE_PART_NAME];
                    row[SPColumnNames.SPARE_PART_ACTION] = oRow[SPColumnNames.SPARE_PART_ACTION];
                    row[SPColumnNames.SPARE_PART_USER] = oRow[SPColumnNames.SPARE_PART_USER];

                    oCleanedTable.Rows.Add(row);
                }
            }
            catch
            {
                throw;
            }

            return oCleanedTable;
        }

        /// <summary>
        /// Writes ROW_NUMBER into each row of the passed table in place, in table order. Roots are
        /// numbered "1", "2" and so on; children append ".n" to their parent's number. For example,
        /// root A is "1", its children are "1.1" and "1.2", a child of "1.1" is "1.1.1", and the
        /// next root is "2".
        /// </summary>
        private DataTable CreateSparePartRowNumbers(DataTable oEvaluationTable)
        {
            // Maps each numbered row's ID to its number and child count, so later rows can find
            // their parent.
            Dictionary<string, RowDefinition> dicRowNumbers = new Dictionary<string, RowDefinition>();
            int RootCounter = 1;
            RowDefinition row;

            string szRowNumber;

            foreach (DataRow dr in oEvaluationTable.Rows)
            {
                // create new root row number
                if (Convert.ToString(dr[RSColumnNames.PARENT_ID]) == "0")
                {
                    dr[SPColumnNames.ROW_NUMBER] = Convert.ToString(RootCounter);
                    row = new RowDefinition(Convert.ToString(RootCounter), Convert.ToString(dr[SPColumnNames.ID]), 0);
                    // A duplicate root ID makes Dictionary.Add throw here; this is outside the
                    // try, so the exception leaves the method.
                    dicRowNumbers.Add(row.szID, row);
                    RootCounter++;
                }
                else
                {
                    try
                    {
                        row = dicRowNumbers[Convert.ToString(dr[SPColumnNames.PARENT_ID])];
                        // The child number is the parent's number plus the parent's child count so
                        // far plus one; a parent "2" with one child gives "2.2".
                        szRowNumber = row.szRowNumber + "." + Convert.ToString(row.nCountSubRows + 1);

                        dr[SPColumnNames.ROW_NUMBER] = szRowNumber;
                        row = new RowDefinition(szRowNumber, Convert.ToString(dr[SPColumnNames.ID]), 0);
                        dicRowNumbers.Add(row.szID, row);

                        // get the current row definition for the parent id and increment the SubRow counter
                        RowDefinition currentRow = dicRowNumbers[Convert.ToString(dr[SPColumnNames.PARENT_ID])];
                        // The count is raised only after this child is numbered, so the next
                        // sibling gets the next index.
                        currentRow.nCountSubRows++;
                    }
                    catch
                    {
                        // Reached when the parent ID has not appeared in an earlier row, for
                        // example when a parent follows its children. The row is then numbered as
                        // the next root, sharing RootCounter with real roots.
                        dr[SPColumnNames.ROW_NUMBER] = Convert.ToString(RootCounter);
                        row = new RowDefinition(Convert.ToString(RootCounter), Convert.ToString(dr[SPColumnNames.ID]), 0);
                        dicRowNumbers.Add(row.szID, row);
                        RootCounter++;
                    }
                }
            }
            return oEvaluationTable;
        }
        #endregion

        #region Resource State
        /// <summary>
        /// Fills the passed row with one resource's current state and returns that same row. If the
        /// query returns no row, the row is returned unchanged. If the joins yield several rows,
        /// each overwrites the row, so the last one read wins.
        /// </summary>
        private DataRow CreateActualResourceStateRow(DataRow oEvaluationRow, int nResourceID)
        {
            System.Data.SqlClient.SqlDataReader reader = null;
            double rPieces = 0;
            double rCycles = 0;
            double rTime = 0;

            try
            {
                // Status comes from the Status_Historie row with the highest ID for the resource.
                // Cycles sum counter type 5, pieces sum all other counter types, and runtime sums
                // ZeitInProduktion. iaCount counts maintenance orders whose status is neither 4
                // nor 10. LEFT JOINs keep the resource when any part is missing; the resulting
                // NULLs are handled below.
                string szSQL =    "SELECT r.ID, r.Name, s.Name AS Status, slo.AktuellerOrt, rm2.rPieces, rm1.rCycles, rl.rTime, slz.LebensdauerMenge, slz.LebensdauerTakte, slz.LebensdauerStunden, ia.iaCount " +
                    "FROM [RM].Ressource AS r LEFT JOIN [RM].Stamm_Lagerort AS slo ON r.ID = slo.ID_Ressource " +
                    "LEFT JOIN [RM].Stamm_Laufzeit AS slz ON r.ID = slz.ID_Ressource " +
                    "LEFT JOIN [RM].Status_Historie AS sh1 ON sh1.ID = ( " +
                        "SELECT MAX(sh2.ID) " +
                        "FROM [RM].Status_Historie AS sh2 " +
                        "WHERE sh2.ID_Ressource = " +  Convert.ToString(nResourceID) + ") " +
                    "LEFT JOIN [RM].Status AS s ON sh1.ID_Status = s.ID " +
                    "LEFT JOIN ( " +
                        "SELECT ID_Ressource, SUM(Menge) AS rCycles " +
                        "FROM [RM].Ressource_Menge " +
                        "WHERE ID_CounterType = 5 " +
                        "GROUP BY ID_Ressource) AS rm1 ON r.ID = rm1.ID_Ressource " +
                    "LEFT JOIN ( " +
                        "SELECT ID_Ressource, SUM(Menge) AS rPieces " +
                        "FROM [RM].Ressource_Menge " +
                        "WHERE ID_CounterType <> 5 " +
                        "GROUP BY ID_Ressource ) AS rm2 ON r.ID = rm2.ID_Ressource " +
                    "LEFT JOIN ( " +
                        "SELECT ID_Ressource, SUM(ZeitInProduktion) rTime " +
                        "FROM [RM].Ressource_Laufzeit " +
                        "GROUP BY ID_Ressource) AS rl ON r.ID = rl.ID_Ressource " +
                    "LEFT JOIN ( " +
                        "SELECT ID_Ressource, COUNT(ID) AS iaCount " +
                        "FROM [RM.WARTUNG].Instandhaltungsauftrag " +
                        "WHERE ID_InstandhaltungsauftragsStatus <> 4 AND ID_InstandhaltungsauftragsStatus <> 10 " +
                        "GROUP BY ID_Ressource) AS ia ON r.ID = ia.ID_Ressource " +
                    "WHERE r.ID = " + Convert.ToString(nResourceID);

                using (RENRILIO.Service.BAPI.Utilities.BAPIConnection oDBManager = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    reader = oDBManager.executeSQLReader(szSQL);
                    while (reader.Read())
                    {
                        // Missing sums become 0, so the remaining values below are computed
                        // against zero usage.
                        rPieces = (System.DBNull.Value.Equals(reader["rPieces"])) ? 0 : Convert.ToDouble(reader["rPieces"]);
                        rCycles = (System.DBNull.Value.Equals(reader["rCycles"])) ? 0 : Convert.ToDouble(reader["rCycles"]);
                        // Runtime is divided by 3600; for example, 7200 gives 2. This converted
                        // value is what the remaining-runtime calculation below pairs with
                        // LebensdauerStunden.
                        rTime = (System.DBNull.Value.Equals(reader["rTime"])) ? 0 : (Convert.ToDouble(reader["rTime"]) / 3600f);

                        oEvaluationRow[ASColumnNames.ID] = Convert.ToString(reader["ID"]);
                        oEvaluationRow[ASColumnNames.PARENT_ID] = "0";
                        oEvaluationRow[ASColumnNames.RESOURCE] = (System.DBNull.Value.Equals(reader["Name"])) ? "" : Convert.ToString(reader["Name"]);
                        oEvaluationRow[ASColumnNames.STATE] = (System.DBNull.Value.Equals(reader["Status"])) ? "" : Convert.ToString(reader["Status"]);
                        oEvaluationRow[ASColumnNames.ACTUAL_PLACE] = (System.DBNull.Value.Equals(reader["AktuellerOrt"])) ? "" : Convert.ToString(reader["AktuellerOrt"]);
                        oEvaluationRow[ASColumnNames.TOTAL_PIECES] = rPieces;
                        oEvaluationRow[ASColumnNames.TOTAL_CYCLES] = rCycles;
                        oEvaluationRow[ASColumnNames.TOTAL_RUNTIME] = rTime;
                        // Remaining values come from Utilities.diffDouble of lifetime and used
                        // amount; a missing lifetime gives 0 instead.
                        oEvaluationRow[ASColumnNames.REMAINING_PIECES] = (System.DBNull.Value.Equals(reader["LebensdauerMenge"])) ? 0 : Utilities.Utilities.diffDouble(Convert.ToDouble(reader["LebensdauerMenge"]), rPieces);
                        oEvaluationRow[ASColumnNames.REMAINING_CYCLES] = (System.DBNull.Value.Equals(reader["LebensdauerTakte"])) ? 0 : Utilities.Utilities.diffDouble(Convert.ToDouble(reader["LebensdauerTakte"]), rCycles);
                        oEvaluationRow[ASColumnNames.REMAINING_RUNTIME] = (System.DBNull.Value.Equals(reader["LebensdauerStunden"])) ? 0 : Utilities.Utilities.diffDouble(Convert.ToDouble(reader["LebensdauerStunden"]), rTime);
                        // "Ja" only when at least one counted order exists; a NULL count (no
                        // orders at all) gives "Nein".
                        oEvaluationRow[ASColumnNames.MAINTENANCE_APPLIED] = (System.DBNull.Value.Equals(reader["iaCount"])) ? "Nein" : (Convert.ToInt32(reader["iaCount"]) > 0) ? "Ja" : "Nein";
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return oEvaluationRow;
        }
        #endregion


        #region BDE

        #region Context

        /// <summary>
        /// Runs SetUpEfContextBDE, which sets up the contextBDE that the BDE methods below read.
        /// </summary>
        public void InitializeBDE()
        {
            SetUpEfContextBDE();
        }

        #endregion
        #region Entitys

        /// <summary>
        /// Applies one tracked entity to contextBDE according to its change state and returns the
        /// entity as read back from the context. With a_bSaveImmediately false, a modification
        /// stays pending until SaveChangesBDE is called.
        /// </summary>
        public UpdateResponse UpdateEntityBDE(UpdateObject entityValue, bool a_bSaveImmediately = true)
        {
            // Empty input gets Successful = true together with a "Nothing to do!" error, so a
            // caller checking only Successful sees success.
            if (entityValue == null || entityValue.Data == null)
            {
              return new UpdateResponse(true, entityValue, new ValidationError("", "Nothing to do!"));
            }

            try
            {
                IObjectWithChangeTracker entity = entityValue.Data as IObjectWithChangeTracker;

                // The entity set name, resolved from the entity instance, picks the target set for
                // the add, modify and delete helpers.
                string entitySetName = contextBDE.getEntitySetName(entity);

                ObjectState state = entity.ChangeTracker.State;
                switch (state)
                {
                    case ObjectState.Added:
                        AddEntityBDE(entitySetName, entity);
                        // Re-reads the added entity from the context so the response carries the
                        // context's copy.
                        entity = contextBDE.getItem(entitySetName, entity);
                        break;

                    case ObjectState.Modified:
                        ModifyEntityBDE(entitySetName, entity, a_bSaveImmediately);
                        entity = contextBDE.getItem(entitySetName, entity);
                        // Only modifications are published to ContextSynchronizer; adds and
                        // deletes are not.
                        ContextSynchronizer.publishBDEEntityModified(this, entity);
                        break;

                    case ObjectState.Deleted:
                        DeleteEntityBDE(entitySetName, entity);
                        // Set to null so no refresh runs and the response carries null Data.
                        entity = null;
                        break;

                    default:
                        // Any other state, such as Unchanged, returns before the context is
                        // touched.
                        return new UpdateResponse(true, entityValue, new ValidationError("", "Nothing to do!"));
                }

                // An add is always saved, a modification only with a_bSaveImmediately; an unsaved
                // change must stay in the context until SaveChangesBDE.
                if (entity != null && (a_bSaveImmediately || state == ObjectState.Added))
                {
                    // For the listed types, refreshContext runs SetUpEfContextBDE, so the entity
                    // is fetched again from the context that is current afterwards.
                    refreshContext(entity);
                    entity = contextBDE.getItem(entitySetName, entity);
                }
                entityValue.Data = entity;
        
                return new UpdateResponse()
                {
                    Successful = true,
                    UpdatedData = entityValue
                };
            }
            catch (Exception ex)
            {
                // On any failure, the context setup is run again and the navigation properties of
                // the sent data are reloaded before the error response is built.
                SetUpEfContextBDE();
                contextBDE.reloadNavigationProperties(entityValue.Data as IPrimaryKeyUpdated);
                return CreateUpdateResponseByException(ex);
            }
        }
        /// <summary>
        /// Runs SetUpEfContextBDE only for the ten listed entity types; all other types keep the
        /// current context.
        /// </summary>
        private void refreshContext(IObjectWithChangeTracker entity)
        {
            Type entityType = entity.GetType();
            if (entityType == typeof(BREAKREASONGROUPS) || entityType == typeof(MASCHINE) ||
                entityType == typeof(Benutzer) || entityType == typeof(Arbeitsgang) || 
                entityType == typeof(WORKSTATION) || entityType == typeof(QSInstruction) || 
                entityType == typeof(DefOrderStep) || entityType == typeof(BS) ||
                entityType == typeof(BS_Consumption) || entityType == typeof(BS_User))
            {
                SetUpEfContextBDE();
            }
        }

        /// <summary>
        /// Applies each entry through UpdateEntityBDE with its default immediate save, collecting
        /// one response per entry in input order.
        /// </summary>
        public UpdateResponseList UpdateEntityBDEList(List<UpdateObject> entityList)
        {
            UpdateResponseList urList = new UpdateResponseList();
            foreach (UpdateObject entityValue in entityList)
            {
                // A failed entry does not stop the entries after it.
                UpdateResponse ur = UpdateEntityBDE(entityValue);
                if (!ur.Successful)
                {
                    urList.Successful = false;
                    // One generic error is added per failed entry; the specific error stays in
                    // that entry's UpdateResponse, which is added below.
                    urList.ErrorMessages.Add(new ValidationError("", "Speicherfehler"));
                }
                urList.UpdatedDataList.Add(ur);
            }

            return urList;
        }
        #endregion

        #endregion

        #region Entitys BDE

        #region Benutzer
        /// <summary>
        /// Each getter in these regions builds a data helper over the shared contextBDE and
        /// disposes it when the using block ends.
        /// </summary>
        public int? GetUserID(string userName, string password)
        {
            using (UserData data = new UserData(contextBDE))
            {
                return data.getUserID(userName, password);
            }
        }

        /// <summary>
        /// Looks a user up by name only and returns a short ID, or null as the helper decides.
        /// </summary>
        public short? GetUserIdFromName(string username)
        {
            using (UserData data = new UserData(contextBDE))
            {
                return data.getUserID(username);
            }
        }

        /// <summary>
        /// Returns true on every call, so any reply tells the caller the service answered.
        /// </summary>
        public bool alive()
        {
            return true;
        }

        #endregion

        #region BreakReason
        /// <summary>
        /// The break-reason lookups all take a terminal number and a break reason ID and go through
        /// the same mapping helper.
        /// </summary>
        public bool? IsBreakReasonConditionedByTool(int vttermNum, short breakReasonID)
        {
            using (MappingBreakReasonBreakReasonGroupData data = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                return data.IsBreakReasonConditionedByTool(vttermNum, breakReasonID);
            }
        }

        public string GetBreakReasonConditionedReparaturtext(int vttermNum, short breakReasonID)
        {
            using (MappingBreakReasonBreakReasonGroupData data = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                return data.getBreakReasonConditionedReparaturtext(vttermNum, breakReasonID);
            }
        }

        public string GetBreakReasonConditionedErrorText(int vttermNum, short breakReasonID)
        {
            using (MappingBreakReasonBreakReasonGroupData data = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                return data.GetBreakReasonConditionedErrorText(vttermNum, breakReasonID);
            }
        }

        /// <summary>
        /// A null breakReasonID is passed on to the helper as is.
        /// </summary>
        public ErrorTab GetBreakReasonErrorTabItem(int vttermNum, short? breakReasonID)
        {
            using (MappingBreakReasonBreakReasonGroupData data = new MappingBreakReasonBreakReasonGroupData(contextBDE))
            {
                return data.getBreakReason(vttermNum, breakReasonID);
            }
        }

        #endregion

        #region Counter
        /// <summary>
        /// Returns the behaviour value of a counter class, or null as the helper decides.
        /// </summary>
        public int? GetCounterClassBehavior(int counterClassID)
        {
            using (CounterClassData data = new CounterClassData(contextBDE))
            {
                return data.getCounterClassBehavior(counterClassID);
            }
        }

        #endregion

        #region MDEData
        /// <summary>
        /// MdeDataData also receives the service itself, unlike the other helpers, which get only
        /// the context.
        /// </summary>
        public List<MDEDATA> GetMdeDataUncheckedDateIntervall(DateTime a_datefrom, DateTime a_dateto)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.getMdeDataUncheckedDateIntervall(a_datefrom, a_dateto);
            }
        }

        public List<MDEDATA> GetMdeDataUncheckedIntervall(int a_iMDECounter, int a_iRange)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.getMdeDataUncheckedIntervall(a_iMDECounter, a_iRange);
            }
        }

        public List<MDEDATA> GetMdeDataUncheckedIndexIntervall(int a_iIndex, int a_iRange)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.getMdeDataUncheckedIndexIntervall(a_iIndex, a_iRange);
            }
        }
        public List<MDEDATA> GetUncheckedDataForOrderOnMachine(string a_sordenum, int a_iindex, int a_ivttermnum, int a_iorderstep)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.getUncheckedDataForOrderOnMachine(a_sordenum, a_iindex, a_ivttermnum, a_iorderstep);
            }
        }
        public MDEDATA GetMdeDataForMdeCounter(int a_iMdeCounter)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.getMdeDataForMdeCounter(a_iMdeCounter);
            }
        }

        /// <summary>
        /// a_bSaveImmediately is passed through to the helper unchanged.
        /// </summary>
        public bool CheckMdeData(int a_iMdeCounter, bool a_bSaveImmediately)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.checkMdeData(a_iMdeCounter, a_bSaveImmediately);
            }
        }
        /// <summary>
        /// Piece records for one MDE counter come from a separate helper that gets only the
        /// context.
        /// </summary>
        public List<MDEDATA_Pieces> GetMdeData_PiecesForMdeCounter(int a_iMdeCounter)
        {
            using (MdeDataPiecesData data = new MdeDataPiecesData(contextBDE))
            {
                return data.getMdeDataPiecesForMdeCounter(a_iMdeCounter);
            }
        }

        /// <summary>
        /// Finds an unchecked open item relative to the item passed in.
        /// </summary>
        public MDEDATA LastUncheckedOpenItem(MDEDATA a_curritem)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.lastUncheckedOpenItem(a_curritem);
            }
        }

        /// <summary>
        /// The first, last, next and count calls each build a fresh helper per call over the same
        /// context.
        /// </summary>
        public MDEDATA UncheckedItemFirst()
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.uncheckedItemFirst();
            }
        }

        public MDEDATA UncheckedItemLast()
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.uncheckedItemLast();
            }
        }

        public MDEDATA UncheckedItemNext(MDEDATA a_item)
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.uncheckedItemNext(a_item);
            }
        }

        public int UncheckedItemsCount()
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                return data.uncheckedItemsCount();
            }
        }

        /// <summary>
        /// Asks the helper to clear its MDE data list.
        /// </summary>
        public void ClearMDEDataList()
        {
            using (MdeDataData data = new MdeDataData(contextBDE, this))
            {
                data.clearMDEDataList();
            }
        }

        #endregion

        #region Database
        /// <summary>
        /// Commits changes pending in contextBDE, such as modifications made through
        /// UpdateEntityBDE with a_bSaveImmediately false.
        /// </summary>
        public void SaveChangesBDE()
        {
            contextBDE.SaveChanges();
        }

        #endregion

        #region User

        /// <summary>
        /// Also used by CreateSparePartByMaintenanceAction once per detail row; a null userID is
        /// passed to the helper.
        /// </summary>
        public string GetUserName(int? userID)
        {
            using (UserData data = new UserData(contextBDE))
            {
                return data.getUserName(userID);
            }
        }

        public List<Benutzer> GetAllUsers()
        {
            using (UserData data = new UserData(contextBDE))
            {
                return data.getAllUsers();
            }
        }

        /// <summary>
        /// Fills the passed DataSet through the helper and returns what the helper returns.
        /// </summary>
        public DataSet fillUserStructure(DataSet userStructure)
        {
            using (UserData data = new UserData(contextBDE))
            {
                return data.fillUserStructure(userStructure);
            }
        }

        public Benutzer GetUserComplete(int userID)
        {
            using (UserData data = new UserData(contextBDE))
            {
                return data.getUserComplete(userID);
            }
        }

        /// <summary>
        /// The user-group calls go through UserGroupData in the same per-call way as the user
        /// calls.
        /// </summary>
        public List<Benutzergruppe> GetAllUserGroups()
        {
            using (UserGroupData data = new UserGroupData(contextBDE))
            {
                return data.getAllUserGroups();
            }
        }

        /// <summary>
        /// Fills the passed DataSet with user groups through the helper and returns its result.
        /// </summary>
        public DataSet fillUserGroupStructure(DataSet userGroupStructure)
        {
            using (UserGroupData data = new UserGroupData(contextBDE))
            {
                return data.fillUserGroupStructure(userGroupStructure);
            }
        }

        public Benutzergruppe GetUserGroupComplete(int userGroupID)
        {
            using (UserGroupData data = new UserGroupData(contextBDE))
            {
                return data.getUserGroupComplete(userGroupID);
            }
        }

        public List<Benutzergruppe> GetUserGroupsByUserID(int userID)
        {
            using (UserGroupData data = new UserGroupData(contextBDE))
            {
                return data.getUserGroupsByUserID(userID);
            }
        }

        #endregion
        #endregion
    }
}
