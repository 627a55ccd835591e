/*
 * Builds the lifetime-card and spare-part evaluation tables for a resource.
 * CreateLifetimeCardAddBSInfo reads every production booking of the resource and fills missing
 * states on top-level rows. It writes each day's cycle, piece and runtime totals onto those rows,
 * then calls CreateLifetimeCardByOrders to insert order-change rows. When asked, it also adds a
 * summary row built from loadResourceInfo. CreateLifetimeCardRowNumbers then numbers the rows
 * hierarchically, and small helpers format maintenance values, task type labels and spare-part
 * text. createSparePartEvaluation collects spare-part rows for a resource and, optionally, its
 * sub-resources before sorting and numbering them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.NetworkInformation;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using Renrilio.Model;
using ServiceLog;

namespace RENRILIO.Service.BAPI {
    public partial class BAPIService : IBAPIService, IBAPIServiceRM, IBAPIServiceBDE {

        #region LifetimeCardEvaluation
        /// <summary>
        /// Enriches the top-level rows of oEvaluationTable with per-day booking totals, states and
        /// order data, then adds order-change rows and, for a root resource, one summary row. It
        /// returns the table that comes back from CreateLifetimeCardByOrders, plus the summary row
        /// when one is added.
        /// </summary>
        private DataTable CreateLifetimeCardAddBSInfo(DataTable oEvaluationTable, int nResourceID, bool isRoot) {
            // Reference rows for state lookup: only rows with a non-empty state and a sort value,
            // ordered by sort value, so LastOrDefault on this list gives the latest matching
            // state.
            List<DataRow> rows = oEvaluationTable.Select((oEvaluationTable.Columns[LTCColumnNames.RESOURCE_STATE]) + " IS NOT NULL AND " + ((oEvaluationTable.Columns[LTCColumnNames.RESOURCE_STATE]) + " <> '' AND " + (oEvaluationTable.Columns[LTCColumnNames.SORT] + " IS NOT NULL"))).OrderBy(sr => sr[LTCColumnNames.SORT]).ToList();

            DataTable _dt = null;
            // Declared outside the loop, so a top-level row with an empty SORT value reuses the
            // date of the previous top-level row, or DateTime's default value for the first one.
            DateTime sortDate = new DateTime();

            try {
                // One row per production booking assigned to nResourceID, ordered by start. cycles
                // sums the booking quantities of CounterType.Cycle, and pieces sums those of every
                // other counter type. orderNumber and pieceStep come from the assigned plan data
                // and are DBNull when there is none.
                string szQuery = "SELECT bsp.ID, bsp.Start AS start, bsp.Ende AS finish, bsp.Gesamtmenge_kumuliert AS totalPieces , " +
                                        "bsp.Takte_kumuliert AS totalCycles, bspm2.bspPieces AS pieces, bspm1.bspCycles AS cycles, pdata.ORDERNUM AS orderNumber, " +
                                        "pdata.PIECESTEP AS pieceStep , bsp.ZeitInProduktion AS productionTime, res.Name AS resourceName " +
                                    "FROM [RM].Buchungssatz_Produktion AS bsp  " +
                                    "JOIN [RM].Zuordnung_Buchungssatz_Ressource AS zbr ON bsp.ID	= zbr.ID_Buchungssatz_Prod " +
                                    "JOIN [RM].Ressource AS res ON zbr.ID_Ressource = res.ID " +
                                    "LEFT JOIN WORKSTATION AS w ON bsp.VTTERMNUM = w.VTTERMNUM  " +
                                    "LEFT JOIN (SELECT bspm.ID_Buchungssatz_Produktion,  SUM(bspm.Menge) AS bspCycles " +
                                               "FROM [RM].Buchungssatz_Produktion_Menge AS bspm " +
                                               "WHERE bspm.ID_CounterType = " + (int)CounterType.Cycle + " " +
                                               "GROUP BY bspm.ID_Buchungssatz_Produktion) AS bspm1 ON bspm1.ID_Buchungssatz_Produktion = bsp.ID " +
                                    "LEFT JOIN (SELECT bspm.ID_Buchungssatz_Produktion,  SUM(bspm.Menge) AS bspPieces " +
                                               "FROM [RM].Buchungssatz_Produktion_Menge AS bspm " +
                                               "WHERE bspm.ID_CounterType <> " + (int)CounterType.Cycle + " "+
                                               "GROUP BY bspm.ID_Buchungssatz_Produktion) AS bspm2 ON bspm2.ID_Buchungssatz_Produktion = bsp.ID " +
                                    "LEFT JOIN [RM].Zuordnung_Buchungssatz_Plandata AS zbp ON bsp.ID = zbp.ID_Buchungssatz_Produktion " +
                                    "LEFT JOIN PLANDATA AS pdata ON zbp.CallIndex = pdata.CALLINDEX WHERE zbr.ID_Ressource = " + nResourceID + " Order by bsp.Start";


                // The connection only lives while the query runs; later steps work on the
                // in-memory _dt.
                using (BAPIConnection connection = new BAPIConnection())
                {
                     _dt = connection.executeDataTable(szQuery);
                }

                // tmpResState ends up as the state of the latest-sorted row that has a state, or
                // "" if none has one; only the summary row uses it.
                string tmpResState = "";
                // maxDate collects the latest date seen, from row sort values and from day-end
                // times of bookings, and becomes the summary row's date.
                DateTime maxDate = new DateTime();
                var lastRowWithValidState = rows.LastOrDefault();
                if (lastRowWithValidState != null)
                    tmpResState = lastRowWithValidState[LTCColumnNames.RESOURCE_STATE].ToString();
                foreach (DataRow row in oEvaluationTable.Rows)
                {
                    // Only top-level rows (PARENT_ID "0") are enriched; child rows keep their
                    // values.
                    if (row[LTCColumnNames.PARENT_ID].ToString() != "0")
                        continue;

                    if (!string.IsNullOrEmpty(row[LTCColumnNames.SORT].ToString()))
                    {
                        sortDate = Convert.ToDateTime(row[LTCColumnNames.SORT].ToString());
                        // A top-level row without a state takes the latest state recorded on the
                        // same calendar day; if no such row exists, the state stays empty.
                        if (row[LTCColumnNames.RESOURCE_STATE].ToString() == "")
                        {
                            // Compares year, month and day separately so the time of day is
                            // ignored; because rows is ordered by sort, this picks the last state
                            // of that day.
                            var sameDayStateRow = rows.LastOrDefault(sr => (Convert.ToDateTime(sr[LTCColumnNames.SORT]).Year == sortDate.Year) &&
                                    (Convert.ToDateTime(sr[LTCColumnNames.SORT]).Month == sortDate.Month) &&
                                    (Convert.ToDateTime(sr[LTCColumnNames.SORT]).Day == sortDate.Day));
                            if (sameDayStateRow != null)
                            {
                                row[LTCColumnNames.RESOURCE_STATE] = sameDayStateRow[LTCColumnNames.RESOURCE_STATE].ToString();
                            }
                        }
                    }
                    // Rows with a DBNull sort value are skipped here; a non-date value would throw
                    // and leave the method, since this line is outside the inner try.
                    if ((row[LTCColumnNames.SORT] != DBNull.Value) && (Convert.ToDateTime(row[LTCColumnNames.SORT]) > maxDate))
                            maxDate = Convert.ToDateTime(row[LTCColumnNames.SORT]);

                    try
                    {
                        // Bookings that started on the same calendar day as sortDate, oldest
                        // first. A booking with a null start makes Field<DateTime> throw, and the
                        // empty catch below then leaves this row unchanged.
                        List<DataRow> res = _dt.Rows.Cast<DataRow>().Where(myRow => myRow.Field<DateTime>("start").Year == sortDate.Year &&
                                                           myRow.Field<DateTime>("start").Month == sortDate.Month &&
                                                           myRow.Field<DateTime>("start").Day == sortDate.Day).OrderBy(myRow => myRow.Field<DateTime>("start")).ToList();

                        //remove last element of current day
                        res = res.Take(res.Count - 1).ToList();
                        // The booking with the latest start on that day; it supplies the day's end
                        // time and, for running rows, the order data.
                        DataRow max = _dt.Rows.Cast<DataRow>().Where(myRow => myRow.Field<DateTime>("start").Year == sortDate.Year &&
                                                                              myRow.Field<DateTime>("start").Month == sortDate.Month &&
                                                                              myRow.Field<DateTime>("start").Day == sortDate.Day).OrderByDescending(myRow => myRow.Field<DateTime>("start")).FirstOrDefault();
                        if (max != null)
                        {
                            // The day ends at the last booking's finish, or at its start if it has
                            // no finish yet.
                            DateTime dayDateEnd = Convert.ToDateTime(max["start"]);
                            if (!(max["finish"] == DBNull.Value))
                                dayDateEnd = Convert.ToDateTime(max["finish"]);

                            if (dayDateEnd > maxDate)
                                maxDate = dayDateEnd;

                            // Totals are only written when the shortcut column is empty. The sums
                            // cover the day's bookings without the last one, for example only the
                            // first two of three bookings. With a single booking of the day, all
                            // three totals are 0.
                            if (string.IsNullOrEmpty(row[LTCColumnNames.RESOURCE_SHORTCUT].ToString()))
                            {
                                // Empty cycles, pieces or productionTime values count as 0, so a
                                // booking without counter entries does not stop the sum.
                                double sumTakte = res.Select(myRow => (string.IsNullOrEmpty(myRow["cycles"].ToString()) ? 0 : Convert.ToDouble(myRow["cycles"]))).Sum();
                                double sumPieces = res.Select(myRow => (string.IsNullOrEmpty(myRow["pieces"].ToString()) ? 0 : Convert.ToDouble(myRow["pieces"]))).Sum();

                                double runtime = res.Select(myRow => (string.IsNullOrEmpty(myRow["productionTime"].ToString()) ? 0 : Convert.ToDouble(myRow["productionTime"]))).Sum();
                                // productionTime is summed as seconds and converted to hours with
                                // two decimals; Convert.ToInt32 first rounds the sum to a whole
                                // number of seconds.
                                double runTimeInHours =  Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(runtime));
                                runTimeInHours = Math.Round(runTimeInHours,2);

                                row[LTCColumnNames.RESOURCE_TOTAL_CYCLES] = sumTakte;
                                row[LTCColumnNames.RESOURCE_TOTAL_PIECES] = sumPieces;
                                row[LTCColumnNames.RESOURCE_TOTAL_RUNTIME] = runTimeInHours;

                            }
                            // The state name is mapped back to its id. Only a running row takes
                            // the order number and piece step of the day's last booking, and only
                            // when that booking has an order number.
                            int state = getStateIdForName(row[LTCColumnNames.RESOURCE_STATE].ToString());
                            if (state == (int)RessourceState.running)
                            {
                                if (max["orderNumber"] != DBNull.Value)
                                {
                                    row[LTCColumnNames.RESOURCE_ORDERNUM] = max["orderNumber"];
                                    row[LTCColumnNames.RESOURCE_PLANNING_PIECES] = max["pieceStep"];
                                }
                            }
                        }
                    }
                    catch { 
                    }
                }
                // Order-change rows are inserted and the table comes back re-sorted by SORT, so
                // the lookup below sees them too.
                oEvaluationTable = CreateLifetimeCardByOrders(oEvaluationTable, _dt, nResourceID);
                string szOrdernum = "";
                double nPlanPieces = 0;
                // The last row with a non-empty order number that Select returns supplies the
                // order shown on the summary row.
                var lastOrderRow = oEvaluationTable.Select((oEvaluationTable.Columns[LTCColumnNames.RESOURCE_ORDERNUM]) + " IS NOT NULL AND " + ((oEvaluationTable.Columns[LTCColumnNames.RESOURCE_ORDERNUM]) + " <> ''")).LastOrDefault();
                if (lastOrderRow != null)
                {
                    szOrdernum = lastOrderRow[LTCColumnNames.RESOURCE_ORDERNUM].ToString();
                    nPlanPieces = string.IsNullOrEmpty(lastOrderRow[LTCColumnNames.RESOURCE_PLANNING_PIECES].ToString()) ? 0 : Convert.ToDouble(lastOrderRow[LTCColumnNames.RESOURCE_PLANNING_PIECES]);
                }

                //summary
                if (isRoot && oEvaluationTable.Rows.Count > 1)
                {
                    // ID "R" and SORT set to the current time mark this as the summary row and
                    // place it after the dated rows when sorted by SORT.
                    DataRow summaryRow = oEvaluationTable.NewRow();
                    summaryRow[LTCColumnNames.ID] = "R";
                    summaryRow[LTCColumnNames.SORT] = DateTime.Now;
                    summaryRow[LTCColumnNames.SORT_INDEX] = LTCSortIndex.SUMMARY_ROW;
                    summaryRow[LTCColumnNames.RESOURCE_DATE] = maxDate;
                    summaryRow[LTCColumnNames.RESOURCE_STATE] = tmpResState;
                    // The order number and planned pieces appear on the summary only when the
                    // latest known state is running.
                    if (getStateIdForName(tmpResState) == (int)RessourceState.running)
                    {
                        summaryRow[LTCColumnNames.RESOURCE_ORDERNUM] = szOrdernum;
                        summaryRow[LTCColumnNames.RESOURCE_PLANNING_PIECES] = nPlanPieces;
                    }
                    // The summary totals are the resource's lifetime counters from the database,
                    // not sums of the daily values above.
                    ResourceInfo ri = loadResourceInfo(nResourceID);
                    summaryRow[LTCColumnNames.RESOURCE_NAME] = ri.ResourceName;
                    summaryRow[LTCColumnNames.RESOURCE_TOTAL_CYCLES] = ri.TotalCycles;
                    summaryRow[LTCColumnNames.RESOURCE_TOTAL_PIECES] = ri.TotalPieces;
                    double runTimeInHours = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(ri.TotalRuntime));
                    runTimeInHours = Math.Round(runTimeInHours, 2);
                    summaryRow[LTCColumnNames.RESOURCE_TOTAL_RUNTIME] = runTimeInHours;
                    oEvaluationTable.Rows.Add(summaryRow);
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace; any exception from the query or from
                // building the summary reaches the caller.
                throw;
            }
            return oEvaluationTable;
        }

        /// <summary>
        /// Reads one resource's name and lifetime totals for cycles, pieces and runtime. If no
        /// resource matches, it returns a ResourceInfo built by its default constructor.
        /// </summary>
        private ResourceInfo loadResourceInfo(int resourceID)
        {
            try
            {
                ResourceInfo resInfo = new ResourceInfo();
                // Also selects the latest status (highest status history ID), storage location,
                // lifetime limits and the count of maintenance orders not completed, repealed or
                // finished; createResourceInfo reads only name, pieces, cycles and time from it.
                string szQuery = "SELECT r.ID, " +
                                        "r.Name, " +
                                        "s.Name AS Status, " +
                                        "slo.AktuellerOrt, " +
                                        "rm2.rPieces, " +
                                        "rm1.rCycles, " +
                                        "rl.rTime, " +
                                        "slz.LebensdauerMenge, " +
                                        "slz.LebensdauerTakte, " +
                                        "slz.LebensdauerStunden, " +
                                        "ia.iaCount " +
                                    "FROM [RM].Ressource AS r " +
                                    "LEFT JOIN [RM].Stamm_Lagerort AS slo ON r.ID = slo.ID_Ressource " +
                                    "LEFT JOIN [RM].Stamm_Laufzeit AS slz ON r.ID = slz.ID_Ressource " +
                                    "LEFT JOIN [RM].Status_Historie AS sh1 ON sh1.ID = (SELECT MAX(sh2.ID) " +
                                                                                    "FROM [RM].Status_Historie AS sh2 " +
                                                                                    "WHERE sh2.ID_Ressource = " + Convert.ToString(resourceID) + ") " +
                                    "LEFT JOIN [RM].Status AS s ON sh1.ID_Status = s.ID " +
                                    "LEFT JOIN (SELECT ID_Ressource, SUM(Menge) AS rCycles " +
                                                "FROM [RM].Ressource_Menge " +
                                                "WHERE ID_CounterType = " + (int)CounterType.Cycle + " " +
                                                "GROUP BY ID_Ressource) AS rm1 ON r.ID = rm1.ID_Ressource " +
                                    "LEFT JOIN (SELECT ID_Ressource, SUM(Menge) AS rPieces " +
                                                "FROM [RM].Ressource_Menge " +
                                                "WHERE ID_CounterType <> " + (int)CounterType.Cycle + " " +
                                                "GROUP BY ID_Ressource) AS rm2 ON r.ID = rm2.ID_Ressource " +
                                    "LEFT JOIN (SELECT ID_Ressource, SUM(ZeitInProduktion) rTime " +
                                                "FROM [RM].Ressource_Laufzeit " +
                                                "GROUP BY ID_Ressource) AS rl ON r.ID = rl.ID_Ressource " +
                                    "LEFT JOIN (SELECT ID_Ressource, COUNT(ID) AS iaCount " +
                                                "FROM [RM.WARTUNG].Instandhaltungsauftrag " +
                                                "WHERE ID_InstandhaltungsauftragsStatus <> " + (int)OrderState.Completed + " AND ID_InstandhaltungsauftragsStatus <> " + (int)OrderState.Repealed + " AND ID_InstandhaltungsauftragsStatus <> " + (int)OrderState.finished + " " +
                                                "GROUP BY ID_Ressource) AS ia ON r.ID = ia.ID_Ressource " +
                                    "WHERE r.ID = " + Convert.ToString(resourceID);

                using (BAPIConnection connection = new BAPIConnection()){
                    // The WHERE clause filters on the primary resource ID, so at most one row is
                    // expected; if several came back, the last one would win.
                    SqlDataReader reader = connection.executeSQLReader(szQuery);
                    while (reader.Read())
                    {
                        resInfo = createResourceInfo(reader);
                    }
                    return resInfo;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Maps the current reader row to a ResourceInfo; DBNull totals become 0 and a DBNull name
        /// becomes "", so callers can use the values without null checks.
        /// </summary>
        private ResourceInfo createResourceInfo(SqlDataReader reader)
        {
            ResourceInfo resInfo = new ResourceInfo();
            double pieces = DBNull.Value.Equals(reader["rPieces"]) ? 0 : Convert.ToDouble(reader["rPieces"]);
            double cycles = DBNull.Value.Equals(reader["rCycles"]) ? 0 : Convert.ToDouble(reader["rCycles"]);
            double time = DBNull.Value.Equals(reader["rTime"]) ? 0 : Convert.ToDouble(reader["rTime"]);
            resInfo.TotalPieces = pieces;
            resInfo.TotalCycles = cycles;
            resInfo.TotalRuntime = time;
            resInfo.ResourceName = DBNull.Value.Equals(reader["Name"]) ? "" : reader["Name"].ToString();
            return resInfo;
        }





        /// <summary>
        /// Adds one running-state row to oEvaluationTable each time the order number changes while
        /// walking the bookings in start order, then returns the table sorted by SORT.
        /// </summary>
        private DataTable CreateLifetimeCardByOrders(DataTable oEvaluationTable,DataTable orderInfo, int resourceId) {
            string szOrdernum = "";
            int ordernumId = 0;
            // orderInfo comes from the booking query ordered by start, so a change of order number
            // is detected in time order.
            foreach (DataRow row in orderInfo.Rows)
            {
                string ordernum = row["orderNumber"].ToString();
                // Empty order numbers are skipped without resetting szOrdernum. For the sequence
                // A, "", A only one row is added, while A, B, A adds three.
                if (ordernum != "" && ordernum != szOrdernum)
                {
                    szOrdernum = ordernum;
                    // ordernumId counts order changes per call, starting at 1, and makes the row
                    // IDs unique within this resource.
                    ordernumId++;
                    try
                    {
                        DataRow newRow = oEvaluationTable.NewRow();
                        // The booking start of the first booking of the new order serves as both
                        // sort key and displayed date.
                        newRow[LTCColumnNames.SORT] = row["start"];
                        newRow[LTCColumnNames.RESOURCE_DATE] = row["start"];
                        newRow[LTCColumnNames.RESOURCE_NAME] = row["resourceName"];
                        newRow[LTCColumnNames.RESOURCE_ORDERNUM] = ordernum;
                        newRow[LTCColumnNames.RESOURCE_STATE] = getStateNameForId(Convert.ToInt32(RessourceState.running));
                        newRow[LTCColumnNames.RESOURCE_PLANNING_PIECES] = row["pieceStep"];
                        // The ID has the form O#resourceId-n, for example O#12-3 for the third
                        // order change of resource 12.
                        newRow[LTCColumnNames.ID] = "O" + '#' + resourceId +'-'+ordernumId;
                        newRow[LTCColumnNames.MAINTENANCE_TASK_NAME] = "Auftragswechsel " + row["ID"];
                        oEvaluationTable.Rows.Add(newRow);
                    }
                    catch {
                    }  
                }
            }
            // Sorting by SORT places the order rows between the existing dated rows.
            return Utilities.Utilities.sort(oEvaluationTable, oEvaluationTable.Columns[LTCColumnNames.SORT].ColumnName);
        }

        /// <summary>
        /// Assigns ROW_NUMBER in table order: top-level rows get 1, 2, 3 and so on, and a child
        /// gets its parent's number plus a running index, so the first child of row 2 gets 2.1.
        /// </summary>
        private DataTable CreateLifetimeCardRowNumbers(DataTable oEvaluationTable) {
            // Maps each row ID to its RowDefinition so children can find their parent's number and
            // sub-row count. IDs must be unique: a repeated ID makes Add throw, and that exception
            // leaves the method.
            Dictionary<string, RowDefinition> tmpRowNumbers = new Dictionary<string, RowDefinition>();
            int rowNumber = 1;

            try
            {
                foreach (DataRow row in oEvaluationTable.Rows)
                {
                    // Convert.ToString is used so a DBNull parent ID becomes "" and goes to the
                    // child branch instead of throwing.
                    if (Convert.ToString(row[LTCColumnNames.PARENT_ID]) == "0")
                    {
                        row[LTCColumnNames.ROW_NUMBER] = Convert.ToString(rowNumber);
                        RowDefinition aux = new RowDefinition(Convert.ToString(rowNumber), Convert.ToString(row[LTCColumnNames.ID]), 0);
                        tmpRowNumbers.Add(aux.szID, aux);
                        rowNumber++;
                    }
                    else
                    {

                        try
                        {
                            // The parent must appear earlier in table order; otherwise the
                            // dictionary lookup throws and the catch below numbers the row as a
                            // top-level row.
                            RowDefinition parent = tmpRowNumbers[Convert.ToString(row[LTCColumnNames.PARENT_ID])];

                            // The new number uses the parent's current sub-row count plus one, and
                            // the count is raised only after the child is stored.
                            string _rowNumber = parent.szRowNumber + "." + Convert.ToString(parent.nCountSubRows + 1);
                            row[LTCColumnNames.ROW_NUMBER] = _rowNumber;
                            RowDefinition aux = new RowDefinition(_rowNumber, Convert.ToString(row[LTCColumnNames.ID]), 0);
                            tmpRowNumbers.Add(aux.szID, aux);
                            parent.nCountSubRows++;
                        }
                        catch
                        {
                            // Fallback for rows whose parent is unknown: they take the next
                            // top-level number and share the top-level counter.
                            row[LTCColumnNames.ROW_NUMBER] = Convert.ToString(rowNumber);
                            RowDefinition aux = new RowDefinition(Convert.ToString(rowNumber), Convert.ToString(row[LTCColumnNames.ID]), 0);
                            tmpRowNumbers.Add(aux.szID, aux);
                            rowNumber++;
                        }

                    }

                }
            }
            catch {
                throw;
            }
                // Row numbers are written into the rows of the passed table, which is then
                // returned.
                return oEvaluationTable;

            }

        #endregion

        #region BasicData
        /// <summary>
        /// Returns "IO" for a result of 1 and "NIO" for any other value, including 0 and negative
        /// numbers.
        /// </summary>
        private string GetMaintenanceTaskResult(int nResult) {
            return (nResult == 1) ? "IO" : "NIO";
        }

        private string getValueFieldForMaintenanceTask(object oMachineCareType, object oAllCounterClasses, object oOnlyClockSignal, object oMachineCareValue) {
            string szValue = "";
            try {
                if (!DBNull.Value.Equals(oMachineCareType)) {
                    int nType = Convert.ToInt32(oMachineCareType);
                }
            }
            catch { }
            return szValue;
        }




        /// <summary>
        /// Returns the actual value as the pieces figure, only for machine-care tasks. The cycle
        /// type counts only when its all-counter-classes flag is set, while the pieces type always
        /// counts. Every other case, and a DBNull value, gives "".
        /// </summary>
        private string getPiecesForMaintenance(SqlDataReader reader) {
            string szValue = "";
            // Convert.ToInt32 throws on a DBNull task type, and there is no catch here, so the
            // reader row must have one.
            if (Convert.ToInt32(reader["ID_InstandhaltungsauftragsTyp"]) == MaintenanceTaskType.MACHINE_CARE) {
                if (!DBNull.Value.Equals(reader["ID_Typ"])) {
                    int nType = Convert.ToInt32(reader["ID_Typ"]);
                    if (nType == (int)WearControlType.Cycle) {
                        // A DBNull flag counts as false, so the value is only taken when the flag
                        // is explicitly true.
                        bool bAllCounterClasses = (!DBNull.Value.Equals(reader["AlleZaehlerKlassen"])) && Convert.ToBoolean(reader["AlleZaehlerKlassen"]);
                        if (bAllCounterClasses) {
                            szValue = (DBNull.Value.Equals(reader["Wert_Ist"])) ? "" : Convert.ToString(reader["Wert_Ist"]);
                        }
                    }
                    else if (nType == (int)WearControlType.Piecess) {
                        szValue = (DBNull.Value.Equals(reader["Wert_Ist"])) ? "" : Convert.ToString(reader["Wert_Ist"]);
                    }
                }
            }
            return szValue;
        }

        /// <summary>
        /// Returns the actual value as the cycles figure, only for machine-care tasks of the cycle
        /// type whose only-clock-signal flag is true; otherwise "".
        /// </summary>
        private string getCyclesForMaintenance(SqlDataReader reader) {
            string szValue = "";
            if (Convert.ToInt32(reader["ID_InstandhaltungsauftragsTyp"]) == MaintenanceTaskType.MACHINE_CARE) {
                if (!DBNull.Value.Equals(reader["ID_Typ"])) {
                    int nType = Convert.ToInt32(reader["ID_Typ"]);
                    if (nType == (int)WearControlType.Cycle) {
                        bool bOnlyClockSignal = (!DBNull.Value.Equals(reader["NurTaktSignal"])) && Convert.ToBoolean(reader["NurTaktSignal"]);
                        if (bOnlyClockSignal) {
                            szValue = (DBNull.Value.Equals(reader["Wert_Ist"])) ? "" : Convert.ToString(reader["Wert_Ist"]);
                        }
                    } 
                }
            }
            return szValue;
        }

        /// <summary>
        /// Formats a maintenance task's value for display. Preventive maintenance uses the wear
        /// control type to pick the unit, a maintenance task shows its date, and any other type, an
        /// unhandled case or any exception gives "".
        /// </summary>
        private string GetMaintenanceTaskValue(int nMaintenanceTaskType, object oMachineCareType, object oAllCounterClasses, object oOnlyClockSignal, object oMachineCareValue, object oMachineCareDate) {
            try {
                if (nMaintenanceTaskType == (int)MaintenanceType.iaPreventiveMaintenance) {
                    if (!DBNull.Value.Equals(oMachineCareType)) {

                        switch (Convert.ToInt32(oMachineCareType)) {
                            case (int)WearControlType.Cycle:
                                // Both flags treat DBNull as false; when both are true, the
                                // all-counter-classes branch wins and the unit is [Stk.].
                                bool bAllCounterClasses = (!DBNull.Value.Equals(oAllCounterClasses)) && Convert.ToBoolean(oAllCounterClasses);
                                bool bOnlyClockSignal = (!DBNull.Value.Equals(oOnlyClockSignal)) && Convert.ToBoolean(oOnlyClockSignal);
                                
                                if (bAllCounterClasses) {
                                    return Convert.ToString(oMachineCareValue) + " [Stk.]";
                                }
                                else if (bOnlyClockSignal) {
                                    return Convert.ToString(oMachineCareValue) + " [Takte]";
                                }
                                // A cycle type with neither flag set falls out of the switch and
                                // returns "".
                                break;

                            case (int)WearControlType.Date:
                                return Convert.ToString(oMachineCareDate);
                            case (int)WearControlType.Runtime:
                                // Runtime values are stored in seconds and shown in hours rounded
                                // to two decimals, followed by " [h]"; a DBNull value gives "".
                                if (!DBNull.Value.Equals(oMachineCareValue))
                                {
                                    double runTimeInHours = Utilities.Utilities.convertSecondsToHours(Convert.ToInt32(oMachineCareValue));
                                    runTimeInHours = Math.Round(runTimeInHours, 2);
                                    return Convert.ToString(runTimeInHours)+' '+ "[h]";
                                }
                                break;
                            // The free type has no value to show and returns "".
                            case (int)WearControlType.Free:

                                break;
                        } 
                    }
                }
                else if (nMaintenanceTaskType == (int)MaintenanceType.iaMaintenanceTask) {
                    // For this task type the due date is the shown value; Convert.ToString turns
                    // DBNull into "".
                    return Convert.ToString(oMachineCareDate);
                }
                return "";
            }
            catch {
                return "";
            }
        }

        /// <summary>
        /// Builds a short label from the type prefix and the task ID, for example R 17 for a
        /// maintenance task and W 17 for preventive maintenance; unknown types give "".
        /// </summary>
        private string GetMaintenanceTaskTypeName(int nMaintenanceTaskTypeID, int nMaintenanceTaskID) {
            try {
                switch (nMaintenanceTaskTypeID) {
                    case (int)MaintenanceType.iaMaintenanceTask:
                        return "R " + Convert.ToString(nMaintenanceTaskID);
                    case (int)MaintenanceType.iaPreventiveMaintenance:
                        return "W " + Convert.ToString(nMaintenanceTaskID);
                    default:
                        return "";
                }
            }
            catch {
                return "";
            }
        }

        /// <summary>
        /// Joins count, name and state into one text, for example 2, Seal and new give "2x Seal
        /// new". If all three are DBNull it returns "", but a partial set keeps the separators, so
        /// a missing count gives "x Seal new".
        /// </summary>
        private string GetSparePartString(object oCount, object oSparePartName, object oState) {
            string szCount = (DBNull.Value.Equals(oCount)) ? "" : Convert.ToString(oCount);
            string szSparePartName = (DBNull.Value.Equals(oSparePartName)) ? "" : Convert.ToString(oSparePartName);
            string szState = (DBNull.Value.Equals(oState)) ? "" : Convert.ToString(oState);
            if (szCount == "" && szSparePartName == "" && szState == "") {
                return "";
            }
            return szCount + "x " + szSparePartName + " " + szState;
        }
        #endregion
        
        #region SpareParts
        
        /// <summary>
        /// Fills spare-part rows for the resource, with sub-resources if requested, and returns a
        /// new table sorted by SORT and numbered.
        /// </summary>
        public DataTable createSparePartEvaluation(DataTable oEvaluationTable, int nResourceID, bool bLoadSubResources, bool bIncludeSummary) {

            // The SORT column becomes DateTime before any rows are added, so later sorting
            // compares dates rather than text; ADO.NET only allows this change while the column
            // holds no data.
            oEvaluationTable.Columns[LTCColumnNames.SORT].DataType = System.Type.GetType("System.DateTime");
            oEvaluationTable = CreateSparePartRows(oEvaluationTable, nResourceID, bLoadSubResources, bIncludeSummary);
            if (bIncludeSummary) {
                DataView dv = oEvaluationTable.DefaultView;
                // With a summary, rows are grouped by resource, spare part, action and parent,
                // then ordered by SORT. This grouping must happen before CleanSparePartEvaluation
                // receives the table.
                dv.Sort = string.Format("{0} ASC, {1} ASC, {2} ASC, {3} ASC, {4} ASC", oEvaluationTable.Columns[SPColumnNames.RESOURCE_NAME].ColumnName, oEvaluationTable.Columns[SPColumnNames.SPARE_PART_NAME].ColumnName, oEvaluationTable.Columns[SPColumnNames.SPARE_PART_ACTION].ColumnName, oEvaluationTable.Columns[SPColumnNames.PARENT_ID].ColumnName, oEvaluationTable.Columns[SPColumnNames.SORT].ColumnName);
                oEvaluationTable = Utilities.Utilities.createTable(dv);
                oEvaluationTable = CleanSparePartEvaluation(oEvaluationTable);
            }
            // The final order is by SORT alone, and row numbers are assigned in that order.
            DataView dv2 = oEvaluationTable.DefaultView;
            dv2.Sort = string.Format("{0} ASC", oEvaluationTable.Columns[SPColumnNames.SORT].ColumnName);
            oEvaluationTable = Utilities.Utilities.createTable(dv2);
            oEvaluationTable = CreateSparePartRowNumbers(oEvaluationTable);
            return oEvaluationTable;
        }

        /// <summary>
        /// Adds the spare-part rows of one resource and then, depth-first, those of every
        /// sub-resource. The recursion only ends if the resource hierarchy has no cycles.
        /// </summary>
        private DataTable CreateSparePartRows(DataTable oEvaluationTable, int nResourceID, bool bLoadSubResources, bool bIncludeSummary) {
            oEvaluationTable = CreateSparePartByMaintenanceAction(oEvaluationTable, nResourceID, bIncludeSummary);
            if (bLoadSubResources) {
                List<int> subResourceIDs = getSubResources(nResourceID);
                foreach (int resource in subResourceIDs) {
                    // The same flags are passed down, so sub-resources of sub-resources are loaded
                    // too, and each level adds its rows to the same table.
                    oEvaluationTable = CreateSparePartRows(oEvaluationTable, resource, bLoadSubResources, bIncludeSummary);
                }

            }
            return oEvaluationTable;
        }
        #endregion


    }


}
