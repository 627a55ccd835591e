using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// This is the data handling class for ActionDone operations.
    /// </summary>
    public class ActionDoneData : IDisposable
    {
        #region <attributes>

        /// <summary>
        /// This class reads a different entity context from the other metadata classes, and the
        /// caller owns that context.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        #endregion <attributes>

        #region <constructor>

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="context">MData_VollIte_Entities</param>
        public ActionDoneData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        #endregion <constructor>

        #region <methods>

        /// <summary>
        /// Gets all Actions done of the ActionDone structure
        /// </summary>
        /// <returns>ActionDone list</returns>
        public List<ErgriffeneMaßnahme> getAllActionDone()
        {
            try
            {
                // No sort order is applied; on error an empty list is returned.
                List<ErgriffeneMaßnahme> actionDoneList = _context.ErgriffeneMaßnahme.Select(actionDone => actionDone).ToList();
                return actionDoneList;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller ergriffenen Massnahmen fehlgeschlagen. - ", ex);
                return new List<ErgriffeneMaßnahme>();
            }
        }

        /// <summary>
        /// Returns the ActionDone by its ID.
        /// </summary>
        /// <param name="actionDoneID">ActionDone ID</param>
        /// <returns>ActionDone</returns>
        public ErgriffeneMaßnahme getActionDone(int actionDoneID)
        {
            try
            {
                // A missing ID makes First throw; the error is logged and the method returns null.
                ErgriffeneMaßnahme actionDoneEntry = _context.ErgriffeneMaßnahme.Where(actionDone => actionDone.ID == actionDoneID).First();
                return actionDoneEntry;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der ergriffenen Massnahme mit ID = " + Convert.ToString(actionDoneID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the ActionDone by its text ID.
        /// </summary>
        /// <param name="textID">Text ID of the ActionDone</param>
        /// <returns>ActionDone</returns>
        public ErgriffeneMaßnahme getActionDoneFromTextID(int textID)
        {
            try
            {
                // If several entries share the text ID, the first one the store returns is used;
                // if none do, the method returns null.
                ErgriffeneMaßnahme actionDoneEntry = _context.ErgriffeneMaßnahme.Where(actionDone => actionDone.ID_Sprachtext == textID).First();
                return actionDoneEntry;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der ergriffenen Massnahme mit ID_Sprachtext = " + Convert.ToString(textID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
        }

        #endregion <methods>
    }
}
