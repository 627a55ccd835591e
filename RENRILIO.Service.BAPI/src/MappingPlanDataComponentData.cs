/*
 * Works with Mapping_Plandata_Component rows, which link an order step (CallIndex) to components
 * at positions. Reads go through the caller's BDEEntities context. isMaterialComponent and
 * updateMaterialComponent both resolve an order's first step and its material through Commision.
 * They match a component by pairing material.Nummer with Component.Name and material.Name with
 * Component.Number. The update bypasses the context and writes with plain SQL on its own
 * BAPIConnection.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class MappingPlanDataComponentData : IDisposable
    {
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;

        public MappingPlanDataComponentData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        /// <summary>
        /// Laden der Mapping_Plandata_Component für den Arbeitsgang des Auftrag
        /// mit der angegebenen Komponente an position.
        /// </summary>
        /// <param name="callIndex">int - StepIndex/CALLINDEX</param>
        /// <param name="componentID">int - ComponentID</param>
        /// <param name="position">int - Position</param>
        /// <returns>Mapping_Plandata_Component</returns>
        public Mapping_Plandata_Component getComponentForOrderOrderStep(int callIndex, int componentID, int position)
        {
            try
            {
                // All three keys must match. Include loads the Component navigation in the same
                // query, so callers can read it without a second round trip.
                var mappingPlandataComponent = (from mpc in _context.Mapping_Plandata_Component
                                                where mpc.CallIndex == callIndex && mpc.ID_Component == componentID && mpc.Position == position
                                                select mpc).Include(c => c.Component).First();

                return mappingPlandataComponent;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Komponente für Auftragsarbeitsgangs = "
                    + Convert.ToString(callIndex) + " mit Komponente = " + Convert.ToString(componentID) 
                    + " und Position = " + Convert.ToString(position) + " fehlgeschlagen. - ", ex);

                // This returns null when no row matches (First() throws) and on any other error.
                // Both cases are logged first.
                return null;
            }
        }

        public Boolean isMaterialComponent(string callIndex, string componentID)
        {
            // Only empty strings are filtered here; this method has no try/catch, so a non-numeric
            // callIndex or componentID makes Convert.ToInt32 throw to the caller.
            if (callIndex == String.Empty || componentID == String.Empty)
            {
                return false;
            }

            int callIndexAsInt = Convert.ToInt32(callIndex);

            BDEPLANDATA orderStep = (from p in _context.PLANDATA
                                     where p.CALLINDEX == callIndexAsInt
                                     select p).FirstOrDefault();

            if (orderStep == null)
            {
                return false;
            }

            // This takes the lowest PosNum in the step's order. Example: an order has steps with
            // PosNum 10 and 20; a callIndex for the step at 20 gives false, because only the first
            // step may carry the material component.
            short? posNum = (from p in _context.PLANDATA
                             where p.ORDERNUM == orderStep.ORDERNUM
                             orderby p.PosNum
                             select p.PosNum).FirstOrDefault();

            if (posNum != orderStep.PosNum)
            {
                return false;
            }

            // The order's material is found through the Commision row with the same ORDERNUM,
            // joined on Counter. If several match, the first one wins.
            RENRILIO.Model.Shared.Material material = (from m in _context.Material
                                                  join c in _context.Commision on m.Counter equals c.Counter
                                                  where c.ORDERNUM == orderStep.ORDERNUM
                                                  select m).FirstOrDefault();

            if (material == null)
            {
                return false;
            }

            // Convert componentID to an int.
            int componentIdAsInt = Convert.ToInt32(componentID);

            RENRILIO.Model.Shared.Component component = ((from c in _context.Component
                                                     where c.ID == componentIdAsInt
                                                     select c).FirstOrDefault());

            // The crossed pairing (Nummer to Name, Name to Number) is the same one
            // updateMaterialComponent uses, so the two methods agree on which component fits. The
            // MaterialComponent flag is not checked here.
            if (component != null && material.Nummer == component.Name && material.Name == component.Number)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Setzt die Materialkomponente des ersten Arbeitsganges des Auftrags auf die Komponente,
        /// die zum Material des Auftrags passt.
        /// </summary>
        /// <param name="orderID">string - ORDERNUM</param>
        public void updateMaterialComponent(string orderID)
        {
            try
            {
                // The order's first step is the one with the lowest PosNum, the same rule
                // isMaterialComponent applies.
                BDEPLANDATA orderStep = (from p in _context.PLANDATA
                                         where p.ORDERNUM == orderID
                                         orderby p.PosNum
                                         select p).FirstOrDefault();

                if (orderStep == null)
                {
                    return;
                }

                RENRILIO.Model.Shared.Material material = (from m in _context.Material
                                                      join c in _context.Commision on m.Counter equals c.Counter
                                                      where c.ORDERNUM == orderID
                                                      select m).FirstOrDefault();

                if (material == null)
                {
                    return;
                }

                // Unlike isMaterialComponent, this lookup also requires the MaterialComponent
                // flag. If no flagged component fits the material, nothing is changed.
                RENRILIO.Model.Shared.Component component = (from c in _context.Component
                                                         where c.MaterialComponent && c.Name == material.Nummer && c.Number == material.Name
                                                         select c).FirstOrDefault();

                if (component == null)
                {
                    return;
                }

                // This write goes through its own SQL connection, not through _context, so
                // Mapping_Plandata_Component entities already loaded in _context do not show the
                // new ID_Component.
                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlCommand command = connection.Connection.CreateCommand();
                    // Every mapping row of the first step whose current component is flagged as a
                    // material component is pointed at the new component, at any position. Rows
                    // holding ordinary components stay unchanged.
                    command.CommandText = "UPDATE Mapping_Plandata_Component SET ID_Component = @componentID " +
                                          "WHERE CallIndex = @callIndex " +
                                          "AND ID_Component IN (SELECT ID FROM Component WHERE MaterialComponent = @materialComponent)";
                    // The later Parameters[0], [1] and [2] assignments depend on this exact Add
                    // order.
                    command.Parameters.Add(new SqlParameter("@componentID", SqlDbType.Int));
                    command.Parameters[0].Value = component.ID;
                    command.Parameters.Add(new SqlParameter("@callIndex", SqlDbType.Int));
                    command.Parameters[1].Value = orderStep.CALLINDEX;
                    command.Parameters.Add(new SqlParameter("@materialComponent", SqlDbType.Bit));
                    command.Parameters[2].Value = true;
                    connection.Connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller gets no return value or exception to show
                // that the update did not happen.
                ServiceLog.Logging.Error("Aktualisieren der Materialkomponente des Auftrags " + orderID + " fehlgeschlagen. - ", ex);
            }
        }

        #region IDispose

        public void Dispose()
        {
        }

        #endregion // IDispose

    }
}
