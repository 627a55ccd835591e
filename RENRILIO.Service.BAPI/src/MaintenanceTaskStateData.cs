/*
 * Reads maintenance-order statuses (InstandhaltungsauftragsStatus) from an MData_VollIte_Entities
 * context that the caller supplies. A status can be mapped from its name to its ID, or from its ID
 * to the full entity. Both lookups log and swallow any failure and return a sentinel value
 * instead. Dispose is empty, so the caller keeps ownership of the context.
 */
using System;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    public class MaintenanceTaskStateData : IDisposable
    {
        private MData_VollIte_Entities _context = null;

        public MaintenanceTaskStateData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        public int getMaintenanceTaskStateIdForName(string maintenancetaskStateName)
        {
            try
            {
                // The query has no ordering, so if several statuses share a name, which ID comes
                // back is up to the database. No match makes First() throw, which leads to the
                // catch.
                int maintenanceTaskStateID = (from ias in _context.InstandhaltungsauftragsStatus
                                              where ias.Name == maintenancetaskStateName
                                              select ias.ID).First();
            
                return maintenanceTaskStateID;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Instandhaltungshistorienstatus ID für Name = " + maintenancetaskStateName + " fehlgeschlagen. - ", ex);
                // A failed lookup returns 0, which callers cannot tell apart from a status whose
                // ID really is 0.
                return 0;
            }
         
        }

        public InstandhaltungsauftragsStatus getMaintenanceTaskState(int maintenanceTaskStateID)
        {
            try
            {
                // This works like getMaintenanceTaskStateIdForName, but keyed by ID, and it
                // returns the whole entity.
                InstandhaltungsauftragsStatus maintenanceTaskStatus = (from ias in _context.InstandhaltungsauftragsStatus
                                                           where ias.ID == maintenanceTaskStateID
                                                           select ias).First();

                return maintenanceTaskStatus;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Instandhaltungshistorienstatus mit ID = " + Convert.ToString(maintenanceTaskStateID)
                    + " fehlgeschlagen. - ", ex);
                // Unlike the name lookup's 0, this method returns null on failure, so callers must
                // check for null.
                return null;
            }
        }


        #region IDispose

        public void Dispose()
        {
        }

        #endregion // IDispose

    }
}
