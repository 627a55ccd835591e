/*
 * Returns the first Ressource_Laufzeit row of one resource from the context. It gives null after
 * logging when there is none or the query fails.
 */
using RENRILIO.Model.Shared;
using System;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class ResourceRuntimeData : IDisposable
    {
        MData_VollIte_Entities _context = null;

        public ResourceRuntimeData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        public Ressource_Laufzeit getResourceRuntime(int resourceID)
        {
            try
            {
                // First throws when no runtime row exists, and this case ends in the catch below.
                Ressource_Laufzeit resourceRuntime = _context.Ressource_Laufzeit.Where(rl => rl.ID_Ressource == resourceID).First();

                return resourceRuntime;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Ressourcenlaufzeit fehlgeschlagen. - ", ex);
                return null;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
