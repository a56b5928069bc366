/*
 * Checks two Common helpers. The number parsers give zero instead of throwing when text is not a
 * clean number. VNItoUNICODE rewrites each string cell of a DataTable in place and leaves other
 * columns as they were.
 */
using System.Data;
using TBD.Common;
using Xunit;

namespace ImportOldData.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ParseGivesZeroForTextThatIsNoNumber()
        {
            // "10%" gives 0 rather than 10, so trailing text makes the whole value fail instead of
            // being cut off.
            Assert.Equal(0, Common.ParseDouble("10%"));
            Assert.Equal(0, Common.ParseInt("B"));
            // ToString uses the current culture, so the round trip holds whatever decimal
            // separator the machine uses.
            Assert.Equal(2.5, Common.ParseDouble(2.5.ToString()));
            Assert.Equal(1, Common.ParseInt("1"));
        }

        [Fact]
        public void VNItoUNICODEConvertsEveryStringCell()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Ten", typeof(string));
            dt.Columns.Add("So", typeof(int));
            dt.Rows.Add("Nguyeãn Vaên AÙnh", 5);
            dt.Rows.Add("Ñoã Thò Höông", 6);
            dt.Rows.Add("Tröôøng ÑAÏI HOÏC", 7);
            dt.Rows.Add("Mieàn Baéc, Luïa Vieät", 8);
            dt.Rows.Add("Kyû Myõ Tieåu Lyù Só Ngaøy Keát Tæ AÊN ÒÎ", 9);
            // A row of plain ASCII text checks that text without converted letter forms comes back
            // unchanged.
            dt.Rows.Add("Code KH-01 (ok)", 10);
            Common.VNItoUNICODE(dt);
            Assert.Equal("Nguyễn Văn Ánh", dt.Rows[0]["Ten"]);
            Assert.Equal("Đỗ Thị Hương", dt.Rows[1]["Ten"]);
            Assert.Equal("Trường ĐẠI HỌC", dt.Rows[2]["Ten"]);
            Assert.Equal("Miền Bắc, Lụa Việt", dt.Rows[3]["Ten"]);
            Assert.Equal("Kỷ Mỹ Tiểu Lý Sĩ Ngày Kết Tỉ ĂN ỊỴ", dt.Rows[4]["Ten"]);
            Assert.Equal("Code KH-01 (ok)", dt.Rows[5]["Ten"]);
            // The int column stays a boxed int, so only string columns are touched.
            Assert.Equal(5, dt.Rows[0]["So"]);
        }
    }
}
