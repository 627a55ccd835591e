/*
 * Builds DataTables of plan groups and plan workstations from raw SQL through BAPIConnection. It
 * also loads single AllPlanGroups entities through the context. fillPlanGroupTable appends every
 * group first and then every workstation to one table, linking each workstation to its group
 * through a "PG#" parent key. The private helpers rethrow, and the public methods log and return
 * null. Rows are added to the caller's table in place, so a failure can leave that table partly
 * filled.
 */
using System;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Data;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class PlanGroupData : IDisposable
    {
        BDEEntities _context = null;

        public PlanGroupData(BDEEntities context)
        {
            _context = context;
        }

        public DataTable fillPlanGroupTable(DataTable planGroupTable)
        {
            try
            {
                // Groups must be added before workstations. Row numbers continue across both
                // passes, so with 3 groups the first workstation gets 4.
                planGroupTable = addPlanGroups(planGroupTable);

                planGroupTable = addPlanWorkStations(planGroupTable);

                return planGroupTable;

            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Plangruppenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable addPlanGroups(DataTable planGroupTable)
        {
            try
            {
                string sqlQueryPlanGroups = "SELECT PlanGroupID, Bezeichnung FROM " +
                    "AllPlanGroups ORDER BY Reihenfolge ASC";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader readerPlanGroup = bapiConnection.executeSQLReader(sqlQueryPlanGroups);

                    while (readerPlanGroup.Read())
                    {
                        DataRow planGroupRow = planGroupTable.NewRow();
                        // The row count before the add gives a running number that continues after
                        // any rows the table already holds.
                        planGroupRow[0] = planGroupTable.Rows.Count + 1; // row order number.
                        // The "PG#" prefix keeps group keys apart from workstation keys such as
                        // "PW#5". A missing ID gives "0" here but an empty string in column 3.
                        planGroupRow[2] = DBNull.Value.Equals(readerPlanGroup["PlanGroupID"]) ? "0" : "PG#" + Convert.ToString(readerPlanGroup["PlanGroupID"]);
                        planGroupRow[3] = DBNull.Value.Equals(readerPlanGroup["PlanGroupID"]) ? String.Empty : "PG#" + Convert.ToString(readerPlanGroup["PlanGroupID"]);
                        // Groups have no parent, so the parent column is empty.
                        planGroupRow[4] = String.Empty;
                        planGroupRow[5] = DBNull.Value.Equals(readerPlanGroup["Bezeichnung"]) ? String.Empty : Convert.ToString(readerPlanGroup["Bezeichnung"]);

                        planGroupTable.Rows.Add(planGroupRow);
                    }
                }

                return planGroupTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private DataTable addPlanWorkStations(DataTable planGroupTable)
        {
            try
            {
                string sqlQueryPlanWorkStations = "SELECT PlanGroupID, Nummer, Arbeitsplatzname FROM " +
                    "PlanGroup ORDER BY PlanGroupID, Reihenfolge ASC";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader readerPlanWorkStations = bapiConnection.executeSQLReader(sqlQueryPlanWorkStations);

                    while (readerPlanWorkStations.Read())
                    {
                        DataRow planGroupRow = planGroupTable.NewRow();
                        planGroupRow[0] = planGroupTable.Rows.Count + 1; // row order number.
                        planGroupRow[2] = DBNull.Value.Equals(readerPlanWorkStations["Nummer"]) ? "0" : "PW#" + Convert.ToString(readerPlanWorkStations["Nummer"]);
                        planGroupRow[3] = DBNull.Value.Equals(readerPlanWorkStations["Nummer"]) ? String.Empty : "PW#" + Convert.ToString(readerPlanWorkStations["Nummer"]);
                        // The parent key uses the same "PG#" form as the group rows, so a
                        // workstation points to its group's key in column 2.
                        planGroupRow[4] = DBNull.Value.Equals(readerPlanWorkStations["PlanGroupID"]) ? String.Empty : "PG#" + Convert.ToString(readerPlanWorkStations["PlanGroupID"]);
                        planGroupRow[5] = DBNull.Value.Equals(readerPlanWorkStations["Arbeitsplatzname"])
                            ? String.Empty : Convert.ToString(readerPlanWorkStations["Arbeitsplatzname"]);

                        planGroupTable.Rows.Add(planGroupRow);
                    }
                }

                return planGroupTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable fillPlanWorkstationTableForSearch(DataTable planWorkstationTable)
        {
            try
            {
                DataTable planWorkstations = fillPlanWorkstationsForSearch(planWorkstationTable);

                planWorkstationTable.Merge(planWorkstations);

                return planWorkstationTable;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Planarbeitsplatzliste für Suche fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillPlanWorkstationsForSearch(DataTable planWorkstations)
        {
            try
            {
                // Sorted by name for the search list. Each row holds a running number, a "PW#" key
                // and the workstation name.
                string sqlQueryPlanWorkStations = "SELECT Nummer, Arbeitsplatzname FROM PlanGroup ORDER BY Arbeitsplatzname ASC";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader readerPlanWorkStations = bapiConnection.executeSQLReader(sqlQueryPlanWorkStations);

                    while (readerPlanWorkStations.Read())
                    {
                        DataRow planWorkStationsRow = planWorkstations.NewRow();
                        // Numbering continues from the rows already in the passed table, as in the
                        // plan group table.
                        planWorkStationsRow[0] = planWorkstations.Rows.Count + 1; // row order number.
                        planWorkStationsRow[1] = DBNull.Value.Equals(readerPlanWorkStations["Nummer"]) ? "0" : "PW#" + Convert.ToString(readerPlanWorkStations["Nummer"]);
                        planWorkStationsRow[2] = DBNull.Value.Equals(readerPlanWorkStations["Arbeitsplatzname"])
                            ? String.Empty : Convert.ToString(readerPlanWorkStations["Arbeitsplatzname"]);

                        planWorkstations.Rows.Add(planWorkStationsRow);
                    }
                }

                return planWorkstations;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public AllPlanGroups getPlanGroup(int planGroupID)
        {
            try
            {
                // First throws when no group has this ID. The bare catch turns that, and any other
                // error, into null.
                AllPlanGroups planGroup = _context.AllPlanGroups.Where(pg => pg.PlanGroupID == planGroupID).First();

                return planGroup;
            }
            catch
            {
                return null;
            }
        }

        public void Dispose()
        {

        }
    }
}
