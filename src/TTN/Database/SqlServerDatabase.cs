/*
 * Runs each call on its own SqlConnection, built in CreateCommand and disposed by the using on
 * cmd.Connection, so no connection or transaction spans two calls. Parameters are bound as @ plus
 * the dictionary key, with null sent as DBNull, and AddWithValue infers their SQL types from the
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace TTN.Database
{
    /// <summary>
    /// SQL Server through System.Data.SqlClient; each call opens and closes its own connection.
    /// </summary>
    public class SqlServerDatabase : DatabaseInterface
    {
        private static SqlCommand CreateCommand(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters)
        {
            SqlCommand cmd = new SqlCommand(sql, new SqlConnection(connectionString));
            cmd.CommandType = commandType;
            cmd.CommandTimeout = timeout;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> p in parameters)
                    cmd.Parameters.AddWithValue("@" + p.Key, p.Value ?? DBNull.Value);
            }
            return cmd;
        }

        public DataTable ExecuteDataTable(string sql, CommandType commandType, string connectionString, int timeout, string tableName, IDictionary<string, object> parameters = null)
        {
            using (SqlCommand cmd = CreateCommand(sql, commandType, connectionString, timeout, parameters))
            using (cmd.Connection)
            {
                DataTable dt = new DataTable(tableName);
                // Fill opens the closed connection itself and closes it again, which is why only
                // the other two methods call Open.
                new SqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }

        public int ExecuteNonQuery(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters = null)
        {
            using (SqlCommand cmd = CreateCommand(sql, commandType, connectionString, timeout, parameters))
            using (cmd.Connection)
            {
                cmd.Connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public string ExecuteScalar(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters = null)
        {
            using (SqlCommand cmd = CreateCommand(sql, commandType, connectionString, timeout, parameters))
            using (cmd.Connection)
            {
                cmd.Connection.Open();
                // Convert.ToString gives an empty string for a null or DBNull result; a
                // SCOPE_IDENTITY of 17 comes back as "17".
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }
    }
}
