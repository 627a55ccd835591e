/*
 * Loads one ContainerCapacity row by ID through a BDEEntities context that the caller passes in
 * and still owns. A lookup that fails is logged and turned into an empty object, so callers never
 * receive null.
 */
using System;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    public class ContainerCapacityData : IDisposable
    {
        private BDEEntities _context = null;

        public ContainerCapacityData(BDEEntities context)
        {
            _context = context;
        }

        public ContainerCapacity getContainerCapacity(int id)
        {
            try
            {
                // First() throws when no row has this ID. The catch below logs that case like any
                // other error.
                ContainerCapacity containerCapacity = (from p in _context.ContainerCapacity
                                                       where p.ID == id
                                                       select p).First();

                return containerCapacity;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des ContainerCapacity mit ID = "
                    + Convert.ToString(id) + " fehlgeschlagen. - ", ex);
                // A new, empty ContainerCapacity is returned instead of null, so a caller can only
                // tell a miss by the object's unset fields.
                return new ContainerCapacity();
            }
        }

         #region IDispose

        public void Dispose()
        {
        }

        #endregion // IDispose

    }
}
