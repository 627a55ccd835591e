using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;


namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Reads break reason groups from the supplied context and through ADO.NET readers. The caller
    /// owns the context, because Dispose does not release it.
    /// </summary>
    public class BreakReasonGroupData : IDisposable
    {
        // Instanz des Datenbank-Kontexts
        BDEEntities _context = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="context">Datenbankkontext</param>
        public BreakReasonGroupData(BDEEntities context)
        {
            _context = context;
        }
        
        /// <summary>
        /// Lädt eine Liste aller Unterbrechungsgrundgruppen
        /// </summary>
        /// <returns>Liste aller Unterbrechungsgrundgruppen</returns>
        public List<BREAKREASONGROUPS> getAllBreakReasonGroups()
        {
            try
            {
                // Sorted by group number, while the dataset path below sorts by name.
                var breakReasonGroups = _context.BREAKREASONGROUPS.OrderBy(brg => brg.BRGROUP);
                return breakReasonGroups.ToList();
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden aller Unterbrechungsgrundgruppen fehlgeschlagen. - ", ex);

                // An empty list here may mean that loading failed; the log holds the reason.
                return new List<BREAKREASONGROUPS>();
            }
        }

        /// <summary>
        /// Fügt die Unterbrechungsgrundgruppendaten in ein Unterbrechungsgrundgruppenstrukturdaten-Dataset ein
        /// </summary>
        /// <param name="breakReasonGroupStructure">Unterbrechungsgrundgruppenstrukturdaten-Dataset</param>
        /// <returns>Unterbrechungsgrundgruppenstrukturdaten-Dataset</returns>
        public DataSet fillBreakReasonGroupStructure(DataSet breakReasonGroupStructure)
        {
            // A missing "BreakReasonGroup" table or a read error is logged and returns null.
            try
            {
                // Unterbrechungsgrundgruppentabelle mit Daten füllen
                DataTable breakReasonGroupTable = fillBreakReasonGroups(breakReasonGroupStructure.Tables["BreakReasonGroup"]);
                // Unterbrechungsgrundgruppentabelle in Unterbrechungsgrundgruppenstrukturdaten-Dataset mergen
                breakReasonGroupStructure.Tables["BreakReasonGroup"].Merge(breakReasonGroupTable);
                // The rows were already added to this same table, so the Merge is a self-merge.
                return breakReasonGroupStructure;
            }
            catch (Exception ex)
            {
              // Fehlermeldung in die Log Datei schreiben
              ServiceLog.Logging.Error("Laden der Unterbrechungsgrundgruppenliste fehlgeschlagen. - ", ex);

                // Rows read before the failure may remain in the caller's dataset.
                return null;
            }
        }

        /// <summary>
        /// Lädt die Liste der Unterbrechungsgrundgruppen
        /// </summary>
        /// <param name="breakReasonGroups">Unterbrechungsgrundgruppentabelle aus dem Unterbrechungsgrundgruppenstrukturdaten-Dataset</param>
        /// <returns>Datatable der Unterbrechungsgrundgruppen</returns>
        private DataTable fillBreakReasonGroups(DataTable breakReasonGroups)
        {
            // Errors are passed on to the public callers, which log them.
            try
            {
                // SQL-Query zum Laden der Unterbrechungsgrundgruppendaten
                string query = "SELECT BRGROUP, UGG_Namen FROM BREAKREASONGROUPS ORDER BY UGG_Namen ASC";

                // Rows must be copied out inside this block, because disposing the connection ends
                // the reader.
                using (BAPIConnection connection = new BAPIConnection())
                {
                    // Unterbrechungsgrundgruppendaten nach Name ausführen  
                    SqlDataReader resultSet = connection.executeSQLReader(query);

                    // Ergebnismenge lesen solange bis alle geladen wurden
                    while (resultSet.Read())
                    {
                        // Neue Zeile anlegen
                        DataRow row = breakReasonGroups.NewRow();
                        // Datensatz der neuen Zeile zuweisen
                        row[0] = breakReasonGroups.Rows.Count + 1;           // Neue ID
                        // Column 0 continues numbering after any rows already in the table, and a
                        // null group number becomes "0".
                        row[1] = System.DBNull.Value.Equals(resultSet["BRGROUP"]) ? "0" : Convert.ToString(resultSet["BRGROUP"]);     // BRGROUP
                        // Names are trimmed, and a null name becomes an empty string.
                        row[2] = System.DBNull.Value.Equals(resultSet["UGG_Namen"]) ? "" : Convert.ToString(resultSet["UGG_Namen"]).Trim(); // UGG_Namen
                        // Neue Zeile der Tabelle hinzufügen
                        breakReasonGroups.Rows.Add(row);
                    }

                }

                // Returns the caller's own table instance, not a copy.
                return breakReasonGroups;
            }
            catch (Exception ex)
            {
                // The public wrappers log this error and return null.
                throw ex;
            }
        }   

        /// <summary>
        /// Lädt die Unterbrechungsgrundgruppentabelle aus der Strukturdatei
        /// </summary>
        /// <param name="breakReasonGroupTable">Unterbrechungsgrundgruppentabelle</param>
        /// <returns>Unterbrechungsgrundgruppentabelle</returns>
        public DataTable fillBreakReasonGroupTable(DataTable breakReasonGroupTable)
        {
            // Works like fillBreakReasonGroupStructure, but takes the table directly; a failure is
            // logged and returns null.
            try
            {
                // Unterbrechungsgrundgruppentabelle mit Daten füllen
                DataTable fetchedBreakReasonGroupTable = fillBreakReasonGroups(breakReasonGroupTable);
                // Unterbrechungsgrundgruppentabelle in Unterbrechungsgrundgruppenstrukturdaten-Dataset mergen
                breakReasonGroupTable.Merge(fetchedBreakReasonGroupTable);
                // The fetched table is the same instance, so the Merge above adds no further rows.
                return breakReasonGroupTable;
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden der Unterbrechungsgrundgruppenliste fehlgeschlagen. - ", ex);

                return null;
            }
        }   

        /// <summary>
        /// Lädt die vollständige Information für die Unterbrechungsgrundgruppe
        /// </summary>
        /// <param name="breakReasonGroupID">Unterbrechungsgrundgruppe-ID</param>
        /// <returns>Unterbrechungsgrundgruppe</returns>
        public BREAKREASONGROUPS getBreakReasonGroup(int breakReasonGroupID)
        {
            // Returns null when no group has this number or when the query fails.
            try
            {
                // Unterbrechungsgrundgruppe nach ID aus Datenbank laden 
                var breakReasonGroup = _context.BREAKREASONGROUPS.Where(brg => brg.BRGROUP == breakReasonGroupID);
                // First throws on an empty result, and the catch turns that into null.
                return breakReasonGroup.First();
            }
            catch (Exception ex)
            {
               // Fehlermeldung in die Log Datei schreiben
               ServiceLog.Logging.Error("Laden der Unterbrechungsgrundgruppe mit BRGROUP = " + Convert.ToString(breakReasonGroupID) + " fehlgeschlagen. - ", ex);

                return null;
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
