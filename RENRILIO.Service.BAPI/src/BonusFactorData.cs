/*
 * Loads every row of the BONUS_FACTOR table into a new DataTable through a BAPIConnection that is
 * opened and disposed for this one query, and logs any failure.
 */
using System;
using System.Data;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.Entity;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class BonusFactorData : IDisposable {

        #region Private Fields

        private BDEEntities _context = null;

        #endregion

        #region Constructor & Dispose

        public BonusFactorData(BDEEntities context) {
            _context = context;
        }

        public void Dispose() {

        }

        #endregion 

        #region Table filling methods

        /// <summary>
        /// On any exception the error is logged and a new DataTable with no columns and no rows is
        /// returned instead of null, so callers cannot tell a failed load from an empty table by
        /// the return value.
        /// </summary>
        public DataTable getBonusFactorTable() {
            
            try {
                var sSQL = "SELECT * FROM BONUS_FACTOR";

                // connection to database and get the reader
                using (var connection = new BAPIConnection()) {
                    return connection.executeDataTable(sSQL);
                }
            } catch (Exception exc) {
                Logging.Error("Laden der Bonusfaktorliste fehlgeschlagen. - ", exc);
                return new DataTable();
            }
        }

        #endregion
    }
}
