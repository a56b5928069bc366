using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SqlServerStandIn;
using TBD.Common;
using TTN.Database;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImportOldData.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in once, on a fresh SQLite file with src/Schema.sql and the legacy
    /// tables, where the tests' SqlConnectionString points; Reset empties every table before a test.
    /// </summary>
    internal static class StandIn
    {
        private static readonly string[] Tables =
        {
            "MatHang", "MatHang_Gia", "NhomMatHang", "DonViTinh", "Kho", "NhaSanXuat", "KhachHang", "PhieuBanHang",
            "Tuyen", "NhomTuyen", "NguoiDung", "TaiKhoan", "TaiKhoanChiTiet", "CanDoi",
            "_TuyenHN", "_KhachHangHN", "_CongNoHNCT", "_CanDoiHN"
        };

        static StandIn()
        {
            string file = Path.Combine(Path.GetTempPath(), "importolddata-tests-" + Guid.NewGuid() + ".db");
            TdsServer server = new TdsServer(file);
            server.RunScript("Fixtures/Schema.sql");
            server.RunScript("Fixtures/legacy.sql");
            server.Start(int.Parse(Regex.Match(Common.GetAppKey("SqlConnectionString"), @"127\.0\.0\.1,(\d+)").Groups[1].Value));
        }

        /// <summary>Empties every table of the store.</summary>
        public static void Reset()
        {
            foreach (string table in Tables) Exec("delete from [" + table + "]");
        }

        public static void Exec(string sql, params object[] values)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++) parameters["p" + i] = values[i];
            DatabaseFactory.CreateDatabase(DBMS.SqlServer2000).ExecuteNonQuery(sql, CommandType.Text, Common.GetAppKey("SqlConnectionString"), 60, parameters);
        }

        /// <summary>The query's rows as "a|b;c|d;", values in the invariant culture.</summary>
        public static string Rows(string sql)
        {
            string text = "";
            DataTable dt = DatabaseFactory.CreateDatabase(DBMS.SqlServer2000).ExecuteDataTable(sql, CommandType.Text, Common.GetAppKey("SqlConnectionString"), 60, "t");
            foreach (DataRow dr in dt.Rows)
                text += string.Join("|", dr.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))) + ";";
            return text;
        }
    }
}
