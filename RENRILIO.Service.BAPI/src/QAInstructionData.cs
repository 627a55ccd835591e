/*
 * Serves quality-assurance instructions for an article number. It can also renumber their check
 * sequence. Listing fills a DataSet table through raw SQL. Single lookups and renumbering use the
 * shared entity context. Renumbering hands the changed entities to the BAPIService passed into the
 * constructor, which writes them back. Failures are logged; the listing returns null, the lookup
 * returns null, and the renumbering simply stops.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class QAInstructionData : IDisposable
    {
        private BDEEntities _context = null;        // Datenbankverbindung
        /// <summary>
        /// Used only by the renumbering method to persist the reordered instructions.
        /// </summary>
        private BAPIService _bapiService = null;    // BAPI-Objekt

        public QAInstructionData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        #region Data Access Layer

        /// <summary>
        /// Metoden zum Liefern von Anweisungen zu QS-Prüfungen
        /// </summary>
        public DataSet fillQAInstructionStructureForQualityAssurance(DataSet qaInstructionStructure, string articeCode)
        {
            try
            {
                DataTable qaInstructionTable = qaInstructionStructure.Tables["QAInstruction"];
                // Fills the table taken from the DataSet and then merges it back into the same
                // named table. A missing "QAInstruction" table throws and leads to a null result.
                qaInstructionTable = this.fillQAInstructionsForQualityAssurance(qaInstructionTable, articeCode);
                qaInstructionStructure.Tables["QAInstruction"].Merge(qaInstructionTable);

                return qaInstructionStructure;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Sachnummer mit ID = " + articeCode + ": Laden der Anweisungsliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillQAInstructionsForQualityAssurance(DataTable qaInstructions, string articeCode)
        {
            try
            {
                // The article code is embedded as a string literal with single quotes doubled, so
                // O'Neil becomes 'O''Neil'. A null code becomes an empty string. Rows come back
                // sorted by check number.
                string selectStatement = "SELECT SachNr, ID, PruefNr, KurzBesch FROM QSInstruction WHERE SachNr = '" + (articeCode ?? "").Replace("'", "''") + "' ORDER BY PruefNr";

                using (BAPIConnection ops = new BAPIConnection())
                {
                    SqlDataReader sqlReader = ops.executeSQLReader(selectStatement);

                    while (sqlReader.Read())
                    {
                        DataRow qaInstructionRow = qaInstructions.NewRow();

                        qaInstructionRow[0] = System.DBNull.Value.Equals(sqlReader["SachNr"]) ? "" : System.Convert.ToString(sqlReader["SachNr"]);
                        // NULL defaults are "1" for the ID and the integer 1 for the check number;
                        // column 2 receives an int while the other columns receive strings.
                        qaInstructionRow[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "1" : System.Convert.ToString(sqlReader["ID"]);
                        qaInstructionRow[2] = System.DBNull.Value.Equals(sqlReader["PruefNr"]) ? 1 : System.Convert.ToInt32(sqlReader["PruefNr"]);
                        qaInstructionRow[3] = System.DBNull.Value.Equals(sqlReader["KurzBesch"]) ? "" : System.Convert.ToString(sqlReader["KurzBesch"]);

                        qaInstructions.Rows.Add(qaInstructionRow);
                    }

                    return qaInstructions;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Liefert die Daten der angegebenen QS-Anweisung
        /// </summary>
        /// <param name="qaInstructionID">ID der QS-Anweisung, die zurückgeliefert werden soll</param>
        public QSInstruction getQAInstruction(Int32 qaInstructionID)
        {
            try
            {
                // Returns null when no instruction has this ID, because First throws and the catch
                // logs and returns null.
                return  _context.QSInstruction.Where(qsi => qsi.ID == qaInstructionID).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Anweisung mit ID = " + Convert.ToString(qaInstructionID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Schreibt die korrekten Prüfnummern in die QS-Anweisungen
        /// </summary>
        /// <param name="qaInstructionID">ID der QS-Anweisung, die am Ende der Prüfnummernliste liegt</param>
        public void updateQAInstructionControlNumbers(Int32 qaInstructionID)
        {
            try
            {
                // The target's current PruefNr is its requested position in the list. It must lie
                // between 1 and the number of instructions for the article. Outside that range
                // Insert throws, so nothing is sent and the error is only logged.
                var qsInstruction = _context.QSInstruction.Where(qsi => qsi.ID == qaInstructionID).First();
                // A missing number becomes 0. The insert below then uses index -1 and fails.
                qsInstruction.PruefNr = qsInstruction.PruefNr==null?0:qsInstruction.PruefNr;

                // Loads every instruction for the same article in check-number order. The target
                // is among them, so it is removed first and reinserted at its requested slot.
                List<QSInstruction> qsInstructions = _context.QSInstruction.Where(qsi => qsi.SachNr == qsInstruction.SachNr).OrderBy(qsi => qsi.PruefNr).ToList();
                qsInstructions.Remove(qsInstruction);
                // Example: sorted A(1), T(2), B(5) with target T. Removing T leaves A, B.
                // Inserting at index 1 gives A, T, B. The loop then numbers them 1, 2, 3, closing
                // the gap left by 5.
                qsInstructions.Insert(Convert.ToInt32(qsInstruction.PruefNr - 1), qsInstruction);

                List<UpdateObject> updObjects = new List<UpdateObject>();

                // Every instruction of the article is renumbered and marked modified, not only the
                // moved one, so the whole sequence is written back in one list.
                for (Int32 i = 0; i < qsInstructions.Count; ++i)
                {
                    qsInstructions[i].PruefNr = i + 1;
                    qsInstructions[i].MarkAsModified();

                    updObjects.Add(new UpdateObject(qsInstructions[i]));
                }

                _bapiService.UpdateEntityBDEList(updObjects);
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Anweisung mit ID = " + Convert.ToString(qaInstructionID) + ": Aktualisieren der Pürfnummern fehlgeschlagen. - ", ex);
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
