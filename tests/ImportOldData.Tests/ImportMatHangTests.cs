/*
 * Runs the product importers against a fresh store. Each test first seeds a spreadsheet, a
 * parent-code list and optional existing products. It then compares the resulting products,
 * groups, prices and parent links with flattened query text from StandIn.Rows.
 */
using System.IO;
using TBD.BusinessLogic;
using TBD.Entity;
using Xunit;

namespace ImportOldData.Tests
{
    public class ImportMatHangTests
    {
        private const string Groups = "select g.Code, g.TenNhomMH, p.Code from NhomMatHang g left join NhomMatHang p on p.MaNhomMH = g.MaNhomMHCha order by g.Code";
        private const string Parents = "select m.Code, p.Code from MatHang m left join MatHang p on p.MaMH = m.MaMHCha order by m.Code";
        /// <summary>
        /// One code per line, with a blank line ending a block. Every later code in a block is
        /// linked to the block's first code. So A200 gets A100 and OLD1 gets A300, while NOPE is
        /// skipped in the results because no such product exists.
        /// </summary>
        private const string MhCha = "A100\nA200\nNOPE\n\nA300\nOLD1\n";

        private static void Prepare(params string[] products)
        {
            // Reset comes first so that row counts and generated keys depend only on this test's
            // seed.
            StandIn.Reset();
            File.Copy("Fixtures/product4.xls", "product4.xls", true);
            File.WriteAllText("Mhcha.txt", MhCha);
            // Products saved here exist before the import, either to be left alone by it or to be
            // linked as parents.
            foreach (string code in products) MatHangBO.SaveMatHang(new MatHangEntity { Code = code, TenMH = "Old" });
        }

        [Fact]
        public void ImportMatHangMethodAddsTheNewProductsOfTheUpdateSheet()
        {
            Prepare("OLD1");
            new ImportMatHang().ImportMatHangMethod();
            // OLD1 keeps its old values and no unit, maker or group, so the import adds sheet rows
            // and does not overwrite products that are already stored.
            Assert.Equal("A100|Gloves|Piece|0.1|1|0.1|0.27|Promo|Maker A|C1;A200|Syringe|Bottle|1|2|0|0.03||Maker B|C2;A300|Mask|Box|1|3|0.05|0||Maker A|C3;OLD1|Old||0|0|0|0|||;",
                StandIn.Rows("select m.Code, m.TenMH, d.TenDVT, m.TyLeQuyDoi, m.MaKho, m.VAT, m.Tax, m.DatTa, n.TenSX, g.Code from MatHang m left join DonViTinh d on d.MaDVT = m.MaDVT "
                    + "left join NhaSanXuat n on n.MaNhaSX = m.MaNhaSX left join NhomMatHang g on g.MaNhomMH = m.MaNhomMH order by m.Code"));
            // Groups are created along with their parent chain, for example C1 to V1 to V2 to PL,
            // so each group code appears once whatever the number of products that use it.
            Assert.Equal("C1|Commodity one|V1;C2|Commodity two|V2;C3|Commodity three|V1;PL|Product line|;V1|VN one|V2;V2|VN two|PL;", StandIn.Rows(Groups));
            // A100 gets only the price kinds 1, 2, 3, 6, 7 and 8, with no rows for 4 and 5.
            Assert.Equal("1|30;2|28;3|35;6|20;7|15;8|1.5;",
                StandIn.Rows("select p.MaGia, p.Gia from MatHang_Gia p join MatHang m on m.MaMH = p.MaMH where m.Code = 'A100' order by p.MaGia"));
            Assert.Equal("18;", StandIn.Rows("select count(*) from MatHang_Gia"));
        }

        [Fact]
        public void ImportMHChaLinksEachChildToItsBlocksFirstCode()
        {
            // All four codes exist beforehand, so ImportMHCha can resolve every code in the list
            // except NOPE.
            Prepare("A100", "A200", "A300", "OLD1");
            new ImportMatHang().ImportMHCha();
            Assert.Equal("A100|;A200|A100;A300|;OLD1|A300;", StandIn.Rows(Parents));
        }

        [Fact]
        public void ImportMatHang081115DoesTheSameJobs()
        {
            // Only OLD1 exists beforehand, so ImportMatHangMethod must run before ImportMHCha for
            // A100 to A300 to exist when the parent links are resolved.
            Prepare("OLD1");
            ImportMatHang081115 import = new ImportMatHang081115();
            import.ImportMatHangMethod();
            import.ImportMHCha();
            Assert.Equal("A100|;A200|A100;A300|;OLD1|A300;", StandIn.Rows(Parents));
            Assert.Equal("Piece|0.1|1;Bottle|1|2;Box|1|3;", StandIn.Rows("select d.TenDVT, m.TyLeQuyDoi, m.MaKho from MatHang m join DonViTinh d on d.MaDVT = m.MaDVT order by m.Code"));
            Assert.Equal("C1|Commodity one|V1;C2|Commodity two|V2;C3|Commodity three|V1;PL|Product line|;V1|VN one|V2;V2|VN two|PL;", StandIn.Rows(Groups));
            Assert.Equal("18;", StandIn.Rows("select count(*) from MatHang_Gia"));
        }
    }
}
