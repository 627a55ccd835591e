/*
 * Loads, through the injected entity context, the spare-part assignments recorded for one
 * maintenance action. Errors are logged and give an empty list rather than null, so callers can
 * iterate the result directly. Dispose does nothing and leaves the context to its owner.
 */
using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class MappingSparePartMaintenanceAction : IDisposable
    {
        #region Constructor
        private MData_VollIte_Entities _context = null;
        public MappingSparePartMaintenanceAction(MData_VollIte_Entities context)
        {
            _context = context;
        }
        #endregion

        #region UsedSpareMapping
        public List<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme> getUsedSpareForMaintenanceAction(int maintenanceActionID)
        {
            try
            {
                // ToList runs the query at once, so database errors surface inside this try and
                // not later in the caller.
                return _context.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme.Where(mat => mat.ID_Instandhaltungsmaßnahme == maintenanceActionID).ToList();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Instandhaltungsmassnahme mit ID = " + Convert.ToString(maintenanceActionID) + ": Laden der benutzten Ersatzteile fehlgeschlagen. - ", ex);
                return new List<Zuordnung_Ersatzteil_Instandhaltungsmaßnahme>();
            }
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
