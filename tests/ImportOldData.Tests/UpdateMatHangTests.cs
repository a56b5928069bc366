/*
 * Checks that UpdateGia writes price kinds one to eight only for products already stored, and
 * derives the converted prices from each product's ratios.
 */
using TBD.BusinessLogic;
using TBD.Entity;
using Xunit;

namespace ImportOldData.Tests
{
    public class UpdateMatHangTests
    {
        [Fact]
        public void UpdateGiaWritesPriceKindsOneToEightOfExistingProducts()
        {
            StandIn.Reset();
            // The ratios 10 and 2 drive the converted prices. For example, a price of 20 gives
            // GiaQuyDoi 200 and GiaQuyDoi2 40.
            MatHangEntity product = MatHangBO.SaveMatHang(new MatHangEntity { Code = "A100", TyLeQuyDoi = 10, TyLeQuyDoi2 = 2 });
            // This existing kind-2 row checks that its price of 99 is replaced by 15 while its
            // currency 2 is kept.
            MatHang_GiaBO.SaveMatHang_Gia(new MatHang_GiaEntity { MaMH = product.MaMH, MaGia = 2, MaTienTe = 2, Gia = 99 });
            UpdateMatHang.UpdateGia("Fixtures/products.xls");
            // Every other kind has currency 0, and GiaQuyDoi3 is 0 for all kinds.
            Assert.Equal("1|20|200|40|0|0;2|15|150|30|0|2;3|0.5|5|1|0|0;4|28|280|56|0|0;5|0.4|4|0.8|0|0;6|0.4|4|0.8|0|0;7|0.4|4|0.8|0|0;8|1.5|15|3|0|0;",
                StandIn.Rows("select p.MaGia, p.Gia, p.GiaQuyDoi, p.GiaQuyDoi2, p.GiaQuyDoi3, p.MaTienTe from MatHang_Gia p join MatHang m on m.MaMH = p.MaMH where m.Code = 'A100' order by p.MaGia"));
            // The count of 8 shows that only A100 got prices, and no product was created for other
            // codes in the sheet.
            Assert.Equal("8;", StandIn.Rows("select count(*) from MatHang_Gia"));
        }
    }
}
