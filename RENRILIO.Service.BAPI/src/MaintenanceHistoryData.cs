/*
 * Queries Instandhaltung_Historie entries through the entity context passed to the constructor.
 * Entries can be filtered by ID_Instandhaltungsauftrag or by ID_Instandhaltungsmaßnahme, by either
 * of these together with a user, or looked up by entry ID. Each method runs one LINQ query and
 * materializes it with ToList or First. On any exception it logs an error naming the IDs involved
 * and returns an empty list or null, so no exception reaches the caller. Two of the methods group
 * entries by user to return the distinct user IDs found for a task or an action.
 */
namespace RENRILIO.Service.BAPI
{
	using RENRILIO.Model.Shared;
	using ServiceLog;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class MaintenanceHistoryData : IDisposable
    {
        /// <summary>
        /// Every query method shares this context; it is set once here and is never replaced or
        /// disposed by this class.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        public MaintenanceHistoryData(MData_VollIte_Entities context)
        {
            this._context = context;
        }

        public List<Instandhaltung_Historie> getAllMaintenanceHistories()
        {
            List<Instandhaltung_Historie> list;
            try
            {
                // Loads the whole table without a filter or ordering, and an error gives an empty
                // list instead of an exception.
                list = (from mh in this._context.Instandhaltung_Historie select mh).ToList<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Laden aller Instandhaltungshistorien fehlgeschlagen. - ", exception1);
                list = new List<Instandhaltung_Historie>();
            }
            return list;
        }

        public List<Instandhaltung_Historie> getMaintenanceHistoryForMaintenanceTask(int maintenanceTaskID)
        {
            List<Instandhaltung_Historie> list;
            try
            {
                // Matches on the task ID only, so a task with no history and a failed query both
                // return an empty list.
                list = (from mh in this._context.Instandhaltung_Historie
                        where mh.ID_Instandhaltungsauftrag == maintenanceTaskID
                        select mh).ToList<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden der Instandhaltungshistorie fehlgeschlagen. - ", exception1);
                list = new List<Instandhaltung_Historie>();
            }
            return list;
        }

        public List<Instandhaltung_Historie> getMaintenanceHistoryForMaintenanceAction(int maintenanceActionID)
        {
            List<Instandhaltung_Historie> list;
            try
            {
                // Works like the task query but filters on the action ID column.
                list = (from mh in this._context.Instandhaltung_Historie
                        where mh.ID_Instandhaltungsmaßnahme == maintenanceActionID
                        select mh).ToList<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Instandhaltungsmassnahme mit ID = " + Convert.ToString(maintenanceActionID) + ": Laden der Instandhaltungshistorie fehlgeschlagen. - ", exception1);
                list = new List<Instandhaltung_Historie>();
            }
            return list;
        }

        public List<Instandhaltung_Historie> getMaintenanceHistoryForMaintenanceTaskAndUser(int maintenanceTaskID, int userID)
        {
            List<Instandhaltung_Historie> list;
            try
            {
                // Both conditions must hold, so entries for the task from other users are left
                // out; for example, task 5 and user 3 return only rows with
                // ID_Instandhaltungsauftrag 5 and ID_User 3.
                list = (from mh in this._context.Instandhaltung_Historie
                        where mh.ID_Instandhaltungsauftrag == maintenanceTaskID && mh.ID_User == userID
                        select mh).ToList<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                // The message includes both IDs so the failing task and user can be traced in the
                // log.
                Logging.Error(string.Concat(new string[] { "Instandhaltungsauftrag mit ID = ", Convert.ToString(maintenanceTaskID), ": Laden der Instandhaltungshistorie für Benutzer mit USERID = ", Convert.ToString(userID), " fehlgeschlagen. - " }), exception1);
                list = new List<Instandhaltung_Historie>();
            }
            return list;
        }

        public List<Instandhaltung_Historie> getMaintenanceHistoryForMaintenanceActionAndUser(int maintenanceActionID, int userID)
        {
            List<Instandhaltung_Historie> list;
            try
            {
                list = (from mh in this._context.Instandhaltung_Historie
                        where mh.ID_Instandhaltungsmaßnahme == maintenanceActionID && mh.ID_User == userID
                        select mh).ToList<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                Logging.Error(string.Concat(new string[] { "Instandhaltungsmassnahme mit ID = ", Convert.ToString(maintenanceActionID), ": Laden der Instandhaltungshistorie für Benutzer mit USERID = ", Convert.ToString(userID), " fehlgeschlagen. - " }), exception1);
                list = new List<Instandhaltung_Historie>();
            }
            return list;
        }

        public Instandhaltung_Historie getCreatedEntryForMaintenanceTask(int maintenanceTaskID)
        {
            Instandhaltung_Historie historie;
            try
            {
                // Status 7 is the value the log message below links to the created entry, and
                // because no ordering is given, First takes whichever matching row the database
                // returns first and throws when there is none.
                historie = (from his in this._context.Instandhaltung_Historie
                            where his.ID_Instandhaltungsauftrag == maintenanceTaskID && his.ID_InstandhaltungsauftragsStatus == 7
                            select his).First<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden der ersten Instandhaltungshistorie für Status = Unbearbeitet fehlgeschlagen. - ", exception1);
                // Null covers both cases: no matching entry and a database error.
                historie = null;
            }
            return historie;
        }

        public Instandhaltung_Historie getMaintenanceHistory(int maintenanceHistoryId)
        {
            Instandhaltung_Historie historie;
            try
            {
                // A missing ID makes First throw; that is logged and null is returned.
                historie = (from mh in this._context.Instandhaltung_Historie
                            where mh.ID == maintenanceHistoryId
                            select mh).First<Instandhaltung_Historie>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Laden des Instandhaltungshistorie mit ID = " + Convert.ToString(maintenanceHistoryId) + " fehlgeschlagen. - ", exception1);
                historie = null;
            }
            return historie;
        }

        public List<short?> getUsersInMaintenanceHistoryForMaintenanceTask(int maintenanceTaskID)
        {
            List<short?> list;
            try
            {
                // Grouping by ID_User and selecting the key returns each user once; for example,
                // entries by users 2, 2 and 4 give 2 and 4. If some entries have no user, null
                // appears as one of the keys, which the short? element type allows.
                list = (from mh in this._context.Instandhaltung_Historie
                        where mh.ID_Instandhaltungsauftrag == maintenanceTaskID
                        group mh by mh.ID_User into users
                        select users.Key).ToList<short?>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + ": Laden der beteiligten Benutzer der Instandhaltungshistorie fehlgeschlagen. - ", exception1);
                list = new List<short?>();
            }
            return list;
        }

        public List<short?> getUsersInMaintenanceHistoryForMaintenanceAction(int maintenanceActionID)
        {
            List<short?> list;
            try
            {
                // Runs the same distinct-user query, filtered on the action ID instead.
                list = (from mh in this._context.Instandhaltung_Historie
                        where mh.ID_Instandhaltungsmaßnahme == maintenanceActionID
                        group mh by mh.ID_User into users
                        select users.Key).ToList<short?>();
            }
            catch (Exception exception1)
            {
                Logging.Error("Instandhaltungsmassnahme mit ID = " + Convert.ToString(maintenanceActionID) + ": Laden der beteiligten Benutzer der Instandhaltungshistorie fehlgeschlagen. - ", exception1);
                list = new List<short?>();
            }
            return list;
        }

        /// <summary>
        /// Nothing is released here, and the context is left to whoever created it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
