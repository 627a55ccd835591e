/*
 * Reads department (Abteilung) records in two ways: as entity lists through the shared BDEEntities
 * context, and as rows written into caller-supplied DataTables through raw SQL on a short-lived
 * BAPIConnection. Main and sub departments are told apart by the Unterabteilung flag, with null
 * counting as a main department. Each private fill helper adds rows and rethrows any error, and
 * its public wrapper logs the error and returns null. getDepartmentScheduler joins department and
 * workstation data in SQL and attaches the matching schedule rows, which it loads once from the
 * context and filters in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using ServiceLog;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class DepartmentData : IDisposable
    {
        /// <summary>
        /// Entity context supplied by the caller and used only by the LINQ queries; the SQL-based
        /// methods open their own BAPIConnection instead.
        /// </summary>
        private BDEEntities _context = null;
      

        public DepartmentData(BDEEntities context)
        {
            _context = context;
        }
        #region Hauptabteilung

        public List<Abteilung> getAllMainDepartments()
        {
            try
            {
                // A null flag counts as false here, so departments without a value for
                // Unterabteilung are listed as main departments, ordered by SortIndex.
                return (from a in _context.Abteilung
                        where a.Unterabteilung == null || a.Unterabteilung == false
                        orderby a.SortIndex
                        select a).ToList();
               
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Abteilungen fehlgeschlagen. - ", ex);
                // Returns an empty list on failure, so callers see the same result for an error as
                // for no departments.
                return new List<Abteilung>();
            }

        }

        public DataTable fillMainDepartmentTable(DataTable mainDepartmentTable)
        {
            try
            {
                // fillMainDepartments adds its rows to the passed table and returns that same
                // instance.
                DataTable mainDepartments = fillMainDepartments(mainDepartmentTable);
                mainDepartmentTable.Merge(mainDepartments);
                return mainDepartments;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Abteilungsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Expects the table to have at least three columns, in order: running number, ID and name.
        /// </summary>
        private DataTable fillMainDepartments(DataTable mainDepartments)
        {
            try
            {
                // Uses the same filter as getAllMainDepartments in SQL, where IS NULL has to be
                // tested separately because a NULL compared with <> 1 would drop the row.
                String sqlStatementMainDepartments = "SELECT ID, Bezeichner FROM Abteilung WHERE Unterabteilung <> 1 OR Unterabteilung IS NULL ORDER BY SortIndex ASC";
                
                // The using block disposes the connection once every row has been read.
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(sqlStatementMainDepartments);
                    // Column 0 gets a 1-based running number taken before the row is added, so an
                    // empty table numbers its rows 1, 2, 3 and a table that already holds 3 rows
                    // continues with 4.
                    while (sqlDataReader.Read())
                    {
                        // Model Row erstellen
                        DataRow departmentRow = mainDepartments.NewRow();

                        // Model Row Werte setzen
                        departmentRow[0] = mainDepartments.Rows.Count + 1;
                        // A NULL ID becomes "0" and a NULL name becomes an empty string.
                        departmentRow[1] = ((sqlDataReader["ID"] == DBNull.Value) ? "0" : Convert.ToString(sqlDataReader["ID"]));
                        departmentRow[2] = ((sqlDataReader["Bezeichner"] == DBNull.Value) ? "" : Convert.ToString(sqlDataReader["Bezeichner"]));

                        // Model Row mit Model Table verbinden
                        mainDepartments.Rows.Add(departmentRow);
                    }
                }
                return mainDepartments;
            }
            catch (Exception ex)
            {
                // Rethrows so that the public wrapper does the logging and returns null.
                throw ex;
            }
        }

        #endregion

        #region Unterabteilung

        public List<Abteilung> getAllSubDepartments()
        {
            try
            {
                // Only an explicit true counts, so rows whose flag is null fall under the main
                // departments.
                return (from a in _context.Abteilung
                        where a.Unterabteilung == true
                        orderby a.SortIndex
                        select a).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Unterabteilungen fehlgeschlagen. - ", ex);
                return new List<Abteilung>();
            }
        }

        public DataTable fillSubDepartmentTable(DataTable subDepartmentTable)
        {
            try
            {
                DataTable subDepartments = fillSubDepartments(subDepartmentTable);
                // This null check never applies on success, because fillSubDepartments returns the
                // table it was given.
                if (subDepartments != null)
                     subDepartmentTable.Merge(subDepartments);
                return subDepartments;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Unterabteilungsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillSubDepartments(DataTable subDepartments)
        {
            try
            {
                // Uses the same filter as getAllSubDepartments in SQL.
                String sqlStatementSubDepartment = "SELECT ID, Bezeichner FROM Abteilung WHERE Unterabteilung = 1 ORDER BY SortIndex ASC";
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(sqlStatementSubDepartment);
                    // Rows are numbered the same way as in fillMainDepartments, continuing from
                    // however many rows the table already holds.
                    while (sqlDataReader.Read())
                    {
                        // Model Row erstellen
                        DataRow departmentRow = subDepartments.NewRow();

                        // Model Row Werte setzen
                        departmentRow[0] = subDepartments.Rows.Count + 1;
                        departmentRow[1] = ((sqlDataReader["ID"] == DBNull.Value) ? "0" : Convert.ToString(sqlDataReader["ID"]));
                        departmentRow[2] = ((sqlDataReader["Bezeichner"] == DBNull.Value) ? "" : Convert.ToString(sqlDataReader["Bezeichner"]));

                        // Model Row mit Model Table verbinden
                        subDepartments.Rows.Add(departmentRow);
                    }
                }
                return subDepartments;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Gesamt
        /// <summary>
        /// Requires a table named "Department" in the DataSet; if it is missing, the helper fails
        /// on a null table, and the error is logged and null returned.
        /// </summary>
        public DataSet fillDepartmentStructure(DataSet departmentStructure)
        {
            try
            {
                DataTable departments = fillDepartments(departmentStructure.Tables["Department"]);
                if (departments != null)
                    departmentStructure.Tables["Department"].Merge(departments);
                return departmentStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Abteilungsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillDepartments(DataTable departments)
        {
            try
            {
                // Loads every department with an ID above 0, main and sub alike, in no guaranteed
                // order.
                String sqlStatementDepartment = "SELECT ID, Bezeichner, SortIndex, Number FROM Abteilung WHERE ID > 0";
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(sqlStatementDepartment);

                    // Expects five columns, in order: ID, ID again, name, sort index and number.
                    while (sqlDataReader.Read())
                    {
                        // Model Row erstellen
                        DataRow departmentRow = departments.NewRow();

                        // Model Row Werte setzen
                        departmentRow[0] = (sqlDataReader["ID"] == DBNull.Value) ? "0" : Convert.ToString(sqlDataReader["ID"]);
                        departmentRow[1] = (sqlDataReader["ID"] == DBNull.Value) ? "0" : Convert.ToString(sqlDataReader["ID"]);
                        departmentRow[2] = (sqlDataReader["Bezeichner"] == DBNull.Value) ? string.Empty : Convert.ToString(sqlDataReader["Bezeichner"]);
                        // A NULL SortIndex keeps whatever NewRow put in column 3, which is the
                        // column's default value.
                        departmentRow[3] = (sqlDataReader["SortIndex"] == DBNull.Value) ? departmentRow[3] : Convert.ToString(sqlDataReader["SortIndex"]);
                        departmentRow[4] = (sqlDataReader["Number"] == DBNull.Value) ? string.Empty : Convert.ToString(sqlDataReader["Number"]);

                        // Model Row mit Model Table verbinden
                        departments.Rows.Add(departmentRow);
                    }
                }
                // Returns the same table it received, now holding the added rows.
                return departments;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        public Abteilung getDepartment(int departmentID)
        {
            try
            {
                // First throws when no department has this ID; the catch then logs the error and
                // returns null.
                return _context.Abteilung.Where(a => a.ID == departmentID).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Abteilung mit ID = "+Convert.ToString(departmentID) +" fehlgeschlagen. - ", ex);
                return null;
            }
        }
        public DepartmentSchedulerInfo getDepartmentScheduler(int departmentID)
        {
			try
            {
				// Loads every schedule row once, so the loop below filters in memory and does not
				// query once per workstation.
				List<AZModell_Schedule> whms = _context.AZModell_Schedule.Select(s => s).ToList();
				DepartmentSchedulerInfo departmentSchedulerInfo = new DepartmentSchedulerInfo();
               // Abteilungen mit verschiedenen automatisch laufenden Zeitplänen
				string sqlStatementDepartmentsWithSchedule = "SELECT a.ID, a.Bezeichner, ws.VTTERMNUM, ws.STATIONNAME, k.ID_Model, k.AZ_ModelName "+
														"FROM PlanGroup AS pg RIGHT JOIN WORKSTATION AS ws ON pg.VTTERMNUM = ws.VTTERMNUM "+
														"JOIN Abteilung AS a ON ws.Devision_ID = a.ID JOIN Kal_Modelle AS k ON k.ID_Model = ws.ID_Model "+
														"WHERE pg.VTTERMNUM IS NULL " +
														" AND a.ID = " + Convert.ToString(departmentID);
                // The right join with pg.VTTERMNUM IS NULL keeps only this department's
                // workstations that have no PlanGroup entry, each with its department and its
                // current Kal_Modelle model.
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                   
				   SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(sqlStatementDepartmentsWithSchedule);
                   while (sqlDataReader.Read())
                    {
						// Every row repeats the same department, so ID and Name are overwritten
						// with equal values; with no rows they keep the values the constructor
						// gave them.
						departmentSchedulerInfo.ID = (sqlDataReader["ID"] == DBNull.Value) ? 0 : Convert.ToInt32(sqlDataReader["ID"]);
						departmentSchedulerInfo.Name = (sqlDataReader["Bezeichner"] == DBNull.Value) ? string.Empty : Convert.ToString(sqlDataReader["Bezeichner"]);

						WorkstationSchedulerInfo workstationSchedulerInfo = new WorkstationSchedulerInfo();
						workstationSchedulerInfo.VTTermNum = (sqlDataReader["VTTermNum"] == DBNull.Value) ? 0 : Convert.ToInt32(sqlDataReader["VTTermNum"]);
						workstationSchedulerInfo.Name = (sqlDataReader["STATIONNAME"] == DBNull.Value) ? string.Empty : Convert.ToString(sqlDataReader["STATIONNAME"]);
						workstationSchedulerInfo.ActualWorkstationModel = (sqlDataReader["AZ_ModelName"]== DBNull.Value) ? string.Empty : Convert.ToString(sqlDataReader["AZ_ModelName"]);
						// -1 marks a workstation with no model ID.
						workstationSchedulerInfo.ActualWorkstationModelID= (sqlDataReader["ID_Model"] == DBNull.Value) ? -1 : Convert.ToInt32(sqlDataReader["ID_Model"]);
					    
						// Attaches only the schedule rows whose VTTERMNUM matches this
						// workstation.
						workstationSchedulerInfo.addCalendarAreaInfos(whms.Where(s => s.VTTERMNUM == workstationSchedulerInfo.VTTermNum).ToList());

					    departmentSchedulerInfo.Workstations.Add(workstationSchedulerInfo);
                    }
                }
                return departmentSchedulerInfo;
            }
            catch (Exception ex)
            {
                Logging.Error("Abteilung mit ID " + Convert.ToString(departmentID) + "  Laden der Abteilungs-Zeitplandaten fehlgeschlagen. - ", ex);
                // Returns an empty info object instead of null, so a failed load looks like a
                // department without workstations.
                return new DepartmentSchedulerInfo();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Does nothing; the context passed in is not disposed here, so its lifetime stays with the
        /// caller.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
