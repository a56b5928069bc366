/*
 * Maps rows of one SQL Server table to instances of T by reflection, pairing each public property
 * of T with the column of the same name. Every call gets a fresh database object from the factory
 * and reads the connection string from the app setting, so only the table name, key list and alias
 * are kept between calls. SelectByCondition copies the columns that exist and are not NULL; Save
 * writes every property and, from the key list and the key's value, picks an identity insert, an
 * update, or an update followed by an insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using TTN.Database;

namespace TBD.BusinessLogic
{
    /// <summary>
    /// Maps one table to its entity: a column per property. With a single int key the key is an
    /// identity and 0 means a new row; other keys are written by UPDATE, or INSERT when no row was updated.
    /// </summary>
    internal class EntityTable<T> where T : new()
    {
        /// <summary>
        /// Read once per closed type T and shared by all tables of that T; the array's order sets
        /// the column order of INSERT and UPDATE.
        /// </summary>
        private static readonly PropertyInfo[] Properties = typeof(T).GetProperties();
        private readonly string table;
        private readonly string[] keys;

        /// <summary>The name the table is selected under, when callers' conditions use one.</summary>
        public string Alias = "";

        public EntityTable(string table, params string[] keys)
        {
            this.table = table;
            this.keys = keys;
        }

        private static DatabaseInterface Db
        {
            get { return DatabaseFactory.CreateDatabase(DBMS.SqlServer2000); }
        }

        private static string Conn
        {
            get { return Common.Common.GetAppKey("SqlConnectionString"); }
        }

        public IList<T> SelectByCondition(string condition, string orderBy)
        {
            string sql = "SELECT * FROM " + table + " " + Alias + " WHERE " + condition;
            if (!string.IsNullOrEmpty(orderBy)) sql += " ORDER BY " + orderBy;
            DataTable dt = Db.ExecuteDataTable(sql, CommandType.Text, Conn, 60, table);
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T e = new T();
                foreach (PropertyInfo p in Properties)
                {
                    // Columns with no property, properties with no column and NULL cells are
                    // skipped, so a NULL int stays 0; ChangeType turns, say, a bigint 5 into int 5
                    // for an int property.
                    if (dt.Columns.Contains(p.Name) && dr[p.Name] != DBNull.Value)
                        p.SetValue(e, Convert.ChangeType(dr[p.Name], p.PropertyType));
                }
                list.Add(e);
            }
            return list;
        }

        public void DeleteByCondition(string condition)
        {
            Db.ExecuteNonQuery("DELETE FROM " + table + " WHERE " + condition, CommandType.Text, Conn, 60);
        }

        public T Save(T e)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (PropertyInfo p in Properties)
            {
                object v = p.GetValue(e);
                // Null and an unset DateTime (DateTime's minimum) both go to the database as NULL,
                // so a fresh entity's dates are stored as NULL.
                values[p.Name] = v == null || (v is DateTime && (DateTime)v == default(DateTime)) ? DBNull.Value : v;
            }
            PropertyInfo key = typeof(T).GetProperty(keys[0]);
            // Only a lone int key counts as an identity: MaMH for MatHang does, while the pair
            // MaMH, MaGia or a string MaTK do not.
            PropertyInfo identity = keys.Length == 1 && key.PropertyType == typeof(int) ? key : null;
            if (identity != null && (int)identity.GetValue(e) == 0)
            {
                // The identity column is left out of the INSERT, and SCOPE_IDENTITY returns the
                // new key as text, e.g. "17", which is stored back as 17.
                string id = Db.ExecuteScalar(Insert(values.Keys.Where(c => c != identity.Name)) + "; SELECT SCOPE_IDENTITY()", CommandType.Text, Conn, 60, values);
                identity.SetValue(e, Convert.ToInt32(id));
                return e;
            }
            string update = "UPDATE " + table + " SET " + string.Join(",", values.Keys.Where(c => !keys.Contains(c)).Select(c => "[" + c + "]=@" + c))
                + " WHERE " + string.Join(" AND ", keys.Select(c => "[" + c + "]=@" + c));
            // When no row was updated, the INSERT with every column, keys included, runs only for
            // non-identity tables; an identity row with a non-zero key that matches nothing is not
            // written.
            if (Db.ExecuteNonQuery(update, CommandType.Text, Conn, 60, values) == 0 && identity == null)
                Db.ExecuteNonQuery(Insert(values.Keys), CommandType.Text, Conn, 60, values);
            return e;
        }

        private string Insert(IEnumerable<string> columns)
        {
            return "INSERT INTO " + table + " (" + string.Join(",", columns.Select(c => "[" + c + "]")) + ") VALUES ("
                + string.Join(",", columns.Select(c => "@" + c)) + ")";
        }
    }
}
