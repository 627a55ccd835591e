/*
 * Builds a flat parent/child table of departments and workstations for a scheduler view, and reads
 * calendar areas for a single workstation. fillWorkstationSchedulerTable adds department rows
 * first and then workstation rows into a caller-supplied DataTable, each through its own
 * BAPIConnection query. Both queries keep only workstations with no matching PlanGroup row.
 * Workstation rows point to their department through a shared "D#" key. The entity context is
 * passed in and only used for calendar lookups; Dispose releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class WorkstationSchedulerData : IDisposable
    {
        private BDEEntities _context = null;

        public WorkstationSchedulerData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// The caller's table needs at least seven columns. Column 1 is never written here. If
        /// either step throws, the error is logged and null is returned, even though the table may
        /// already hold the rows added before the failure.
        /// </summary>
        public DataTable fillWorkstationSchedulerTable(DataTable workstationSchedulerTable)
        {
            try
            {
                workstationSchedulerTable = addDepartments(workstationSchedulerTable);
                workstationSchedulerTable = addWorkstations(workstationSchedulerTable);
                return workstationSchedulerTable;
            }
            catch (Exception exp)
            {
                ServiceLog.Logging.Error("Laden der Arbeitsplatzliste fehlgeschlagen. - ", exp);
                return null;
            }
        }

        private DataTable addDepartments(DataTable workstationSchedulerTable)
        {
            try
            {
                // Add departments to table
                string sqlForDepartments = @"SELECT DISTINCT a.ID, a.Bezeichner, a.SortIndex " +
                    "FROM PlanGroup AS pg RIGHT JOIN WORKSTATION AS ws " +
                    "ON pg.VTTERMNUM = ws.VTTERMNUM " +
                    "JOIN Abteilung AS a " +
                    "ON ws.Devision_ID = a.ID " +
                    "WHERE pg.VTTERMNUM IS NULL " +
                    "ORDER BY a.SortIndex";
                using (BAPIConnection bapiCon = new BAPIConnection())
                {
                    SqlDataReader departmentReader = bapiCon.executeSQLReader(sqlForDepartments);
                    while (departmentReader.Read())
                    {
                        DataRow newRow = workstationSchedulerTable.NewRow();
                        // Running number based on the current row count, so it continues across
                        // both methods. With an empty table and two departments, the first
                        // workstation gets 3.
                        newRow[0] = workstationSchedulerTable.Rows.Count + 1;
                        // Column 3 is the row's own key. Column 4 holds the parent key and stays
                        // empty for departments, which marks them as top-level rows.
                        newRow[2] = System.DBNull.Value.Equals(departmentReader["ID"]) ? "0" : "D#" + Convert.ToString(departmentReader["ID"]);
                        newRow[3] = System.DBNull.Value.Equals(departmentReader["ID"]) ? string.Empty : "D#" + Convert.ToString(departmentReader["ID"]);
                        newRow[4] = string.Empty;
                        newRow[5] = System.DBNull.Value.Equals(departmentReader["Bezeichner"]) ? string.Empty : Convert.ToString(departmentReader["Bezeichner"]);
                        // On a NULL SortIndex the row keeps whatever newRow[6] already holds from
                        // the new row, which is the column's default value.
                        newRow[6] = System.DBNull.Value.Equals(departmentReader["SortIndex"]) ? newRow[6] : Convert.ToInt32(departmentReader["SortIndex"]);
                        workstationSchedulerTable.Rows.Add(newRow);
                    }
                    return workstationSchedulerTable;
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        private DataTable addWorkstations(DataTable workstationSchedulerTable)
        {
            try
            {
                // Add Workstations to table
                string sqlForWorkstations = @"SELECT ws.VTTERMNUM, ws.Devision_ID, ws.STATIONNAME, ws.SortIndex " +
               "FROM PlanGroup AS pg RIGHT JOIN WORKSTATION AS ws " +
               "ON pg.VTTERMNUM = ws.VTTERMNUM " +
               "WHERE pg.VTTERMNUM IS NULL " +
               "ORDER BY ws.SortIndex";
                using (BAPIConnection bapiCon = new BAPIConnection())
                {
                    SqlDataReader workstationReader = bapiCon.executeSQLReader(sqlForWorkstations);
                    while (workstationReader.Read())
                    {
                        DataRow newRow = workstationSchedulerTable.NewRow();
                        newRow[0] = workstationSchedulerTable.Rows.Count + 1;
                        newRow[2] = System.DBNull.Value.Equals(workstationReader["VTTERMNUM"]) ? "0" : "WS#" + Convert.ToString(workstationReader["VTTERMNUM"]);
                        newRow[3] = System.DBNull.Value.Equals(workstationReader["VTTERMNUM"]) ? string.Empty : "WS#" + Convert.ToString(workstationReader["VTTERMNUM"]);
                        // The "D#" parent key matches column 3 of a department row. For example,
                        // workstation 12 in division 3 gets "WS#12" as its own key and "D#3" as
                        // its parent.
                        newRow[4] = System.DBNull.Value.Equals(workstationReader["Devision_ID"]) ? string.Empty : "D#" + Convert.ToString(workstationReader["Devision_ID"]);
                        newRow[5] = System.DBNull.Value.Equals(workstationReader["STATIONNAME"]) ? string.Empty : Convert.ToString(workstationReader["STATIONNAME"]);
                        newRow[6] = System.DBNull.Value.Equals(workstationReader["SortIndex"]) ? newRow[6] : Convert.ToInt32(workstationReader["SortIndex"]);
                        workstationSchedulerTable.Rows.Add(newRow);
                    }
                    return workstationSchedulerTable;
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Reads all AZModell_Schedule rows for this VTTERMNUM through the injected context. On
        /// failure it logs the error and returns an empty list, so callers cannot tell a failure
        /// apart from a workstation with no calendar areas.
        /// </summary>
        public List<AZModell_Schedule> getCalendarAreasForVTTermNum(int vttermNum)
        {
            try
            {
                var calendarAreas = _context.AZModell_Schedule.Where(wss => wss.VTTERMNUM == vttermNum).ToList();
                return calendarAreas;
            }
            catch (Exception exp)
            {
                ServiceLog.Logging.Error("Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + ": Laden der Kalendarbereiche fehlgeschlagen. - ", exp);
                return new List<AZModell_Schedule>();
            }

        }

        /// <summary>
        /// Empty: the context belongs to the caller and is not disposed here.
        /// </summary>
        public void Dispose() {
        }
    }
}
