/*
 * Reads holiday records through the BDEEntities context passed to the constructor. It returns
 * either the general Kal_Feiertage list, ordered by Sortierung, or the Kal_Feiertages_Eintraege
 * entries of one working-hour model. Both queries log any failure and return an empty list instead
 * of throwing.
 */
using RENRILIO.Model.Shared;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class HolidayData : IDisposable
    {
        /// <summary>
        /// The class holds this context without owning it: the empty Dispose leaves it open, so
        /// whoever created it must dispose it.
        /// </summary>
        private BDEEntities _context = null;

        public HolidayData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Lädt/Liefert alle Datensätze der Tabelle Kal_Feiertage.
        /// </summary>
        /// <returns></returns>
        public List<Kal_Feiertage> getHolidays()
        {
            List<Kal_Feiertage> holidaysQuery;
            try
            {
                // ToList runs the query here, inside the try, so database errors are caught below
                // rather than surfacing later while the caller enumerates.
                holidaysQuery = _context.Kal_Feiertage.OrderBy(h => h.Sortierung).ToList();
                return holidaysQuery;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der allgemeinen Feiertagsliste fehlgeschlagen. - ", ex);
                // An empty list after a failure looks the same to the caller as a table with no
                // rows; only the log tells them apart.
                holidaysQuery = new List<Kal_Feiertage>();
                return holidaysQuery;
            }
        }

        /// <summary>
        /// Lädt/Liefert alle Datensätze der Feiertagstabelle eines als Parameter übergebenen Arbeitszeitmodells.
        /// </summary>
        /// <param name="workingHourModelID"></param>
        /// <returns></returns>
        public List<Kal_Feiertages_Eintraege> getHolidaysForWorkingHourModel(int workingHourModelID)
        {
            try
            {
                // Entries come back in database order, since no sorting is applied here as it is
                // in getHolidays.
                return _context.Kal_Feiertages_Eintraege.Where(h => h.ID_Model == workingHourModelID).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Arbeitszeitmodell mit ID_Model = " + workingHourModelID + ": Laden der Feiertagsliste fehlgeschlagen. - ", ex);
                return new List<Kal_Feiertages_Eintraege>();
            }
        }

        public void Dispose()
        {
        }
    }
}
