/*
 * Reads workstation data for the BAPI service in two ways: raw SQL through a BAPIConnection fills
 * caller-supplied DataTables, and LINQ queries on the injected BDEEntities context return
 * entities, names, scheduling info or the highest workstation number. Each public fill method
 * passes the caller's table to a private helper that appends one row per record, then returns that
 * table or logs the failure and returns null. The helpers rethrow their errors so that the public
 * wrapper does the logging, except fillWorkstationTableForSearch, which has no wrapper. The
 * context is shared by all entity methods and is never disposed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using ServiceLog;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.SqlClient;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klassen-Beschreibung: "Workstation".
    /// </summary>
    public class WorkstationData : IDisposable
    {
        // Initialisieren des Datencontext.
        private BDEEntities _context = null;

        #region Klassen-Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der Klasse <see cref="WorkstationData"/>.
        /// </summary>
        /// <param name="context">The context.</param>
        public WorkstationData(BDEEntities context)
        {
            // The stored context serves every LINQ method and the schedule lookup in
            // getWorkstationScheduler; the SQL fill methods open their own BAPIConnection instead.
            _context = context;
        }

        public DataSet fillWorkstationStructure(DataSet workstationStructure)
        {
            try
            {
                // The DataSet must contain a table named "Workstation"; without it a null table
                // reaches the helper or the Merge, and the resulting exception ends in the catch
                // below as a logged null result.
                DataTable workstations = fillWorkstations(workstationStructure.Tables["Workstation"]);
                workstationStructure.Tables["Workstation"].Merge(workstations);

                return workstationStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitsplatzliste fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the functionfillWorkstationStructure
        private DataTable fillWorkstations(DataTable workstations)
        {
            try
            {
                // Both LEFT JOINs go to Abteilung, once for the division and once for the
                // sub-division, so a workstation without either still appears, with NULL names
                // that become empty strings below.
                string sqlString = "SELECT w.VTTERMNUM, w.STATIONNUM, w.STATIONNAME, w.StationGroup, w.SortIndex, " +
                                "w.ArbeitsplatzBezeichung, a.Bezeichner AS Abteilung, ua.Bezeichner AS Unterabteilung " +
                                "FROM WORKSTATION AS w LEFT JOIN Abteilung AS a ON w.Devision_ID = a.ID " +
                                "LEFT JOIN Abteilung AS ua ON w.SubDevision_ID = ua.ID " +
                                "ORDER BY w.STATIONNAME";

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        // CNT and ID both carry VTTERMNUM as text and VTTermNum carries it as an
                        // Int32; for example VTTERMNUM 12 gives "12", "12" and 12, and NULL gives
                        // "0", "0" and 0.
                        DataRow newRow = workstations.NewRow(); // new DataRow from DataTable
                            // Ergebniszeile mit Ausgabe-Tabelle belegen.
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.CNT] = System.DBNull.Value.Equals(resultReader["VTTERMNUM"]) ? "0" : Convert.ToString(resultReader["VTTERMNUM"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.ID] = System.DBNull.Value.Equals(resultReader["VTTERMNUM"]) ? "0" : Convert.ToString(resultReader["VTTERMNUM"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.StationNumber] = System.DBNull.Value.Equals(resultReader["STATIONNUM"]) ? "0" : Convert.ToString(resultReader["STATIONNUM"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.StationName] = System.DBNull.Value.Equals(resultReader["STATIONNAME"]) ? "" : Convert.ToString(resultReader["STATIONNAME"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.VTTermNum] = System.DBNull.Value.Equals(resultReader["VTTERMNUM"]) ? 0 : Convert.ToInt32(resultReader["VTTERMNUM"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.StationDescription] = System.DBNull.Value.Equals(resultReader["ArbeitsplatzBezeichung"]) ? "" : Convert.ToString(resultReader["ArbeitsplatzBezeichung"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.Divistion] = System.DBNull.Value.Equals(resultReader["Abteilung"]) ? "" : Convert.ToString(resultReader["Abteilung"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.SubDivision] = System.DBNull.Value.Equals(resultReader["Unterabteilung"]) ? "" : Convert.ToString(resultReader["Unterabteilung"]);
                            // For a NULL StationGroup or SortIndex, the row's current value is
                            // written back, which is whatever NewRow put in that column (its
                            // DefaultValue or DBNull).
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.StationGroup] = System.DBNull.Value.Equals(resultReader["StationGroup"]) ? newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.StationGroup] : Convert.ToInt32(resultReader["StationGroup"]);
                            newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.SortIndex] = System.DBNull.Value.Equals(resultReader["SortIndex"]) ? newRow[(int)BDEWORKSTATION.BDEWORKSTATIONEnum.SortIndex] : Convert.ToInt32(resultReader["SortIndex"]);

                            workstations.Rows.Add(newRow);
                        } // End of while loop
                } // End of the using

                return workstations;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the functionfillWorkstation
        
        /// <summary>
        /// Gets the arbeitsplatz.
        /// </summary>
        /// <param name="vttermNum">The vttermNum.</param>
        /// <returns></returns>
        public BDEWORKSTATION getWorkstation(short vttermNum)
        {
            // First throws when no workstation has this number; that case and any query failure
            // are logged below and return null. Include loads the related Arbeitsgang together
            // with the workstation.
            try
            {
                // get the first position that match the vttermNum
                BDEWORKSTATION workstationAfterQuery = _context.WORKSTATION.Where(w => w.VTTERMNUM == vttermNum).Include(a => a.Arbeitsgang).First();
                return workstationAfterQuery;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Arbeitsplatzes mit VTTermnum = " + Convert.ToString(vttermNum) + " fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the function getWorkstation

        /// <summary>
        /// Gets the workstation name.
        /// </summary>
        /// <returns></returns>
        public string getWorkstationName(short vttermNum)
        {
            try
            {
                // A missing workstation makes First throw, so the catch returns "". A NULL or
                // empty STATIONNAME falls back to the number as text, for example 12 gives "12",
                // so "" only ever means not found or failed.
                string workstationNameAfterQuery = _context.WORKSTATION.Where(ws => ws.VTTERMNUM == vttermNum).Select(ws => ws.STATIONNAME).First();
                if (string.IsNullOrEmpty(workstationNameAfterQuery))
                {
                    workstationNameAfterQuery = vttermNum.ToString();
                }
                return workstationNameAfterQuery;
            }
            catch (Exception intEx)
            {
                Logging.Error("Bestimmen des Arbeitsplatznamens mit VTTermnum = " + Convert.ToString(vttermNum) +" fehlgeschlagen. - ", intEx);
                return "";
            }
        }//End of the function getWorkstationName

        public DataTable fillWorkstationTableForOrderStep(DataTable workstationTable)
        {
            try
            {
                // Same pattern as fillWorkstationStructure: the helper adds rows to the table it
                // receives and returns that same table.
                DataTable workstations = fillWorkstationsForOrderStep(workstationTable);
                workstationTable.Merge(workstations);

                return workstationTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitsplatzliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillWorkstationsForOrderStep(DataTable workstations)
        {
            try
            {
                // The plain JOINs keep only workstations whose ORDERSTEP exists in Arbeitsgang and
                // whose MACHINENUM exists in MASCHINE; any other workstation is left out of the
                // list.
                string sqlString = "SELECT w.VTTERMNUM, w.STATIONNAME, m.MACHINENUM, m.Name, a.ORDERSTEP, a.STEPNAME " +
                                "FROM WORKSTATION AS w " +
                                "JOIN Arbeitsgang AS a ON w.ORDERSTEP = a.ORDERSTEP " +
                                "JOIN MASCHINE AS m ON w.MACHINENUM = m.MACHINENUM " +
                                "ORDER BY w.STATIONNAME ASC";

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        // Pos counts up from the table's current row count, starting at 1 for an
                        // empty table. NULL VTTERMNUM becomes "0" and every other NULL becomes an
                        // empty string.
                        DataRow newRow = workstations.NewRow(); // new DataRow from DataTable
                        // Ergebniszeile mit Ausgabe-Tabelle belegen.
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.Pos] = workstations.Rows.Count + 1;
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.VTTERMNUM] = System.DBNull.Value.Equals(resultReader["VTTERMNUM"]) ? "0" : Convert.ToString(resultReader["VTTERMNUM"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.STATIONNAME] = System.DBNull.Value.Equals(resultReader["STATIONNAME"]) ? "" : Convert.ToString(resultReader["STATIONNAME"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.MACHINENUM] = System.DBNull.Value.Equals(resultReader["MACHINENUM"]) ? "" : Convert.ToString(resultReader["MACHINENUM"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.Name] = System.DBNull.Value.Equals(resultReader["Name"]) ? "" : Convert.ToString(resultReader["Name"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.ORDERSTEP] = System.DBNull.Value.Equals(resultReader["ORDERSTEP"]) ? "" : Convert.ToString(resultReader["ORDERSTEP"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.STEPNAME] = System.DBNull.Value.Equals(resultReader["STEPNAME"]) ? "" : Convert.ToString(resultReader["STEPNAME"]);

                        workstations.Rows.Add(newRow);
                    } // End of while loop
                } // End of the using

                return workstations;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the function fillWorkstation

        /// <summary>
        /// Gets the workstations.
        /// </summary>
        /// <returns></returns>
        public List<BDEWORKSTATION> getAllWorkstations()
        {
            try
            {
                // select all workstations in database table WORKSTATION...
                IQueryable<BDEWORKSTATION> query = from ws in _context.WORKSTATION
                                                   select ws;
                // Include loads each workstation's Arbeitsgang in the same query; getWorkstations
                // returns the entities without it.
                List<BDEWORKSTATION> workstationsAfterQuery = query.Include(a => a.Arbeitsgang).ToList();

                return workstationsAfterQuery;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitsplatzliste fehlgeschlagen. - ", ex);
                // On failure the caller gets an empty list, so an empty result can also mean an
                // error that was logged here.
                return new List<BDEWORKSTATION>();
            }
        }

        public DataTable fillWorkstationTableForPlanWorkstation(DataTable workstationTable)
        {
            try
            {
                DataTable workstations = fillWorkstationsForPlanWorkstation(workstationTable);
                workstationTable.Merge(workstations);

                return workstationTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitsplatzliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillWorkstationsForPlanWorkstation(DataTable workstations)
        {
            try
            {
                // Lists every workstation with only its number and name, sorted by name, without
                // the joins that fillWorkstationsForOrderStep needs.
                string sqlString = "SELECT VTTERMNUM, STATIONNAME " +
                                "FROM WORKSTATION " +
                                "ORDER BY STATIONNAME ASC";

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        DataRow newRow = workstations.NewRow(); // new DataRow from DataTable
                        // Ergebniszeile mit Ausgabe-Tabelle belegen.
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.Pos] = workstations.Rows.Count + 1;
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.VTTERMNUM] = System.DBNull.Value.Equals(resultReader["VTTERMNUM"]) ? "0" : Convert.ToString(resultReader["VTTERMNUM"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.STATIONNAME] = System.DBNull.Value.Equals(resultReader["STATIONNAME"]) ? "" : Convert.ToString(resultReader["STATIONNAME"]);

                        workstations.Rows.Add(newRow);
                    } // End of while loop
                } // End of the using

                return workstations;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the function fillWorkstation

        public DataTable fillWorkstationTableForSearch(DataTable workstationTable)
        {
            try
            {
                // The RIGHT JOIN with the IS NULL filter keeps only workstations that have no
                // PlanGroup row with the same VTTERMNUM.
                string sqlString = "SELECT ws.VTTERMNUM, ws.STATIONNAME " +
                                "FROM PlanGroup AS pg RIGHT JOIN WORKSTATION AS ws ON pg.VTTERMNUM = ws.VTTERMNUM " +
                                "WHERE pg.VTTERMNUM IS NULL " + 
                                "ORDER BY ws.STATIONNAME ASC";

                // Rows go straight into the caller's table, and any exception reaches the caller
                // unlogged, because no wrapper method surrounds this query.
                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        DataRow newRow = workstationTable.NewRow(); // new DataRow from DataTable
                        // Ergebniszeile mit Ausgabe-Tabelle belegen.
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.Pos] = workstationTable.Rows.Count + 1;
                        // The number gets a "WS#" prefix, for example 7 becomes "WS#7"; a NULL
                        // number gives an empty string here instead of "0".
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.VTTERMNUM] = System.DBNull.Value.Equals(resultReader["VTTERMNUM"]) ? string.Empty : "WS#" + Convert.ToString(resultReader["VTTERMNUM"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.STATIONNAME] = System.DBNull.Value.Equals(resultReader["STATIONNAME"]) ? string.Empty : Convert.ToString(resultReader["STATIONNAME"]);

                        workstationTable.Rows.Add(newRow);
                    } // End of while loop
                } // End of the using

                return workstationTable;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the function fillWorkstation

        /// <summary>
        /// Gets the workstation scheduler.
        /// </summary>
        /// <returns></returns>
        public WorkstationSchedulerInfo getWorkstationScheduler(int vttermNum)
        {
            try
            {
                WorkstationSchedulerInfo workstationSchedulerInfo = new WorkstationSchedulerInfo();
                // TOP 1 means the loop body runs at most once; if no workstation matches, the new
                // WorkstationSchedulerInfo is returned with nothing set on it.
                string sqlString = "SELECT TOP 1 ws.VTTermNum, ws.STATIONNAME, k.ID_Model, k.AZ_ModelName " +
                                   "FROM WORKSTATION AS ws LEFT JOIN Kal_Modelle AS k ON ws.ID_Model = k.ID_Model " +
                                   "WHERE ws.VTTERMNUM = " + Convert.ToString(vttermNum);

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        workstationSchedulerInfo.VTTermNum = System.DBNull.Value.Equals(resultReader["VTTermNum"]) ? 0 : Convert.ToInt32(resultReader["VTTermNum"]); ;
                        workstationSchedulerInfo.Name = System.DBNull.Value.Equals(resultReader["STATIONNAME"]) ? string.Empty : Convert.ToString(resultReader["STATIONNAME"]);
                        workstationSchedulerInfo.ActualWorkstationModel = System.DBNull.Value.Equals(resultReader["AZ_ModelName"]) ? string.Empty : Convert.ToString(resultReader["AZ_ModelName"]);
                        // A workstation without a matching Kal_Modelle row gets ID -1 and an empty
                        // model name, because of the LEFT JOIN.
                        workstationSchedulerInfo.ActualWorkstationModelID = System.DBNull.Value.Equals(resultReader["ID_Model"]) ? -1 : Convert.ToInt32(resultReader["ID_Model"]);

                        // The schedule entries come from the context and are filtered by the
                        // vttermNum parameter, not by the value read from the reader.
                        workstationSchedulerInfo.addCalendarAreaInfos(_context.AZModell_Schedule.Where(whms => whms.VTTERMNUM == vttermNum).ToList());
                    }
                }

                return workstationSchedulerInfo;
            }
            catch (Exception ex)
            {
                Logging.Error("Arbeitsplatz mit VTTermNum " + Convert.ToString(vttermNum) + "  Laden der Arbeitsplatz-Zeitplandaten fehlgeschlagen. - ", ex);
                // On failure the caller gets a fresh, empty info object instead of null.
                return new WorkstationSchedulerInfo();
            }
        }//End of the function getWorkstationScheduler

        public List<BDEWORKSTATION> getWorkstations()
        {
            try
            {
                // select all workstations in database table WORKSTATION...
                IQueryable<BDEWORKSTATION> query = from ws in _context.WORKSTATION
                                                   select ws;
                // Returns plain entities, without the Arbeitsgang that getAllWorkstations loads.
                List<BDEWORKSTATION> workstationsAfterQuery = query.ToList();

                return workstationsAfterQuery;
            }
            catch(Exception ex)
            {
                Logging.Error("Laden der Arbeitsplätze fehlgeschlagen. - ", ex);
                return new List<BDEWORKSTATION>();
            }
        }//End of the function getWorkstations

        public short getMaxVttermnum()
        {
            try
            {
                // get max VTTERMNUM.
                IQueryable<BDEWORKSTATION> query = from ws in _context.WORKSTATION select ws;
                // The row count is checked first because Max over an empty sequence of
                // non-nullable short throws, so an empty table returns 0 without calling Max.
                int nCount = query.Count();
                if (nCount == 0)
                {
                    return 0;
                }
                else
                {
                    short actualMaxVttermNum = _context.WORKSTATION.Select(ws => ws.VTTERMNUM).Max();
                    return actualMaxVttermNum;
                }
            }
            catch (System.Exception intEx)
            {
                Logging.Error("Ermitteln der Max Vttermnum ist fehlgeschlagen. - ", intEx);
                // A failure also returns 0, the same value as an empty table.
                return 0;
            }
        } // End of the function getMaxVttermnum

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases nothing; the context from the constructor is left to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
