/*
 * Loads the exception days (Kal_AusnahmetageAT) of one working-hour model from the shared
 * BDEEntities context, sorted by ID_Datum. A failed query is logged and returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Validation;
using ServiceLog;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    public class ExceptionWorkDayData : IDisposable
    {
        private BDEEntities _context = null;
      

        public ExceptionWorkDayData(BDEEntities context)
        {
            _context = context;
        }

        public List<Kal_AusnahmetageAT> getExceptionWorkDaysForWorkingHourModel(int workingHourModelID)
        {
            try
            {
                // Returns an empty list both when the model has no exception days and when the
                // query fails.
                return _context.Kal_AusnahmetageAT.Where(ewd => (ewd.ID_Model == workingHourModelID)).OrderBy(ewd => ewd.ID_Datum).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Arbeitszeitmodell mit ID_Model = " + Convert.ToString(workingHourModelID) +": Laden der Ausnahmetage AT fehlgeschlagen. - ", ex);
                return new List<Kal_AusnahmetageAT>();
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Leaves the caller's context undisposed.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }
}
