/*
 * Runs Program's private ImportMatHang2 on a products spreadsheet and checks the products, group
 * tree and prices it writes.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace ImportOldData.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ImportMatHang2ImportsTheProductsSheetWithPlaceholderGroups()
        {
            StandIn.Reset();
            // ImportMatHang2 opens this fixed file name, so the fixture is copied to it.
            File.Copy("Fixtures/products.xls", @"d:\Product(Y2009).xls", true);
            // Run by hand from Main, as Program's comment says; private, so called here by reflection.
            typeof(Program).GetMethod("ImportMatHang2", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal("A100|Piece|Clinic|Maker A|1|0.1|0.27|C1;NOPE|Box|Lab|Maker B|1|0|0|C2;",
                StandIn.Rows("select m.Code, d.TenDVT, k.TenKho, n.TenSX, m.TyLeQuyDoi, m.VAT, m.Tax, g.Code from MatHang m join DonViTinh d on d.MaDVT = m.MaDVT "
                    + "join Kho k on k.MaKho = m.MaKho join NhaSanXuat n on n.MaNhaSX = m.MaNhaSX join NhomMatHang g on g.MaNhomMH = m.MaNhomMH order by m.Code"));
            // Group levels absent from the sheet are filled with VN1_Blank and VN2_Blank codes.
            // Because of this every group chain still reaches PL, for example C2 to VN1_Blank to
            // VN2_Blank to PL.
            Assert.Equal("C1|V1;C2|VN1_Blank;PL|;V1|VN2_Blank;VN1_Blank|VN2_Blank;VN2_Blank|PL;",
                StandIn.Rows("select g.Code, p.Code from NhomMatHang g left join NhomMatHang p on p.MaNhomMH = g.MaNhomMHCha order by g.Code"));
            // A100 gets price kinds 1 to 5, all in currency 2.
            Assert.Equal("1|2|20;2|2|15;3|2|5;4|2|28;5|2|4;",
                StandIn.Rows("select p.MaGia, p.MaTienTe, p.Gia from MatHang_Gia p join MatHang m on m.MaMH = p.MaMH where m.Code = 'A100' order by p.MaGia"));
        }
    }
}
