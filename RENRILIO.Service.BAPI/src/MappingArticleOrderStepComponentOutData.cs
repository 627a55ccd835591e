/*
 * Looks up the one outgoing-component mapping of an article's order step, matched on article
 * number, order step, call number and component ID, and loads its Component in the same query.
 * Failures are logged and give null instead of an exception.
 */
using System;
using System.Data.Entity;
using System.Linq;

using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class MappingArticleOrderStepComponentOutData : IDisposable
    {
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;


        /// <summary>
        /// Constructor method
        /// </summary>
        public MappingArticleOrderStepComponentOutData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }


        /// <summary>
        /// Liest die ausgehende Komponente für den Arbeitsgang des Artikels aus
        /// </summary>
        /// <param name="articleID"></param>
        /// <returns></returns>
        public Mapping_DefOrderStep_Component_Out getComponentOutForArticleOrderStep(string articleID, short orderStepID, short callNumber, int componentID)
        {
            try
            {
                // First throws when nothing matches, so a missing mapping also lands in the catch,
                // is logged as an error and returns null.
                return _context.Mapping_DefOrderStep_Component_Out
                    .Where(mdc => mdc.PartNum == articleID && mdc.OrderStep == orderStepID && mdc.CallNum == callNumber && mdc.ID_Component == componentID)
                    .Include(c => c.Component)
                    .First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Komponente für Arbeitsgang = " + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " des Artikels " + articleID + " mit Komponente = " + Convert.ToString(componentID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }


        /// <summary>
        /// Empty: the context came in through the constructor and is left to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
