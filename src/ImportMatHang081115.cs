/*
 * Imports rows of the SheetUpdate sheet in product4.xls as MatHangEntity records, then a second
 * pass links items to parent items listed in a text file. ImportMatHangMethod drives the first
 * pass. For each row whose Item_no is not yet stored, it resolves or creates the manufacturer
 * (GetNSX), the group chain (GetNhomMH) and the unit (GetDVT). It then saves the item and six
 * MatHang_GiaEntity rows keyed by MaGia; those price rows read aMatHang.MaMH after SaveMatHang.
 * ImportMHCha reads Mhcha.txt and sets MaMHCha only where both codes already exist as items, so it
 * needs the items imported first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TBD.Entity;
using TBD.BusinessLogic;
using TBD.Common;


namespace ImportOldData
{
    /// <summary>
    /// Holds no fields; every lookup and save goes through the static BO classes.
    /// </summary>
    public class ImportMatHang081115
    {
        public void ImportMatHangMethod()
        {
            TTN.Database.DatabaseInterface db = TTN.Database.DatabaseFactory.CreateDatabase(TTN.Database.DBMS.ExcelXP);
            // Every column read below must exist in SheetUpdate, because the DataRow string
            // indexer throws for an unknown column name.
            DataTable dt = db.ExecuteDataTable("Select * from [SheetUpdate$]", CommandType.Text, @"product4.xls", 360, "SheetUpdate");
            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                String Item_no = dr["Item_no"].ToString();
                //kiem tra neu mat hang da tao r thi bo qua.
                IList<MatHangEntity> aCheck = MatHangBO.SelectByCondition("MatHang.Code='" + Item_no.Replace("'", "''") + "'","");
                // Skipping on an existing Code means a rerun adds only new rows, and a skipped row
                // writes no price rows either.
                if (aCheck.Count > 0) continue;
                
                String Description = dr["Description"].ToString();
                String DVHK = dr["DVHK"].ToString();
                String DV_ban = dr["DV_ban"].ToString();
                String Kho = dr["Kho"].ToString();
                int MaKho = 0;
                // The Kho text is matched case-sensitively: "Clinic" gives 1, "Lab" gives 2, and
                // any other text, including an empty cell, gives 3.
                switch (Kho)
                {
                    case "Clinic":
                        {
                            MaKho = 1;
                            break;
                        }
                    case "Lab":
                        {
                            MaKho = 2;
                            break;
                        }
                    default:
                        {
                            MaKho = 3;
                            break;
                        }
                }
                String Promotion = dr["Promotion"].ToString();
                String Vendor = dr["Vendor"].ToString();
                // GetNSX creates a manufacturer when no TenSX matches, so an empty Vendor cell
                // finds or creates one with an empty name.
                NhaSanXuatEntity aNSX = GetNSX(Vendor);

                String Commod_Code = dr["Commod_Code"].ToString();
                String Commodity_Key = dr["Commodity_Key"].ToString();
                String VN1_code = dr["VN1_code"].ToString();
                String VN1_item = dr["VN1_item"].ToString();
                String VN2_code = dr["VN2_code"].ToString();
                String VN2_item = dr["VN2_item"].ToString();
                String Product_line = dr["Product_line"].ToString();
                String Product_Group = dr["Product_Group"].ToString();
                // The groups go in as code/name pairs, ordered from Commod_Code up to
                // Product_line/Product_Group. Starting at index 0, GetNhomMH walks toward the last
                // pair and saves each new group under the one after it.
                NhomMatHangEntity aNhomMH = this.GetNhomMH(0, Commod_Code, Commodity_Key, VN1_code, VN1_item, VN2_code, VN2_item, Product_line, Product_Group);
                String VAT = dr["VAT"].ToString();
                String Import_Tax = dr["Tax"].ToString();
                // Both unit texts are split on single spaces. If DV_ban is empty or DVHK has one
                // word, the DVHK word is used with ratio 1. Equal first words also give ratio 1.
                // Otherwise the ratio is 1 divided by the number after the first space in DVHK.
                // Example: DVHK "BOX 10" and DV_ban "PCS" give unit "PCS" and TyLeQuyDoi 1/10 =
                // 0.1.
                String[] st_ddv = DVHK.Split(' ');
                String[] st_dvp = DV_ban.Split(' ');
                string aMaDVT = st_dvp[0];
                double aTyleqd = 1;
                if (DV_ban == "" || st_ddv.Length == 1)
                {
                    aMaDVT = st_ddv[0];
                    aTyleqd = 1;
                }
                else if (st_ddv[0] == st_dvp[0])
                {
                    aMaDVT = st_dvp[0];
                    aTyleqd = 1;
                }
                else
                    aTyleqd = 1 / Common.ParseDouble(st_ddv[1]);
                // Looks up the chosen unit word by name, creating the unit when absent.
                DonViTinhEntity aDVT = this.GetDVT(aMaDVT);
                
                MatHangEntity aMatHang = new MatHangEntity();
                aMatHang.Code = Item_no;
                aMatHang.TenMH = Description;
                aMatHang.MaNhomMH = aNhomMH.MaNhomMH;
                aMatHang.MaDVT = aDVT.MaDVT;
                aMatHang.MaKho = MaKho;
                aMatHang.TyLeQuyDoi = aTyleqd;
                aMatHang.DatTa = Promotion;
                // Only the exact texts "10%" and "5%" set a VAT rate, and only "27%" and "3%" set
                // an import tax. Any other text, such as "10 %" or "0.1", stores 0.
                aMatHang.VAT = VAT == "10%" ? 0.1 : (VAT == "5%" ? 0.05 : 0);
                aMatHang.Tax = Import_Tax == "27%" ? 0.27 : (Import_Tax == "3%" ? 0.03 : 0);
                aMatHang.MaNhaSX = aNSX.MaNhaSX;
                aMatHang.MaNguoiTao = 1;
                MatHangBO.SaveMatHang(aMatHang);

                // Six price rows follow, with MaGia 6, 8, 7, 1, 2 and 3 taken from Std_cost,
                // Award, CIF, HN_price, Dealer_price and Retail_price. Each is a new entity, and
                // none is checked for an existing row, since the item itself was just created.
                MatHang_GiaEntity aMHGia = null;

                String Std_cost = dr["Std_cost"].ToString();
                aMHGia = new MatHang_GiaEntity();
                aMHGia.MaMH = aMatHang.MaMH;
                aMHGia.MaGia = 6; //gia von
                aMHGia.Gia = Common.ParseDouble(Std_cost);
                MatHang_GiaBO.SaveMatHang_Gia(aMHGia);

                String Award = dr["Award"].ToString();
                aMHGia = new MatHang_GiaEntity();
                aMHGia.MaMH = aMatHang.MaMH;
                aMHGia.MaGia = 8;
                aMHGia.Gia = Common.ParseDouble(Award);
                MatHang_GiaBO.SaveMatHang_Gia(aMHGia);

                String CIF = dr["CIF"].ToString();
                aMHGia = new MatHang_GiaEntity();
                aMHGia.MaMH = aMatHang.MaMH;
                aMHGia.MaGia = 7;
                aMHGia.Gia = Common.ParseDouble(CIF);
                MatHang_GiaBO.SaveMatHang_Gia(aMHGia);

                String HN_price = dr["HN_price"].ToString();
                aMHGia = new MatHang_GiaEntity();
                aMHGia.MaMH = aMatHang.MaMH;
                aMHGia.MaGia = 1;
                aMHGia.Gia = Common.ParseDouble(HN_price);
                MatHang_GiaBO.SaveMatHang_Gia(aMHGia);

                String Dealer_price = dr["Dealer_price"].ToString();
                aMHGia = new MatHang_GiaEntity();
                aMHGia.MaMH = aMatHang.MaMH;
                aMHGia.MaGia = 2;
                aMHGia.Gia = Common.ParseDouble(Dealer_price);
                MatHang_GiaBO.SaveMatHang_Gia(aMHGia);

                String Retail_price = dr["Retail_price"].ToString();
                aMHGia = new MatHang_GiaEntity();
                aMHGia.MaMH = aMatHang.MaMH;
                aMHGia.MaGia = 3;
                aMHGia.Gia = Common.ParseDouble(Retail_price);
                MatHang_GiaBO.SaveMatHang_Gia(aMHGia);
                // Counts only imported rows, so skipped codes do not advance the number printed.
                count++;
                Console.WriteLine(count + " " + Item_no);
            }
        }
        /// <summary>
        /// Returns the first unit whose TenDVT equals tenDVT, or a new one saved with MaNguoiTao 1.
        /// Single quotes are doubled for the SQL literal, and the N prefix makes it a Unicode
        /// literal.
        /// </summary>
        public DonViTinhEntity GetDVT(string tenDVT)
        {
            IList<DonViTinhEntity> aList = DonViTinhBO.SelectByCondition("TenDVT=N'" + tenDVT.Replace("'", "''") + "'", "");
            if (aList.Count > 0) return aList[0];
            DonViTinhEntity aDVT = new DonViTinhEntity();
            aDVT.TenDVT = tenDVT;
            aDVT.MaNguoiTao = 1;
            DonViTinhBO.SaveDonViTinh(aDVT);
            return aDVT;
        }
        /// <summary>
        /// Same find-or-create rule as GetDVT, matched on TenSX.
        /// </summary>
        public NhaSanXuatEntity GetNSX(string tenNSX)
        {
            IList<NhaSanXuatEntity> aList = NhaSanXuatBO.SelectByCondition("TenSX=N'" + tenNSX.Replace("'", "''") + "'", "");
            if (aList.Count > 0) return aList[0];
            NhaSanXuatEntity aNSX = new NhaSanXuatEntity();
            aNSX.TenSX = tenNSX;
            aNSX.MaNguoiTao = 1;
            NhaSanXuatBO.SaveNhaSanXuat(aNSX);
            return aNSX;
        }
        /// <summary>
        /// nhommhdata holds code/name pairs, codes at even indexes, ordered child first; i points
        /// at a code. Past the end it returns an unsaved group with MaNhomMH 0, which serves as the
        /// root parent. An existing Code is returned at once without checking its parent. An empty
        /// code skips to the next pair. Otherwise the parent chain is resolved first and the new
        /// group is saved under it. Example: codes A, "", C, none stored: C is saved under 0, the
        /// blank pair is skipped, and A is saved with C's MaNhomMH as parent.
        /// </summary>
        public NhomMatHangEntity GetNhomMH(int i,params string[] nhommhdata)
        {
            if (i >= nhommhdata.Length)
            {
                NhomMatHangEntity aNhomMHGoc = new NhomMatHangEntity();
                aNhomMHGoc.MaNhomMH = 0;
                return aNhomMHGoc;
            }
            IList<NhomMatHangEntity> aList = NhomMatHangBO.SelectByCondition("Code='" + nhommhdata[i].Replace("'", "''") + "'", "");
            if (aList.Count > 0) return aList[0];
            if (nhommhdata[i] == "") return GetNhomMH(i + 2, nhommhdata);
            NhomMatHangEntity aNhomMH_Cha = GetNhomMH(i + 2, nhommhdata);
            NhomMatHangEntity aNhomMH = new NhomMatHangEntity();
            aNhomMH.Code = nhommhdata[i];
            aNhomMH.TenNhomMH = nhommhdata[i + 1];
            aNhomMH.MaNhomMHCha = aNhomMH_Cha.MaNhomMH;
            aNhomMH.MaNguoiTao = 1;
            NhomMatHangBO.SaveNhomMatHang(aNhomMH);
            return aNhomMH;
        }
        public void ImportMHCha()
        {
            // The file is read as blocks. A parent code line is followed by child code lines, and
            // an empty line ends the block. The file's first line serves as the first block's
            // parent. Example: "P1","C1","C2","","P2","C3" links C1 and C2 to P1 and C3 to P2.
            // Then the end of the file closes the last block and the next read ends the loop.
            System.IO.StreamReader sr = new System.IO.StreamReader("Mhcha.txt");
            string line = sr.ReadLine(); //bo qua dong dau
            while (true)
            {
                string itemcode = sr.ReadLine(); //nhom mat hang
                // Appending "" turns the null returned at end of file into "", so the end of the
                // file is treated like a blank line.
                if ((itemcode + "") == "") //het nhom mat hang thi qua dong moi
                {
                    line = sr.ReadLine();
                    if ((line + "") == "") //ket thuc file
                        break;
                    continue;
                }
                string itemcodeCha = line; //nhom mh cha

                IList<MatHangEntity> aList = MatHangBO.SelectByCondition("MatHang.Code='" + itemcode.Replace("'", "''") + "'", "");
                IList<MatHangEntity> aListCha = MatHangBO.SelectByCondition("MatHang.Code='" + (itemcodeCha + "").Replace("'", "''") + "'", "");
                // Pairs where either code has no matching MatHang are skipped without output.
                if (aList.Count == 0 || aListCha.Count == 0) continue;
                aList[0].MaMHCha = aListCha[0].MaMH;
                MatHangBO.SaveMatHang(aList[0]);
                Console.WriteLine(aList[0].Code + "->" + aListCha[0].Code);
            }
            sr.Close();
        }

    }
}
