/*
 * Looks up the drawing record of a resource through a context passed in by the caller, logging the
 * error and returning null when the lookup fails.
 */
using System;
using System.Linq;
using System.Data.Entity;

using RENRILIO.Model.Shared;
using ServiceLog;


namespace RENRILIO.Service.BAPI
{
    public class DrawingData: IDisposable
    {
        private MData_VollIte_Entities _context = null;

        public DrawingData(MData_VollIte_Entities context)
        {
            _context = context;
        }


        public Stamm_Zeichnung getDrawingForResource(int resourceID)
        {
            try
            {
                // First throws when no drawing matches, so a missing drawing is logged and yields
                // null just like a database error; no ordering is applied, so with several matches
                // any one may be returned.
                return (from sz in _context.Stamm_Zeichnung
                          where sz.ID_Ressource == resourceID
                          select sz).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Zeichnungsdaten fehlgeschlagen. - ", ex);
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
