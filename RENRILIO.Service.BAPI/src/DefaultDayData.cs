using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klasse zum Verwalten der Standardtage im Kal Kalender
    /// </summary>
    public class DefaultDayData : IDisposable
    {

        /// <summary>
        /// The context is supplied by the caller and is never disposed here, so the caller keeps
        /// ownership of it.
        /// </summary>
        private BDEEntities _context = null;

        public DefaultDayData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Methode zum Abrufen aller Schichten zum angegebenen Standardtag
        /// </summary>
        /// <param name="workingHourModelID">Die ID des Arbeitszeitmodells zu dem der Standardtag gehört</param>
        /// <param name="defaultDayID">Die ID des Standardtages für den die Schichten abgerufen werden sollen</param>
        /// <returns>Eine Liste mit den Schichten</returns>
        public List<Kal_Standarttage> getDefaultDayShiftsForWorkingHourModel(int workingHourModelID, int defaultDayID)
        {
            try
            {
                // Only rows matching both the model and the weekday are returned, sorted by Pos;
                // no match yields an empty list.
                List<Kal_Standarttage> listDefaultDays = (from dd in _context.Kal_Standarttage
                                                        where dd.ID_Model == workingHourModelID && dd.Tag == defaultDayID
                                                        orderby dd.Pos
                                                        select dd).ToList();

                return listDefaultDays;
            }
            catch (Exception e)
            {
                ServiceLog.Logging.Error("Arbeitszeitmodell mit ID_Model = " + Convert.ToString(workingHourModelID) + " Laden des Standardtages mit ID = " + Convert.ToString(defaultDayID) + " fehlgeschlagen. - ", e);
                // Callers get an empty list on failure, the same result as when no shifts exist,
                // so they cannot tell the two apart.
                return new List<Kal_Standarttage>();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Nothing is released, because the context belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
