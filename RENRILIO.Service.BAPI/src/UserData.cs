/*
 * Reads user records in two ways: through the injected Entity Framework context for entity lists,
 * single users, display names and ID lookups, and through raw SQL readers that copy user rows into
 * the "User" table of a DataSet the caller supplies. The entity methods catch exceptions, log them
 * and return an empty list, null or an empty string instead of throwing. Each DataSet path pairs a
 * public wrapper with a private filler: the filler adds rows and rethrows errors, while the
 * wrapper merges, logs and returns null on failure. The context is borrowed from the caller and is
 * not disposed here.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class UserData
        : IDisposable
    {
        /// <summary>
        /// Shared by every entity-based method. The DataSet fillers do not use it and open their
        /// own BAPIConnection instead.
        /// </summary>
        BDEEntities _context = null;
        
        public UserData(
            BDEEntities context)
        {
            _context = context;
        }
        
        /// <summary>
        /// Results are sorted by USERNAME. On failure the method returns an empty list rather than
        /// null, so callers can enumerate the result without a null check.
        /// </summary>
        public List<RENRILIO.Model.Shared.Benutzer> getAllUsers()
        {
            List<RENRILIO.Model.Shared.Benutzer> users = null;

            try
            {
                users = 
                    _context.Benutzer
                        .OrderBy(b => b.USERNAME)
                            .ToList();
            }
            catch (Exception e)
            {
                Logging.Error("Laden aller Benutzer fehlgeschlagen. - ", e);

                users = 
                    new List<Benutzer>();
            }

            return users;
        }

        /// <summary>
        /// userStructure must contain a table named "User" with at least six columns in the order
        /// fillUsers writes them. A missing table throws inside the try, so the error is logged and
        /// the method returns null. fillUsers adds its rows to that same table and returns it, so
        /// the rows are already present when Merge runs.
        /// </summary>
        public System.Data.DataSet fillUserStructure(
            DataSet userStructure)
        {
            try
            {
                DataTable dataTable =
                    fillUsers(userStructure.Tables["User"]);

                userStructure.Tables["User"].Merge(dataTable);
                
                return userStructure;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Benutzerliste fehlgeschlagen. - ", e);

                return null;
            }
        }

        private System.Data.DataTable fillUsers(
            DataTable users)
        {
            // The LEFT JOIN keeps users who have no department. Their Bezeichner is DBNull, which
            // becomes an empty string below.
            string sqlQuery = @"SELECT u.USERID, u.UserKey, u.USERFIRSTNAME, u.USERNAME, d.Bezeichner FROM Benutzer AS u LEFT JOIN Abteilung AS d ON u.Abteilung = d.ID";
            try
            {
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader users_SqlDataReader =
                        bapiConnection.executeSQLReader(sqlQuery);

                    while (users_SqlDataReader.Read())
                    {
                        DataRow dataRow_Users = users.NewRow();
                        
                        // Columns are filled by position: 0 and 1 both get USERID as text, 2 gets
                        // USERNAME, 3 USERFIRSTNAME, 4 UserKey and 5 the department name. DBNull
                        // becomes "0" for ID columns and "" for the rest, so USERID 7 with no
                        // department gives "7" in columns 0 and 1 and "" in column 5.
                        dataRow_Users[0] = System.DBNull.Value.Equals(users_SqlDataReader["USERID"]) ? "0" : Convert.ToString(users_SqlDataReader["USERID"]);
                        dataRow_Users[1] = System.DBNull.Value.Equals(users_SqlDataReader["USERID"]) ? "0" : Convert.ToString(users_SqlDataReader["USERID"]);
                        dataRow_Users[2] = System.DBNull.Value.Equals(users_SqlDataReader["USERNAME"]) ? "" : Convert.ToString(users_SqlDataReader["USERNAME"]);
                        dataRow_Users[3] = System.DBNull.Value.Equals(users_SqlDataReader["USERFIRSTNAME"]) ? "" : Convert.ToString(users_SqlDataReader["USERFIRSTNAME"]);
                        dataRow_Users[4] = System.DBNull.Value.Equals(users_SqlDataReader["UserKey"]) ? "" : Convert.ToString(users_SqlDataReader["UserKey"]);
                        dataRow_Users[5] = System.DBNull.Value.Equals(users_SqlDataReader["Bezeichner"]) ? "" : Convert.ToString(users_SqlDataReader["Bezeichner"]);

                        users.Rows.Add(dataRow_Users);
                    }
                }

                return users;
            }
            catch (Exception e)
            {
                // The error goes up to fillUserStructure, which logs it and returns null.
                throw e;
            }
        }

        /// <summary>
        /// Eager-loads Abteilung1, Abteilung2, BREAKREASONGROUPS and Kal_Modelle in the same query,
        /// so these navigations arrive filled. Returns null both when no user has this ID and when
        /// the query fails.
        /// </summary>
        public RENRILIO.Model.Shared.Benutzer getUserComplete(
            int userID)
        {
            RENRILIO.Model.Shared.Benutzer user = null;

            try
            {
                user =
                    _context.Benutzer.Where(b => b.USERID == userID)
                        .Include(a => a.Abteilung1)
                        .Include(a => a.Abteilung2)
                        .Include(brg => brg.BREAKREASONGROUPS)
                        .Include(km => km.Kal_Modelle)
                            .FirstOrDefault();
            }
            catch (Exception e)
            {
                Logging.Error("Laden des Benutzers mit USERID = " + Convert.ToString(userID) + " fehlgeschlagen. - ", e);

                user = null;
            }

            return user;
        }

        public string getUserName(
            int? userID)
        {
            string userName = "";

            try
            {
                // If no row matches, the method returns String.Empty. Only a failing query reaches
                // the catch, which also ends with an empty string.
                RENRILIO.Model.Shared.Benutzer user =
                    _context.Benutzer.Where(b => b.USERID == userID).FirstOrDefault();

                if (user == null)
                    return String.Empty;

                // When a first name exists, the result is "USERNAME, USERFIRSTNAME", e.g. "N" and
                // "F" give "N, F". With a null or empty first name, only USERNAME is returned.
                if (!String.IsNullOrEmpty(user.USERFIRSTNAME))
                    return user.USERNAME + ", " + user.USERFIRSTNAME;

                return user.USERNAME;
            }
            catch (Exception e)
            {
                Logging.Error("Bestimmung des Benutzernamens für USERID = " + (userID == null ? "" : Convert.ToString(userID)) + " fehlgeschlagen. - ", e);
                
                userName = "";
            }

            return userName;
        }

        /// <summary>
        /// Null or empty names return null without a query. The method tries LoginName first. If
        /// First finds nothing there, or that query fails for any other reason, the catch repeats
        /// the lookup by USERNAME. Only when the second attempt also fails is the error logged and
        /// null returned.
        /// </summary>
        public short? getUserID(
            string userName)
        {
            if (String.IsNullOrEmpty(userName))
                return null;

            try
            {
                return
                    _context.Benutzer
                        .Where(b => b.LoginName == userName)
                            .Select(b => b.USERID).First();
                
            }
            catch
            {
                try
                {
                    return
                        _context.Benutzer
                            .Where(b => b.USERNAME == userName)
                                .Select(b => b.USERID).First();   

                }
                catch (Exception e)
                {
                    Logging.Error("Bestimmung der USERID für Benutzer = " + userName + " fehlgeschlagen. - ", e);

                    return null;
                }
            } 
        }

        /// <summary>
        /// A match needs the password together with either LoginName or USERNAME. If several rows
        /// qualify, the first one returned is used. When nothing matches, the case is logged as an
        /// error and null is returned.
        /// </summary>
        public int? getUserID(
            string userName,
            string password)
        {
            try
            {
                return
                    _context.Benutzer
                        .Where(b => (b.LoginName == userName || b.USERNAME == userName) &&
                            b.Passwort == password).Select(b => b.USERID).First();
            }
            catch (Exception e)
            {
                Logging.Error("Bestimmung der USERID für Benutzer = " + userName + " fehlgeschlagen. - ", e);

                return null;
            }
        }

        /// <summary>
        /// Same flow as fillUserStructure, but the "User" table needs only four leading columns:
        /// USERID twice, then USERNAME and USERFIRSTNAME.
        /// </summary>
        public System.Data.DataSet fillUserStructureForAccountingRecords(
            DataSet userStructure)
        {
            try
            {
                DataTable dataTable =
                    fillUsersForAccountingRecords(userStructure.Tables["User"]);

                userStructure.Tables["User"].Merge(dataTable);

                return userStructure;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Benutzerliste für Buchungssätze fehlgeschlagen. - ", e);

                return null;
            }
        }

        private DataTable fillUsersForAccountingRecords(
            DataTable users)
        {
            // Reads every user without department data, so no join is involved.
            string sqlQuery =
                @"SELECT USERID, USERNAME, USERFIRSTNAME FROM Benutzer";

            try
            {
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader users_SqlDataReader =
                        bapiConnection.executeSQLReader(sqlQuery);

                    while (users_SqlDataReader.Read())
                    {
                        DataRow dataRow_Users = users.NewRow();

                        dataRow_Users[0] = System.DBNull.Value.Equals(users_SqlDataReader["USERID"]) ? "0" : Convert.ToString(users_SqlDataReader["USERID"]);
                        dataRow_Users[1] = System.DBNull.Value.Equals(users_SqlDataReader["USERID"]) ? "0" : Convert.ToString(users_SqlDataReader["USERID"]);
                        dataRow_Users[2] = System.DBNull.Value.Equals(users_SqlDataReader["USERNAME"]) ? "" : Convert.ToString(users_SqlDataReader["USERNAME"]);
                        dataRow_Users[3] = System.DBNull.Value.Equals(users_SqlDataReader["USERFIRSTNAME"]) ? "" : Convert.ToString(users_SqlDataReader["USERFIRSTNAME"]);

                        users.Rows.Add(dataRow_Users);
                    }
                }

                return users;
            }
            catch (Exception e)
            {
                // Rethrown so that fillUserStructureForAccountingRecords logs the error and
                // returns null.
                throw e;
            }
        }

        /// <summary>
        /// Unsorted counterpart of getAllUsers. Loads every Benutzer row and returns an empty list
        /// on failure.
        /// </summary>
        public List<RENRILIO.Model.Shared.Benutzer> getUsers()
        {
            List<RENRILIO.Model.Shared.Benutzer> user = null;

            try
            {
                var entries =
                    from u
                        in _context.Benutzer
                            select u;
                user = entries.ToList<RENRILIO.Model.Shared.Benutzer>();
                
                return user;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Benutzer fehlgeschlagen. - ", e);

                return new List<Benutzer>();
            }
        }

        /// <summary>
        /// Releases nothing, so the injected context stays with its creator.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
