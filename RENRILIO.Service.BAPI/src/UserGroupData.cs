/*
 * Reads user groups (Benutzergruppe) and their user assignments
 * (Zuordnung_Benutzer_Benutzergruppe) in two forms. They come either as entity lists through the
 * shared BDEEntities context, or as rows added to the "UserGroup" table of a DataSet from the
 * caller. The list methods log failures and return an empty list. Each fill path pairs a public
 * wrapper, which logs and returns null, with a private worker that rethrows. Two fill paths run
 * raw SQL on a BAPIConnection, while the "except" path builds rows from the entity lists. Every
 * filled row puts the group ID in columns 0 and 1 and the name in column 2.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class UserGroupData : IDisposable
    {
        #region Fields

        /// <summary>
        /// Used by the LINQ methods only; the SQL-based workers open their own BAPIConnection
        /// instead.
        /// </summary>
        private BDEEntities _context = null;

        #endregion

        #region Constructors

        public UserGroupData(BDEEntities context)
        {
            _context = context;
        }

        #endregion
        
        #region Methods

        public List<Benutzergruppe> getUserGroupsByUserID(int userID)
        {
            List<Benutzergruppe> userGroups;

            try
            {
                // The inner join keeps only groups that have an assignment row for userID. A user
                // with no assignments yields an empty list, the same result as a failed query.
                var result = (from bg in _context.Benutzergruppe
                              join zbb in _context.Zuordnung_Benutzer_Benutzergruppe
                              on bg.ID equals zbb.ID_Benutzergruppe
                              where zbb.ID_Benutzer == userID
                              select bg);
                
                userGroups = result.ToList<Benutzergruppe>();
            }
            catch (Exception ex)
            {
                Logging.Error("Benutzer mit USERID = " + Convert.ToString(userID) + ": Laden aller Benutzergruppen fehlgeschlagen. - ", ex);
                userGroups = new List<Benutzergruppe>();
            }

            return userGroups;
        }

        public DataSet fillUserGroupStructureForUser(DataSet userGroupStructure, int userID)
        {
            try
            {
                // If the DataSet has no "UserGroup" table, the indexer yields null and the worker
                // fails on it. This method then logs the error and returns null.
                DataTable dataUserGroups = fillUserGroupsForUser(userGroupStructure.Tables["UserGroup"], userID);

                userGroupStructure.Tables["UserGroup"].Merge(dataUserGroups);

                return userGroupStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Benutzer mit USERID = " + Convert.ToString(userID) + ": Laden der Benutzergruppenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillUserGroupsForUser(DataTable userGroups, int userID)
        {
            try
            {
                // Same join as getUserGroupsByUserID, but read as raw rows, with the IDs converted
                // to strings.
                string sql = "SELECT bg.ID, bg.Name FROM [BEN].Zuordnung_Benutzer_Benutzergruppe AS zbb "                      +
                                "JOIN [BEN].Benutzergruppe AS bg "                                                              +
                                    "ON zbb.ID_Benutzergruppe = bg.ID"                                                          +
                                " WHERE zbb.ID_Benutzer = " + Convert.ToString(userID);

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(sql);

                    while (reader.Read())
                    {
                        DataRow userGroupRow = userGroups.NewRow();

                        userGroupRow[0] = (DBNull.Value.Equals(reader["ID"]))     ? "0" : Convert.ToString(reader["ID"]);
                        userGroupRow[1] = (DBNull.Value.Equals(reader["ID"]))     ? "0" : Convert.ToString(reader["ID"]);
                        userGroupRow[2] = (DBNull.Value.Equals(reader["Name"]))   ? ""  : Convert.ToString(reader["Name"]);

                        userGroups.Rows.Add(userGroupRow);
                    }
                }

                return userGroups;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Benutzergruppe> getAllUserGroups()
        {
            List<Benutzergruppe> userGroups;

            try
            {
                // Sorted by Name. getExceptUserGroupsForUserID keeps this order in its result.
                userGroups = _context.Benutzergruppe
                                        .OrderBy(bg => bg.Name)
                                        .ToList<Benutzergruppe>();
                
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Benutzergruppen fehlgeschlagen. - ", ex);
                userGroups = new List<Benutzergruppe>();
            }

            return userGroups;
        }

        public List<Benutzergruppe> getExceptUserGroupsForUserID(int userID)
        {
            try
            {
                // Both helpers catch their own errors, so a failure there does not reach this
                // catch. If the user's groups fail to load, they come back empty and every group
                // is returned.
                List<Benutzergruppe> allUserGroups = getAllUserGroups();

                List<Benutzergruppe> userUserGroups = getUserGroupsByUserID(userID);
               
                // Except keeps the order of the full list and drops every group that equals one of
                // the user's groups. For example, all groups A, B, C with the user in B gives A,
                // C. Both lists are read through the same _context.
                IEnumerable<Benutzergruppe> resultUserGroups = allUserGroups.Except(userUserGroups);
                
                return resultUserGroups.ToList<Benutzergruppe>();
            }
            catch (Exception ex)
            {
                Logging.Error("Benutzer mit USERID = " + Convert.ToString(userID) + ": Laden der Auswahlbenutzergruppen fehlgeschlagen. - ", ex);
                return new List<Benutzergruppe>();
            }
        }

        public DataSet fillExceptUserGroupStructure(DataSet exceptUserGroupStructure, int? userID)
        {
            try
            {
                DataTable dataExceptUserGroups = fillExceptUserGroupsForUser(exceptUserGroupStructure.Tables["UserGroup"], userID);

                exceptUserGroupStructure.Tables["UserGroup"].Merge(dataExceptUserGroups);

                return exceptUserGroupStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Benutzer mit USERID = " + Convert.ToString(userID) + ": Laden der Asuwahlbenutzergruppenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillExceptUserGroupsForUser(DataTable exceptUserGroups, int? userID)
        {
            try
            {
                // A null userID offers every group. A given userID offers only the groups the user
                // does not belong to.
                List<Benutzergruppe> userGroups = (userID != null) ? getExceptUserGroupsForUserID(Convert.ToInt32(userID)) :  getAllUserGroups();

                foreach (Benutzergruppe userGroup in userGroups)
                {
                    DataRow userGroupRow = exceptUserGroups.NewRow();

                    // Unlike the SQL workers, which store IDs as strings, this writes the int ID
                    // directly; the column type decides how it is stored.
                    userGroupRow[0] = userGroup.ID;
                    userGroupRow[1] = userGroup.ID;
                    userGroupRow[2] = userGroup.Name;

                    exceptUserGroups.Rows.Add(userGroupRow);
                }

                return exceptUserGroups;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Zuordnung_Benutzer_Benutzergruppe getMappingUserUserGroup(int userID, int userGroupID)
        {
            try
            {
                // First throws when no assignment matches, so a missing pair ends in the catch, is
                // logged and yields null. With duplicate pairs, whichever row the database returns
                // first is used.
                Zuordnung_Benutzer_Benutzergruppe userUserGroup = _context.Zuordnung_Benutzer_Benutzergruppe
                                                                            .Where(zbb => zbb.ID_Benutzer == userID && zbb.ID_Benutzergruppe == userGroupID)
                                                                            .First();

                return userUserGroup;
            }
            catch (Exception ex)
            {
                Logging.Error("Benutzer mit USERID = " + Convert.ToString(userID) + ": Laden der Benutzergruppe mit ID = " + Convert.ToString(userGroupID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public Benutzergruppe getUserGroupComplete(int userGroupID)
        {
            try
            {
                // An unknown ID makes First throw, so the caller gets null after the error is
                // logged.
                Benutzergruppe userGroup = _context.Benutzergruppe
                                                    .Where(bg => bg.ID == userGroupID)
                                                        .First();

                return userGroup;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Benutzergruppe mit ErrorNum = " + Convert.ToString(userGroupID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public DataSet fillUserGroupStructure(DataSet userGroupStructure)
        {
            try
            {
                // The unfiltered counterpart of fillUserGroupStructureForUser: it loads all groups
                // without the user join.
                DataTable dataUserGroups = fillUserGroups(userGroupStructure.Tables["UserGroup"]);

                userGroupStructure.Tables["UserGroup"].Merge(dataUserGroups);

                return userGroupStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Benutzergruppenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        
        private DataTable fillUserGroups(DataTable userGroups)
        {
            try
            {
                // Without ORDER BY, rows arrive in whatever order the database returns.
                string sql = "SELECT ID, Name FROM [BEN].Benutzergruppe";
                
                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(sql);

                    while (reader.Read())
                    {
                        DataRow userGroupRow = userGroups.NewRow();

                        userGroupRow[0] = (DBNull.Value.Equals(reader["ID"]))     ? "0" : Convert.ToString(reader["ID"]);
                        userGroupRow[1] = (DBNull.Value.Equals(reader["ID"]))     ? "0" : Convert.ToString(reader["ID"]);
                        userGroupRow[2] = (DBNull.Value.Equals(reader["Name"]))   ? ""  : Convert.ToString(reader["Name"]);

                        userGroups.Rows.Add(userGroupRow);
                    }
                }

                return userGroups;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

	    #region IDisposable Members

        public void Dispose()
        {
        }
    
        #endregion
    }
}
