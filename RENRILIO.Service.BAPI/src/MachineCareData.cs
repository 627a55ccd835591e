using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.Entity;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Reads maintenance tasks through the supplied Entity Framework context and through separate
    /// ADO.NET readers. Public methods log failures and return null, an empty list or an empty
    /// entity instead of throwing.
    /// </summary>
    public class MachineCareData : IDisposable
    {
        // Instanz des Datenbank-Kontexts
        MData_VollIte_Entities _context = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="context">Datenbankkontext</param>
        public MachineCareData(MData_VollIte_Entities context)
        {
            // The context is only stored, never created here, and Dispose leaves it open, so the
            // caller keeps ownership and must dispose it.
            _context = context;
        }

        /// <summary>
        /// Fügt die Wartungsdaten in ein Wartungsstrukturdaten-Dataset ein
        /// </summary>
        /// <param name="machineCareStructure">Wartungsstrukturdaten-Dataset</param>
        /// <returns>Wartungsstrukturdaten-Dataset</returns>
        public DataSet fillMachineCareStructure(DataSet machineCareStructure)
        {
            // A missing "MachineCare" table or any load failure is logged and turns into a null
            // return, so callers must check for null rather than catch.
            try
            {
                // Wartungstabelle mit Daten füllen
                DataTable machineCareTable = fillMachineCares(machineCareStructure.Tables["MachineCare"]);
                // Wartungstabelle in Wartungsstrukturdaten-Dataset mergen
                machineCareStructure.Tables["MachineCare"].Merge(machineCareTable);
                return machineCareStructure;
            }
            catch (Exception ex)
            {
               // The dataset passed in may already hold the rows added before the failure, because
               // they are added directly to its table.
               ServiceLog.Logging.Error("Laden der Wartungsliste fehlgeschlagen. - ", ex);

                return null;
            }
        }

        /// <summary>
        /// Lädt die Liste der Wartungen
        /// </summary>
        /// <param name="machineCares">Wartungstabelle aus dem Wartungsstrukturdaten-Dataset</param>
        /// <returns>Datatable der Wartungen</returns>
        private DataTable fillMachineCares(DataTable machineCares)
        {
            // Any database or column-access error is passed on to the public caller, which logs
            // it.
            try
            {
                // SQL-Query zum Laden der Wartungsdaten
                string query = "SELECT ID, Name FROM [RM.Wartung].Wartung";

                // Disposing the connection at the end of the block ends the read, so every row
                // must be copied into the table inside it.
                using (BAPIConnection connection = new BAPIConnection())
                {
                    // Wartungsdaten laden
                    SqlDataReader resultSet = connection.executeSQLReader(query);

                    // Ergebnismenge lesen solange bis alle geladen wurden
                    while (resultSet.Read())
                    {
                        // Neue Zeile anlegen
                        DataRow row = machineCares.NewRow();
                        // Datensatz der neuen Zeile zuweisen
                        row[0] = System.DBNull.Value.Equals(resultSet["ID"]) ? "0" : Convert.ToString(resultSet["ID"]);      // Neue ID
                        // Columns 0 and 1 both receive the database ID as a string, and a null ID
                        // becomes "0" in both.
                        row[1] = System.DBNull.Value.Equals(resultSet["ID"]) ? "0" : Convert.ToString(resultSet["ID"]);      // ID
                        // A null name becomes an empty string, so rows never hold DBNull in this
                        // column.
                        row[2] = System.DBNull.Value.Equals(resultSet["Name"]) ? "" : Convert.ToString(resultSet["Name"]);  // Name
                        // Neue Zeile der Tabelle hinzufügen
                        machineCares.Rows.Add(row);
                    }
                }
                // The returned table is the same instance that was passed in, so the caller's
                // later Merge merges the table into itself.
                return machineCares;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lädt eine Liste aller Wartungen
        /// </summary>
        /// <returns>Liste aller Wartungen</returns>
        public List<Wartung> getAllMachineCares()
        {
            // The list is sorted by name, and each task carries its interval and that interval's
            // type.
            try
            {
                // alle Wartungen aus der Datenbank laden, wobei die eingebundenen Objekte frühzeitig geladen werden
                var machineCares = _context.Wartung
                                            .OrderBy(w => w.Name)
                                            .Include(wt => wt.Wartungsintervall.Wartungstyp);

                // alle Wartungen aus der Datenbank laden als Liste
                return machineCares.ToList();
            }
            catch (Exception ex)
            {
                // Fehlermeldung in die Log Datei schreiben
                ServiceLog.Logging.Error("Laden aller Wartungen fehlgeschlagen. - ", ex);

                // An empty list here means either that no tasks exist or that loading failed; only
                // the log tells the two apart.
                return new List<Wartung>();
            }
        }    

        /// <summary>
        /// Lädt eine Liste aller Wartungen für eine Ressource
        /// </summary>
        /// <returns>Liste aller Wartungen einer Ressource</returns>
        public List<Wartung> getAllMachineCareForResource(int resourceId)
        {
            // Starting with an empty list means a failed query still returns a non-null, empty
            // list.
            List<Wartung> machineCares = new List<Wartung>();

            try
            {
                // A task is included only if at least one active assignment links it to this
                // resource. Several matching assignments still yield the task once, because the
                // filter only checks that one exists. Its steps are loaded along with it.
                machineCares = _context.Wartung
                                       .Where(mc => _context.Zuordnung_Wartung_Ressource
                                       .Where(mmcr => mmcr.ID_Ressource == resourceId && mmcr.Aktiv && mmcr.ID_Wartung == mc.ID)
                                       .FirstOrDefault() != null)
                                       .Include(mc => mc.Wartungsschritt).ToList();
            }
            catch (Exception ex)
            {
                // Fehlermeldung in die Log Datei schreiben
                ServiceLog.Logging.Error("Laden der Wartungen für Ressource " + resourceId + " fehlgeschlagen. - ", ex);
            }

            // An unknown resource ID gives an empty list without any log entry.
            return machineCares;
        }    

        /// <summary>
        /// Lädt die vollständige Wartungsinformation
        /// </summary>
        /// <param name="machineCareID">Wartung-ID</param>
        /// <returns>Wartung</returns>
        public Wartung getMachineCareComplete(int machineCareID)
        {
            // A missing ID makes First throw, which is logged and returns null, so null means
            // either not found or a database error.
            try
            {
                // Wartung nach ID aus Datenbank laden    
                var machineCare = _context.Wartung
                                          .Where(w => w.ID == machineCareID)
                                          .Include(wa => wa.Wartungsart)
                                          .Include(ws => ws.Wartungsschritt)
                                          .Include(wi => wi.Wartungsintervall)
                                          .Include(wt => wt.Wartungsintervall.Wartungstyp)
                                          .Include(wil => wil.Wartungsintervall.Wartungsintervall_Laufzeit)
                                          .Include(wit => wit.Wartungsintervall.Wartungsintervall_Takt)
                                          .Include(wiz => wiz.Wartungsintervall.Wartungsintervall_Zeit);
                // Loads the task with its kind, steps, interval, interval type and all three
                // interval variants (runtime, cycle and time) in one query.
                return machineCare.First();
            }
            catch (Exception ex)
            {
                // Fehlermeldung in die Log Datei schreiben
                ServiceLog.Logging.Error("Laden der Wartung mit ID = " + Convert.ToString(machineCareID) + " fehlgeschlagen. - ", ex);

                return null;
            }
        }    

        /// <summary>
        /// Lädt die vollständige Information für die Wartung
        /// </summary>
        /// <param name="machineCareID">Wartung-ID</param>
        /// <returns>Wartung</returns>
        public Wartung getMachineCare(int machineCareID)
        {
            // Unlike getMachineCareComplete, no related objects are loaded eagerly here.
            try
            {
                // Wartung nach ID aus Datenbank laden    
                var machineCare = _context.Wartung.Where(w => w.ID == machineCareID);
                // Throws when no task has this ID, which the catch turns into a null return.
                return machineCare.First();
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden der Wartung mit ID = " + Convert.ToString(machineCareID) + " fehlgeschlagen. - ", ex);

                return null;
            }
        }
        
        /// <summary>
        /// Lädt die vollständige Information für das WartungsIntervall
        /// </summary>
        /// <param name="machineCareIntervalID">Wartungsintervall-ID</param>
        /// <returns>Wartungsintervall</returns>
        public Wartungsintervall getMachineCareInterval(int machineCareIntervalID)
        {
            // On a missing ID or any error this returns a new, unsaved interval instead of null,
            // so callers cannot detect failure by a null check.
            try
            {
                // Wartungsintervall nach ID aus Datenbank laden    
                var interval = _context.Wartungsintervall.Where(wi => wi.ID == machineCareIntervalID);
                return interval.First();
            }
            catch (Exception ex)
            {
                // Fehlermeldung in die Log Datei schreiben
                ServiceLog.Logging.Error("Laden des Wartungsintervalls mit ID = " + Convert.ToString(machineCareIntervalID) + " fehlgeschlagen. - ", ex);

                return new Wartungsintervall();
            }
        }

        /// <summary>
        /// Lädt die vollständige Information für den WartungsIntervall_Takt
        /// </summary>
        /// <param name="machineCareIntervalID">Wartungsintervall-ID</param>
        /// <returns>Wartungsintervall_Takt</returns>
        public Wartungsintervall_Takt getMachineCareClockInterval(int machineCareIntervalID)
        {
            // Matches on the parent interval ID, not on the cycle record's own key; when several
            // records match, the first one is returned.
            try
            {
                // Wartungsintervall_Takt nach Wartungsintervall-ID aus Datenbank laden    
                var interval = _context.Wartungsintervall_Takt.Where(wit => wit.ID_Wartungsintervall == machineCareIntervalID);
                return interval.First();
            }
            catch (Exception ex)
            {
                // Fehlermeldung in die Log Datei schreiben
                ServiceLog.Logging.Error("Laden des Wartungsintervall_Takt mit ID_Wartungsintervall = " + Convert.ToString(machineCareIntervalID) + " fehlgeschlagen. - ", ex);

                // A new empty object is returned for both "no record" and "failure", so its
                // default values must not be read as stored data.
                return new Wartungsintervall_Takt();
            }
        }

        /// <summary>
        /// Lädt die vollständige Information für den WartungsIntervall_Zeit
        /// </summary>
        /// <param name="machineCareIntervalID">Wartungsintervall-ID</param>
        /// <returns>Wartungsintervall_Zeit</returns>
        public Wartungsintervall_Zeit getMachineCareTimeInterval(int machineCareIntervalID)
        {
            // Same rule as the cycle variant: the lookup uses the parent interval ID, and a miss
            // returns a new, empty object.
            try
            {
                // Wartungsintervall_Zeit nach Wartungsintervall-ID aus Datenbank laden    
                var interval = _context.Wartungsintervall_Zeit.Where(wiz => wiz.ID_Wartungsintervall == machineCareIntervalID);
                return interval.First();
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden des Wartungsintervall_Zeit mit ID_Wartungsintervall = " + Convert.ToString(machineCareIntervalID) + " fehlgeschlagen. - ", ex);

                return new Wartungsintervall_Zeit();
            }
        }

        /// <summary>
        /// Lädt die vollständige Information für den WartungsIntervall_Laufzeit
        /// </summary>
        /// <param name="machineCareIntervalID">Wartungsintervall-ID</param>
        /// <returns>Wartungsintervall_Laufzeit</returns>
        public Wartungsintervall_Laufzeit getMachineCareRuntimeInterval(int machineCareIntervalID)
        {
            // Same rule: the lookup uses the parent interval ID, and a miss or error returns a
            // new, empty object.
            try
            {
                // Wartungsintervall_Laufzeit nach Wartungsintervall-ID aus Datenbank laden    
                var interval = _context.Wartungsintervall_Laufzeit.Where(wil => wil.ID_Wartungsintervall == machineCareIntervalID);
                return interval.First();
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden des Wartungsintervall_Laufzeit mit ID_Wartungsintervall = " + Convert.ToString(machineCareIntervalID) + " fehlgeschlagen. - ", ex);

                return new Wartungsintervall_Laufzeit();
            }
        }

        /// <summary>
        /// Fügt die Wartung in ein Wartungsstrukturdaten-Dataset ein
        /// </summary>
        /// <param name="machineCareStructure">Wartungsstrukturdaten-Dataset</param>
        /// <param name="machineCareTypeID">Wartungstyp-ID</param>
        /// <param name="machineCareKindID">Wartungsart-ID</param>
        /// <returns>Wartungsstrukturdaten-Dataset</returns>
        public DataSet fillMachineCareTableForTypeAndKind(DataSet machineCareStructure, int? machineCareTypeID, int? machineCareKindID)
        {
            // Both filters are optional; when both are null, every task that has an interval is
            // loaded.
            try
            {
                // Wartungstabelle mit Daten füllen abhängig von Wartungstyp und Wartungsart
                DataTable machineCareTable = fillMachineCaresForTypeAndKind(machineCareStructure.Tables["MachineCare"], machineCareTypeID, machineCareKindID);

                // Wartungstabelle in Wartungsstrukturdaten-Dataset mergen
                machineCareStructure.Tables["MachineCare"].Merge(machineCareTable);

                // Rows are added to the caller's table directly, and the Merge below then merges
                // the table into itself.
                return machineCareStructure;
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden der Auswahlwartungsliste für Wartungstyp = " + Convert.ToString(machineCareTypeID) + " und Wartungsart = " + Convert.ToString(machineCareKindID) + " fehlgeschlagen. - ", ex);

                // Null means the load failed; the log records both filter values, which appear as
                // empty text when null.
                return null;
            }
        }   

        /// <summary>
        /// Lädt die Liste der Wartungen abhängig von Wartungstyp und Wartungsart
        /// </summary>
        /// <param name="machineCares">Wartungstabelle aus dem Wartungsstrukturdaten-Dataset</param>
        /// <param name="machineCareTypeID">Wartungstyp-ID</param>
        /// <param name="machineCareKindID">Wartungsart-ID</param>
        /// <returns>Datatable der Wartungen</returns>
        private DataTable fillMachineCaresForTypeAndKind(DataTable machineCares, int? machineCareTypeID, int? machineCareKindID)
        {
            // Errors are passed on to fillMachineCareTableForTypeAndKind, which logs them.
            try
            {
                // SQL-Query zum Laden der Wartungsdaten
                string query = "SELECT w.ID, w.Name FROM [RM.WARTUNG].Wartung AS w JOIN [RM.WARTUNG].Wartungsintervall AS wi ON w.ID_Wartungsintervall = wi.ID ";

                // The trailing space in the base query is needed so the appended WHERE clause is
                // separated from the join. The values are int, so their string form contains only
                // digits and a sign.
                if (machineCareTypeID != null && machineCareKindID == null)     // nur der Wartungstyp ist gesetzt
                    query += "WHERE wi.ID_Typ = " + Convert.ToString(machineCareTypeID);
                else if (machineCareTypeID == null && machineCareKindID != null)     // nur die Wartungsart ist gesetzt
                    query += "WHERE w.ID_Art = " + Convert.ToString(machineCareKindID);
                else if (machineCareTypeID != null && machineCareKindID != null)     // beides ist gesetzt
                    query += "WHERE wi.ID_Typ = " + Convert.ToString(machineCareTypeID) + " AND w.ID_Art = " + Convert.ToString(machineCareKindID);

                // The inner join leaves out tasks without a matching interval row, even when no
                // filter is set.
                using (BAPIConnection connection = new BAPIConnection())
                {
                    // Wartungsdaten laden
                    SqlDataReader resultSet = connection.executeSQLReader(query);

                    // Ergebnismenge lesen solange bis alle geladen wurden
                    while (resultSet.Read())
                    {
                        // Neue Zeile anlegen
                        DataRow row = machineCares.NewRow();
                        // Datensatz der neuen Zeile zuweisen
                        row[0] = machineCares.Rows.Count + 1;           // Neue ID
                        // Column 0 gets a running number, not the database ID. For example, a
                        // table that already has 3 rows gets 4, 5 and so on. The database ID goes
                        // into column 1, with "0" when it is null.
                        row[1] = System.DBNull.Value.Equals(resultSet["ID"]) ? "0" : Convert.ToString(resultSet["ID"]);      // ID
                        // A null name becomes an empty string.
                        row[2] = System.DBNull.Value.Equals(resultSet["Name"]) ? "" : Convert.ToString(resultSet["Name"]);  // Name
                        // Neue Zeile der Tabelle hinzufügen
                        machineCares.Rows.Add(row);
                    }
                }

                // The passed-in table is returned with the new rows added after any rows it
                // already held.
                return machineCares;
            }
            catch (Exception ex)
            {
                // Errors are passed on to the public wrapper, which logs them and returns null.
                throw ex;
            }
        }

        /// <summary>
        /// Lädt eine Liste aller Wartungen komplett
        /// </summary>
        /// <returns>Liste aller Wartungen</returns>
        public List<Wartung> getAllMachineCaresComplete()
        {
            // Each task comes with its kind, its steps and its interval type; the Select(w => w)
            // has no effect on the result.
            try
            {
                // alle Wartungen aus der Datenbank laden als Liste, wobei die eingebundenen Objekte frühzeitig geladen werden
                var machineCares = _context.Wartung.Select(w => w)
                                                   .Include(w => w.Wartungsart)
                                                   .Include(w => w.Wartungsschritt)
                                                   .Include(w => w.Wartungsintervall.Wartungstyp);

                // No ordering is applied, so the row order is whatever the database returns.
                return machineCares.ToList();
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden aller Wartungen fehlgeschlagen. - ", ex);

                // A failure returns an empty list, so it cannot be told apart from a database that
                // has no tasks.
                return new List<Wartung>();
            }
        }   

        /// <summary>
        /// Implementiert das Dispose-Pattern
        /// </summary>
        public void Dispose()
        {
        }
    }
}
