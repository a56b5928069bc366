using System.Collections.Generic;
using System.Data;

namespace TTN.Database
{
    /// <summary>
    /// The kinds of data source the factory can open; SQLSERVER and XLS are older names of the same kinds.
    /// </summary>
    public enum DBMS
    {
        SqlServer2000,
        ExcelXP,
        SQLSERVER = SqlServer2000,
        XLS = ExcelXP
    }

    /// <summary>
    /// Runs one command against the source named by the connection string; parameters, when given,
    /// are bound by name (@Name).
    /// </summary>
    public interface DatabaseInterface
    {
        DataTable ExecuteDataTable(string sql, CommandType commandType, string connectionString, int timeout, string tableName, IDictionary<string, object> parameters = null);
        int ExecuteNonQuery(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters = null);
        string ExecuteScalar(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters = null);
    }

    public static class DatabaseFactory
    {
        public static DatabaseInterface CreateDatabase(DBMS dbms)
        {
            if (dbms == DBMS.ExcelXP) return new ExcelDatabase();
            return new SqlServerDatabase();
        }
    }
}
