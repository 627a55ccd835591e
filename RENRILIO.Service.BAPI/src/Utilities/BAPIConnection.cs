/*
 * Wraps one SqlConnection built from the ConnectionString setting and runs SQL text, stored
 * procedures and table loads on it. The reader method and executeSQLNonQuery close any open state
 * first, then open the connection and leave it open, so a returned reader can still be read. It is
 * closed by the next such call, by Dispose or by the finalizer. The other execute methods open on
 * entry and close in finally; since opening an already open SqlConnection throws, they need it
 * closed when they are called.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using RENRILIO.Service.BAPI.Properties;

namespace RENRILIO.Service.BAPI.Utilities
{
    public class BAPIConnection : IDisposable
    {
        public SqlConnection Connection { get; private set; }

        public BAPIConnection()
        {
            Connection = new SqlConnection(Settings.Default.ConnectionString);
        }

        /// <summary>
        /// Closes the connection if it is still open when the object is collected without being
        /// disposed.
        /// </summary>
        ~BAPIConnection()
        {
            CloseConnection();
        }

        /// <summary>
        /// The connection stays open after returning so the caller can iterate the reader; closing
        /// it ends reading.
        /// </summary>
        public SqlDataReader executeSQLReader(string sql)
        {
            CloseConnection();
            Connection.Open();
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            var returnValue = cmd.ExecuteReader();
            return returnValue;
        }

        /// <summary>
        /// Unlike executeNonQuery, this first closes any open connection and then leaves the new
        /// one open.
        /// </summary>
        public void executeSQLNonQuery(string sql)
        {
            CloseConnection();
            Connection.Open();
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the first column of the first row, as ExecuteScalar does, and always closes the
        /// connection in finally.
        /// </summary>
        public object executeScalar(string sql)
        {
            try
            {
                Connection.Open();
                var cmd = Connection.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
            finally
            {
                CloseConnection();
            }
        }

        public void executeNonQuery(string sql)
        {
            try
            {
                Connection.Open();
                var cmd = Connection.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// The caller builds the command, including its type and parameters; only the connection is
        /// attached here.
        /// </summary>
        public void executeStoredProcedure(SqlCommand storedProcedure)
        {
            try
            {
                Connection.Open();
                storedProcedure.Connection = Connection;
                storedProcedure.ExecuteNonQuery();
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Only the first result set produced by the query is returned.
        /// </summary>
        public DataTable executeDataTable(string sql)
        {
            try
            {
                Connection.Open();
                var cmd = Connection.CreateCommand();
                cmd.CommandText = sql;

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                DataSet ds = new DataSet();
                da.Fill(ds);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Fill opens the connection itself when it is closed and closes it again afterwards, so no
        /// explicit Open is needed here.
        /// </summary>
        public DataTable loadSQLTable(string sql)
        {
            SqlDataAdapter a = new SqlDataAdapter(sql, Connection);

            DataTable dt = new DataTable("data");
            a.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Any exception from Close is swallowed, so this can run from Dispose and the finalizer
        /// without throwing.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (Connection != null)
                    if (Connection.State == ConnectionState.Open)
                        Connection.Close();
            }
            catch { }
        }

        public void Dispose()
        {
            CloseConnection();
        }


    }
}
