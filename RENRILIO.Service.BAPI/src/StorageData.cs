/*
 * Looks up the storage-location record tied to a resource through an injected Entity Framework
 * context, and logs and returns null when the lookup fails.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class StorageData
        :IDisposable
    {
        MData_VollIte_Entities _context = null;

        public StorageData(
            MData_VollIte_Entities context)
        {
            _context = context;
        }

        /// <summary>
        /// Takes the first Stamm_Lagerort row whose ID_Ressource matches. First throws when no row
        /// exists, so an unknown resource reaches the catch, is logged and yields null, the same as
        /// a database error.
        /// </summary>
        public Stamm_Lagerort getStorageForResource(
            int resourceID)
        {
            Stamm_Lagerort storage = null;

            try
            {
                storage =
                    _context.Stamm_Lagerort
                        .Where(sl => sl.ID_Ressource == resourceID)
                            .First();

                return 
                    storage;
            }
            catch (Exception e)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Lagerortdaten fehlgeschlagen. - ", e);

                storage =
                    null;
            }

            return
                storage;
        }

        /// <summary>
        /// Releases nothing, so the injected context stays with whoever created it.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
