/*
 * Rewrites the eight price rows of existing MatHang items from the Products sheet of the given
 * Excel file, matching items on its Code column. For each MaGia from 1 to 8, it loads the stored
 * row or starts a new one. It then chooses the price from a sheet column, fills GiaQuyDoi through
 * GiaQuyDoi4 from the item's ratios, and saves. Sheet rows whose Code has no item are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TBD.Entity;
using TBD.BusinessLogic;
using TBD.Common;

namespace ImportOldData
{
    public class UpdateMatHang
    {
        public static void UpdateGia(String file)
        {
            TTN.Database.DatabaseInterface db = TTN.Database.DatabaseFactory.CreateDatabase(TTN.Database.DBMS.ExcelXP);
            DataTable dt = db.ExecuteDataTable("Select * from [Products$]", CommandType.Text, file, 360, "All");
            foreach (DataRow dr in dt.Rows)
            {
                String Item_no = dr["Code"].ToString();
                double Std_cost = Common.ParseDouble(dr["Std_cost"].ToString());
                double Award = Common.ParseDouble(dr["Award"].ToString());
                double CIF = Common.ParseDouble(dr["CIF"].ToString());
                double HN_price = Common.ParseDouble(dr["HN_price"].ToString());
                double Dealer_price = Common.ParseDouble(dr["Dealer_price"].ToString());
                double Retail_price = Common.ParseDouble(dr["Retail_price"].ToString());

                IList<MatHangEntity> aList = MatHangBO.SelectByCondition("MatHang.Code='" + Item_no.Replace("'", "''") + "'","");
                if (aList.Count > 0)
                {
                    //Kiem tra lay gia von 
                    double minCost = 0;
                    MatHangEntity aMatHang = aList[0];
                    double aPrice = 0;
                    // The loop runs in ascending order, so MaGia 1 sets minCost before MaGia 3 to
                    // 7 compare against it. A sale price below Std_cost is divided by TyLeQuyDoi.
                    // Example: Std_cost 100, HN_price 80 and TyLeQuyDoi 0.1 give Gia 800 and
                    // GiaQuyDoi 80.
                    for (int MaGia = 1; MaGia <= 8; MaGia++)
                    {
                        MatHang_GiaEntity aMHGia = null;
                        IList<MatHang_GiaEntity> aListMHGia = MatHang_GiaBO.SelectByCondition(
                            String.Format("MaMH={0} AND MaGia={1}", aMatHang.MaMH, MaGia),"");
                        if (aListMHGia.Count == 0)
                        {
                            aMHGia = new MatHang_GiaEntity();
                            aMHGia.MaMH = aMatHang.MaMH;
                            aMHGia.MaGia = MaGia;
                        }
                        else aMHGia = aListMHGia[0];
                        // aMHGia.MaGia always equals MaGia, because a loaded row was selected by
                        // it; MaGia 5, 6 and 7 all take Retail_price.
                        switch (aMHGia.MaGia)
                        {
                            case 1:
                                aPrice = Std_cost;
                                minCost = Std_cost;
                                break;
                            case 2:
                                aPrice = CIF;
                                break;
                            case 3:
                                if (HN_price < minCost) aPrice = HN_price/aMatHang.TyLeQuyDoi;
                                else aPrice = HN_price;
                                break;
                            case 4:
                                if (Dealer_price < minCost) aPrice = Dealer_price / aMatHang.TyLeQuyDoi;
                                else aPrice = Dealer_price;
                                break;
                            case 5:
                            case 6:
                            case 7:
                                if (Retail_price < minCost) aPrice = Retail_price / aMatHang.TyLeQuyDoi;
                                else aPrice = Retail_price;
                                break;
                            case 8:
                                aPrice = Award;
                                break;
                        }
                        aMHGia.Gia = aPrice;
                        // Each converted price is Gia times the matching ratio on the item, so a
                        // zero ratio stores 0.
                        aMHGia.GiaQuyDoi = aMHGia.Gia * aMatHang.TyLeQuyDoi;
                        aMHGia.GiaQuyDoi2 = aMHGia.Gia * aMatHang.TyLeQuyDoi2;
                        aMHGia.GiaQuyDoi3 = aMHGia.Gia * aMatHang.TyLeQuyDoi3;
                        aMHGia.GiaQuyDoi4 = aMHGia.Gia * aMatHang.TyLeQuyDoi4;
                        MatHang_GiaBO.SaveMatHang_Gia(aMHGia);
                    }
                    Console.WriteLine("Product " + aList[0].Code);
                }
            }
        }
    }
}
