/*
 * Queries spare-part and maintenance data through the Entity Framework context passed to the
 * constructor, which every method shares and this class does not dispose. The lookups log failures
 * and return null, while the file-sharing check returns true on error. An article number is found
 * by following spare-part assignments through maintenance measures to their maintenance orders,
 * and from those orders to a resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ServiceLog;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Security.Permissions;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class SparePartData : IDisposable
    {
        //**************************** ***************************************
        #region attributes

        private MData_VollIte_Entities _context = null;

        #endregion


        //**************************** ***************************************
        #region construction

        public SparePartData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        #endregion

        //**************************** ***************************************
        #region methods

        /// <summary>
        /// Gibt Ersatzteiliste anhand der Ressourcen-Id zurück.
        /// </summary>
        /// <param name="resourceID"></param>
        /// <returns></returns>
        public Stamm_Ersatzteil getSparePart(int resourceID)
        {
            Stamm_Ersatzteil sparePart = null;

            try
            {
                // Without an ordering, First returns whichever matching entry the database yields
                // first; when no entry matches, First throws, the error is logged, and null is
                // returned.
                sparePart = _context.Stamm_Ersatzteil.Where(se => se.ID_Ressource == resourceID).First<Stamm_Ersatzteil>();
            }
            catch (Exception e)
            {
                Logging.Error("Ressource mit ID = "
                                    + Convert.ToString(resourceID)
                                    + ": Laden der Ersatzteildaten fehlgeschlagen. - ", e);
            }

            return sparePart;
        }

        /// <summary>
        /// Prüft, ob an anderer Ressource eine Ersatzteile-Eintrag mit dem gleichen Dateinamen verknüpft ist.
        /// </summary>
        /// <param name="resourceID"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool getSparepartUsedByOtherRessource(int resourceID, string path)
        {
            List<Stamm_Ersatzteil> sparePart;

            try
            {
                // Example: checking resource 3 with a path that is also stored on resource 7 gives
                // true, while a path stored only on resource 3 gives false.
                sparePart =  _context.Stamm_Ersatzteil.Where(se => se.ID_Ressource != resourceID && se.DateiPfad == path).ToList();
                if (sparePart.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logging.Error("Fehler beim Abrufen ob die Ersatzteileliste von noch einer anderen benutzt wird ", e);
                // On error the path is reported as used, so callers never receive false for a
                // check that could not be answered.
                return true;
            }
        }

        /// <summary>
        /// Gibt die Artikelnummer zurück, die an der Ressource zuletzt zum angegebenen Artikelnamen verbucht wurde.
        /// </summary>
        /// <param name="articleName"></param>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public string getArticleNumberFromName(string articleName, int resourceId)
        {
            try
            {
                // The joins link each assignment to its measure and to that measure's order, whose
                // ID_Ressource filters by resource. Ordering by assignment ID descending makes the
                // newest entry win: IDs 12 and 40 with the same name yield the number from 40.
                // When nothing matches, the result is null.
                return (from zei in _context.Zuordnung_Ersatzteil_Instandhaltungsmaßnahme
                        join im in _context.Instandhaltungsmaßnahme on zei.ID_Instandhaltungsmaßnahme equals im.ID
                        join ia in _context.Instandhaltungsauftrag on im.ID_Instandhaltungsauftrag equals ia.ID
                        where ia.ID_Ressource == resourceId && zei.Artikelname == articleName
                        orderby zei.ID descending
                        select zei.Artikelnummer).FirstOrDefault();
            }
            catch (Exception e)
            {
                Logging.Error("Ressource mit ID = "
                                    + Convert.ToString(resourceId)
                                    + ": Laden der Artikelnummer für Artikel " + articleName + " fehlgeschlagen. - ", e);
                // Null is also the result when nothing matches, so callers cannot tell a failure
                // from a missing article.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Releases nothing; the context remains the caller's to dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
