/*
 * Loads the Ressource_Menge rows of one resource and returns them in a TrackableCollection. A
 * resource with no rows gives an empty collection. A failing query is logged and gives null.
 */
using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class ResourcePiecesData : IDisposable
    {
        MData_VollIte_Entities _context = null;

        public ResourcePiecesData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        public TrackableCollection<Ressource_Menge> getResourcePieces(int resourceID)
        {
            try
            {
                TrackableCollection<Ressource_Menge> resourcePiecesCol = new TrackableCollection<Ressource_Menge>();

                // Rows are copied one by one because they are materialized as a List but returned
                // as a TrackableCollection.
                List<Ressource_Menge> resourcePieces = _context.Ressource_Menge.Where(rm => rm.ID_Ressource == resourceID).ToList<Ressource_Menge>();

                foreach (Ressource_Menge resourcePiece in resourcePieces)
                {
                    resourcePiecesCol.Add(resourcePiece);
                }

                return resourcePiecesCol;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Ressourcenmenge fehlgeschlagen. - ", ex);
                return null;
            }
        }



        public void Dispose()
        {
        }
    }
}
