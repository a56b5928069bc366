/*
 * Loads product master data into the application's product tables through the TBD business-object
 * layer. ImportMatHangMethod reads product rows from an Excel sheet and skips codes that already
 * exist. For each new product it resolves or creates the unit, manufacturer and nested
 * product-group records with the Get* helpers, then saves the product and six price rows keyed to
 * it. ImportMHCha is run on its own: it reads a text file of parent and child product codes and
 * sets each child's parent link, so it changes only products already in the database.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using TTN.Database;
using TBD.BusinessLogic;
using TBD.Entity;
using TBD.Common;
namespace ImportOldData
{
    public class ImportMatHang
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; appending an empty string turns null into an empty result instead of
        /// throwing.
        /// </summary>
        private static string Sql(string value)
        {
            return (value + "").Replace("'", "''");
        }
        public void ImportMHCha() {
            // Mhcha.txt is read in blocks: a header line with the parent code, then one child code
            // per line, ended by an empty line. After an empty line the next line starts a new
            // block, and an empty line or end of file there stops the loop.
            StreamReader sr = new StreamReader("Mhcha.txt");
            //first line is the parent code
            String parent = sr.ReadLine();
            while (true)
            {
                String child = sr.ReadLine();
                // Appending an empty string maps the null that ReadLine returns at end of file to
                // an empty string, so end of file is handled like a block separator.
                if (child + "" == "")
                {
                    parent = sr.ReadLine();
                    if (parent + "" == "") break;
                    else continue;
                }
                //Child
                IList<MatHangEntity> lstChild = MatHangBO.SelectByCondition("MatHang.Code='" + Sql(child) +"'", "");
                //Parent
                IList<MatHangEntity> lstParent = MatHangBO.SelectByCondition("MatHang.Code='" + Sql(parent) + "'", "");
                // Codes with no matching product on either side are skipped without a message;
                // when several products share a code only the first is used.
                if (lstChild.Count == 0 || lstParent.Count == 0) continue;
                // The product read from the current line gets the block's header product as its
                // parent.
                lstChild[0].MaMHCha = lstParent[0].MaMH;
                MatHangBO.SaveMatHang(lstChild[0]);
                Console.WriteLine(lstChild[0].Code + "->" + lstParent[0].Code);
            }
            sr.Close();
        }
        public void ImportMatHangMethod()
        {
            DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.XLS);
            // Reads every row of the SheetUpdate sheet of product4.xls through the XLS database
            // adapter.
            DataTable dt = db.ExecuteDataTable("Select * from [SheetUpdate$]", CommandType.Text, "product4.xls", 360, "SheetUpdate");
            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                //MaMH
                string maMH = dr["Item_no"].ToString();
                IList<MatHangEntity> lstMH = MatHangBO.SelectByCondition("MatHang.Code='" + Sql(maMH) + "'", "");
                // A product whose Code already exists is left untouched, so rerunning the import
                // only adds new rows and never updates existing products or prices.
                if (lstMH.Count > 0) {
                    continue;
                }
                //TenMH
                string tenMH = dr["Description"].ToString();
                //MaDVT
                string dvHK = dr["DVHK"].ToString();
                string dvBan = dr["DV_ban"].ToString();
                //MaKho
                string strKho = dr["Kho"].ToString();
                // Exact string match: Clinic gives 1, Lab gives 2, and anything else, including an
                // empty cell, gives 3.
                int maKho = strKho == "Clinic" ? 1 : (strKho == "Lab") ? 2 : 3;
                string datTa = dr["Promotion"].ToString();
                string nsx = dr["Vendor"].ToString();
                NhaSanXuatEntity NSX = GetNSX(nsx);
                string comCode = dr["Commod_Code"].ToString();
                string comKey = dr["Commodity_Key"].ToString();
                string vn1Code = dr["VN1_code"].ToString();
                string vn1 = dr["VN1_item"].ToString();
                string vn2Code = dr["VN2_code"].ToString();
                string vn2 = dr["VN2_item"].ToString();
                string prdLine = dr["Product_line"].ToString();
                string prdGrp = dr["Product_Group"].ToString();
                // The eight values form four code/name pairs, most specific first; GetNhomMH walks
                // them to find or build the chain of groups.
                NhomMatHangEntity nhomMH = GetNhomMH(0, comCode, comKey, vn1Code, vn1, vn2Code, vn2, prdLine, prdGrp);
                string vat = dr["VAT"].ToString();
                string tax = dr["Tax"].ToString();
                // Unit cells are split on spaces; the first token is taken as the unit name, and
                // DVHK's second token, when present, as a quantity.
                string[] dvht = dvHK.Split(' ');
                string[] dvb = dvBan.Split(' ');
                string DVT = dvb[0];
                double tylequydoi = 1;
                // If DV_ban is empty or DVHK has a single token, DVHK's unit is used with ratio 1,
                // and if both cells start with the same unit the ratio is also 1. Otherwise the
                // sale unit from DV_ban is kept and the ratio is the inverse of DVHK's quantity:
                // DVHK "Box 10" with DV_ban "Pcs" gives unit Pcs and ratio 1/10 = 0.1.
                if (dvBan == "" || dvht.Length == 1)
                {
                    DVT = dvht[0];
                    tylequydoi = 1;
                }
                else if (dvht[0] == dvb[0])
                {
                    DVT = dvb[0];
                    tylequydoi = 1;
                }
                else
                {
                    tylequydoi = 1 / Common.ParseDouble(dvht[1]);
                }
                DonViTinhEntity donVT = GetDVT(DVT);
                MatHangEntity matHang = new MatHangEntity();
                matHang.Code = maMH;
                matHang.TenMH = tenMH;
                matHang.MaNhomMH = nhomMH.MaNhomMH;
                matHang.MaDVT = donVT.MaDVT;
                matHang.MaKho = maKho;
                matHang.TyLeQuyDoi = tylequydoi;
                matHang.DatTa = datTa;
                // Both rates match the exact cell text, so any other text, such as "10 %" or "8%",
                // stores 0.
                matHang.VAT = (vat == "10%") ? 0.1 : (vat == "5%") ? 0.05 : 0;
                matHang.Tax = (tax == "27%") ? 0.27 : (tax == "3%") ? 0.03 : 0;
                matHang.MaNhaSX = NSX.MaNhaSX;
                matHang.MaNguoiTao = 1;
                MatHangBO.SaveMatHang(matHang);
                // Price rows take matHang.MaMH only after SaveMatHang has run, so they must stay
                // after the product save. Each price column is saved under its own fixed MaGia id,
                // one row per column, whether or not the cell is filled.
                MatHang_GiaEntity gia = null;
                string stdcost = dr["Std_cost"].ToString();
                gia = new MatHang_GiaEntity();
                gia.MaMH = matHang.MaMH;
                gia.MaGia = 6;
                gia.Gia = Common.ParseDouble(stdcost);
                MatHang_GiaBO.SaveMatHang_Gia(gia);
                string award = dr["Award"].ToString();
                gia = new MatHang_GiaEntity();
                gia.MaMH = matHang.MaMH;
                gia.MaGia = 8;
                gia.Gia = Common.ParseDouble(award);
                MatHang_GiaBO.SaveMatHang_Gia(gia);
                string cifPrice = dr["CIF"].ToString();
                gia = new MatHang_GiaEntity();
                gia.MaMH = matHang.MaMH;
                gia.MaGia = 7;
                gia.Gia = Common.ParseDouble(cifPrice);
                MatHang_GiaBO.SaveMatHang_Gia(gia);
                string HNPrice  = dr["HN_price"].ToString();
                gia = new MatHang_GiaEntity();
                gia.MaMH = matHang.MaMH;
                gia.MaGia = 1;
                gia.Gia = Common.ParseDouble(HNPrice);
                MatHang_GiaBO.SaveMatHang_Gia(gia);
                string dealerPrice = dr["Dealer_price"].ToString();
                gia = new MatHang_GiaEntity();
                gia.MaMH = matHang.MaMH;
                gia.MaGia = 2;
                gia.Gia = Common.ParseDouble(dealerPrice);
                MatHang_GiaBO.SaveMatHang_Gia(gia);
                string retailPrice = dr["Retail_price"].ToString();
                gia = new MatHang_GiaEntity();
                gia.MaMH = matHang.MaMH;
                gia.MaGia = 3;
                gia.Gia = Common.ParseDouble(retailPrice);
                MatHang_GiaBO.SaveMatHang_Gia(gia);
                count++;
                Console.WriteLine(count + " " + maMH);
            }
        }
        public DonViTinhEntity GetDVT(string tenDVT) {
            // Finds a unit by exact name using an N'' Unicode literal. When none exists it saves a
            // new one with MaNguoiTao 1 and returns it, so rows that repeat a unit name reuse one
            // record; among duplicates the first match wins.
            IList<DonViTinhEntity> lstDVT = DonViTinhBO.SelectByCondition("TenDVT=N'" + Sql(tenDVT) + "'", "");
            if (lstDVT.Count > 0) return lstDVT[0];
            else {
                DonViTinhEntity dvt = new DonViTinhEntity();
                dvt.TenDVT = tenDVT;
                dvt.MaNguoiTao = 1;
                DonViTinhBO.SaveDonViTinh(dvt);
                return dvt;
            }
        }
        public NhaSanXuatEntity GetNSX(string tenNSX)
        {
            // Same find-or-create pattern as GetDVT, keyed on the manufacturer name TenSX.
            IList<NhaSanXuatEntity> lstNSX = NhaSanXuatBO.SelectByCondition("TenSX=N'" + Sql(tenNSX) + "'", "");
            if (lstNSX.Count > 0) return lstNSX[0];
            else
            {
                NhaSanXuatEntity nsx = new NhaSanXuatEntity();
                nsx.TenSX = tenNSX;
                nsx.MaNguoiTao = 1;
                NhaSanXuatBO.SaveNhaSanXuat(nsx);
                return nsx;
            }
        }
        /// <summary>
        /// Reads its arguments in pairs, code at i and name at i+1, and treats later pairs as
        /// ancestors of earlier ones. A group whose code already exists is returned as is. An empty
        /// code with no match skips to the next pair; any other code resolves the next pair first
        /// and saves the new group under it. Past the last pair a group with MaNhomMH 0 is returned
        /// as the topmost parent, e.g. a new comCode, an empty vn1Code and an existing vn2Code give
        /// a new group under the vn2Code group.
        /// </summary>
        public NhomMatHangEntity GetNhomMH(int i, params string[] nhommhdata)
        {
            if (i >= nhommhdata.Length)
            {
                NhomMatHangEntity nhomMH = new NhomMatHangEntity();
                nhomMH.MaNhomMH = 0;
                return nhomMH;
            }
            IList<NhomMatHangEntity> lstNhomMH = NhomMatHangBO.SelectByCondition("Code='" + Sql(nhommhdata[i]) + "'", "");
            if (lstNhomMH.Count > 0) return lstNhomMH[0];
            else
            {
                if (nhommhdata[i] == "") return GetNhomMH(i + 2, nhommhdata);
                // The parent is resolved and saved before this group so that parent.MaNhomMH can
                // be read; every non-empty code also reads nhommhdata[i + 1], so the argument
                // count must be even.
                NhomMatHangEntity parent = GetNhomMH(i + 2, nhommhdata);
                NhomMatHangEntity nhomMH = new NhomMatHangEntity();
                nhomMH.Code = nhommhdata[i];
                nhomMH.TenNhomMH = nhommhdata[i + 1];
                nhomMH.MaNhomMHCha = parent.MaNhomMH;
                nhomMH.MaNguoiTao = 1;
                NhomMatHangBO.SaveNhomMatHang(nhomMH);
                return nhomMH;
            }

        }
    }
}
