/*
 * Builds a maintenance evaluation for a resource and every resource reachable below it, and writes
 * rows into the "Resource" and "MaintenanceTask" tables of a DataSet the caller supplies. The
 * public method first walks the resource structure depth-first. For each resource it runs one SQL
 * query for counters, lifetime limits and status, and another for its maintenance assignments,
 * collecting the results in _resourceInfos. Only after that walk do two fill passes turn the
 * collected objects into display strings: resource rows first, then task rows linked to their
 * resource by ID. Each query opens and disposes its own BAPIConnection, so no connection is shared
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class ActualResourceStateEvaluation : IDisposable
    {
        /// <summary>
        /// Column positions in the Resource table. Rows are written by index, so the table passed
        /// in must have its columns in exactly this order.
        /// </summary>
        private class ResourceColumnIDs
        {
            public static readonly int PARENT_ID = 0;
            public static readonly int ID = 1;
            public static readonly int ROW_NUMBER = 2;
            public static readonly int RESOURCE = 3;
            public static readonly int STATE = 4;
            public static readonly int ACTUAL_PLACE = 5;
            public static readonly int TOTAL_PIECES = 6;
            public static readonly int TOTAL_CYCLES = 7;
            public static readonly int TOTAL_RUNTIME = 8;
            public static readonly int REMAINING_PIECES = 9;
            public static readonly int REMAINING_CYCLES = 10;
            public static readonly int REMAINING_RUNTIME = 11;
            public static readonly int MAINTENANCE_APPLIED = 12;
        }
        /// <summary>
        /// Column positions in the MaintenanceTask table, used by index in the same way, so the
        /// table's column order must match.
        /// </summary>
        private class MaintenanceTaskColumnIDs
        {
            public static readonly int PARENT_ID = 0;
            public static readonly int ID = 1;
            public static readonly int MACHINE_CARE_NAME = 2;
            public static readonly int INTERVAL = 3;
            public static readonly int DATE_LAST_MAINTENANCE_TASK = 4;
            public static readonly int VALUE_LAST_MAINTENANCE_TASK = 5;
            public static readonly int STATE_LAST_MAINTENANCE_TASK = 6;
            public static readonly int VALUE_NEXT_MAINTENANCE_TASK = 7;
            public static readonly int DIFFERENCE = 8;
        }

        /// <summary>
        /// createResourceInfo assigns this to every ResourceInfo, sub-resources included, so all
        /// resource rows carry the same parent ID and the tree is listed flat.
        /// </summary>
        private const string BASE_PARENT_ID = "0";

        private BAPIService _bapiService;

        /// <summary>
        /// fillResourceInfos fills this depth-first and both fill passes read it. Nothing in this
        /// class clears it, so a second call on the same instance appends to the entries from the
        /// first call.
        /// </summary>
        private List<ResourceInfo> _resourceInfos = new List<ResourceInfo>();


        public ActualResourceStateEvaluation(BAPIService bapiService)
        {
            _bapiService = bapiService;
        }

        /// <summary>
        /// Order matters: fillResourceInfos must run first, because both fill passes only read
        /// _resourceInfos. The DataSet that was passed in is returned.
        /// </summary>
        public DataSet fillActualResourceEvaluationStructureForResource(DataSet evaluationStructure, int resourceID)
        {
            fillResourceInfos(resourceID);
            // Each fill method adds its rows to the table it is given and returns that same
            // instance, so workTable refers to the very table it is then merged into.
            DataTable workTable = this.fillResourceEvaluation(evaluationStructure.Tables["Resource"]);

            evaluationStructure.Tables["Resource"].Merge(workTable);
			workTable = this.fillMaintenancTaskEvaluation(evaluationStructure.Tables["MaintenanceTask"]);
            evaluationStructure.Tables["MaintenanceTask"].Merge(workTable);
			return evaluationStructure;
        }

        /// <summary>
        /// Pre-order recursion: the resource is loaded and appended before its children are
        /// queried, so a parent always precedes its sub-resources in _resourceInfos and in the
        /// output. The recursion stops at resources for which loadSubResourceIDs returns an empty
        /// list.
        /// </summary>
        private void fillResourceInfos(int baseResourceID)
        {
            ResourceInfo resourceInfo = loadResourceInfo(baseResourceID);
            _resourceInfos.Add(resourceInfo);
            List<int> subResourceIDs = loadSubResourceIDs(baseResourceID);
            subResourceIDs.ForEach(r => { this.fillResourceInfos(r); });
        }

        /// <summary>
        /// Returns a default-constructed ResourceInfo when no row matches the ID. If the joins
        /// yield several rows, the last one read wins, because each row overwrites result.
        /// </summary>
        private ResourceInfo loadResourceInfo(int resourceID)
        {
            try
            {
                ResourceInfo result = new ResourceInfo();
                  // Each aggregate comes from its own grouped subquery joined on the resource ID,
                  // so a resource with no quantity, runtime or order rows gets NULLs, which
                  // createResourceInfo turns into zero. Quantities with counter type 5 are summed
                  // as rCycles, and all other counter types as rPieces.
                  string statement = "SELECT r.ID, r.Name, s.Name AS Status, slo.AktuellerOrt, rm2.rPieces, rm1.rCycles, rl.rTime, slz.LebensdauerMenge, slz.LebensdauerTakte, slz.LebensdauerStunden, ia.iaCount ";
				statement += "FROM [RM].Ressource AS r ";
				statement += "LEFT JOIN [RM].Stamm_Lagerort AS slo ON r.ID = slo.ID_Ressource ";
				statement += "LEFT JOIN [RM].Stamm_Laufzeit AS slz ON r.ID = slz.ID_Ressource ";
				// The status shown is the one from the history row with the highest ID for this
				// resource.
				statement += "LEFT JOIN [RM].Status_Historie AS sh1 ON sh1.ID = ";
                  statement += "(SELECT MAX(sh2.ID) ";
                                    statement += "FROM [RM].Status_Historie AS sh2 ";
                                    statement += "WHERE sh2.ID_Ressource = " + Convert.ToString(resourceID) + ") ";
				statement += "LEFT JOIN [RM].Status AS s ON sh1.ID_Status = s.ID ";
				statement += "LEFT JOIN (SELECT ID_Ressource, SUM(Menge) AS rCycles ";
				statement += "            FROM [RM].Ressource_Menge ";
				statement += "            WHERE ID_CounterType = 5 ";
				statement += "            GROUP BY ID_Ressource) AS rm1 ON r.ID = rm1.ID_Ressource ";
				statement += "LEFT JOIN (SELECT ID_Ressource, SUM(Menge) AS rPieces ";
				statement += "            FROM [RM].Ressource_Menge ";
				statement += "            WHERE ID_CounterType <> 5 ";
				statement += "            GROUP BY ID_Ressource) AS rm2 ON r.ID = rm2.ID_Ressource ";
				statement += "LEFT JOIN (SELECT ID_Ressource, SUM(ZeitInProduktion) rTime ";
				statement += "            FROM [RM].Ressource_Laufzeit ";
				statement += "            GROUP BY ID_Ressource) AS rl ON r.ID = rl.ID_Ressource ";
				// iaCount counts orders whose status is not 4, 7 or 10; createResourceInfo only
				// checks whether it is above zero.
				statement += "LEFT JOIN (SELECT ID_Ressource, COUNT(ID) AS iaCount ";
				statement += "            FROM [RM.WARTUNG].Instandhaltungsauftrag ";
				statement += "            WHERE ID_InstandhaltungsauftragsStatus <> 4 AND ID_InstandhaltungsauftragsStatus <> 7 AND ID_InstandhaltungsauftragsStatus <> 10 ";
				statement += "            GROUP BY ID_Ressource) AS ia ON r.ID = ia.ID_Ressource ";
				statement += "WHERE r.ID = " + Convert.ToString(resourceID);

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(statement);
                    while (sqlDataReader.Read())
                    {
                        result = createResourceInfo(sqlDataReader);
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private ResourceInfo createResourceInfo(System.Data.SqlClient.SqlDataReader reader)
        {
            ResourceInfo newResourceInfo = new ResourceInfo();
            double pieces = (DBNull.Value.Equals(reader["rPieces"]) ? 0.0 : Convert.ToDouble(reader["rPieces"]));
            double cycles = (DBNull.Value.Equals(reader["rCycles"]) ? 0.0 : Convert.ToDouble(reader["rCycles"]));
            // rTime is divided by 3600 before use, so 7200 becomes a TotalRuntime of 2.0, and
            // LebensdauerStunden is later compared against this converted value.
            double hours = (DBNull.Value.Equals(reader["rTime"]) ? 0.0 : Convert.ToDouble(reader["rTime"]) / 3600.0);
            newResourceInfo.ID = Convert.ToString(reader["ID"]);
            newResourceInfo.ParentID = BASE_PARENT_ID;
            newResourceInfo.ResourceName = (DBNull.Value.Equals(reader["Name"]) ? String.Empty : Convert.ToString(reader["Name"]));
            newResourceInfo.ResourceState = (DBNull.Value.Equals(reader["Status"]) ? String.Empty : Convert.ToString(reader["Status"]));
            newResourceInfo.ActualPlace = (DBNull.Value.Equals(reader["AktuellerOrt"]) ? String.Empty : Convert.ToString(reader["AktuellerOrt"]));
            newResourceInfo.TotalPieces = pieces;
            newResourceInfo.TotalCycles = cycles;
            newResourceInfo.TotalRuntime = hours;
            // Each remaining value stays 0.0 when its lifetime column is NULL, in which case
            // diffDouble is not called at all.
            newResourceInfo.RemainingPieces = (DBNull.Value.Equals(reader["LebensdauerMenge"]) ? 0.0 : Utilities.Utilities.diffDouble(Convert.ToDouble(reader["LebensdauerMenge"]), pieces));
            newResourceInfo.RemainingCycles = (DBNull.Value.Equals(reader["LebensdauerTakte"]) ? 0.0 : Utilities.Utilities.diffDouble(Convert.ToDouble(reader["LebensdauerTakte"]), cycles));
            newResourceInfo.RemainingRuntime = (DBNull.Value.Equals(reader["LebensdauerStunden"]) ? 0.0 : Utilities.Utilities.diffDouble(Convert.ToDouble(reader["LebensdauerStunden"]), hours));
            // Both NULL and a count of zero give false; any positive count gives true.
            newResourceInfo.MaintenanceApplied = (DBNull.Value.Equals(reader["iaCount"]) ? 0 : Convert.ToInt32(reader["iaCount"]) > 0 ? 1 : 0) != 0;
            // Runs a further query for this resource while the caller's reader is still being
            // read; loadAndAddMaintenanceTasks opens its own BAPIConnection for it.
            newResourceInfo = loadAndAddMaintenanceTasks(newResourceInfo);
            return newResourceInfo;
        }

        private ResourceInfo loadAndAddMaintenanceTasks(ResourceInfo resourceInfo)
        {
            try
            {
                string statement = "";

				// Yields one row per maintenance assignment of the resource, or more if
				// Wartungsintervall_Takt holds several rows for the interval. Each row combines
				// the interval settings, the open order picked below and the latest finished
				// order, which is the highest order ID in status 4. That order's newest history
				// ErstelltAm becomes finishedMaxErstelltAm.
				statement += "SELECT zwr.Name, wi.KeineAngaben, wi.ID_Typ, wi.calculateIntervalByLastTarget, wit.AlleZaehlerklassen, wit.NurTaktSignal, zwr.ID, ";
				statement += " wi.Intervall, ";
				statement += " llia.ID, llia.WartungAm as finishedWartungAm, iai.MaxErstelltAm as finishedMaxErstelltAm , llia.Wert_Soll as finishedWert_Soll, llia.Wert_Ist as finishedWert_Ist, ";
                // Three selected columns are named ID (zwr.ID, llia.ID, ia.ID). Reading
                // reader["ID"] by name returns the first of them, the assignment ID, which
                // createMaintenanceTaskInfo stores as the task ID.
                statement += " ia.ID, ihs.Name AS Status, ia.WartungAm, ia.Wert_Soll  ";
				statement += " FROM [RM.WARTUNG].Zuordnung_Wartung_Ressource AS zwr  ";
				statement += "  JOIN [RM.WARTUNG].Wartungsintervall AS wi ON zwr.ID_Wartungsintervall = wi.ID  ";
				statement += "  JOIN [RM.WARTUNG].Wartungstyp AS wt ON wi.ID_Typ = wt.ID  ";
				// The lowest ID among orders not in status 4, 7 or 10 is taken as the current open order
				// per assignment, and supplies Status, WartungAm and Wert_Soll.
				statement += " LEFT JOIN (select min(id) as ID, ID_Ressource, ID_Zuordnung_Wartung_Ressource  ";
				statement += " FROM [RM.WARTUNG].Instandhaltungsauftrag  ";
				statement += " WHERE ID_InstandhaltungsauftragsStatus <> 4 AND ID_InstandhaltungsauftragsStatus <> 7 AND ID_InstandhaltungsauftragsStatus <> 10  ";
				statement += " GROUP BY ID_Ressource, ID_Zuordnung_Wartung_Ressource) as liax ";
				statement += " on liax.ID_Ressource = zwr.ID_Ressource and liax.ID_Zuordnung_Wartung_Ressource = zwr.ID ";
				statement += " left JOIN [RM.WARTUNG].Instandhaltungsauftrag AS ia ON liax.ID = ia.ID ";
				statement += " left JOIN [RM.WARTUNG].InstandhaltungsauftragsTyp AS iat ON ia.ID_InstandhaltungsauftragsTyp = iat.ID  ";
				statement += " left JOIN [RM.WARTUNG].InstandhaltungsauftragsStatus AS ihs ON ihs.ID = ia.ID_InstandhaltungsauftragsStatus  ";
				statement += " LEFT JOIN [RM.WARTUNG].Wartungsintervall_Takt AS wit ON wit.ID_Wartungsintervall = wi.ID  ";
				statement += " LEFT JOIN (select max(id) as ID, ID_Ressource, ID_Zuordnung_Wartung_Ressource FROM [RM.WARTUNG].Instandhaltungsauftrag WHERE ID_InstandhaltungsauftragsStatus = 4 GROUP BY ID_Ressource, ID_Zuordnung_Wartung_Ressource) as lia ";
				statement += " on lia.ID_Ressource = zwr.ID_Ressource and lia.ID_Zuordnung_Wartung_Ressource = zwr.ID ";
				statement += " left JOIN [RM.WARTUNG].Instandhaltungsauftrag AS llia ON lia.ID = llia.ID  ";
				statement += " left JOIN  ";
				statement += "  ";
				statement += "(SELECT ID_Instandhaltungsauftrag, MAX(ErstelltAm) AS MaxErstelltAm ";
				statement += "FROM [RM.WARTUNG].Instandhaltung_Historie  ";
				statement += "GROUP BY ID_Instandhaltungsauftrag ";
				statement += ") AS iai ON iai.ID_Instandhaltungsauftrag = llia.ID  " ;
				// resourceInfo.ID is the ID string read from the Ressource row, so the tasks
				// attach to the resource loaded just before.
				statement += "WHERE zwr.ID_Ressource =  " + resourceInfo.ID;

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(statement);
                    while (sqlDataReader.Read())
                    {
                        MaintenanceTaskInfo newMaintenanceTaskInfo = createMaintenanceTaskInfo(sqlDataReader);
                        resourceInfo.addMaintenanceTaskInfo(newMaintenanceTaskInfo);
                    }
                    return resourceInfo;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sentinels mark fields that do not apply: -1 for counter values, default(DateTime) for
        /// dates, and -1 as the care type when ID_Typ is NULL. Only the fields that match the care
        /// type, and for counters the OnlyClockSignals flag, are overwritten. A type matching no
        /// case, such as -1, keeps every sentinel.
        /// </summary>
        private MaintenanceTaskInfo createMaintenanceTaskInfo(System.Data.SqlClient.SqlDataReader reader)
        {
            MaintenanceTaskInfo maintenanceTaskInfo = new MaintenanceTaskInfo();
            maintenanceTaskInfo.ID = Convert.ToString(reader["ID"]);
			maintenanceTaskInfo.Name = (DBNull.Value.Equals(reader["Name"]) ? String.Empty : Convert.ToString(reader["Name"]));
			maintenanceTaskInfo.KeineAngabe = (!DBNull.Value.Equals(reader["KeineAngaben"]) && Convert.ToBoolean(reader["KeineAngaben"]));
			maintenanceTaskInfo.Interval = (DBNull.Value.Equals(reader["Intervall"]) ? 0 : Convert.ToInt32(reader["Intervall"]));
			maintenanceTaskInfo.MaschineCareType = (DBNull.Value.Equals(reader["ID_Typ"]) ? -1 : Convert.ToInt32(reader["ID_Typ"]));
			maintenanceTaskInfo.AllCounterClasses = (!DBNull.Value.Equals(reader["AlleZaehlerklassen"]) && Convert.ToBoolean(reader["AlleZaehlerklassen"]));
            maintenanceTaskInfo.OnlyClockSignals = (!DBNull.Value.Equals(reader["NurTaktSignal"]) && Convert.ToBoolean(reader["NurTaktSignal"]));
            maintenanceTaskInfo.CalculateIntervalByLastTarget = (!DBNull.Value.Equals(reader["calculateIntervalByLastTarget"]) && Convert.ToBoolean(reader["calculateIntervalByLastTarget"]));
            // The reader's name lookup falls back to a case-insensitive match, so this name finds
            // the alias finishedMaxErstelltAm.
            maintenanceTaskInfo.FinishedDate = Utilities.Utilities.ifIsNullDateTime(reader["FinishedMaxErstelltAm"]);
			maintenanceTaskInfo.FinishedDateTarget = default(DateTime);
            maintenanceTaskInfo.FinishedPieces = -1;
			maintenanceTaskInfo.FinishedCycles = -1;
			maintenanceTaskInfo.FinishedOperatingHours = -1;

			// Values here come from the latest finished order. Wert_Soll goes to whichever counter
			// applies, and Wert_Ist becomes FinishedInterval. When there is no finished order, the
			// NULL columns give 0, not the -1 sentinel.
			switch (maintenanceTaskInfo.MaschineCareType)
			{
				//counter
				case BAPIService.MachineCareType.COUNT_INTERVAL:
					if (maintenanceTaskInfo.OnlyClockSignals)
					{
						maintenanceTaskInfo.FinishedCycles = (DBNull.Value.Equals(reader["finishedWert_Soll"]) ? 0 : Convert.ToDouble(reader["finishedWert_Soll"]));
					}
					else
					{
                        maintenanceTaskInfo.FinishedPieces = (DBNull.Value.Equals(reader["finishedWert_Soll"]) ? 0 : Convert.ToDouble(reader["finishedWert_Soll"]));
					}
					maintenanceTaskInfo.FinishedInterval = (DBNull.Value.Equals(reader["finishedWert_Ist"]) ? 0 : Convert.ToInt32(reader["finishedWert_Ist"]));
					break;
				//date
				case BAPIService.MachineCareType.TIME_INTERVAL:
					maintenanceTaskInfo.FinishedDateTarget = (DBNull.Value.Equals(reader["finishedWartungAm"]) ? default(DateTime) : Convert.ToDateTime(reader["finishedWartungAm"]));
					maintenanceTaskInfo.FinishedInterval = (DBNull.Value.Equals(reader["finishedWert_Ist"]) ? 0 : Convert.ToInt32(reader["finishedWert_Ist"]));
					break;
				//operating hours
				case BAPIService.MachineCareType.RUNTIME:
					maintenanceTaskInfo.FinishedOperatingHours = (DBNull.Value.Equals(reader["finishedWert_Soll"]) ? 0 : Convert.ToDouble(reader["finishedWert_Soll"]));
					maintenanceTaskInfo.FinishedInterval = (DBNull.Value.Equals(reader["finishedWert_Ist"]) ? 0 : Convert.ToInt32(reader["finishedWert_Ist"]));
					break;
				//no info
				case 2:
					break;
			}


			// The second switch reads the open order chosen by the lowest-ID subquery. State stays
			// empty when there is no open order, and addMaintenanceTaskEvaluationRow uses that to
			// decide whether to show the next value and the difference.
			maintenanceTaskInfo.State = (DBNull.Value.Equals(reader["Status"]) ? String.Empty : Convert.ToString(reader["Status"]));
			maintenanceTaskInfo.Date = default(DateTime);
            maintenanceTaskInfo.Pieces = -1;
			maintenanceTaskInfo.Cycles = -1;
			maintenanceTaskInfo.OperatingHours = -1;

            switch (maintenanceTaskInfo.MaschineCareType)
			{
				//counter
				case BAPIService.MachineCareType.COUNT_INTERVAL:
					if (maintenanceTaskInfo.OnlyClockSignals)
					{
						maintenanceTaskInfo.Cycles = (DBNull.Value.Equals(reader["Wert_Soll"]) ? 0 : Convert.ToDouble(reader["Wert_Soll"]));
					}
					else
					{
                        maintenanceTaskInfo.Pieces = (DBNull.Value.Equals(reader["Wert_Soll"]) ? 0 : Convert.ToDouble(reader["Wert_Soll"]));
					}
					break;
				//date
				case BAPIService.MachineCareType.TIME_INTERVAL:
					maintenanceTaskInfo.Date = (DBNull.Value.Equals(reader["WartungAm"]) ? default(DateTime) : Convert.ToDateTime(reader["WartungAm"]));
					break;
				//operating hours
				case BAPIService.MachineCareType.RUNTIME:
					maintenanceTaskInfo.OperatingHours = (DBNull.Value.Equals(reader["Wert_Soll"]) ? 0 : Convert.ToDouble(reader["Wert_Soll"]));
					break;
				//no info
				case 2:
					break;
            }
            return maintenanceTaskInfo;
        }

        

        /// <summary>
        /// Self-join on Ressourcenaufbau: returns the resources whose structure entry has an
        /// ID_Base pointing at an entry of the base resource. These are direct children only;
        /// deeper levels come from the recursion in fillResourceInfos.
        /// </summary>
        private List<int> loadSubResourceIDs(int baseResourceID)
        {
            try
            {
                string statement = "SELECT ra1.ID_Ressource ";
                statement += "FROM [RM].Ressourcenaufbau AS ra1 ";
                statement += "JOIN [RM].Ressourcenaufbau AS ra2 ON ra1.ID_Base = ra2.ID ";
                statement += "WHERE ra2.ID_Ressource = " + Convert.ToString(baseResourceID);

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(statement);
                    List<int> result = new List<int>();
                    while (sqlDataReader.Read())
                    {
                        result.Add(Convert.ToInt32(sqlDataReader["ID_Ressource"]));
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Adds one row per collected resource, in collection order, directly to resourceTable and
        /// returns that same table.
        /// </summary>
        private DataTable fillResourceEvaluation(DataTable resourceTable)
        {
            _resourceInfos.ForEach(r =>
            {
                this.addResourceEvaluationRow(resourceTable, r);
            });
            return resourceTable;
        }

        private void addResourceEvaluationRow(DataTable resourceTable, ResourceInfo resourceInfo)
        {
            DataRow newRow = resourceTable.NewRow();
            newRow[ResourceColumnIDs.ID] = resourceInfo.ID;
            newRow[ResourceColumnIDs.PARENT_ID] = resourceInfo.ParentID;
            // The number counts the rows already in the table, so the first row in an empty table
            // gets 1, and rows already present shift the numbering.
            newRow[ResourceColumnIDs.ROW_NUMBER] = resourceTable.Rows.Count + 1;
            newRow[ResourceColumnIDs.RESOURCE] = resourceInfo.ResourceName;
            newRow[ResourceColumnIDs.STATE] = resourceInfo.ResourceState;
            newRow[ResourceColumnIDs.ACTUAL_PLACE] = resourceInfo.ActualPlace;
            // Numbers are stored as strings formatted with the current culture: pieces and runtime
            // with two decimals, cycles with none. For example, 1234.5 pieces becomes "1,234.50"
            // under an English culture.
            newRow[ResourceColumnIDs.TOTAL_PIECES] = resourceInfo.TotalPieces.ToString("n2");
            newRow[ResourceColumnIDs.TOTAL_CYCLES] = resourceInfo.TotalCycles.ToString("n0");
            newRow[ResourceColumnIDs.TOTAL_RUNTIME] = resourceInfo.TotalRuntime.ToString("n2");
            newRow[ResourceColumnIDs.REMAINING_PIECES] = resourceInfo.RemainingPieces.ToString("n2");
            newRow[ResourceColumnIDs.REMAINING_CYCLES] = resourceInfo.RemainingCycles.ToString("n0");
            newRow[ResourceColumnIDs.REMAINING_RUNTIME] = resourceInfo.RemainingRuntime.ToString("n2");
            // Stored as the display text "Ja" or "Nein", not as a boolean.
            newRow[ResourceColumnIDs.MAINTENANCE_APPLIED] = resourceInfo.MaintenanceApplied ? "Ja" : "Nein";
            resourceTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Resources without tasks are skipped. Each task row links back to its resource's ID
        /// through PARENT_ID.
        /// </summary>
        private DataTable fillMaintenancTaskEvaluation(DataTable maintenanceTaskTable)
        {
            _resourceInfos.Where(r =>r.MaintenanceTaskInfos.Count > 0).ToList()
                .ForEach(r =>
                {
                    this.addMaintenanceTaskEvaluationRow(maintenanceTaskTable, r);
                });
            return maintenanceTaskTable;
        }



        /// <summary>
        /// Writes one row per task of the resource. The care type decides which value, unit and
        /// format fill the interval, next, difference and last columns.
        /// </summary>
        private void addMaintenanceTaskEvaluationRow(DataTable maintenanceTaskTable, ResourceInfo resourceInfo)
        {
            DataRow newRow;
            foreach (MaintenanceTaskInfo maintenanceTaskInfo in resourceInfo.MaintenanceTaskInfos.Values)
            {

                newRow = maintenanceTaskTable.NewRow();
                newRow[MaintenanceTaskColumnIDs.PARENT_ID] = resourceInfo.ID;
                newRow[MaintenanceTaskColumnIDs.ID] = maintenanceTaskInfo.ID;
                newRow[MaintenanceTaskColumnIDs.MACHINE_CARE_NAME] = maintenanceTaskInfo.Name;
                string format = "";
				string unit = "";
				switch (maintenanceTaskInfo.MaschineCareType)
				{
					//count
					case BAPIService.MachineCareType.COUNT_INTERVAL:
					case BAPIService.MachineCareType.RUNTIME:
						// The divisor applies only to display. Runtime values stay in the raw
						// database unit, which is why TotalRuntime, already divided by 3600 in
						// createResourceInfo, is multiplied back here.
						double divisor = 1.0;
						double finishedResourceValue = 0.0;
						double totalResourceValue = 0.0;
                        double resourceValue = 0.0;
						if (maintenanceTaskInfo.MaschineCareType == BAPIService.MachineCareType.COUNT_INTERVAL)
						{
							if (maintenanceTaskInfo.OnlyClockSignals)
							{
								format = "n0";
								unit = " [Takte]";
								finishedResourceValue = maintenanceTaskInfo.FinishedCycles;
								totalResourceValue = resourceInfo.TotalCycles;
                                resourceValue = maintenanceTaskInfo.Cycles;
							}
							else
							{
								format = "n2";
								unit = " [Stk.]";
                                finishedResourceValue = maintenanceTaskInfo.FinishedPieces;
                                totalResourceValue = resourceInfo.TotalPieces;
                                resourceValue = maintenanceTaskInfo.Pieces;
							}
						}
						else if (maintenanceTaskInfo.MaschineCareType == BAPIService.MachineCareType.RUNTIME)
						{
							format = "n2";
							unit = " [h]";
							divisor = 3600.0;
							finishedResourceValue = maintenanceTaskInfo.FinishedOperatingHours;
							totalResourceValue = resourceInfo.TotalRuntime * 3600.0;
                            resourceValue = maintenanceTaskInfo.OperatingHours;
						}

						// With KeineAngabe set, the interval, state, next value and difference
						// columns stay unset, but the last-maintenance columns below are still
						// filled.
						if (!maintenanceTaskInfo.KeineAngabe)
						{
							// Example for a runtime task: an Interval of 36000 with divisor 3600
							// shows "10.00 [h]".
							newRow[MaintenanceTaskColumnIDs.INTERVAL] = (maintenanceTaskInfo.Interval / divisor).ToString(format) + unit;
							newRow[MaintenanceTaskColumnIDs.STATE_LAST_MAINTENANCE_TASK] = maintenanceTaskInfo.State;
							// The next value counts only when there is an open order (non-empty
							// State). Otherwise nextValue stays 0, no next value is shown, and the
							// difference column stays unset.
							double nextValue = 0.0;
							if (!String.IsNullOrEmpty(maintenanceTaskInfo.State))
							{
								nextValue = resourceValue;
							}
							// Example for pieces: an open-order target of 5000 with TotalPieces
							// 5200 gives -200, shown as "fällig seit 200.00 [Stk.]". A positive
							// difference is shown without the prefix.
							double differenceVal = nextValue - totalResourceValue;
							if (nextValue > 0.0)
							{
								newRow[MaintenanceTaskColumnIDs.VALUE_NEXT_MAINTENANCE_TASK] = (nextValue / divisor).ToString(format) + unit;
							}
							if (!String.IsNullOrEmpty(maintenanceTaskInfo.State))
							{
								newRow[MaintenanceTaskColumnIDs.DIFFERENCE] = (differenceVal < 0.0 ? "fällig seit " : "") + Math.Abs(differenceVal / divisor).ToString(format) + unit;
							}
						}

						// Dates before the year 2000, which includes default(DateTime), are shown
						// as empty text.
						if (maintenanceTaskInfo.FinishedDate < new DateTime(2000, 1, 1))
						{
							newRow[MaintenanceTaskColumnIDs.DATE_LAST_MAINTENANCE_TASK] = "";
						}
						else
						{
							newRow[MaintenanceTaskColumnIDs.DATE_LAST_MAINTENANCE_TASK] = maintenanceTaskInfo.FinishedDate.ToString("dd.MM.yyyy");
						}
						// A FinishedInterval of 0, which is also what a missing finished order
						// yields, leaves this column unset.
						if (maintenanceTaskInfo.FinishedInterval > 0)
						{
							newRow[MaintenanceTaskColumnIDs.VALUE_LAST_MAINTENANCE_TASK] = (maintenanceTaskInfo.FinishedInterval / divisor).ToString(format) + unit;
						} 
						break;
					//date
					case BAPIService.MachineCareType.TIME_INTERVAL:
						// Date-based tasks never set INTERVAL, and their state is shown even when
						// KeineAngabe is set.
						format = "n0";
						unit = " [Tage]";
						if (maintenanceTaskInfo.FinishedDate < new DateTime(2000, 1, 1))
						{
							newRow[MaintenanceTaskColumnIDs.DATE_LAST_MAINTENANCE_TASK] = "";
						}
						else
						{
							newRow[MaintenanceTaskColumnIDs.DATE_LAST_MAINTENANCE_TASK] = maintenanceTaskInfo.FinishedDate.ToString("dd.MM.yyyy");
						}

						newRow[MaintenanceTaskColumnIDs.STATE_LAST_MAINTENANCE_TASK] = maintenanceTaskInfo.State;
						if (maintenanceTaskInfo.Date < new DateTime(2000, 1, 1))
						{
							newRow[MaintenanceTaskColumnIDs.VALUE_NEXT_MAINTENANCE_TASK] = "";
						}
						else
						{
							newRow[MaintenanceTaskColumnIDs.VALUE_NEXT_MAINTENANCE_TASK] = maintenanceTaskInfo.Date.ToString("dd.MM.yyyy");
							// Days from the current local time to the open order's date, rounded
							// by the "n0" format. For example, 2.2 days ahead shows "2 [Tage]" and
							// 1.8 days past shows "fällig seit 2 [Tage]".
							double differenceVal = (maintenanceTaskInfo.Date - DateTime.Now).TotalDays;
							newRow[MaintenanceTaskColumnIDs.DIFFERENCE] = (differenceVal < 0.0 ? "fällig seit " : "") + Math.Abs(differenceVal).ToString(format) + unit;
						}
						if (maintenanceTaskInfo.FinishedInterval > 0)
						{
							// Shown without a divisor, so FinishedInterval is displayed as a plain
							// day count.
							newRow[MaintenanceTaskColumnIDs.VALUE_LAST_MAINTENANCE_TASK] = maintenanceTaskInfo.FinishedInterval.ToString(format) + unit;
						} 
						break;
					//no info
					case 2:
						break;
				}
                maintenanceTaskTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Nothing is released here, since each query disposes its own BAPIConnection.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
