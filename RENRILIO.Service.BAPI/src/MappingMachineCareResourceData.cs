/*
 * Reads, creates and enriches the assignments between maintenance definitions and resources. Most
 * reads go through the shared Entity Framework context and eager-load the interval and
 * last-maintenance graph. One read fills a DataSet table through a raw SQL reader instead.
 * Creating an assignment first loads the maintenance definition through BAPIService and then saves
 * the assignment through it. Almost every public method catches its own exceptions, logs them and
 * returns an empty list, null or an error response instead of throwing.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// The class only borrows its context and service: both are passed in, and Dispose releases
    /// neither.
    /// </summary>
    public class MappingMachineCareResourceData : IDisposable
    {
        /// <summary>
        /// This context is also handed to MaintenanceTaskData and MaintenanceTaskStateData, so
        /// every entity loaded here belongs to one change tracker.
        /// </summary>
        MData_VollIte_Entities _context = null;
        /// <summary>
        /// Used to load full maintenance definitions, copy intervals, save entities and turn
        /// exceptions into UpdateResponse objects.
        /// </summary>
        BAPIService _bapiService = null;

        public MappingMachineCareResourceData(MData_VollIte_Entities context,BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        #region BAPI METHODEN
        public List<Zuordnung_Wartung_Ressource> getAllMachineCareMappingsByResourceID(int resourceID)
        {
            List<Zuordnung_Wartung_Ressource> machineCareMappings = null;
            try
            {
                // No related objects are eager-loaded here, so the navigation properties are
                // filled only if the context loads them on its own.
                machineCareMappings = _context.Zuordnung_Wartung_Ressource.Where(zwr => zwr.ID_Ressource == resourceID).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden aller Wartungen fehlgeschlagen. - " , ex);
                // A query failure returns an empty list, so callers cannot tell a failure apart
                // from a resource with no assignments.
                machineCareMappings = new List<Zuordnung_Wartung_Ressource>();
            }
            return machineCareMappings;
        }

        public DataSet fillMachineCareStructureForResource(DataSet machineCareStructure, int resourceID)
        {
            try
            {
                // fillMachineCares appends its rows straight into the "MachineCare" table and
                // returns that same table instance.
                DataTable machineCaresToAdd = fillMachineCares(machineCareStructure.Tables["MachineCare"], resourceID);
                machineCareStructure.Tables["MachineCare"].Merge(machineCaresToAdd);
                return machineCareStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Wartungsliste fehlgeschlagen. - " , ex);
                // On any failure, including a DataSet without a "MachineCare" table, the caller
                // gets null rather than the partly filled DataSet.
                return null;
            }            
        }

        private DataTable fillMachineCares(DataTable machineCares, int resourceID)
        {
            // The resource ID is formatted into the statement, so only assignment rows for that
            // single resource are read.
            string sql = "SELECT ID, Name FROM [RM.WARTUNG].Zuordnung_Wartung_Ressource WHERE ID_Ressource = " + Convert.ToString(resourceID);
            try
            {
                using (BAPIConnection connection = new BAPIConnection())
                {
                    // The reader is used only inside the using block, because the connection is
                    // disposed when the block ends.
                    SqlDataReader reader = connection.executeSQLReader(sql);
                    while (reader.Read())
                    {
                        DataRow row = machineCares.NewRow();
                        // Columns 0 and 1 both receive the ID as a string, with "0" for a database
                        // null, and column 2 receives the name or "". The table therefore needs at
                        // least three columns in this order.
                        row[0] = DBNull.Value.Equals(reader["ID"]) ? "0" : Convert.ToString(reader["ID"]);
                        row[1] = DBNull.Value.Equals(reader["ID"]) ? "0" : Convert.ToString(reader["ID"]);
                        row[2] = DBNull.Value.Equals(reader["Name"]) ? "" : Convert.ToString(reader["Name"]);
                        machineCares.Rows.Add(row);
                    }
                }
                return machineCares;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public UpdateResponse createMappingMachineCareResource(int machineCareID, int resourceID)
        {
           
            try
            {
                // The full maintenance definition is loaded so that its name and interval can be
                // copied onto the new assignment.
                Wartung machineCare = _bapiService.GetMachineCareComplete(machineCareID);
                // The assignment points to a new copy of the interval, not to the definition's own
                // interval row.
                Wartungsintervall machineCareInterval = copyMachineCareInterval(machineCare.Wartungsintervall);

                Zuordnung_Wartung_Ressource newMachineCare = new Zuordnung_Wartung_Ressource();
                newMachineCare.ID_Ressource = resourceID;
                newMachineCare.ID_Wartung = machineCareID;
                newMachineCare.Name = machineCare.Name;
                newMachineCare.Wartungsintervall = machineCareInterval;
                // New assignments always start active, which getMachineCaresWithClockInterval
                // requires before it returns them.
                newMachineCare.Aktiv = true;
                return _bapiService.UpdateEntity(new UpdateObject(newMachineCare));
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Kopieren der Wartung mit ID = " + Convert.ToString(machineCareID) + " fehlgeschlagen. - ", ex);
                // Errors from loading, copying or saving all end up here and are returned as an
                // UpdateResponse, not thrown.
                return _bapiService.CreateUpdateResponseByException(ex);
            }
        }

        private Wartungsintervall copyMachineCareInterval(Wartungsintervall machineCareInterval)
        {
            try
            {
                UpdateResponse response = _bapiService.CopyEntity(new UpdateObject(machineCareInterval));
                // The cast expects CopyEntity to return the copied Wartungsintervall in
                // UpdatedData.Data.
                return (Wartungsintervall)response.UpdatedData.Data;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Zuordnung_Wartung_Ressource getMappingMachineCareResource(int? resourceID)
        {
            Zuordnung_Wartung_Ressource maschineCare = null;
            try
            {
                // The filter compares the parameter with the assignment's own ID, not with
                // ID_Ressource. First throws when no row matches, so an unknown ID leads to the
                // catch block and a null result.
                maschineCare = _context.Zuordnung_Wartung_Ressource
                    .Where(zwr => zwr.ID == resourceID)
                    .Include(wi => wi.Wartungsintervall)
                    .Include(wi => wi.Wartungsintervall.Wartungstyp)
                    .Include(wi => wi.Wartungsintervall.Wartungsintervall_Takt)
                    .Include(wi => wi.Wartungsintervall.Wartungsintervall_Laufzeit)
                    .Include(wi => wi.Wartungsintervall.Wartungsintervall_Zeit)
                    .Include(ia => ia.LetzteInstandhaltung)
                    .Include(wi => wi.Wartung)
                    .First();
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der ersten Wartung fehlgeschlagen. - " , ex);
                maschineCare = null;
            }
            return maschineCare;
        }

        public List<int> getAllResourceIdsWithMachineCare()
        {
            List<int> resourceIds ;
            try
            {
                // Assignments that lack a resource or a maintenance definition are skipped.
                // Distinct makes each resource appear once, even when it has several assignments.
                resourceIds = _context.Zuordnung_Wartung_Ressource.Where(zwr => zwr.ID_Ressource != null && zwr.ID_Wartung != null).Select(zwr => zwr.ID_Ressource).Distinct().ToList();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, whereas the other methods pass the
                // exception object itself.
                Logging.Error("Laden der Tabelle Zuordnung_Wartung_Ressource fehlgeschlagen. - " + ex.Message);
                resourceIds = new List<int>();
            }
            return resourceIds;
        }

        // Wird für die Wartungsmappings für den Ressourcemanager benutzt. Ließt die IA über den Repository Pattern aus.
        // Benutzt "Include" zum laden der Unterobjekten.
        public List<Zuordnung_Wartung_Ressource> getMachineCareMappingsByResourceIDForRM(int resourceID)
        {
            List<Zuordnung_Wartung_Ressource> machineCares;
            try
            {
                machineCares = _context.Zuordnung_Wartung_Ressource
                    .Where(zwr => zwr.ID_Ressource == resourceID)
                    .Include(w => w.Wartung)
                    .Include(w => w.Wartungsintervall)
                    .Include(w => w.Wartungsintervall.Wartungsintervall_Takt)
                    .Include(w => w.Wartungsintervall.Wartungsintervall_Laufzeit)
                    .Include(w => w.Wartungsintervall.Wartungsintervall_Zeit)
                    .Include(w => w.Wartungsintervall.Wartungstyp)
                    .Include(ia => ia.LetzteInstandhaltung)
                    .Include(ia => ia.LetzteInstandhaltung.InstandhaltungsauftragsStatus)
                    .ToList();
                // Only assignments that reference a last maintenance task are refreshed. The
                // refresh changes the listed entities in place.
                foreach (Zuordnung_Wartung_Ressource zwr in machineCares)
                {
                    if (zwr.ID_LetzteInstandhaltung != null)
                    {
                        getMachineCareMappingLastActiveMaintenance(zwr);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Wartungen fehlgeschlagen. - " , ex);
                machineCares = new List<Zuordnung_Wartung_Ressource>();
            }
            // ToList returns a new list holding the same tracked entities.
            return machineCares.ToList();
        }

        // Wird für die Wartungsmappings. Ließt die IA über den Repository Pattern aus.
        // Benutzt "Include" zum laden der Unterobjekten.
        public List<Zuordnung_Wartung_Ressource> getMachineCareMappingByResourceID(int resourceID)
        {
            List<Zuordnung_Wartung_Ressource> machineCares;
            try
            {
                // The query, the includes and the refresh loop are the same as in
                // getMachineCareMappingsByResourceIDForRM.
                machineCares = _context.Zuordnung_Wartung_Ressource
                    .Where(zwr => zwr.ID_Ressource == resourceID)
                    .Include(w => w.Wartung)
                    .Include(w => w.Wartungsintervall)
                    .Include(w => w.Wartungsintervall.Wartungsintervall_Takt)
                    .Include(w => w.Wartungsintervall.Wartungsintervall_Laufzeit)
                    .Include(w => w.Wartungsintervall.Wartungsintervall_Zeit)
                    .Include(w => w.Wartungsintervall.Wartungstyp)
                    .Include(ia => ia.LetzteInstandhaltung)
                    .Include(ia => ia.LetzteInstandhaltung.InstandhaltungsauftragsStatus)
                    .ToList();
                foreach (Zuordnung_Wartung_Ressource zwr in machineCares)
                {
                    if (zwr.ID_LetzteInstandhaltung != null)
                    {
                        getMachineCareMappingLastActiveMaintenance(zwr);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Wartungen fehlgeschlagen. - " , ex);
                machineCares = new List<Zuordnung_Wartung_Ressource>();
            }
            return machineCares.ToList();
        }

        /// <summary>
        /// Swaps the assignment's LetzteInstandhaltung in memory for a more relevant active task
        /// and returns the same object it was given.
        /// </summary>
        private Zuordnung_Wartung_Ressource getMachineCareMappingLastActiveMaintenance(Zuordnung_Wartung_Ressource zwr)
        {
            using(MaintenanceTaskData dataMT = new MaintenanceTaskData(_context))
            {
                // This branch covers the case where the include did not fill the navigation
                // property even though the foreign key is set. The task and its status are then
                // loaded by ID.
                if (zwr.LetzteInstandhaltung == null && zwr.ID_LetzteInstandhaltung != null)
                {
                    zwr.LetzteInstandhaltung = dataMT.getMaintenanceTask((int)zwr.ID_LetzteInstandhaltung);
                    using (MaintenanceTaskStateData dataMTS = new MaintenanceTaskStateData(_context))
                    {
                        zwr.LetzteInstandhaltung.InstandhaltungsauftragsStatus = dataMTS.getMaintenanceTaskState(zwr.LetzteInstandhaltung.ID_InstandhaltungsauftragsStatus);
                    }
                }

                // IA-Status "Neu" oder "In Planung" oder "Freigegeben" 
                List<Instandhaltungsauftrag> maintenancetasks = dataMT.getActiveMaintenanceTasksForMachineCare(zwr.ID_Wartung, zwr.ID_Ressource, zwr.LetzteInstandhaltung.Zuordnung_Wartung_Ressource.LetzteInstandhaltung.InstandhaltungsauftragsStatus.ID);
                // Among the active tasks, one with status ID 4 takes priority. If several have
                // that status, the first one returned wins.
                Instandhaltungsauftrag taskInProgress = maintenancetasks.Where(task => task.ID_InstandhaltungsauftragsStatus == 4).FirstOrDefault();

                // IA mit Status noch nicht gestartet gefunden
                if (taskInProgress != null)
                {
                    zwr.LetzteInstandhaltung = taskInProgress;
                }
                else if (maintenancetasks != null && maintenancetasks.Count > 0)
                {
                    // If no task has status 4, the first active task is used instead. With an
                    // empty list, the previously loaded last task stays in place.
                    zwr.LetzteInstandhaltung = maintenancetasks[0];
                }
            }
            return zwr;
        }

        public List<Zuordnung_Wartung_Ressource> getMachineCaresWithClockInterval()
        {
            List<Zuordnung_Wartung_Ressource> machineCares;
            try
            {
                // The assignments are joined to their intervals through ID_Wartungsintervall. Only
                // active assignments are kept whose interval is of type TIME_INTERVAL and whose
                // KeineAngaben flag is null or false.
                machineCares = _context.Zuordnung_Wartung_Ressource.Join(_context.Wartungsintervall, zwr => zwr.ID_Wartungsintervall, wi => wi.ID, (zwr, wi) => new { zwr, wi })
                                        .Where(h => h.zwr.Aktiv == true && (h.wi.KeineAngaben == null || h.wi.KeineAngaben == false) && h.wi.ID_Typ == BAPIService.MachineCareType.TIME_INTERVAL)
                                        .Select(h => h.zwr).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Zeitintervallwartungen fehlgeschlagen. - " , ex);
                // Unlike the other list readers, this method returns null on failure, so callers
                // must check for null before iterating.
                machineCares = null;
            }
            return machineCares;
        }
        #endregion

        /// <summary>
        /// Does nothing. The context and the service stay open for whoever passed them in.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
