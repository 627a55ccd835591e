using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klasse erhält Anweisungen, um Operationen auf BAPI-MaschienenDaten (MData_Vollte_Entities) auszuführen.
    /// </summary>
    public class ResourceStateHistoryData : IDisposable
    {
        private MData_VollIte_Entities _context = null;

        #region CTOR
        /// <summary>
        /// The context belongs to the caller; Dispose does not release it.
        /// </summary>
        public ResourceStateHistoryData(MData_VollIte_Entities context)
        {
            _context = context;
        }
        #endregion

        #region getActualResourceState
        /// <summary>
        /// Diese Methode liefert den aktuellen Status einer Ressource (Status-Historien-Objekt).
        /// </summary>
        /// <param name="resourceID">Ressource-ID</param>
        /// <returns>Aktueller Status einer Ressource (Status-Historien-Objekt)</returns>
		public Status_Historie getActualResourceState(int resourceID)
        {
            try
            {
                // Highest ID counts as the current state, independent of Start. The whole history
                // is loaded before the first entry is taken.
                var statusHistory = _context.Status_Historie.Where(sh => sh.ID_Ressource == resourceID).OrderByDescending(sh => sh.ID).Include(s => s.Status).ToList();
				var actualStatus = statusHistory.FirstOrDefault();
				return actualStatus;
			}
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden des aktuellen Ressourcenstatus fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region getResourceStateHistory
        /// <summary>
        /// Diese Methode liefert alle vorhandenen Statusinformationen in der Historie (zeitlich aufsteigend) für eine gegebene Ressource.
        /// </summary>
        /// <param name="resourceID">Ressource-ID</param>
        /// <returns>Status-Historien Objekt</returns>
		public List<Status_Historie> getResourceStateHistory(int resourceID)
        {
            try
            {
                // Ordered by Start, unlike the current-state lookup, which orders by ID.
                return _context.Status_Historie.Where(sh => sh.ID_Ressource == resourceID).OrderBy(sh => sh.Start).Include(s => s.Status).Include(r => r.Ressource).ToList();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Statushistorie fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region getResourceStateForStructureBaseID
        /// <summary>
        /// Diese Methode liefert den letzten bekannten Status einer Ressource ermittelt über die Ressourcen-Struktur.
        /// Im Tablet/Pepperl&Fuchs Umfeld können nur aktive Ressourcen ausgewählt werden.
        /// Logischer Rückschluss wenn eine Maschine av. ist, dass eine Kind-Ressource ebenfalls av. sein muss (weil keine Alternative)
		/// Beispiel mit Verpackung und Produktion gekoppelt 1:1 (Produktion verursacht Störung)
		/// Statusermittlung für die Eltern-Ressource = Verpackung oder Krepp hängt am Ende der Produktion, kann unberechtigt ein Status im Tablet erzeugen.
        /// </summary>
        /// <param name="structureBaseID">Übergeordnete Ressource-ID</param>
        /// <returns>Aktueller Status einer rekursiven Ermittlung</returns>
		public Status_Historie getResourceStateForStructureBaseID(int? structureBaseID)
        {
            // Aktive Ressource muss herausbekommen werden
			try
			{
				// Nur ausführen, wenn ein Parent vorhanden ist.
				if (structureBaseID != null)
				{
					// Stays -1 only if the loop never runs, which the null check above rules out.
					int resourceID = -1;

				    // structureBaseID -> ID in der Tabelle Ressourcenaufbau und 
					// diese Information benötigt um Kind-Ressource zu ermitteln
					while (structureBaseID != null)
					{
					    // ID_Base -> ID in der Tabelle Ressourcenaufbau
						var structurBase = _context.Ressourcenaufbau.Where(ra => ra.ID == structureBaseID).First();
						// Walks upward until a node without ID_Base is reached; the resource of
						// that top node is the one whose status is read. A cycle in ID_Base would
						// never end this loop.
						structureBaseID = structurBase.ID_Base;
						resourceID = structurBase.ID_Ressource;
					}

				    // Status is read from the top of the structure, following the rule that an
				    // available parent machine implies an available child.
				    var state = getActualResourceState(resourceID);
					return state;
				}
				else { return null; }
			}
			catch (Exception ex)
			{
				// structureBaseID has been overwritten by the loop, so the logged ID is the node
				// reached when the lookup failed, not the value passed in.
				ServiceLog.Logging.Error("Bestimmen des Ressourcenstatus für ID_Base = " + (structureBaseID.HasValue ? Convert.ToString(structureBaseID) : "leer") + " fehlgeschlagen. - ", ex);
				return null;
			}
        }
        #endregion
        public void Dispose()
        {
        }
    }
}
