/*
 * Reads plan workstation entries from the PlanGroup table, either as rows in a caller's DataTable
 * or as PlanGroup entities. The table path runs raw SQL through a BAPIConnection, adds one row per
 * record and turns any failure into a logged error and a null result. The lookups query the
 * injected BDEEntities context and return the first match or null.
 */
using System;
using System.Linq;
using System.Data;
using ServiceLog;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.SqlClient;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klassen-Beschreibung: "PlanWorkstation".
    /// </summary>
    public class PlanWorkstationData : IDisposable
    {
        private BDEEntities _context;

        /// <summary>
        /// Keeps the given context for the two PlanGroup lookups; the table path does not use it.
        /// </summary>
        public PlanWorkstationData(BDEEntities context)
        {
            _context = context;
        }

        public DataTable fillPlanWorkstationTableForOrderStep(DataTable planWorkStationTable)
        {
            try
            {
                // The helper fills and returns the same table instance it was given, so the Merge
                // receives the caller's table as its own source.
                DataTable planWorkstations = fillPlanWorkstationsForOrderStep(planWorkStationTable);
                planWorkStationTable.Merge(planWorkstations);

                return planWorkStationTable;
            }
            catch (Exception ex)
            {
                Logging.Error(" Laden der Planarbeitsplatzliste fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the function fillPlanWorkstationStructure

        private DataTable fillPlanWorkstationsForOrderStep(DataTable planWorkstations)
        {
            try
            {
                // Rows arrive sorted by Arbeitsplatzname, so the Pos numbers follow the
                // alphabetical order of the names.
                string sqlString = "SELECT Arbeitsplatznummer, Arbeitsplatzname " +
                                "FROM PlanGroup " +
                                "ORDER BY Arbeitsplatzname";

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        // Pos is the row count plus one at the moment of adding, so an empty table
                        // gets 1, 2, 3 and so on, while a table that already holds rows continues
                        // after them; NULL numbers become "0" and NULL names an empty string.
                        DataRow newRow = planWorkstations.NewRow(); // new DataRow from DataTable
                        // Ergebniszeile mit Ausgabe-Tabelle belegen.
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.Pos] = planWorkstations.Rows.Count + 1;
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.VTTERMNUM] = System.DBNull.Value.Equals(resultReader["Arbeitsplatznummer"]) ? "0" : Convert.ToString(resultReader["Arbeitsplatznummer"]);
                        newRow[(int)BDEWSTEP.BDEWSTEPEnum.STATIONNAME] = System.DBNull.Value.Equals(resultReader["Arbeitsplatzname"]) ? "" : Convert.ToString(resultReader["Arbeitsplatzname"]);

                        planWorkstations.Rows.Add(newRow);
                    } // End of while loop
                } // End of the using

                return planWorkstations;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the function fillPlanWorkstation

        public PlanGroup getPlanWorkstation(int planWorkstationID)
        {
            try
            {
                // FirstOrDefault yields null when no PlanGroup has this Nummer; a failed query
                // also yields null, without logging, so callers cannot tell the two cases apart.
                PlanGroup planWorkstation = _context.PlanGroup.Where(pw => pw.Nummer == planWorkstationID).FirstOrDefault();
                return planWorkstation;
            }
            catch
            {
                return null;
            }
        }//End of the function getPlanWorkstation

        public PlanGroup getPlanWorkstationForVTTermNum(int vttermNum)
        {
            try
            {
                // Same lookup as getPlanWorkstation, but matched on VTTERMNUM instead of Nummer.
                PlanGroup planWorkstation = _context.PlanGroup.Where(pw => pw.VTTERMNUM == vttermNum).FirstOrDefault();
                return planWorkstation;
            }
            catch
            {
                return null;
            }
        }//End of the function getPlanWorkstationForVTTermNum

        /// <summary>
        /// Releases nothing; the context from the constructor is left to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
