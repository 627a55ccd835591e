/*
 * Reads and deletes the resource assignments of an article's order step and call number through a
 * context supplied by the caller. getArticleOrderStepResources filters by article, order step,
 * call number and root resource. deleteAllArticleOrderStepResources reuses that query, marks each
 * row deleted and saves once. getActiveResourcesForDefOrderStep takes its keys from a
 * DefOrderStep, drops the root-resource filter and returns only resource IDs. Errors are logged
 * and not rethrown, and the readers then return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Zuordnung der Ressourcen zu den Arbeitsgängen eines Artikels (Mapping_DefOrderStep_Ressource).
    /// </summary>
    public class MappingArticleOrderStepResourceData : IDisposable
    {
        /// <summary>
        /// Not owned here: Dispose is empty, so the caller that created the context must dispose
        /// it.
        /// </summary>
        private MData_VollIte_Entities _context = null;
        private BAPIService _bapiService = null;


        /// <summary>
        /// Constructor method
        /// </summary>
        public MappingArticleOrderStepResourceData(MData_VollIte_Entities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }


        /// <summary>
        /// Liest alle Ressourcen-Zuordnungen für Arbeitsgang und Callnummer des Artikels unter der Stammressource aus.
        /// </summary>
        public List<Mapping_DefOrderStep_Ressource> getArticleOrderStepResources(string articleID, int orderStepID, int callNumber, int rootResourceID)
        {
            try
            {
                return _context.Mapping_DefOrderStep_Ressource
                    .Where(mdr => mdr.PartNum == articleID && mdr.OrderStep == orderStepID && mdr.CallNum == callNumber && mdr.ID_RootRessource == rootResourceID)
                    .ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Ressourcen für Arbeitsgang = " + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " des Artikels " + articleID + " fehlgeschlagen. - ", ex);
                return new List<Mapping_DefOrderStep_Ressource>();
            }
        }


        /// <summary>
        /// Löscht alle Ressourcen-Zuordnungen für Arbeitsgang und Callnummer des Artikels unter der Stammressource.
        /// </summary>
        public void deleteAllArticleOrderStepResources(string articleID, int orderStepID, int callNumber, int rootResourceID)
        {
            try
            {
                // If the read fails, the helper logs it and returns an empty list, so nothing is
                // deleted. SaveChanges still runs and writes any other changes pending in the
                // shared context.
                foreach (Mapping_DefOrderStep_Ressource mapping in getArticleOrderStepResources(articleID, orderStepID, callNumber, rootResourceID))
                {
                    _context.DeleteObject(mapping);
                }
                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                Logging.Error("Löschen der Ressourcen für Arbeitsgang = " + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " des Artikels " + articleID + " fehlgeschlagen. - ", ex);
            }
        }


        /// <summary>
        /// Liest die IDs der zugeordneten Ressourcen für den Arbeitsgang des Artikels aus.
        /// </summary>
        public List<int> getActiveResourcesForDefOrderStep(DefOrderStep defOrderStep)
        {
            // A null step gives an empty list before any query. The catch below reads
            // defOrderStep's fields and would itself throw on null.
            if (defOrderStep == null) return new List<int>();
            try
            {
                // There is no root-resource filter here, so IDs under all root resources of the
                // step come back. An ID assigned under two roots appears twice.
                return _context.Mapping_DefOrderStep_Ressource
                    .Where(mdr => mdr.PartNum == defOrderStep.PARTNUM && mdr.OrderStep == defOrderStep.OrderStep && mdr.CallNum == defOrderStep.CallNum)
                    .Select(mdr => mdr.ID_Ressource)
                    .ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Ressourcen für Arbeitsgang = " + Convert.ToString(defOrderStep.OrderStep) + " und CallNum = " + Convert.ToString(defOrderStep.CallNum) + " des Artikels " + defOrderStep.PARTNUM + " fehlgeschlagen. - ", ex);
                return new List<int>();
            }
        }


        public void Dispose()
        {
        }
    }
}
