/*
 * Writes a changed primary key of an entity to the database with a hand-built SQL UPDATE. Update
 * stores the entity in _entity and returns early unless the entity reports a key change.
 * GenerateSQLCommand then reads _entity and the context's table metadata to build the
 * parameterized statement, which runs once on a new BAPIConnection. Because _entity is shared
 * between the two methods, one instance should not run concurrent updates. Only key columns are
 * written.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Reflection;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI.Utilities
{
    public class PrimaryKeyUpdater
    {
        #region - Members -

        private RENRILIO.Model.Shared.ITEContext _context = null;
        /// <summary>
        /// Set by each Update call and read by GenerateSQLCommand, so it is valid only during that
        /// call.
        /// </summary>
        private IPrimaryKeyUpdated _entity = null;

        #endregion

        #region - Constructors + Destructors-

        public PrimaryKeyUpdater(RENRILIO.Model.Shared.ITEContext context)
        {
            _context = context;
        }

        #endregion

        #region - Methods -

        public void Update(Object entity)
        {
            _entity = entity as IPrimaryKeyUpdated;

            // Entities without the interface, or without a key change, are skipped with no
            // database access.
            if (_entity == null || !_entity.IsPrimaryKeyUpdated())
                return;

            try
            {
                using (BAPIConnection ConnectionBAPI = new BAPIConnection())
                {
                    // Parameters are attached before the connection opens, and the using block
                    // closes the connection after the single execution.
                    SqlCommand sqlCmd = GenerateSQLCommand(ConnectionBAPI.Connection.CreateCommand());
                    ConnectionBAPI.Connection.Open();
                    sqlCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a SQL error, is rethrown as a plain Exception whose
                // message has a prefix, with the original kept as InnerException.
                throw new Exception("Primary Key update failed! " + ex.Message, ex);
            }
        }

        #region - Private Methods -

        private SqlCommand GenerateSQLCommand(SqlCommand cmd)
        {
            // The table and column names are concatenated into the SQL text, and only the values
            // go through parameters.
            string tableName = _context.getTableName(_entity as IObjectWithChangeTracker);
            StringBuilder updateString = new StringBuilder();
            updateString.Append("Update " + tableName);
            StringBuilder whereString = new StringBuilder();
            bool isFirstWhere = true;
            bool isFirstSet = true;
            // Numbering is shared by SET and WHERE. For keys A, changed from 1 to 2, and B,
            // unchanged at 5, the statement is "Update T set A = @0 where A = @1 and B = @2", with
            // @0=2, @1=1 and @2=5.
            int paramCounter = 0;
            foreach (EdmMember key in _context.getKeyMembers(_entity as IObjectWithChangeTracker))
            {
                if (_entity.PrimaryKeyChangeInfos != null && _entity.PrimaryKeyChangeInfos.ContainsKey(key.Name))
                {
                    if (isFirstSet)
                    {
                        isFirstSet = false;
                        updateString.Append(" set ");
                    }
                    else
                    {
                        updateString.Append(" , ");
                    }
                    // A changed key puts its new value in SET and its original value in WHERE, so
                    // the row is matched by its key before the change.
                    updateString.Append(key.Name + " = @" + paramCounter);
                    cmd.Parameters.AddWithValue("@" + paramCounter, _entity.PrimaryKeyChangeInfos[key.Name].NewValue);
                    paramCounter++;

                    if (isFirstWhere)
                    {
                        isFirstWhere = false;
                        whereString.Append(" where ");
                    }
                    else
                    {
                        whereString.Append(" and ");
                    }
                    whereString.Append(key.Name + " = @" + paramCounter);
                    cmd.Parameters.Add(new SqlParameter("@" + paramCounter, _entity.PrimaryKeyChangeInfos[key.Name].OriginalValue));
                    paramCounter++;
                }
                else
                {
                    //if the key is not updated just append it to the where clause
                    PropertyInfo prop = _entity.GetType().GetProperty(key.Name);
                    // The value is read by reflection from a property named like the key column,
                    // so the entity type must have one.
                    object value = prop.GetValue(_entity, null);

                    if (isFirstWhere)
                    {
                        isFirstWhere = false;
                        whereString.Append(" where ");
                    }
                    else
                    {
                        whereString.Append(" and ");
                    }
                    whereString.Append(key.Name + " = @" + paramCounter);
                    cmd.Parameters.Add(new SqlParameter("@" + paramCounter, value));
                    paramCounter++;
                }
            }

            // The WHERE part follows SET and lists every key column, whether it was changed or
            // not.
            cmd.CommandText = updateString.Append(whereString).ToString();
            return cmd;
        }

        #endregion

        #endregion
    }
}
