/*
 * Reads one worksheet of a workbook file into a DataTable through the same interface the SQL
 * Server class serves. The SQL text is used only for the sheet name between [ and $]; command
 * type, timeout and parameters are ignored, the connection string is opened as a file path, and
 * every column is typed object. Writing is not supported, so both write methods throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace TTN.Database
{
    /// <summary>
    /// A workbook read with ExcelDataReader: the connection string is the file's path and the only
    /// query is "Select * from [Sheet$]". The sheet's first row names the columns; empty cells are DBNull.
    /// </summary>
    public class ExcelDatabase : DatabaseInterface
    {
        static ExcelDatabase()
        {
            // .xls files keep their text in Windows code pages.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public DataTable ExecuteDataTable(string sql, CommandType commandType, string connectionString, int timeout, string tableName, IDictionary<string, object> parameters = null)
        {
            // For "Select * from [Sheet1$]" the group is Sheet1; the greedy match runs to the last
            // "$]" in the text.
            string sheet = Regex.Match(sql, @"\[(.*)\$\]").Groups[1].Value;
            DataTable dt = new DataTable(tableName);
            using (FileStream stream = File.Open(connectionString, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                // Sheets are walked in file order until one has that name, compared
                // case-sensitively; running out of sheets throws ArgumentException.
                while (reader.Name != sheet)
                {
                    if (!reader.NextResult()) throw new ArgumentException("No sheet " + sheet + " in " + connectionString);
                }
                // A sheet with no rows yields a table with no columns.
                if (!reader.Read()) return dt;
                for (int i = 0; i < reader.FieldCount; i++)
                    dt.Columns.Add(Convert.ToString(reader.GetValue(i)), typeof(object));
                while (reader.Read())
                {
                    DataRow dr = dt.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        dr[i] = reader.GetValue(i) ?? DBNull.Value;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        public int ExecuteNonQuery(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters = null)
        {
            throw new NotSupportedException("A workbook is only read.");
        }

        public string ExecuteScalar(string sql, CommandType commandType, string connectionString, int timeout, IDictionary<string, object> parameters = null)
        {
            throw new NotSupportedException("A workbook is only read.");
        }
    }
}
