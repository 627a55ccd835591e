/*
 * Supplies group categories (Gruppenkategorie) and the group rights (Gruppenrecht) of one
 * category. Categories come as a visible-only list through the shared BDEEntities context. Rights
 * are read with raw SQL on a BAPIConnection into the "UserGroupRight" table of a DataSet from the
 * caller, after a synthetic "Alle" row. For each right, getUserGroupRightIconID derives an icon
 * value from its Grouping and SortIndex while the reader is on that row. Failures are logged and
 * become an empty list or a null DataSet.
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
    public class UserGroupRightCategoryData : IDisposable
    {
        #region Fields

        private BDEEntities _context = null;

        #endregion

        #region Constructors

        public UserGroupRightCategoryData(BDEEntities context)
        {
            _context = context;
        }

        #endregion

        #region Methods

        public List<Gruppenkategorie> getAllUserGroupCategories()
        {
            List<Gruppenkategorie> userGroupCategories;

            try
            {
                // Returns only Visible categories, sorted by SortIndex. A failure gives an empty
                // list, which looks the same as having no categories.
                userGroupCategories = _context.Gruppenkategorie
                                                .Where(gk => gk.Visible == true)
                                                .OrderBy(gk => gk.SortIndex)
                                                .ToList<Gruppenkategorie>();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Gruppenkategorien fehlgeschlagen. - ", ex);
                userGroupCategories = new List<Gruppenkategorie>();
            }

            return userGroupCategories;
        }

        public DataSet fillUserGroupRightStructureForUserGroupRightCategory(DataSet userGroupRightStructure, int userGroupRightCategoryID)
        {
            try
            {
                DataTable userGroupRights = fillUserGroupRights(userGroupRightStructure.Tables["UserGroupRight"], userGroupRightCategoryID);

                userGroupRightStructure.Tables["UserGroupRight"].Merge(userGroupRights);

                return userGroupRightStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Gruppenkategorie mit ID = " + Convert.ToString(userGroupRightCategoryID) + "Laden der Gruppenrechtliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        
        private DataTable fillUserGroupRights(DataTable userGroupRights, int userGroupRightCategoryID)
        {
            try
            {
                // Ordering by Grouping and then SortIndex keeps each group's rights together, in
                // the order the icon rule below relies on.
                string sql = "SELECT ID, Name, [Grouping] AS GroupID, SortIndex FROM [BEN].Gruppenrecht WHERE ID_Gruppenkategorie = " + Convert.ToString(userGroupRightCategoryID) + " AND Visible = 1 ORDER BY [Grouping], SortIndex";

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader reader = conn.executeSQLReader(sql);

                    // The "Alle" row is added before any reader row, so the table starts with it
                    // even when the category has no visible rights.
                    userGroupRights.Rows.Add(createUserGroupRightDefaultRow(userGroupRights));

                    while (reader.Read())
                    {
                        DataRow userGroupRightRow = userGroupRights.NewRow();

                        userGroupRightRow[0] = (DBNull.Value.Equals(reader["ID"]))                  ?    "0"  :               Convert.ToString(reader["ID"]);
                        userGroupRightRow[1] = (DBNull.Value.Equals(reader["ID"]))                  ?    "0"  :               Convert.ToString(reader["ID"]);
                        // Column 2 is left unset both here and in the default row, and columns 4
                        // and 5 start as false for every right.
                        userGroupRightRow[3] = (DBNull.Value.Equals(reader["Name"]))                ?    ""   :               Convert.ToString(reader["Name"]);
                        userGroupRightRow[4] = false;
                        userGroupRightRow[5] = false;
                        // Reads the reader's current row, so it must run inside the loop before
                        // the next Read.
                        userGroupRightRow[6] = getUserGroupRightIconID(reader);

                        userGroupRights.Rows.Add(userGroupRightRow); 
                    }
                }

                return userGroupRights;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private DataRow createUserGroupRightDefaultRow(DataTable userGroupRights)
        {
            DataRow defaultRow = userGroupRights.NewRow();

            // The -1 ID sets the "Alle" entry apart from rows read from the database, whose NULL
            // IDs become "0".
            defaultRow[0] = "-1";
            defaultRow[1] = "-1";
            defaultRow[3] = "Alle";
            defaultRow[4] = false;
            defaultRow[5] = false;
            defaultRow[6] = "0";

            return defaultRow;
        }

        private string getUserGroupRightIconID(SqlDataReader reader)
        {
            try
            {
                int groupID = DBNull.Value.Equals(reader["GroupID"])        ?    0   :       Convert.ToInt32(reader["GroupID"]);
                int sortIndex = DBNull.Value.Equals(reader["SortIndex"])    ?    0   :       Convert.ToInt32(reader["SortIndex"]);

                // Only the right with SortIndex 1 carries its Grouping as the icon ID. For
                // example, Grouping 3 with SortIndex 1 gives "3", while Grouping 3 with SortIndex
                // 2 gives "0". NULL values count as 0, and a conversion error also gives "0".
                return ((sortIndex == 1)?                                               Convert.ToString(groupID) : "0");
            }
            catch
            {
                return "0";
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
