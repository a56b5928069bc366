/*
 * Imports each row of Sheet3 in d:\phieubh.xls as a PhieuBanHangEntity, with no check for an
 * already stored HD. Per row it finds or creates the warehouse by name and the customer by code.
 * It picks currency and amount from the VND_END and USD columns, and takes MaNguoiLap from a route
 * whose TenTuyen equals TUYEN before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TBD.Entity;
using TBD.BusinessLogic;
using TBD.Common;

namespace ImportOldData
{
    public class ImportPhieuBH
    {
        public static void Import()
        {
            TTN.Database.DatabaseInterface db = TTN.Database.DatabaseFactory.CreateDatabase(TTN.Database.DBMS.ExcelXP);
            DataTable dt = db.ExecuteDataTable("Select * from [Sheet3$]", CommandType.Text, @"d:\phieubh.xls", 360, "All");
            foreach (DataRow dr in dt.Rows)
            {
                // Single quotes are stripped from HD and spaces from CODEKH, so "KH 01" and "KH01"
                // resolve to one customer.
                String HD = dr["HD"].ToString().Replace("'", "");
                String NGAY = dr["NGAY"].ToString();
                String CODEKH = dr["CODEKH"].ToString().Replace(" ", "");
                String TENKH = dr["TENKH"].ToString();
                String ADD = dr["ADD"].ToString();
                String KHO = dr["KHO"].ToString();
                double VND_END = Common.ParseDouble(dr["VND_END"].ToString());
                double USD = Common.ParseDouble(dr["USD"].ToString());
                String TUYEN = dr["TUYEN"].ToString();

                KhoEntity aKho = GetKho(KHO);
                KhachHangEntity aKH = GetKH(CODEKH, TENKH, ADD);
                PhieuBanHangEntity aPhieuBanHang = new PhieuBanHangEntity();
                aPhieuBanHang.Code = HD;
                // DateTime.Parse follows the current culture, so NGAY text must match it; a
                // failure throws and stops the import at that row.
                aPhieuBanHang.Ngay = DateTime.Parse(NGAY);
                aPhieuBanHang.MaKH = aKH.MaKH;
                // Only the warehouse name is kept, inside MoTa; no warehouse id is set on the
                // sale.
                aPhieuBanHang.MoTa = "Kho " + aKho.TenKho;
                // A non-zero VND_END wins: MaTienTe 1 with that amount as both Mua and No.
                // Otherwise MaTienTe 2 is used with USD, even when USD is also 0.
                if (VND_END != 0)
                {
                    aPhieuBanHang.MaTienTe = 1;
                    aPhieuBanHang.Mua = VND_END;
                    aPhieuBanHang.No = VND_END;
                }
                else
                {
                    aPhieuBanHang.MaTienTe = 2;
                    aPhieuBanHang.Mua = USD;
                    aPhieuBanHang.No = USD;
                }
                IList<TuyenEntity> aListTuyen = TuyenBO.SelectByCondition("TenTuyen=N'" + TUYEN.Replace("'", "''") + "'", "");
                if (aListTuyen.Count > 0)
                {
                    // The creator field takes the route's staff user when the route name matches;
                    // otherwise it is left at its default.
                    aPhieuBanHang.MaNguoiLap = aListTuyen[0].MaNhanVien;
                }
                PhieuBanHangBO.SavePhieuBanHang(aPhieuBanHang);
                Console.WriteLine(aPhieuBanHang.Code);
            }
        }

        /// <summary>
        /// Finds a warehouse by TenKho or saves a new one, returning the entity that SaveKho gives
        /// back.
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
        /// Customers match on K.Code only; the name and address are used just when a new customer
        /// is created.
        /// </summary>
        private static KhachHangEntity GetKH(string code, string tenKH, string add)
        {
            IList<KhachHangEntity> aList = KhachHangBO.SelectByCondition("K.Code=N'" + code.Replace("'", "''") + "'", "");
            if (aList.Count > 0) return aList[0];
            KhachHangEntity aKH = new KhachHangEntity();
            aKH.Code = code;
            aKH.TenKH = tenKH;
            aKH.DiaChi = add;
            aKH.MaNguoiTao = 0;
            aKH = KhachHangBO.SaveKhachHang(aKH);
            return aKH;
        }
    }
}
