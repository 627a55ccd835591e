using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI {
    public partial class MappingBreakReasonBreakReasonGroupData : IDisposable {
        private BDEEntities _context = null;

        public MappingBreakReasonBreakReasonGroupData(BDEEntities context) {
            _context = context;
        }

        /// <summary>
        /// Lists the other reasons of the same group, excluding the given one, as candidates for a
        /// predecessor. Returns null on any failure after logging, so callers must check.
        /// </summary>
        public DataTable fillPreviousBreakReasonTableForBreakReason(DataTable previousBreakReasonTable, int breakReasonGroupID, int breakReasonID) {
            string getPreviousBreakReasons = null;

            try {
                // Both IDs are ints, so the concatenated text can only hold digits and a sign.
                getPreviousBreakReasons = "SELECT br.BRNr, et.ErrorText FROM BREAKREASONS AS br JOIN ErrorTab AS et ON br.ErrorNum = et.Errornum"
                                          + " WHERE br.BRGROUP = " + Convert.ToString(breakReasonGroupID)
                                          + " AND br.BRNr <> " + Convert.ToString(breakReasonID)
                                              + " ORDER BY br.BRNr ASC";

                using (BAPIConnection connection = new BAPIConnection()) {
                    SqlDataReader tableReader = connection.executeSQLReader(getPreviousBreakReasons);

                    while (tableReader.Read()) {
                        DataRow row = previousBreakReasonTable.NewRow();
                        // ID and Value both carry BRNr; a null number becomes "0".
                        row["ID"] = (Equals(tableReader["BRNr"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["BRNr"]);
                        row["Value"] = (Equals(tableReader["BRNr"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["BRNr"]);
                        row["ErrorText"] = (Equals(tableReader["ErrorText"], DBNull.Value)) ? "" : Convert.ToString(tableReader["ErrorText"]);

                        previousBreakReasonTable.Rows.Add(row);
                    }
                }
                return previousBreakReasonTable;
            }
            catch (Exception ex) {
                Logging.Error("Unterbrechungsgrundgruppe mit BRGROUP = " + Convert.ToString(breakReasonGroupID)
                              + ": Laden der Vorgängerunterbrechungsgrundliste für Unterbrechungsgrund mit BRNr = "
                              + Convert.ToString(breakReasonID) + " fehlgeschlagen. - ", ex);

                // Rows already added before the failure stay in the caller's table even though
                // null is returned.
                return null;
            }
        }


        /// <summary>
        /// Creates a list of all break reasons in database according to a given break reason group ID.
        /// </summary>
        /// <param name="breakReasonStructure">Copy of break reason structure of BDE database</param>
        /// <param name="breakReasonGroupID">ID of break reason group</param>
        /// <returns>
        /// The filled copy of the break reason structure.
        /// </returns>
        public DataSet fillBreakReasonStructureForBreakReasonGroup(DataSet breakReasonStructure, int breakReasonGroupID) {
            try {
                // The helper adds rows straight into the same table, so the following merge merges
                // the table with itself.
                DataTable breakReasons = fillBreakReasonsForBreakReasonGroup(breakReasonStructure.Tables["BreakReason"], breakReasonGroupID);

                breakReasonStructure.Tables["BreakReason"].Merge(breakReasons);

                return breakReasonStructure;
            }
            catch (Exception ex) {
                Logging.Error("Unterbrechungsgrundgruppe mit BRGROUP = " + Convert.ToString(breakReasonGroupID) + ": Laden der Unterbrechungsgrundliste fehlgeschlagen. - ", ex);

                // Null signals failure; the exception is logged here, not rethrown.
                return null;
            }
        }


        /// <summary>
        /// Fills a given data table with all break reasons according to a given break reason group ID.
        /// </summary>
        /// <param name="breakReasons">The existing data table of break reasons</param>
        /// <param name="breakReasonGroupID">ID of break reason group</param>
        /// <returns>
        /// The filled data table of break reasons.
        /// </returns>
        private DataTable fillBreakReasonsForBreakReasonGroup(DataTable breakReasons, int breakReasonGroupID) {
            // Fills the passed table in place and returns it; errors propagate to the caller.
            string getBreakReasons = null;

            try {
                getBreakReasons = "SELECT br.BRNr, br.BRGROUP, et.ErrorText, br.SortIndex FROM BREAKREASONS AS br JOIN ErrorTab AS et ON br.ErrorNum = et.Errornum"
                                      + " WHERE br.BRGROUP = " + Convert.ToString(breakReasonGroupID)
                                      + " ORDER BY br.BRNr ASC";

                using (BAPIConnection connection = new BAPIConnection()) {
                    SqlDataReader tableReader = connection.executeSQLReader(getBreakReasons);

                    while (tableReader.Read()) {
                        DataRow row = breakReasons.NewRow();
                        // ID holds the group number, not the reason number; Value and Label both
                        // hold BRNr.
                        row["ID"] = (Equals(tableReader["BRGROUP"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["BRGROUP"]);
                        row["Value"] = (Equals(tableReader["BRNr"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["BRNr"]);
                        row["Label"] = (Equals(tableReader["BRNr"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["BRNr"]);
                        row["ErrorText"] = (Equals(tableReader["ErrorText"], DBNull.Value)) ? "" : Convert.ToString(tableReader["ErrorText"]).Trim();
                        // A null SortIndex leaves the column at its default from NewRow instead of
                        // writing a value.
                        row["SortIndex"] = (!Equals(tableReader["SortIndex"], DBNull.Value)) ? Convert.ToString(tableReader["SortIndex"]) : row["SortIndex"];

                        breakReasons.Rows.Add(row);
                    }
                }
                return breakReasons;
            }
            catch (Exception ex) {
                // Rethrowing with "throw ex" resets the stack trace to this line.
                throw ex;
            }
        }


        /// <summary>
        /// Gets break reason for break reason group with given break reason ID from database.
        /// </summary>
        /// <param name="breakReasonGroupID">ID of break reason group</param>
        /// <param name="breakReasonID">ID of break reason</param>
        /// <returns>
        /// The break reason that found in database.
        /// </returns>
        public BREAKREASONS getBreakReasonForBreakReasonGroup(int breakReasonGroupID, int breakReasonID) {
            BREAKREASONS breakReason = null;

            try {
                // First throws when no reason matches, which ends up logged and returns null. The
                // includes load the error text and the predecessor with its error text in the same
                // query.
                breakReason = (from br in _context.BREAKREASONS.Where(br => br.BRGROUP == breakReasonGroupID && br.BRNr == breakReasonID).Include(et => et.ErrorTab).Include(pbr => pbr.BREAKREASONS_Previous).Include(pet => pet.BREAKREASONS_Previous.ErrorTab)
                               select br).First();
            }
            catch (Exception ex) {
                Logging.Error("Unterbrechungsgrundgruppe mit BRGROUP = " + Convert.ToString(breakReasonGroupID) + ": Laden des Unterbrechungsgrunds mit BRNr = "
                              + Convert.ToString(breakReasonID) + " fehlgeschlagen. - ", ex);
            }
            return breakReason;
        }

        /// <summary>
        /// Checks if break reason is tool conditioned.
        /// </summary>
        /// <param name="vttermNum">VT Term Num</param>
        /// <param name="breakReasonID">ID of break reason</param>
        /// <returns>
        /// The tool conditioned status.
        /// </returns>
        public bool? IsBreakReasonConditionedByTool(int vttermNum, short breakReasonID) {
            try {
                // A missing reason or any lookup failure yields false, not null, so false cannot
                // tell "not tool conditioned" from "not found".
                return getBreakReason(vttermNum, breakReasonID).WerkzeugBedingt;
            } catch(Exception ex) {
                Logging.Error("Laden des Unterbrechungsgrunds mit BRNr = " + Convert.ToString(breakReasonID) + " und Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + " fehlgeschlagen. - ", ex);
                return false;
            }
        }

        /// <summary>
        /// Gets repair text for break reason.
        /// </summary>
        /// <param name="vttermNum">VT Term Num</param>
        /// <param name="breakReasonID">ID of break reason</param>
        /// <returns>
        /// The repair text.
        /// </returns>
        public string getBreakReasonConditionedReparaturtext(int vttermNum, short breakReasonID) {
            try {
                // Any failure, including a missing reason, is logged and turned into an empty
                // string.
                return getBreakReason(vttermNum, breakReasonID).Reparaturtext;
            } catch(Exception ex) {
                Logging.Error("Laden des Reparaturtextes für Unterbrechungsgrunds mit BRNr = " + Convert.ToString(breakReasonID) + " und Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + " fehlgeschlagen. - ", ex);
                return "";
            }
        }
        /// <summary>
        /// Gets error text for break reason.
        /// </summary>
        /// <param name="vttermNum">VT Term Num</param>
        /// <param name="breakReasonID">ID of break reason</param>
        /// <returns>
        /// The error text.
        /// </returns>
        public string GetBreakReasonConditionedErrorText(int vttermNum, short breakReasonID) {
            try {
                return getBreakReason(vttermNum, breakReasonID).ErrorText;
            } catch (Exception ex) {
                Logging.Error("Laden des Fehlertextes für Unterbrechungsgrunds mit BRNr = " + Convert.ToString(breakReasonID) + " und Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + " fehlgeschlagen. - ", ex);
                return "";
            }
        }

        /// <summary>
        /// Does nothing; the shared context passed to the constructor is not disposed here.
        /// </summary>
        public void Dispose() { }
    }
}
