/*
 * Fills the legacy tables with text in the old letter encoding and runs UpdateHN twice. After each
 * run it checks the route groups, routes, users, customers, receipts, accounts and balances built
 * from them. The assertions sit inside the loop, so the second run must leave exactly the same
 * rows as the first.
 */
using System;
using Xunit;

namespace ImportOldData.Tests
{
    public class UpdateHNTests
    {
        /// <summary>
        /// Each call resets the store, so the legacy rows are the only data that UpdateHN reads.
        /// </summary>
        private static void FillLegacyTables()
        {
            StandIn.Reset();
            StandIn.Exec("insert into [_TuyenHN] values (@p0,@p1,@p2,@p3)", "Mieàn Baéc", "Haø Noäi", "Nguyeãn Vaên AÙnh", "Tuyeán 1");
            StandIn.Exec("insert into [_TuyenHN] values (@p0,@p1,@p2,@p3)", "Mieàn Baéc", "Haûi Phoøng", "Ñoã Thò Höông", "Tuyeán 2");
            string kh = "insert into [_KhachHangHN] values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)";
            // KH01 has a type cell and no price cell, while KH02 has the reverse. In the results
            // these become MaLoaiKH 2 and MaGia 4 for KH01, and MaLoaiKH 1 and MaGia 5 for KH02.
            StandIn.Exec(kh, "Tuyeán 1", "Nguyeãn Vaên AÙnh", "KH01", "Nhaø thuoác Höông", "2B-LOAÏI B", "", "12 Traàn Phuù", "Haø Noäi", "024");
            StandIn.Exec(kh, "Tuyeán 2", "Ñoã Thò Höông", "KH02", "Phoøng khaùm", "", "Gia 2", "", "", "");
            string cn = "insert into [_CongNoHNCT] values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)";
            // The last two values are two amounts. HD01 has only the first, so it becomes one
            // receipt in currency 1 that keeps its code.
            StandIn.Exec(cn, "HD01", new DateTime(2010, 1, 5), "KH01", "", "Nguyeãn Vaên AÙnh", "Tuyeán 1", "Lab", 123456789, 0);
            // HD02 has both amounts, so it splits into HD02VND at 250000 in currency 1 and HD02USD
            // at 40 in currency 2.
            StandIn.Exec(cn, "HD02", new DateTime(2010, 1, 6), "KH02", "", "Ñoã Thò Höông", "Tuyeán 2", "Lab", 250000, 40);
            // HD03 has both amounts zero, so no receipt is made for it.
            StandIn.Exec(cn, "HD03", new DateTime(2010, 1, 7), "KH01", "", "Nguyeãn Vaên AÙnh", "Tuyeán 1", "Lab", 0, 0);
            // HD04 has only the second amount, so it becomes a single currency-2 receipt of 12
            // under its plain code.
            StandIn.Exec(cn, "HD04", new DateTime(2010, 1, 8), "KH01", "", "Nguyeãn Vaên AÙnh", "Tuyeán 1", "Lab", 0, 12);
            StandIn.Exec("insert into [_CanDoiHN] values (@p0,@p1,@p2,@p3)", "131", "KH01", "Nhaø thuoác Höông", 123456789);
            StandIn.Exec("insert into [_CanDoiHN] values (@p0,@p1,@p2,@p3)", "131", "KH02", "Phoøng khaùm", 300);
        }

        [Fact]
        public void RunMigratesTheLegacyTablesAndASecondRunReplacesThem()
        {
            FillLegacyTables();
            // The second run must replace what the first one wrote and not add to it. Otherwise
            // the row strings would show duplicates.
            for (int run = 0; run < 2; run++)
            {
                new UpdateHN().Run();
                Assert.Equal("Miền Bắc|;Hà Nội|Miền Bắc;Hải Phòng|Miền Bắc;",
                    StandIn.Rows("select g.TenNhomTuyen, p.TenNhomTuyen from NhomTuyen g left join NhomTuyen p on p.MaNhomTuyen = g.MaNhomTuyenCha order by g.MaNhomTuyen"));
                Assert.Equal("Tuyến 1|Hà Nội|Nguyễn Văn Ánh;Tuyến 2|Hải Phòng|Đỗ Thị Hương;",
                    StandIn.Rows("select t.TenTuyen, g.TenNhomTuyen, u.Ten from Tuyen t join NhomTuyen g on g.MaNhomTuyen = t.MaNhomTuyen join NguoiDung u on u.MaND = t.MaNhanVien order by t.MaTuyen"));
                // Login names are the converted names with the spaces removed.
                Assert.Equal("NguyễnVănÁnh|Nguyễn Văn Ánh;ĐỗThịHương|Đỗ Thị Hương;", StandIn.Rows("select TenDangNhap, Ten from NguoiDung order by MaND"));
                Assert.Equal("KH01|Nhà thuốc Hương|12 Trần Phú|2|4|Tuyến 1;KH02|Phòng khám||1|5|Tuyến 2;",
                    StandIn.Rows("select k.Code, k.TenKH, k.DiaChi, k.MaLoaiKH, k.MaGia, t.TenTuyen from KhachHang k join Tuyen t on t.MaTuyen = k.MaTuyen order by k.Code"));
                Assert.Equal("HD01|KH01|1|123456789|Nguyễn Văn Ánh;HD02USD|KH02|2|40|Đỗ Thị Hương;HD02VND|KH02|1|250000|Đỗ Thị Hương;HD04|KH01|2|12|Nguyễn Văn Ánh;",
                    StandIn.Rows("select p.Code, k.Code, p.MaTienTe, p.No, u.Ten from PhieuBanHang p join KhachHang k on k.MaKH = p.MaKH join NguoiDung u on u.MaND = p.MaNguoiLap order by p.Code"));
                // Account 131 is created with its code as its name.
                Assert.Equal("131|131;", StandIn.Rows("select MaTK, TenTK from TaiKhoan"));
                // Balances are stamped with the month in which the run happens, in yyMM form.
                string thang = DateTime.Now.ToString("yyMM");
                Assert.Equal("131|KH01|Nhà thuốc Hương|" + thang + "|123456789;131|KH02|Phòng khám|" + thang + "|300;",
                    StandIn.Rows("select c.MaTK, c.MaCT, t.TenTKCT, c.Thang, c.DUCK from CanDoi c join TaiKhoanChiTiet t on t.MaTK = c.MaTK and t.MaCT = c.MaCT order by c.MaCT"));
            }
        }
    }
}
