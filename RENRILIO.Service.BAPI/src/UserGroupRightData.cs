#region DataServices

using System;
using System.Linq;
using System.Collections.Generic;

using System.Data.Entity;

using RENRILIO.Model.Shared;

using ServiceLog;
#endregion

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Service um die Daten für den Zugriff der Gruppenrechte zu verwalten
    /// </summary>
    public class UserGroupRightData : IDisposable
    {
        #region - Members -
        
        /// <summary>
        /// The context is supplied by the caller and is not disposed here.
        /// </summary>
        private BDEEntities _context = null;

        #endregion

        #region - Constructors + Destructors -

        /// <summary>
        /// Konstruktor. Initialisiert den Context.
        /// </summary>
        /// <param name="context">Der DB-Context</param>
        public UserGroupRightData(BDEEntities context)
        {
            _context = context;
        }

        #endregion

        #region - Methods -
        /// <summary>
        /// Methode zum Laden der Gruppenrechte für die ID der Gruppenkategorie
        /// </summary>
        /// <returns></returns>
        public List<Gruppenrecht> getUserGroupRightsForCategoryID(int categoryID)
        {
            List<Gruppenrecht> returnValue;
            try
            {
                // Sorting by Name gives a stable display order; the query runs immediately because
                // of ToList.
                returnValue = _context.Gruppenrecht.Where(gr => gr.ID_Gruppenkategorie == categoryID).OrderBy(gr => gr.Name).ToList();
            }
            catch (Exception ex)
            {
                // A load error is logged and turned into an empty list, so callers cannot tell a
                // failure apart from a category with no rights.
                Logging.Error("Gruppenkategorie mit ID = " + Convert.ToString(categoryID) + ": Laden der Gruppenrechte fehlgeschlagen. - ", ex);
                returnValue = new List<Gruppenrecht>();
            }
            
            return returnValue;
        }

        /// <summary>
        /// Empty, because this class does not own the context it holds.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        #endregion
    }
}
