/*
 * Reads and maintains the links between an article's order steps and their components. It uses an
 * Entity Framework context for reads and a separate SQL connection for the one update. A component
 * counts as the article's material component only on the article's first order step by PosNum, and
 * only when its Name and Number equal the material's Nummer and Name crosswise.
 * getComponentForArticleOrderStep and updateMaterialComponent catch exceptions, log them and
 * return null or nothing, so callers see failures only as missing results.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class MappingArticleOrderStepComponentData : IDisposable
    {
        /// <summary>
        /// The context comes from the caller; this class never creates or disposes it.
        /// </summary>
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;


        /// <summary>
        /// Constructor method
        /// </summary>
        public MappingArticleOrderStepComponentData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }


        /// <summary>
        /// Liest die Komponenten für den Artikel aus
        /// </summary>
        /// <param name="articleID"></param>
        /// <returns></returns>
        public Mapping_DefOrderStep_Component getComponentForArticleOrderStep(string articleID, short orderStepID, short callNumber, int componentID, int position)
        {
            try
            {
                // First throws when none of the rows matches all five keys, and the catch turns
                // that into a logged error and null. So null means either no mapping or a failed
                // query. Include loads the Component along with the mapping.
                return _context.Mapping_DefOrderStep_Component
                    .Where(mdc => mdc.PartNum == articleID && mdc.OrderStep == orderStepID && mdc.CallNum == callNumber && mdc.ID_Component == componentID && mdc.Position == position)
                    .Include(c => c.Component)
                    .First();
            }
            catch(Exception ex)
            {
                Logging.Error("Laden der Komponente für Arbeitsgang = " + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " des Artikels " + articleID + " mit Komponente = " + Convert.ToString(componentID) + " und Position = " + Convert.ToString(position) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }


        /// <summary>
        /// Prüft, ob das Material die richtige Komponente zum angegebenen Artikel, Arbeitsgang und Callnummer ist.
        /// </summary>
        /// <param name="articleID"></param>
        /// <param name="orderStepID"></param>
        /// <param name="callNumber"></param>
        /// <param name="componentID"></param>
        /// <returns></returns>
        public bool isMaterialComponent(string articleID, short orderStepID, short callNumber, string componentID)
        {
            // Only empty strings are rejected here. A non-numeric componentID makes
            // Convert.ToInt32 below throw a FormatException, which this method does not catch.
            if (articleID == String.Empty || componentID == String.Empty) return false;
            DefOrderStep defOrderStep = _context.DefOrderStep.Where(dos => dos.PARTNUM == articleID && dos.OrderStep == orderStepID && dos.CallNum == callNumber).FirstOrDefault();
            if (defOrderStep == null) return false;
            // The given step qualifies only if its PosNum equals the smallest PosNum among all the
            // article's steps. For example, with steps at PosNum 10 and 20, only the step at 10
            // can pass.
            short? firstPosNum = _context.DefOrderStep.Where(dos => dos.PARTNUM == articleID).OrderBy(dos => dos.PosNum).Select(dos => dos.PosNum).FirstOrDefault();
            if (firstPosNum != defOrderStep.PosNum) return false;
            // The article's material is found by joining Material to Artikel on Counter, and only
            // the first match is used.
            Material material = (from m in _context.Material join a in _context.Artikel on m.Counter equals a.Counter where a.PARTNUM == articleID select m).FirstOrDefault();
            if (material == null) return false;
            int componentIdAsInt = Convert.ToInt32(componentID);
            Component component = _context.Component.Where(c => c.ID == componentIdAsInt).FirstOrDefault();
            if (component == null) return false;
            // The fields are compared crosswise, Nummer to Name and Name to Number, as in
            // updateMaterialComponent. Unlike there, the component's MaterialComponent flag is not
            // checked.
            if (material.Nummer == component.Name && material.Name == component.Number) return true;
            return false;
        }


        /// <summary>
        /// Setzt die Materialkomponente des ersten Arbeitsganges des Artikels auf die Komponente, die zum Material des Artikels passt.
        /// </summary>
        /// <param name="articleID"></param>
        public void updateMaterialComponent(string articleID)
        {
            try
            {
                // The step with the lowest PosNum supplies the OrderStep and CallNum that select
                // which mapping rows are updated.
                DefOrderStep defOrderStep = _context.DefOrderStep.Where(dos => dos.PARTNUM == articleID).OrderBy(dos => dos.PosNum).FirstOrDefault();
                if (defOrderStep == null) return;
                Material material = (from m in _context.Material join a in _context.Artikel on m.Counter equals a.Counter where a.PARTNUM == articleID select m).FirstOrDefault();
                if (material == null) return;
                Component component = _context.Component.Where(c => c.MaterialComponent && c.Name == material.Nummer && c.Number == material.Name).FirstOrDefault();
                if (component == null) return;

                // The update runs on its own connection rather than through _context, so entities
                // the context has already loaded do not show the new ID_Component.
                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlCommand command = connection.Connection.CreateCommand();
                    // Only mappings whose current component is flagged MaterialComponent are
                    // replaced; the step's other component rows stay as they are.
                    command.CommandText = "UPDATE Mapping_DefOrderStep_Component SET ID_Component = @componentID " +
                                          "WHERE PartNum = @articleID AND OrderStep = @orderStep AND CallNum = @callNumber " +
                                          "AND ID_Component IN (SELECT ID FROM Component WHERE MaterialComponent = @materialComponent)";
                    // Parameter values are set by index, so the order of the Add calls must match
                    // indices 0 to 4.
                    command.Parameters.Add(new SqlParameter("@componentID", SqlDbType.Int));
                    command.Parameters[0].Value = component.ID;
                    command.Parameters.Add(new SqlParameter("@articleID", SqlDbType.VarChar, 50));
                    command.Parameters[1].Value = articleID;
                    command.Parameters.Add(new SqlParameter("@orderStep", SqlDbType.SmallInt));
                    command.Parameters[2].Value = defOrderStep.OrderStep;
                    command.Parameters.Add(new SqlParameter("@callNumber", SqlDbType.SmallInt));
                    command.Parameters[3].Value = defOrderStep.CallNum;
                    command.Parameters.Add(new SqlParameter("@materialComponent", SqlDbType.Bit));
                    command.Parameters[4].Value = true;
                    connection.Connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // An early return and a failure both end without a result, so the caller cannot
                // tell whether any row changed.
                Logging.Error("Aktualisieren der Materialkomponente des Artikels " + articleID + " fehlgeschlagen. - ", ex);
            }
        }


        /// <summary>
        /// Dispose does nothing, so the injected context and service stay with the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
