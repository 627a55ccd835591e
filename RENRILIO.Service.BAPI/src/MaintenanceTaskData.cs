/*
 * Reads maintenance orders (Instandhaltungsauftrag) through an Entity Framework context supplied
 * by the caller, in several shapes: single orders with different eager-loaded navigation graphs,
 * lists filtered by status and resource, and list-info wrappers for display. It also computes the
 * current counter sum or runtime value that a task's interval is measured against. Every query
 * method catches any exception, logs it through Logging.Error and returns null, an empty list or 0
 * instead of throwing, so callers must check results. Status filters compare
 * ID_InstandhaltungsauftragsStatus with BAPIService.MaintenanceTaskState constants, and a null
 * status is always treated as still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Data.Entity;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
     /// <summary>Data - Klasse für die Instandhaltungsaufträge.
    ///             Enthält alle Methoden für die Arbeit auf den Instandhaltungsaufträgen.
    /// </summary>
    public class MaintenanceTaskData : IDisposable
    {
        /// <summary>
        /// Entity context that every query in this class runs against. It is assigned once by the
        /// constructor and is not disposed by this class, so its lifetime and any pending changes
        /// belong to whoever created it.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        /// <summary>Initialisierung des Objektes auf den übergebenen  Context.
        /// </summary>
        /// <param name="context">Der zu verwendende Entity-Context</param>
        public MaintenanceTaskData(MData_VollIte_Entities context)
        {
            // No null check happens here; a null context only surfaces later as a
            // NullReferenceException inside each method's try block, which is logged and turned
            // into that method's default result.
            _context = context;
        }

        /// <summary>Lade den eindeutig gekennzeichneten Instandhaltungsfauftrag.
        /// </summary>
        /// <param name="maintenanceTaskID">Eindeutige ID des gesuchten Instandhaltungsauftrags.</param>
        /// <returns>Gefundener Instandhaltungsauftrag oder null.</returns>
        public Instandhaltungsauftrag getMaintenanceTask(int maintenanceTaskID)
        {
            try
            {
                // First throws when no row has this ID, so a missing order and a database failure
                // both end in the catch and return null. No Include is used, so only the order's
                // own columns are requested by this query.
                return _context.Instandhaltungsauftrag.Where(ia => ia.ID == maintenanceTaskID).First();
            }
            catch (Exception ex)
            {
                // The ID is written into the message so a failed lookup can be matched to the
                // requested order in the log.
                Logging.Error("Laden des Instandhaltungsauftrags mit ID = " + Convert.ToString(maintenanceTaskID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>Lade den eindeutig gekennzeichneten Instandhaltungsfauftrag.
        /// </summary>
        /// <param name="maintenanceTaskID">Eindeutige ID des gesuchten Instandhaltungsauftrags.</param>
        /// <returns>Gefundener Instandhaltungsauftrag oder null.</returns>
        public Instandhaltungsauftrag getMaintenanceTaskComplete(int maintenanceTaskID)
        {
            try
            {
                // Eagerly loads the resource assignment, its interval with the cycle, time and
                // runtime interval records, the maintenance definition, the status, the history
                // and the production booking in one query. Callers that navigate these properties
                // after this call get them already populated.
                return _context.Instandhaltungsauftrag.Include(zwr => zwr.Zuordnung_Wartung_Ressource)
                                                      .Include(wi => wi.Zuordnung_Wartung_Ressource.Wartungsintervall)
                                                      .Include(wit => wit.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Takt)
                                                      .Include(wiz => wiz.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Zeit)
                                                      .Include(wil => wil.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Laufzeit)
                                                      .Include(wart => wart.Zuordnung_Wartung_Ressource.Wartung)
                                                      .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                      .Include(his => his.Instandhaltung_Historie)
                                                      .Include(bs => bs.Buchungssatz_Produktion)
                                                      .Where(ia => ia.ID == maintenanceTaskID).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Instandhaltungsauftrags mit ID = " + Convert.ToString(maintenanceTaskID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>Lade alle Instandhaltungsaufträge.
        /// </summary>
        /// <returns>Liste alle Instandhaltungsaufträge.</returns>
        public List<Instandhaltungsauftrag> getAllMaintenanceTasks()
        {
            try
            {
                // The identity Select adds nothing; this loads the whole order table without any
                // related entities.
                return _context.Instandhaltungsauftrag.Select(ia => ia).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Instandhaltungsaufträge fehlgeschlagen. - ", ex);
                // A failure returns an empty list, which callers cannot tell apart from a table
                // with no orders.
                return new List<Instandhaltungsauftrag>();
            }
        }

        /// <summary>Lade alle offenen Instandhaltungsaufträge.
        /// </summary>
        /// <returns>Liste der offenen Instandhaltungsaufträge.</returns>
        public List<Instandhaltungsauftrag> getAllOpenMaintenanceTasks()
        {
            try
            {
                // An order counts as open when its status is anything other than CLOSED or is
                // null; the explicit null test keeps orders that were never given a status. The
                // Include calls after Where still apply to the materialized entities.
                List<Instandhaltungsauftrag> lMaintenanceTasks = _context.Instandhaltungsauftrag
                                                                 .Where(ia => (ia.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CLOSED || ia.ID_InstandhaltungsauftragsStatus == null)).Include(res => res.Zuordnung_Wartung_Ressource)
                                                                                                                                                                       .Include(inv => inv.Zuordnung_Wartung_Ressource.Wartungsintervall)
                                                                                                                                                                       .Include(invlz => invlz.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Laufzeit)
                                                                                                                                                                       .Include(invt => invt.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Takt)
                                                                                                                                                                       .Include(invz => invz.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Zeit)
                                                                                                                                                                       .Include(wart => wart.Zuordnung_Wartung_Ressource.Wartung)
                                                                                                                                                                       .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                                                                                                                                       .Include(bs => bs.Buchungssatz_Produktion).ToList();
                // The list is fully materialized by ToList, so it can be used without further
                // database access for the included navigation properties.
                return lMaintenanceTasks;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller offenen Instandhaltungsaufträge fehlgeschlagen. - ", ex);
                return new List<Instandhaltungsauftrag>();
            }
        }

        /// <summary>Lade alle offenen Instandhaltungsaufträge.
        /// </summary>
        /// <returns>Liste der offenen Instandhaltungsaufträge für die Instandhaltungslist.</returns>
        public List<MaintenanceTaskListInfo> getAllMaintenanceTaskListInfo(List<int> resourceIds)
        {
            try
            {
                // A list holding exactly the single value -1 acts as the marker for all resources.
                // For example [-1] loads every resource, while [-1, 5] is not the marker and only
                // matches resource IDs -1 and 5. An empty list matches nothing and yields an empty
                // result; a null list throws here and the method returns null.
                bool loadAllResources = resourceIds.Count == 1 && resourceIds[0] == -1;
                // Unlike getAllOpenMaintenanceTasks, this also drops orders in state CREATED, so
                // the list only shows orders that are past creation and not closed, plus those
                // with no status. resourceIds.Contains is only evaluated when loadAllResources is
                // false.
                List<Instandhaltungsauftrag> lMaintenanceTasks = _context.Instandhaltungsauftrag
                                                                         .Where(task => ((task.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CLOSED && task.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CREATED) || task.ID_InstandhaltungsauftragsStatus == null) && (loadAllResources ? true : resourceIds.Contains(task.ID_Ressource)))
                                                                         .Include(zwr => zwr.Zuordnung_Wartung_Ressource)
                                                                         .Include(wart => wart.Zuordnung_Wartung_Ressource.Wartung)
                                                                         .Include(art => art.Zuordnung_Wartung_Ressource.Wartung.Wartungsart)
                                                                         .Include(intv => intv.Zuordnung_Wartung_Ressource.Wartungsintervall)
                                                                         .Include(takt => takt.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Takt)
                                                                         .Include(zeit => zeit.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Zeit)
                                                                         .Include(his => his.Instandhaltung_Historie)
                                                                         .Include(res => res.Ressource)
                                                                         .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                                         .Include(bs => bs.Buchungssatz_Produktion.WORKSTATION).ToList();

                // Each loaded entity is wrapped by setting only its dbTask property; nothing else
                // on MaintenanceTaskListInfo is filled in here.
                List<MaintenanceTaskListInfo> lMaintenanceInfoTasks = lMaintenanceTasks.Select(mtl => new MaintenanceTaskListInfo() { dbTask = mtl }).ToList();

                return lMaintenanceInfoTasks;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der offenen Instandhaltungsaufträge fehlgeschlagen. - ", ex);
                // This list method returns null on failure rather than an empty list, so callers
                // must handle both null and empty.
                return null;
            }
        }


        /// <summary>Lade alle offenen Instandhaltungsaufträge zur übergebenen Maschinenwartung an der gegebenen Ressource.
        ///             Der Auftrag scheidet aus, wenn der Status bereits begonnen=4 oder verstrichen=7 ist.
        /// </summary>
        /// <returns>Liste der offenen Instandhaltungsaufträge.</returns>
        public List<Instandhaltungsauftrag> getActiveMaintenanceTasksForMachineCare(int machineCareID, int resourceID, int lastTaskStateID)
        {
            try
            {
                List<Instandhaltungsauftrag> lMaintenanceTasks;
                    // The state of the previous task decides the filter. If it is not CLOSED,
                    // orders in CLOSED and CREATED are both excluded; if it is CLOSED, only CLOSED
                    // orders are excluded, so freshly created orders are returned as well.
                    if (lastTaskStateID != BAPIService.MaintenanceTaskState.CLOSED)
                    {
                        // Results are sorted by Wert_Ist with null treated as 0, then by ID so
                        // equal values keep a stable order. Example: IDs 3, 1, 2 with Wert_Ist
                        // null, 5, 0 give the order 2, 3, 1.
                        lMaintenanceTasks = _context.Instandhaltungsauftrag
                                                .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                .Include(mc => mc.Zuordnung_Wartung_Ressource)
                                            .Where(task => ((task.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CLOSED && task.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CREATED) || task.ID_InstandhaltungsauftragsStatus == null)
                                                            && task.Zuordnung_Wartung_Ressource.ID_Wartung == machineCareID
                                                            && task.ID_Ressource == resourceID
                                                   ).OrderBy(task => task.Wert_Ist ?? 0).ThenBy(task => task.ID)
                                                    .ToList();
                    }
                    else
                    {
                        // Same query and ordering as the other branch, differing only in that
                        // CREATED orders pass the status filter.
                        lMaintenanceTasks = _context.Instandhaltungsauftrag
                                                        .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                        .Include(mc => mc.Zuordnung_Wartung_Ressource)
                                                    .Where(task => ((task.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CLOSED) || task.ID_InstandhaltungsauftragsStatus == null)
                                                                    && task.Zuordnung_Wartung_Ressource.ID_Wartung == machineCareID
                                                                    && task.ID_Ressource == resourceID
                                                           ).OrderBy(task => task.Wert_Ist ?? 0).ThenBy(task => task.ID)
                                                            .ToList();
                    }
                return lMaintenanceTasks;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der offenen Instandhaltungsaufträge fehlgeschlagen. - ", ex);
                // A failure yields null, not an empty list.
                return null;
            }
        }

        /// <summary>
        /// Loads one order with the same navigation graph as getAllMaintenanceTaskListInfo and
        /// wraps it for the list view. SingleOrDefault gives null when the ID is absent and throws
        /// (caught below) if more than one row matches.
        /// </summary>
        public MaintenanceTaskListInfo getMaintenanceTaskListInfo(int taskId)
        {
            // Stays null both when no order has this ID and when the query fails.
            MaintenanceTaskListInfo lMaintenanceInfoTask = null;

            try
            {
                Instandhaltungsauftrag dbTask = _context.Instandhaltungsauftrag.Include(zwr => zwr.Zuordnung_Wartung_Ressource)
                                                                                .Include(wart => wart.Zuordnung_Wartung_Ressource.Wartung)
                                                                                .Include(art => art.Zuordnung_Wartung_Ressource.Wartung.Wartungsart)
                                                                                .Include(takt => takt.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Takt)
                                                                                .Include(zeit => zeit.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Zeit)
                                                                                .Include(his => his.Instandhaltung_Historie)
                                                                                .Include(res => res.Ressource)
                                                                                .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                                                .Include(bs => bs.Buchungssatz_Produktion.WORKSTATION)
                                                                                .Where(task => task.ID == taskId)
                                                                                .SingleOrDefault();

                if (dbTask != null)
                {
                    lMaintenanceInfoTask = new MaintenanceTaskListInfo() { dbTask = dbTask };
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the exception object as in the
                // other methods.
                Logging.Error("Laden der Instandhaltungsauftragsinfos fehlgeschlagen. - " + ex.Message);
            }

            return lMaintenanceInfoTask;
        }

        /// <summary>Holt den offenen Instandhaltungsauftrag für die
        ///          übergebene MaintenanceTaskID.
        /// </summary>
        /// <param name="maintenanceTaskID"></param>
        /// <returns>Gefundener offener Instandhaltungsauftrag, oder null</returns>
        public Instandhaltungsauftrag getOpenMaintenanceTask(int maintenanceTaskID)
        {
            try
            {
                // Same graph as getMaintenanceTaskComplete plus an open-status filter. A closed
                // order makes First throw just like a missing one, so both return null.
                return (_context.Instandhaltungsauftrag.Include(zwr => zwr.Zuordnung_Wartung_Ressource)
                                                       .Include(wi => wi.Zuordnung_Wartung_Ressource.Wartungsintervall)
                                                       .Include(wil => wil.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Laufzeit)
                                                       .Include(wit => wit.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Takt)
                                                       .Include(wiz => wiz.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Zeit)
                                                       .Include(wart => wart.Zuordnung_Wartung_Ressource.Wartung)
                                                       .Include(stat => stat.InstandhaltungsauftragsStatus)
                                                       .Include(his => his.Instandhaltung_Historie)
                                                       .Include(bs => bs.Buchungssatz_Produktion)
                                                       .Where(ia => ia.ID == maintenanceTaskID && ((ia.ID_InstandhaltungsauftragsStatus != BAPIService.MaintenanceTaskState.CLOSED) || ia.ID_InstandhaltungsauftragsStatus == null))
                                                       .First());
            }
            catch (Exception ex)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden des offenen Instandhaltungsauftrags fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>Holt den Instandhaltungsauftrag für die
        ///          übergebene MaintenanceTaskID.
        /// </summary>
        /// <param name="maintenanceTaskID"></param>
        /// <returns>Gefundener Instandhaltungsauftrag, oder null</returns>
        public Instandhaltungsauftrag getMaintenanceTaskWithHistory(int maintenanceTaskID)
        {
            try
            {
                // Only the history collection is loaded alongside the order; other navigation
                // properties are not included by this query.
                return (_context.Instandhaltungsauftrag.Include(ih => ih.Instandhaltung_Historie)
                                                    .Where(ia => ia.ID == maintenanceTaskID)
                                                    .First());
            }
            catch (Exception ex)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden des Instandhaltungsauftrags mit Historie fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>Berechnet aus den aktuellen Zählerständen das gerade im Instandhaltungsintervall verwendete Intervall des übergebenen Instandhaltungsauftrags.
        /// </summary>
        /// <param name="maintenanceTaskID">Instandhaltungsauftrag für das das Intervall bestimmt werden soll.</param>
        public double getCurrentIntervalValue(int maintenanceTaskID)
        {
            try
            {
                // Remains 0 when the order has no resource assignment or its interval type is
                // neither COUNT_INTERVAL nor RUNTIME.
                double result = 0;

                // First throws when the ID is unknown, which the catch turns into a result of 0.
                // The interval and its cycle record are included because the count branch reads
                // their flags.
                var maintenanceTask = _context.Instandhaltungsauftrag.Include(ih => ih.Zuordnung_Wartung_Ressource)
                                                                     .Include(inv => inv.Zuordnung_Wartung_Ressource.Wartungsintervall)
                                                                     .Include(invt => invt.Zuordnung_Wartung_Ressource.Wartungsintervall.Wartungsintervall_Takt)
                                                                     .Where(ia => ia.ID == maintenanceTaskID).First();

                if (maintenanceTask != null && maintenanceTask.Zuordnung_Wartung_Ressource != null)
                {

                    Zuordnung_Wartung_Ressource objWartung = maintenanceTask.Zuordnung_Wartung_Ressource;
                    // Reads Wartungsintervall without a null test; if it, or
                    // Wartungsintervall_Takt in the count branch, is missing, the resulting
                    // exception is caught and 0 is returned.
                    if (objWartung.Wartungsintervall.ID_Typ == BAPIService.MachineCareType.COUNT_INTERVAL)
                    {
                        // Both nullable flags default to false when unset, so a missing value
                        // behaves like an explicit false.
                        bool takt = objWartung.Wartungsintervall.Wartungsintervall_Takt.NurTaktSignal.HasValue ? objWartung.Wartungsintervall.Wartungsintervall_Takt.NurTaktSignal.Value : false;
                        bool allevalue = objWartung.Wartungsintervall.Wartungsintervall_Takt.AlleZaehlerklassen.HasValue ? objWartung.Wartungsintervall.Wartungsintervall_Takt.AlleZaehlerklassen.Value : false;
                        // Deferred query limited to the order's resource; each branch below
                        // narrows it further and the sum is computed by the database, not in
                        // memory.
                        var q = _context.Ressource_Menge.Where(rm => rm.ID_Ressource == maintenanceTask.ID_Ressource);

                        // Nullable because summing the nullable Menge column gives null when no
                        // rows match.
                        decimal? wert = 0;
                        if (takt)
                        {
                            // In cycle-only mode only quantities of the Cycle counter type are
                            // summed, and counter classes are ignored.
                            wert = q.Where(cnt => cnt.ID_CounterType == (int)Renrilio.Model.CounterType.Cycle).Select(cnt => cnt.Menge).Sum();
                        }
                        else
                        {
                            // Without cycle-only mode the counter class decides what is summed:
                            // classes 1 and 2 when AlleZaehlerklassen is set, otherwise class 1
                            // alone.
                            if (allevalue)
                            {
                                //Bewegungszähler und Inkrementzähler aufsummieren
                                wert = q.Where(cnt => cnt.ID_CounterClass == 1 || cnt.ID_CounterClass == 2).Select(cnt => cnt.Menge).Sum();
                            }
                            else
                            {
                                wert = q.Where(cnt => cnt.ID_CounterClass == 1).Select(cnt => cnt.Menge).Sum();
                            }
                        }
                        // A null sum, for example from a resource with no matching counter rows,
                        // becomes 0.
                        result = wert.HasValue ? Convert.ToDouble(wert) : 0;
                    }
                    else if (objWartung.Wartungsintervall.ID_Typ == BAPIService.MachineCareType.RUNTIME) //Laufzeit
                    {
                        // FirstOrDefault on a double column yields 0 when the resource has no
                        // runtime row, so the result is then 0 as well.
                        double zeit = _context.Ressource_Laufzeit.Where(rm => rm.ID_Ressource == maintenanceTask.ID_Ressource).Select(rm => rm.ZeitInProduktion).FirstOrDefault();
                            // zeit is a double, so the division keeps fractions: 5400 gives 1.5.
                            result = zeit / 3600;
                        
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden des aktuellen Intervalls ist fehlgeschlagen. - ", ex);
                // A failure returns 0, which callers cannot tell apart from a genuine value of 0.
                return 0;
            }
        }


        /// <summary>Holt den vorherigen Instndhaltungsauftrag.
        /// </summary>
        /// <param name="maintenanceTaskID">Id des aktuellen Instandhaltungsauftrags</param>
        /// <returns>Vorheriger Instandhaltungsauftrag oder null, wenn er nicht existiert.</returns>
        public Instandhaltungsauftrag getPreviousMaintenanceTask(int maintenanceTaskID)
        {
            try
            {
                // The current order is loaded only to learn its resource assignment; an unknown ID
                // throws and the method returns null.
                Instandhaltungsauftrag maintenanceTask = _context.Instandhaltungsauftrag.Where(ia => ia.ID == maintenanceTaskID).First();

                // The predecessor is the order with the highest ID below the current one under the
                // same assignment. Example: orders 4, 9 and 12 share an assignment and the current
                // ID is 12, so 9 is returned. All earlier orders are loaded before Last is taken,
                // and Last throws when there are none, which ends in the catch and returns null.
                Instandhaltungsauftrag lastMainTask = _context.Instandhaltungsauftrag.Where(ia => ia.ID_Zuordnung_Wartung_Ressource == maintenanceTask.ID_Zuordnung_Wartung_Ressource && ia.ID < maintenanceTaskID).OrderBy(ia => ia.ID).ToList().Last();

                return lastMainTask;
            }
            catch (Exception ex)
            {
                Logging.Error("Alten Instandhaltungsauftrag laden fehlgeschlagen ", ex);
                return null;
            }
        }
        
        #region IDisposable Member

        /// <summary>
        /// Empty on purpose of the code as shown: the context passed to the constructor is not
        /// disposed here, so disposing this object leaves that context open.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
