/*
 * Looks up the Stamm_Finanz row for a resource ID through the context given to the constructor. If
 * no row matches or the query fails, it writes an error log entry and returns null.
 */
using System;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class FinanceData : IDisposable
    {
        private MData_VollIte_Entities _context = null;

        public FinanceData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        /// <summary>
        /// Gets the finance data of a ressource.
        /// </summary>
        /// <param name="resourceID">ID of the resource</param>
        /// <returns>Finance data of the resource</returns>
        public Stamm_Finanz getFinanceForResource(int resourceID)
        {
            Stamm_Finanz result;
            try 
	        {
                // First throws when no row has this ID, so an unknown resource reaches the catch
                // below and comes back as null rather than as an exception.
                result = _context.Stamm_Finanz.Where(sf => sf.ID_Ressource == resourceID).First();
	        }
	        catch (Exception e)
	        {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Basisdaten fehlgeschlagen. - ", e);
                result = null;
	        }

            return result;
        }

        public void Dispose()
        {
        }
    }
}
