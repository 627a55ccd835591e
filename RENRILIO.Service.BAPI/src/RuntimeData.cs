using System;
using System.Data;
using System.Data.Entity;
using System.Linq;


using ServiceLog;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;


namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Der Datenzugriff der Laufzeitdaten für die Ressourcen.
    /// </summary>
    public class RuntimeData : IDisposable
    {
        /// <summary>
        /// The context comes from the caller and is not disposed here.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        public RuntimeData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        #region LINQ
        /// <summary>
        /// Laden von den Laufzeitdaten zu einer Ressource.
        /// </summary>
        /// <param name="resourceID">Die ID der Ressource.</param>
        /// <returns>Die Laufzeitdaten der Ressource.</returns>
        public Stamm_Laufzeit getRuntimeForResource(int resourceID)
        {
            try
            {
                // First throws when the resource has no runtime row, so null means missing or
                // failed. No order is given, so with several rows the one returned is not fixed.
                return _context.Stamm_Laufzeit.Where(sl => sl.ID_Ressource == resourceID).First();                
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Laufzeitdaten fehlgeschlagen. - ", ex);

                return null;
            }        	
        	
        }

        #endregion
        
        #region IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}
