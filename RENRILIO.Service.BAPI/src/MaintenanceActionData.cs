using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Verwaltet den Zugriff auf die Tabelle der Instandhaltungsmaßnahmen.
    /// </summary>
    public class MaintenanceActionData : IDisposable
    {
        /// <summary>
        /// The context is supplied by the caller and is never disposed here, so its lifetime and
        /// any tracked changes stay with the caller.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        public MaintenanceActionData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        /// <summary>
        /// Ruft alle Instandhaltungsmassnahmen zu einem Instandhaltungsauftrag ab.
        /// </summary>
        /// <param name="maintenanceTaskID">Die ID des Instandhaltungsauftrags.</param>
        /// <returns>Eine Liste der Instandhaltungsmassnahmen.</returns>
        public List<Instandhaltungsmaßnahme> getMaintenanceActionsForTask(int maintenanceTaskID)
        {
            List<Instandhaltungsmaßnahme> maintenanceActions;
            try
            {
                // On any exception the error is logged and an empty list is returned, so callers
                // cannot tell a failed query from an order with no measures.
                maintenanceActions = _context.Instandhaltungsmaßnahme.Where(im => im.ID_Instandhaltungsauftrag == maintenanceTaskID).ToList();
            }
            catch (Exception e)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden der Instandhaltungsmassnahmen fehlgeschlagen. - ", e);
                maintenanceActions = new List<Instandhaltungsmaßnahme>();
            }
            return maintenanceActions;
        }

        /// <summary>
        /// Ruft alle Instandhaltungsmassnahmen zu einer Ressource ab.
        /// </summary>
        /// <param name="resourceId">Die Resourcen-ID.</param>
        /// <returns>Eine Liste der Instandhaltungsmassnahmen.</returns>
        public List<Instandhaltungsmaßnahme> getMaintenanceActionsForResource(int resourceId)
        {
            List<Instandhaltungsmaßnahme> resourceActions = new List<Instandhaltungsmaßnahme>();
            try
            {
                // Only the order referenced as the latest maintenance of each assignment is
                // followed; earlier orders for the same resource are not loaded.
                List<Instandhaltungsauftrag> maintenanceTasks = _context.Zuordnung_Wartung_Ressource.Where(taskRes => taskRes.ID_Ressource == resourceId).Select(taskRes => taskRes.LetzteInstandhaltung).ToList();
                foreach (var task in maintenanceTasks)
                {
                    // An assignment may have no latest maintenance yet; such entries are skipped.
                    if (task != null)
                    {
                        resourceActions.AddRange((_context.Instandhaltungsmaßnahme.Where(action => action.ID_Instandhaltungsauftrag == task.ID)).ToList());
                        // This loop trims every name collected so far, not just the ones just
                        // added, so earlier entries get trimmed again on each pass.
                        foreach (Instandhaltungsmaßnahme action in resourceActions)
                        {
                            // A null name throws here, and the catch then returns whatever was
                            // collected before the failure.
                            action.Name = action.Name.Trim();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The list is not reset on failure, so a partial result can be returned after this
                // log entry.
                Logging.Error("Ressource mit ID = " + resourceId + ": Laden der Instandhaltungsmassnahmen fehlgeschlagen. - ", e);
            }
            return resourceActions;
        }

        /// <summary>
        /// Ruft die angegebene Instandhaltungsmassnahme ab.
        /// </summary>
        /// <param name="maintenanceActionID">ID der Instandhaltungsmassnahme.</param>
        /// <returns>Die Instandhaltungsmassnahme.</returns>
        public Instandhaltungsmaßnahme getMaintenanceAction(int maintenanceActionID)
        {
            Instandhaltungsmaßnahme maintenanceAction;
            try
            {
                // First throws when no row matches, so a missing id is logged as an error and
                // comes back as null.
                maintenanceAction = _context.Instandhaltungsmaßnahme.Where(im => im.ID == maintenanceActionID).First();
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Instandhaltungsmassnahme mit ID = " + Convert.ToString(maintenanceActionID) + " fehlgeschlagen. - ", e);
                maintenanceAction = null;
            }
            return maintenanceAction;
        }


        /// <summary>
        /// Ruft alle Instandhaltungsmassnahmen zu einem Instandhaltungsauftrag ab.
        /// </summary>
        /// <param name="maintenanceTaskId">Die ID des Instandhaltungsauftrags.</param>
        /// <returns>Eine Liste der Instandhaltungsmassnahmen.</returns>
        public List<MaintenanceActionDetails> getMaintenanceActionDetailsForTask(int maintenanceTaskId)
        {
            List<Instandhaltungsmaßnahme> maintenanceActions;
            try
            {
                // The Include calls load the order, spare assignments, step, documents,
                // illustrations and history in one query, because MaintenanceActionDetails reads
                // all of them.
                maintenanceActions = _context.Instandhaltungsmaßnahme.Where(im => im.ID_Instandhaltungsauftrag == maintenanceTaskId).
                    Include(ia => ia.Instandhaltungsauftrag).Include(sp => sp.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme).
                    Include(step => step.Wartungsschritt).Include(doc => doc.Wartungsschritt.Wartungsdokument).
                    Include(ill => ill.Wartungsschritt.Wartungsabbildung).Include(h => h.Instandhaltung_Historie).ToList();
                // The list is materialized first so the detail mapping runs in memory rather than
                // inside the query.
                return maintenanceActions.Select(action => new MaintenanceActionDetails { dbAction = action }).ToList();
            }
            catch (Exception e)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskId) + ": Laden der Instandhaltungsmassnahmen fehlgeschlagen. - ", e);
                return new List<MaintenanceActionDetails>();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Gibt den Speicher des Objektes frei.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
