/*
 * Loads every MDEDATA_Pieces row for one MDE counter through a BDEEntities context passed in by
 * the caller, logging the error and returning null when the query fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using RENRILIO.Model.Shared;
using ServiceLog;



namespace RENRILIO.Service.BAPI
{
    public class MdeDataPiecesData: IDisposable
    {
        private BDEEntities _context = null;

        public MdeDataPiecesData(BDEEntities context)
        {
            _context = context;
        }


        public List<MDEDATA_Pieces> getMdeDataPiecesForMdeCounter(int mdeCounter)
        {

            try
            {
                // ToList runs the query at once, so errors surface inside the try; no match gives
                // an empty list, so null signals only a failure.
                return (from mdedatapcs in _context.MDEDATA_Pieces
                        where mdedatapcs.MDECounter == mdeCounter
                        select mdedatapcs).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der MDEDATA_Pieces Datensätze mit MdeCounter = " + Convert.ToString(mdeCounter) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }


        /// <summary>
        /// Empty: the context is not disposed here, so the caller stays its owner.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
