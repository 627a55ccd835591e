/*
 * Reads the assignments of group rights to user groups from the BDEEntities context passed in by
 * the caller. It can filter them by user group, by user or by group category. Each query joins the
 * assignment table in LINQ with the right table, the user-to-group table, or both. It runs the
 * query with ToList inside a try block. On any error it logs the IDs involved and returns an empty
 * list, so callers get no exception and cannot tell a failure from a user without rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    public class MappingUserGroupGroupRight : IDisposable
    {
        /// <summary>
        /// Context supplied by the constructor and shared by every query; this class neither
        /// creates nor disposes it.
        /// </summary>
        private BDEEntities _context = null;

        public MappingUserGroupGroupRight(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Funktion zur Bestimmung der Gruppenrechte eines Benutzers in einer bestimmten Kategorie
        /// </summary>
        /// <param name="categoryID">ID der Gruppenkategorie</param>
        /// <param name="userGroupID">Id der Benutzergruppe</param>
        /// <returns>List<Zuordnung_Benutzergruppe_Gruppenrecht></returns>
        public List<Zuordnung_Benutzergruppe_Gruppenrecht> getMappingUserGroupGroupRight(int categoryID, int userGroupID)
        {
            try
            {
                // The join with Gruppenrecht only serves to reach ID_Gruppenkategorie, and only
                // the assignment rows are returned, in no defined order. ToList runs the query at
                // this point, so database errors are raised inside the try and end in the empty
                // list below.
                return _context.Zuordnung_Benutzergruppe_Gruppenrecht.Join(_context.Gruppenrecht, zbg => zbg.ID_Gruppenrecht, gr => gr.ID, (zbg, gr) => new { zbg, gr }).Where(joined => joined.gr.ID_Gruppenkategorie == categoryID && joined.zbg.ID_Benutzergruppe == userGroupID).Select(joined => joined.zbg).ToList();
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Gruppenrechte für Benutzergruppe mit ID = " + Convert.ToString(userGroupID) + " und Kategorie mit ID = " + Convert.ToString(categoryID) + " fehlgeschlagen. - ", ex);
                return new List<Zuordnung_Benutzergruppe_Gruppenrecht>();
            }
        }

        /// <summary>
        /// Funktion zum Laden der Benutzerrechtezuordnung für einen Benutzer
        /// </summary>
        /// <param name="userID">UserID des Benutzers</param>
        /// <returns>Benutzerrechtezuordnung</returns>
        public List<Zuordnung_Benutzergruppe_Gruppenrecht> getUserRightsForUser(int userID)
        {
            try
            {
                // Joining on ID_Benutzergruppe collects the rights of every group the user belongs
                // to. A right assigned to two of the user's groups appears once per group, since
                // nothing removes duplicates. With ID_Befugnis values 3, 1, 2 the list comes back
                // as 3, 2, 1, so the first element carries the highest ID_Befugnis.
                return _context.Zuordnung_Benutzergruppe_Gruppenrecht
                    .Join(_context.Zuordnung_Benutzer_Benutzergruppe, zbg => zbg.ID_Benutzergruppe, zbb => zbb.ID_Benutzergruppe, (zbg, zbb) => new {zbg,zbb})
                    .Where(joined => joined.zbb.ID_Benutzer == userID)
                    .OrderByDescending(joined => joined.zbg.ID_Befugnis) // Die Benutzerrechte sollen immer nach der Rechtedifferenzierung nach Befugnis sortiert zurückgegeben werden.
                    .Select(joined => joined.zbg).ToList();
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Gruppenrechte für Benutzer mit USERID = " + Convert.ToString(userID) + " fehlgeschlagen. - ", ex);
                return new List<Zuordnung_Benutzergruppe_Gruppenrecht>();
            }
        }

        /// <summary>
        /// Funktion zum Laden der Benutzerrechtezuordnung für einen Benutzer in einer bestimmten Kategorie
        /// </summary>
        /// <param name="userID">UserID des Benutzers</param>
        /// <param name="categoryID">ID der Gruppenkategorie</param>
        /// <returns>Benutzerrechtezuordnung</returns>
        public List<Zuordnung_Benutzergruppe_Gruppenrecht> getUserRightsForUserAndCategory(int userID, int categoryID)
        {
            try
            {
                // Same as getUserRightsForUser, with a second join to Gruppenrecht so the rows can
                // be limited to one category. Ordering and duplicate behaviour are the same.
                return _context.Zuordnung_Benutzergruppe_Gruppenrecht
                    .Join(_context.Zuordnung_Benutzer_Benutzergruppe, zbg => zbg.ID_Benutzergruppe, zbb => zbb.ID_Benutzergruppe, (zbg, zbb) => new {zbg,zbb})
                    .Join(_context.Gruppenrecht, joined => joined.zbg.ID_Gruppenrecht, gr => gr.ID, (joined, gr) => new {joined.zbg, joined.zbb, gr})
                    .Where(joined => joined.zbb.ID_Benutzer == userID && joined.gr.ID_Gruppenkategorie == categoryID)
                    .OrderByDescending(joined => joined.zbg.ID_Befugnis)
                    .Select(joined => joined.zbg).ToList();
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Gruppenrechte für Benutzer mit USERID = " + Convert.ToString(userID) + " und Kategorie mit ID = " + Convert.ToString(categoryID) + " fehlgeschlagen. - ", ex);
                return new List<Zuordnung_Benutzergruppe_Gruppenrecht>();
            }
        }

        /// <summary>
        /// Releases nothing; the shared context stays the caller's to dispose.
        /// </summary>
        public void Dispose()
        {
           
        }
    }
}
