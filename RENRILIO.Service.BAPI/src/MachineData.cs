/*
 * Reads machine records from the MASCHINE table in two ways: as entity objects through the Entity
 * Framework context passed to the constructor, and as rows appended to caller-supplied ADO.NET
 * tables through a separately opened BAPIConnection. Each public fill method delegates to a
 * private helper that reads the raw SQL reader into the passed table, then merges the result back
 * and returns the caller's object. Errors are logged and turned into null or an empty list instead
 * of being thrown, so callers must check the results. The entity queries share the context, and
 * this class does not dispose it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using ServiceLog;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Stellt Daten für einzelne Maschienen(Typen) und deren Gesamtstru turzur Verfügung.
    /// </summary>
    public class MachineData : IDisposable
    {
        //**************************** ***************************************
        #region attributes

        private BDEEntities _context = null;
        #endregion


        //**************************** ***************************************
        #region construction

        public MachineData(BDEEntities context)
        {
            _context = context;
        }

        #endregion


        //**************************** ***************************************
        #region methods

        /// <summary>
        /// Erstellt die Liste der Maschinentypen anhand des übergebenen machineTable.
        /// </summary>
        /// <param name="machineTable"></param>
        public DataTable fillMachineTable(DataTable machineTable)
        {
            try
            {
                // fillMachineTypes appends rows to the passed table and returns that same
                // instance, so machineTypes and machineTable refer to one table here.
                DataTable machineTypes = fillMachineTypes(machineTable);
                machineTable.Merge(machineTypes);
                return machineTable;
            }
            catch (Exception e)
            {
                // Any failure ends here, including one rethrown from fillMachineTypes, and yields
                // null rather than a partly filled table.
                Logging.Error("Laden der Maschinentypliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Erstellt die Maschinentypenliste.
        /// </summary>
        /// <param name="machineTypes"></param>
        /// <returns></returns>
        private DataTable fillMachineTypes(DataTable machineTypes)
        {
            try
            {
                string query = "SELECT MACHINENUM, Name FROM MASCHINE ORDER BY Name";


                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlDataReader reader = connection.executeSQLReader(query);
                    while (reader.Read())
                    {
                        DataRow row = machineTypes.NewRow();
                        // The running number continues from the rows already present: an empty
                        // table gives 1, 2, 3 in name order, while a table that already holds 4
                        // rows starts at 5.
                        row[0] = machineTypes.Rows.Count + 1;
                        // NULL values become "0" for the number and an empty string for the name,
                        // so no DBNull reaches the table.
                        row[1] = System.DBNull.Value.Equals(reader["MACHINENUM"]) ? "0" : Convert.ToString(reader["MACHINENUM"]);
                        row[2] = System.DBNull.Value.Equals(reader["Name"]) ? "" : Convert.ToString(reader["Name"]);

                        machineTypes.Rows.Add(row);
                    }
                }
                return machineTypes;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public List<MASCHINE> getAllMachines()
        {
            List<MASCHINE> machineTypes;

            try
            {
                // ToList runs the query at once, so database errors surface inside this try; on
                // failure callers get an empty list, never null.
                machineTypes = _context.MASCHINE.OrderBy(m => m.Name).ToList<MASCHINE>();
            }
            catch (Exception e)
            {
                Logging.Error("Laden aller Maschinentypen fehlgeschlagen. - ", e);
                machineTypes = new List<MASCHINE>();
            }
            return machineTypes;
        }

        /// <summary>
        /// Gibt den Maschinentyp anhand der Maschinen-ID zurück
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public MASCHINE getMachine(int machineID)
        {
            MASCHINE machine;

            try
            {
                // First throws when no machine has this MACHINENUM, so a missing ID is logged and
                // returns null just like a database error.
                machine =  _context.MASCHINE.Where(m => m.MACHINENUM == machineID).First<MASCHINE>();
            }
            catch (Exception e)
            {
                Logging.Error("Laden des Maschinentyps mit MACHINENUM = "
                                        + Convert.ToString(machineID)
                                        + " fehlgeschlagen. - ",
                                      e);
                machine = null;
            }

            return machine;
        }

        public DataSet fillMachineStructure(DataSet machineStructure)
        {
            try
            {
                // If the set has no table named "Machine", the indexer yields null, fillMachines
                // fails on it, and the catch below returns null.
                DataTable machines = fillMachines(machineStructure.Tables["Machine"]);
                machineStructure.Tables["Machine"].Merge(machines);
                return machineStructure;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Maschinentypliste fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Erstellt die Maschinentypenliste.
        /// </summary>
        /// <param name="machines"></param>
        /// <returns></returns>
        private DataTable fillMachines(DataTable machines)
        {
            try
            {
                string query = "SELECT MACHINENUM, Name FROM MASCHINE ORDER BY Name";


                using (BAPIConnection connection = new BAPIConnection())
                {
                    // The reader is read to the end inside the using block, before the connection
                    // is disposed at the block's close.
                    SqlDataReader reader = connection.executeSQLReader(query);
                    while (reader.Read())
                    {
                        DataRow row = machines.NewRow();
                        row[0] = System.DBNull.Value.Equals(reader["MACHINENUM"]) ? "0" : Convert.ToString(reader["MACHINENUM"]);
                        row[1] = System.DBNull.Value.Equals(reader["MACHINENUM"]) ? "0" : Convert.ToString(reader["MACHINENUM"]);
                        row[2] = System.DBNull.Value.Equals(reader["MACHINENUM"]) ? "0" : Convert.ToString(reader["MACHINENUM"]);
                        row[3] = System.DBNull.Value.Equals(reader["Name"]) ? "" : Convert.ToString(reader["Name"]);

                        machines.Rows.Add(row);
                    }
                }
                return machines;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion


        /// <summary>
        /// Releases nothing; the context passed to the constructor stays owned by the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
