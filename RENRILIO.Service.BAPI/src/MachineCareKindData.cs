/*
 * Loads maintenance kinds (Wartungsart) either as entities through the context given to the
 * constructor or as rows read with raw SQL into tables that the caller supplies.
 * fillMachineCareKindStructure and fillMachineCareKindTable both hand the work to the private
 * fillMachineCareKinds. That method reads ID and Name ordered by name, writes the rows straight
 * into the table it is given and lets errors propagate, while the two public wrappers catch them,
 * log them and return null. The entity getters also order by name and log failures, returning an
 * empty list or null.
 */
using RENRILIO.Model.Shared;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    #region Class

    public class MachineCareKindData : System.IDisposable
    {
        #region Init

        /// <summary>
        /// The constructor sets this once, and only the two entity getters read it.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        public MachineCareKindData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        #endregion

        #region fill

        public DataSet fillMachineCareKindStructure(DataSet machineCareKindStructure)
        {
            try
            {
                //Zuerst werden die Wartungsarten geholt.
                DataTable machKinds = fillMachineCareKinds(machineCareKindStructure.Tables["MachineCareKind"]);
                // fillMachineCareKinds has already added the rows to this same table and returned
                // it, so Merge receives the table itself as its source.
                machineCareKindStructure.Tables["MachineCareKind"].Merge(machKinds);

                return machineCareKindStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Wartungsartliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Holt alle Wartungsarten aus der Datenbank.
        /// </summary>
        /// <param name="machineCareKinds">Tabelle, die die Daten aufnehmen soll.</param>
        /// <returns>Tabelle mit Daten.</returns>
        private DataTable fillMachineCareKinds(DataTable machineCareKinds)
        {
            try
            {
                //SQL-Befehl erstellen
                string executeSQL = "SELECT ID, Name FROM [RM.WARTUNG].Wartungsart ORDER BY Name ASC";
                using (var bapiConnection = new BAPIConnection())
                {
                    // The query sorts by Name, so the rows are appended to the table in name
                    // order.
                    SqlDataReader reader1 = bapiConnection.executeSQLReader(executeSQL); //Daten holen.                
                    //Wartungsart-Struktur befüllen.
                    while (reader1.Read())
                    {
                        DataRow machKindRow = machineCareKinds.NewRow();
                        // Columns 0 and 1 both get the ID as text, with "0" in place of a null ID,
                        // and column 2 gets the name or an empty string.
                        machKindRow[0] = DBNull.Value.Equals(reader1["ID"]) ? "0" : Convert.ToString(reader1["ID"]);

                        machKindRow[1] = DBNull.Value.Equals(reader1["ID"]) ? "0" : Convert.ToString(reader1["ID"]);
                        machKindRow[2] = DBNull.Value.Equals(reader1["Name"]) ? "" : Convert.ToString(reader1["Name"]);

                        machineCareKinds.Rows.Add(machKindRow);
                    }
                }
                return machineCareKinds;
            }
            catch (Exception ex)
            {
                // Errors are not logged at this level; the public wrappers catch them, log them
                // and return null.
                throw ex;
            }
        }

        #endregion

        #region get

        /// <summary>
        /// Holt alle Wartungsarten
        /// </summary>
        /// <returns>Liste aller Wartungsarten</returns>
        public List<Wartungsart> getAllMachineCareKinds()
        {
            List<Wartungsart> machineCareKinds;

            // The sorting happens in the query before ToList runs, and any failure gives an empty
            // list, which looks the same as having no maintenance kinds.
            try { machineCareKinds = _context.Wartungsart.OrderBy(p => p.Name).ToList(); }
            catch (Exception ex) { Logging.Error("Laden aller Wartungsarten fehlgeschlagen. - ", ex); machineCareKinds = new List<Wartungsart>(); }

            return machineCareKinds;
        }

        /// <summary>
        /// Holt eine bestimmte Wartungsart aus der Datenbank.
        /// </summary>
        /// <param name="machineCareKindID">Die ID der anzufragenden Wartungsart.</param>
        /// <returns>Die geholte Wartungsart.</returns>
        public Wartungsart getMachineCareKind(int machineCareKindID)
        {
            Wartungsart machineCareKind;
            // First throws if no row matches, and that case is logged as an error and returns
            // null, so callers have to check for null.
            try { machineCareKind = _context.Wartungsart.Where(p => p.ID == machineCareKindID).First(); }
            catch (Exception ex) { Logging.Error("Laden der Wartungsart mit ID = " + Convert.ToString(machineCareKindID) + " fehlgeschlagen. - ", ex); machineCareKind = null; }

            return machineCareKind;
        }

        #endregion

        #region fill

        /// <summary>
        /// Holt alle Wartungsarten und fügt diese in die übergebene Wartungsarttabelle ein.
        /// </summary>
        /// <param name="machineCareKindTable">Wartungsarttabelle, die befüllt werden soll.</param>
        /// <returns>Die befüllte Wartungsarttabelle, bei einem Fehler null.</returns>
        public DataTable fillMachineCareKindTable(DataTable machineCareKindTable)
        {
            try
            {
                //Zuerst werden die Wartungsarten geholt.
                DataTable machKinds = fillMachineCareKinds(machineCareKindTable);
                machineCareKindTable.Merge(machKinds);
                return machineCareKindTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Wartungsartliste fehlgeschlagen. - ", ex);
                // Null is returned for any failure, including a null table argument, which throws
                // at NewRow as soon as the reader yields a row.
                return null;
            }
        }

        #endregion

        #region IDisposable Member

        /// <summary>
        /// Nothing is released here; the context belongs to the caller.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }

    #endregion
}
