/*
 * Main runs UpdateHN and then waits for Enter; the other methods here are import routines Main
 * does not call. ImportMatHang copies items from a SQL Server source into MatHang with positional
 * INSERTs, building a NhomMatHang tree from dotted item codes through TaoNhomMH. ImportMatHang2
 * reads the Products sheet of an Excel file and saves, through the BO classes, items with a
 * four-level group chain and five prices. It uses find-or-create helpers keyed by name, or by code
 * within a parent. The connection string cs is shared by the raw SQL paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TBD.Entity;
using TBD.BusinessLogic;
using TBD.Common;

namespace ImportOldData
{
    class Program
    {
        /// <summary>
        /// Read from the SqlConnectionString app key once; ImportMatHang and TaoNhomMH pass it to
        /// every SQL Server call.
        /// </summary>
        static String cs = Common.GetAppKey("SqlConnectionString");
        static void Main(string[] args)
        {
            UpdateHN t = new UpdateHN();
            t.Run();
            Console.ReadLine();
        }

        static void ImportMatHang()
        {

            TTN.Database.DatabaseInterface db = TTN.Database.DatabaseFactory.CreateDatabase(TTN.Database.DBMS.SqlServer2000);
            // The join keeps only items that have at least one _INV_ItemPrice row. DISTINCT
            // collapses duplicates of the selected columns. The unit and location go through
            // dbo.fun_DVT and dbo.fun_Kho.
            string sql = @"select distinct i.itemcode,i.itemname,dbo.fun_DVT(p.measrunit) madvt,dbo.fun_Kho(i.defstockinglocation) makho from _INV_ItemPrice p, _INV_ItemList i where p.ItemCode=i.ItemCode";
            DataTable dt = db.ExecuteDataTable(sql, CommandType.Text, cs, 60, "mathang");
            foreach (DataRow dr in dt.Rows)
            {
                string itemcode = dr["itemcode"].ToString();
                // Dashes become dots and trailing dots are dropped. The part after the last dot is
                // stored as the code, and the part before it is the group path. Example:
                // "AB-12-003" becomes "AB.12.003", stored code "003", group path "AB.12", and
                // TaoNhomMH returns the id of group "12" under "AB". A code with no dot keeps "0"
                // as its group id.
                itemcode = itemcode.Replace("-", ".");
                itemcode = itemcode.TrimEnd('.');
                string code = "0";
                int pos = itemcode.LastIndexOf(".");
                if (pos >= 0)
                {
                    itemcode = itemcode.Substring(itemcode.LastIndexOf(".") + 1, itemcode.Length - itemcode.LastIndexOf(".") - 1);

                    code = dr["itemcode"].ToString().Replace("-", ".");
                    code = code.TrimEnd('.');
                    code = code.Substring(0, code.LastIndexOf("."));
                    code = TaoNhomMH(code);
                }
                // The placeholders are: {0} code, {1} name, {2} unit id, {3} location id, {4}
                // group id, {5} today as MM/dd/yyyy (used twice) and {6} the source item code with
                // dashes kept. The INSERT has no column list, so the values must stay in the
                // table's column order.
                string sqlInsert = @"insert into MatHang values('{0}','{1}',{2},{3},{4},1,'{6}','','','','',0,0,'{5}',0,'{5}')";

                sqlInsert = string.Format(sqlInsert, itemcode.Replace("'", "''"),
                    dr["itemname"].ToString().Replace("'", "''"),
                    dr["madvt"].ToString() == "" ? "0" : dr["madvt"].ToString(),
                    dr["makho"].ToString() == "" ? "0" : dr["makho"].ToString(),
                    code,
                    DateTime.Now.ToString("MM/dd/yyyy"),
                    dr["itemcode"].ToString().Replace("'", "''"));

                db.ExecuteNonQuery(sqlInsert, CommandType.Text, cs, 60);

            }

        }

        static void ImportMatHang2()
        {
            TTN.Database.DatabaseInterface db = TTN.Database.DatabaseFactory.CreateDatabase(TTN.Database.DBMS.ExcelXP);
            // This pass has no check for an existing Item_no. MaNguoiTao is 0 throughout, and
            // TyLeQuyDoi is always 1, from DinhLuong.
            DataTable dt = db.ExecuteDataTable("Select * from [Products$]", CommandType.Text, @"d:\Product(Y2009).xls", 360, "All");
            foreach (DataRow dr in dt.Rows)
            {
                String Item_no = dr["Item_no"].ToString();
                String Description = dr["Description"].ToString();
                String DVHK = dr["DVHK"].ToString();
                String Kho = dr["Kho"].ToString();
                String Std_cost = dr["Std_cost"].ToString();
                String Award = dr["Award"].ToString();
                String CIF = dr["CIF"].ToString();
                String DV_ban = dr["DV_ban"].ToString();
                String HN_price = dr["HN_price"].ToString();
                String Dealer_price = dr["Dealer_price"].ToString();
                String Retail_price = dr["Retail_price"].ToString();
                String Promotion = dr["Promotion"].ToString();
                String Vendor = dr["Vendor"].ToString();
                String Commod_Code = dr["Commod_Code"].ToString();
                String Commodity_Key = dr["Commodity_Key"].ToString();
                String VN1_code = dr["VN1_code"].ToString();
                String VN1_item = dr["VN1_item"].ToString();
                String VN2_code = dr["VN2_code"].ToString();
                String VN2_item = dr["VN2_item"].ToString();
                String Product_line = dr["Product_line"].ToString();
                String Product_Group = dr["Product_Group"].ToString();
                String VAT = dr["VAT"].ToString();
                String Import_Tax = dr["Import_Tax"].ToString();
                String DinhLuong = "1";

                KhoEntity aKho = GetKho(Kho);
                // The unit comes from DV_ban; DVHK is stored only as text in DatTa.
                DonViTinhEntity aDVT = GetDonViTinh(DV_ban);
                NhaSanXuatEntity aNhaSX = GetNhaSanXuat(Vendor);


                // Groups are chained top-down: Product_line at the root, then VN2, VN1 and
                // Commod_Code, each looked up by code within its parent. Empty VN2 or VN1 codes
                // become the VN2_Blank or VN1_Blank groups, so every item sits four levels deep.
                // An empty Product_line or Commod_Code is stored with an empty code.
                NhomMatHangEntity aNhomMH_PL = GetNhomMH(Product_line, Product_Group, null);
                if (VN2_code == "")
                {
                    VN2_code = "VN2_Blank";
                    VN2_item = "VN2_Blank";
                }
                NhomMatHangEntity aNhomMH_VN2 = GetNhomMH(VN2_code, VN2_item, aNhomMH_PL);
                NhomMatHangEntity aNhomMH_VN1 = null;
                if (VN1_code == "")
                {
                    VN1_code = "VN1_Blank";
                    VN1_item = "VN1_Blank";
                }
                aNhomMH_VN1 = GetNhomMH(VN1_code, VN1_item, aNhomMH_VN2);
                NhomMatHangEntity aNhomMH = GetNhomMH(Commod_Code, Commodity_Key, aNhomMH_VN1);

                MatHangEntity aMatHang = new MatHangEntity();
                aMatHang.Code = Item_no;
                aMatHang.TenMH = Description;
                aMatHang.DatTa = DVHK;
                aMatHang.MaKho = aKho.MaKho;
                aMatHang.MaDVT = aDVT.MaDVT;
                aMatHang.TyLeQuyDoi = Common.ParseDouble(DinhLuong);
                aMatHang.MaNhaSX = aNhaSX.MaNhaSX;
                // VAT and Import_Tax are parsed as plain numbers here, unlike the exact
                // percent-text match in ImportMatHang081115.
                aMatHang.VAT = Common.ParseDouble(VAT);
                aMatHang.Tax = Common.ParseDouble(Import_Tax);
                aMatHang.MaNhomMH = aNhomMH.MaNhomMH;
                aMatHang.MaNguoiTao = 0;
                MatHangBO.SaveMatHang(aMatHang);

                // Five prices follow, all with MaTienTe 2, using MaGia 1 to 5 for Std_cost, CIF,
                // HN_price, Dealer_price and Retail_price in that order.
                MatHang_GiaEntity aMatHang_gia = new MatHang_GiaEntity();
                aMatHang_gia.MaMH = aMatHang.MaMH;
                aMatHang_gia.MaGia = 1;
                aMatHang_gia.MaTienTe = 2;
                aMatHang_gia.Gia = Common.ParseDouble(Std_cost);
                aMatHang_gia.MaNguoiTao = 0;
                MatHang_GiaBO.SaveMatHang_Gia(aMatHang_gia);

                aMatHang_gia = new MatHang_GiaEntity();
                aMatHang_gia.MaMH = aMatHang.MaMH;
                aMatHang_gia.MaGia = 2;
                aMatHang_gia.MaTienTe = 2;
                aMatHang_gia.Gia = Common.ParseDouble(CIF);
                aMatHang_gia.MaNguoiTao = 0;
                MatHang_GiaBO.SaveMatHang_Gia(aMatHang_gia);

                aMatHang_gia = new MatHang_GiaEntity();
                aMatHang_gia.MaMH = aMatHang.MaMH;
                aMatHang_gia.MaGia = 3;
                aMatHang_gia.MaTienTe = 2;
                aMatHang_gia.Gia = Common.ParseDouble(HN_price);
                aMatHang_gia.MaNguoiTao = 0;
                MatHang_GiaBO.SaveMatHang_Gia(aMatHang_gia);

                aMatHang_gia = new MatHang_GiaEntity();
                aMatHang_gia.MaMH = aMatHang.MaMH;
                aMatHang_gia.MaGia = 4;
                aMatHang_gia.MaTienTe = 2;
                aMatHang_gia.Gia = Common.ParseDouble(Dealer_price);
                aMatHang_gia.MaNguoiTao = 0;
                MatHang_GiaBO.SaveMatHang_Gia(aMatHang_gia);

                aMatHang_gia = new MatHang_GiaEntity();
                aMatHang_gia.MaMH = aMatHang.MaMH;
                aMatHang_gia.MaGia = 5;
                aMatHang_gia.MaTienTe = 2;
                aMatHang_gia.Gia = Common.ParseDouble(Retail_price);
                aMatHang_gia.MaNguoiTao = 0;
                MatHang_GiaBO.SaveMatHang_Gia(aMatHang_gia);

                Console.WriteLine("Product " + aMatHang.Code);
            }


        }

        /// <summary>
        /// Codes are unique only within a parent. The lookup filters on MaNhomMHCha, using 0 when
        /// nhomMHCha is null, so one code may exist under several parents. A new group takes its
        /// parent's MaNhomMH, and the entity returned by SaveNhomMatHang is handed back.
        /// </summary>
        private static NhomMatHangEntity GetNhomMH(string code, string tenNhomMH, NhomMatHangEntity nhomMHCha)
        {
            IList<NhomMatHangEntity> aList = null;
            if (nhomMHCha == null)
            {
                aList = NhomMatHangBO.SelectByCondition("Code='" + code.Replace("'", "''") + "' AND MaNhomMHCha=0","");
            }
            else
            {
                aList = NhomMatHangBO.SelectByCondition("Code='" + code.Replace("'", "''") + "' AND MaNhomMHCha=" + nhomMHCha.MaNhomMH,"");
            }

            if (aList.Count > 0) return aList[0];
            NhomMatHangEntity aNhomMH = new NhomMatHangEntity();
            aNhomMH.Code = code;
            aNhomMH.TenNhomMH = tenNhomMH;
            aNhomMH.MaNhomMHCha = nhomMHCha == null ? 0 : nhomMHCha.MaNhomMH;
            aNhomMH.MaNguoiTao = 0;
            aNhomMH = NhomMatHangBO.SaveNhomMatHang(aNhomMH);
            return aNhomMH;
        }

        /// <summary>
        /// Find-or-create by TenDVT, returning the entity that SaveDonViTinh gives back for a new
        /// unit.
        /// </summary>
        private static DonViTinhEntity GetDonViTinh(string tenDVT)
        {
            IList<DonViTinhEntity> aList = DonViTinhBO.SelectByCondition("TenDVT=N'" + tenDVT.Replace("'", "''") + "'","");
            if (aList.Count > 0) return aList[0];
            DonViTinhEntity aDonViTinh = new DonViTinhEntity();
            aDonViTinh.TenDVT = tenDVT;
            aDonViTinh.MaNguoiTao = 0;
            aDonViTinh = DonViTinhBO.SaveDonViTinh(aDonViTinh);
            return aDonViTinh;
        }

        /// <summary>
        /// Find-or-create by TenKho with MaNguoiTao 0.
        /// </summary>
        private static KhoEntity GetKho(string tenKho)
        {
            IList<KhoEntity> aList = KhoBO.SelectByCondition("TenKho=N'" + tenKho.Replace("'", "''") + "'", "");
            if (aList.Count > 0) return aList[0];
            KhoEntity aKho = new KhoEntity();
            aKho.TenKho = tenKho;
            aKho.MaNguoiTao = 0;
            aKho = KhoBO.SaveKho(aKho);
            return aKho;
        }

        /// <summary>
        /// Find-or-create by TenSX, bracketed in the condition, with MaNguoiTao 0.
        /// </summary>
        private static NhaSanXuatEntity GetNhaSanXuat(string tenNhaSanXuat)
        {
            IList<NhaSanXuatEntity> aList = NhaSanXuatBO.SelectByCondition("[TenSX]=N'" + tenNhaSanXuat.Replace("'", "''") + "'","");
            if (aList.Count > 0) return aList[0];
            NhaSanXuatEntity aNhaSX = new NhaSanXuatEntity();
            aNhaSX.TenSX = tenNhaSanXuat;
            aNhaSX.MaNguoiTao = 0;
            aNhaSX = NhaSanXuatBO.SaveNhaSanXuat(aNhaSX);
            return aNhaSX;
        }

        /// <summary>
        ///  Tao nhom mat hang tu codeNhom
        /// </summary>
        /// <param name="codeNhom"></param>
        /// <returns></returns>
        private static String TaoNhomMH(String codeNhom)
        {
            // Builds the path from the top down by recursing on the part before the last dot. For
            // "AB.12", "AB" has no dot, so it is found or created under 0 first, and its id
            // becomes the parent id for "12".
            int pos = codeNhom.LastIndexOf(".");
            string CodeMHCha = "";
            if (pos >= 0)
            {
                CodeMHCha = codeNhom.Substring(0, pos);
                codeNhom = codeNhom.Substring(pos + 1, codeNhom.Length - pos - 1);
            }

            string MaNhomMHCha = "0";

            if (CodeMHCha != "")
            {
                MaNhomMHCha = TaoNhomMH(CodeMHCha);
            }

            // The batch inserts only when no row has this code under this parent. It returns
            // @@identity for a new row or the existing MaNhomMH, and that string goes straight
            // into the caller's INSERT.
            string sql = "if not exists (select * from NhomMatHang where Code='{0}' and MaNhomMHCha={2}) "
                       + "begin insert into NhomMatHang values('{0}','{1}',{2},0,'{3}',0,'{3}');select @@identity; end "
                       + "else begin select MaNhomMH from NhomMatHang where Code='{0}' and MaNhomMHCha={2}; end ";
            // The code fills both the Code and the name columns, and the date fills two columns as
            // MM/dd/yyyy.
            sql = string.Format(sql, codeNhom.Replace("'", "''"), codeNhom.Replace("'", "''"), MaNhomMHCha, System.DateTime.Now.ToString("MM/dd/yyyy"));
            TTN.Database.DatabaseInterface db = TTN.Database.DatabaseFactory.CreateDatabase(TTN.Database.DBMS.SqlServer2000);

            string MaNhomMH = db.ExecuteScalar(sql, CommandType.Text, cs, 60);

            return MaNhomMH;
        }
    }
}
