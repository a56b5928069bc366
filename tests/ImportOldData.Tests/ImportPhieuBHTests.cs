/*
 * Imports sales receipts from a spreadsheet into a fresh store. It checks that each row becomes a
 * receipt with its customer, its location text and, where it applies, the creator taken from a
 * stored route.
 */
using System.IO;
using TBD.BusinessLogic;
using TBD.Entity;
using Xunit;

namespace ImportOldData.Tests
{
    public class ImportPhieuBHTests
    {
        [Fact]
        public void ImportWritesAReceiptPerRowWithItsLocationAndCustomer()
        {
            StandIn.Reset();
            // Import reads from this fixed path, so the fixture is copied there first.
            File.Copy("Fixtures/phieubh.xls", @"d:\phieubh.xls", true);
            // The route's employee 1000 shows up as the creator of HD01 only, while HD02 gets 0.
            TuyenEntity tuyen = TuyenBO.SaveTuyen(new TuyenEntity { TenTuyen = "Tuyến 1", MaNhanVien = 1000 });
            ImportPhieuBH.Import();
            Assert.Equal("HD01|01/05/2010 00:00:00|KH01|Kho Lab|1|1500000|1500000|" + tuyen.MaNhanVien + ";HD02|01/06/2010 00:00:00|KH01|Kho Lab|2|40|40|0;",
                StandIn.Rows("select p.Code, p.Ngay, k.Code, p.MoTa, p.MaTienTe, p.Mua, p.No, p.MaNguoiLap from PhieuBanHang p join KhachHang k on k.MaKH = p.MaKH order by p.Code"));
            Assert.Equal("KH01|Nhà thuốc Hương|1 Hàng Bài;", StandIn.Rows("select Code, TenKH, DiaChi from KhachHang"));
            Assert.Equal("Lab;", StandIn.Rows("select TenKho from Kho"));
        }
    }
}
