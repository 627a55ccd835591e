/*
 * Looks up one Mapping_Plandata_Component_Out row by call index and component ID through the
 * shared BDEEntities context, loading its Component in the same query. When nothing matches or the
 * query fails, the error is logged and null is returned. The BAPIService passed to the constructor
 * is stored in a field.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Validation;
using ServiceLog;
using RENRILIO.Model.Shared;
namespace RENRILIO.Service.BAPI
{
    public class MappingPlanDataComponentOutData : IDisposable
    {
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;

        public MappingPlanDataComponentOutData(BDEEntities context,BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        public Mapping_Plandata_Component_Out getComponentForOrderOrderStep(int callIndex, int componentID)
        {
            try
            {
                // Include loads the Component together with the row; if several rows match, First
                // takes whichever the database returns first, because no order is given.
                return _context.Mapping_Plandata_Component_Out.Where(mpc => mpc.Callindex == callIndex && mpc.ID_Component == componentID).Include(c => c.Component).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Komponente für Auftragsarbeitsgangs = " + Convert.ToString(callIndex) + " mit Komponente = " + Convert.ToString(componentID) + " fehlgeschlagen. - ", ex);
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
