/*
 * Rebuilds Tuyen, KhachHang, PhieuBanHang and account-balance data from staging tables in a SQL
 * Server database, using the SqlConnectionString app key for the connection. Each Create* method
 * first deletes all rows of its target tables with the condition 1=1. It then reads its source
 * table, converts its text with Common.VNItoUNICODE, and saves entities built from each row.
 * Related records are resolved through the Get* helpers, which find a record by name or code and
 * save a bare new one when none matches.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TTN.Database;
using TBD.BusinessLogic;
using TBD.Entity;
using TBD.Common;
namespace ImportOldData
{
    class UpdateHN
{

    /// <summary>
    /// The order is required: CreateKH resolves Tuyen rows written by CreateTuyen, and
    /// CreateCongNoCT resolves KhachHang and Tuyen rows written by the earlier steps. If the steps
    /// were reordered, the Get* helpers would create bare substitutes with only a name or code in
    /// place of the full records.
    /// </summary>
    public  void Run()
    {
        CreateTuyen();
        CreateKH();
        CreateCongNoCT();
        CreateCanDoi();
    }
    /// <summary>
    /// Same quote doubling as the helper in ImportMatHang: null becomes an empty string and each '
    /// becomes ''.
    /// </summary>
    private static string Sql(string value)
    {
        return (value + "").Replace("'", "''");
    }
    private void CreateUser()
    {
        NguoiDungBO.DeleteNguoiDungByCondition("1=1");
        DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.SQLSERVER);
        string conn = Common.GetAppKey("SqlConnectionString");
        DataTable dt = db.ExecuteDataTable("Select * from [_User]", CommandType.Text, conn, 360, "All");
        Common.VNItoUNICODE(dt);
        foreach (DataRow dr in dt.Rows)
        {
            NguoiDungEntity nguoidung = new NguoiDungEntity();
            nguoidung.TenDangNhap = dr["User"] + "";
            nguoidung.Ten = dr["Name"] + "";
            nguoidung.MatMa = dr["User"] + "";
            nguoidung.NgayTao = DateTime.Now;
            nguoidung.NgaySua = DateTime.Now;
            nguoidung.NgayBatDauLam = DateTime.Now;
            NguoiDungBO.SaveNguoiDung(nguoidung);
            Console.WriteLine("Write User " + nguoidung.TenDangNhap);
        }
    }
    private void CreateTuyen()
    {
        // NhomTuyen and Tuyen are cleared before reading, so each run rebuilds them from _TuyenHN
        // instead of adding to what is there.
        NhomTuyenBO.DeleteNhomTuyenByCondition("1=1");
        TuyenBO.DeleteTuyenByCondition("1=1");
        DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.SQLSERVER);
        string conn = Common.GetAppKey("SqlConnectionString");
        DataTable dt = db.ExecuteDataTable("Select * from [_TuyenHN]", CommandType.Text, conn, 360, "All");
        Common.VNItoUNICODE(dt);
        foreach (DataRow dr in dt.Rows)
        {
            string strTenNhomTuyen1 = dr["NhomTuyen1"] + "";
            // NhomTuyen1 becomes a top-level group with parent 0 and NhomTuyen2 a child of it.
            // Because GetNhomTuyen matches on name alone, a name already saved under another
            // parent is reused with its existing parent.
            NhomTuyenEntity nhomtuyen1 = GetNhomTuyen(strTenNhomTuyen1, 0);
            string strTenNhomTuyen2 = dr["NhomTuyen2"] + "";
            NhomTuyenEntity nhomtuyen2 = GetNhomTuyen(strTenNhomTuyen2, nhomtuyen1.MaNhomTuyen);
            string strTenNhanVien = dr["NhanVien"] + "";
            // The employee is matched on display name; a new one gets a login equal to the name
            // with spaces removed.
            NguoiDungEntity nguoidung = GetNguoiDung(strTenNhanVien.Replace(" ", ""), strTenNhanVien);
            string strTenTuyen = dr["TenTuyen"] + "";
            TuyenEntity tuyen = new TuyenEntity();
            tuyen.MaNhomTuyen = nhomtuyen2.MaNhomTuyen;
            tuyen.MaNhanVien = nguoidung.MaND;
            tuyen.TenTuyen = strTenTuyen;
            tuyen.NgayTao = DateTime.Now;
            tuyen.NgaySua = DateTime.Now;
            TuyenBO.SaveTuyen(tuyen);
            Console.WriteLine("Write Tuyen " + tuyen.MaTuyen);
        }
    }
    private void CreateKH()
    {
        // All KhachHang rows are deleted first, including any that GetKH may have created in an
        // earlier run.
        KhachHangBO.DeleteKhachHangByCondition("1=1");
        DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.SQLSERVER);
        string conn = Common.GetAppKey("SqlConnectionString");
        DataTable dt = db.ExecuteDataTable("Select * from [_KhachHangHN]", CommandType.Text, conn, 360, "All");
        Common.VNItoUNICODE(dt);
        foreach (DataRow dr in dt.Rows)
        {
            string strMaTuyen = dr["MaTuyen"] + "";
            string strTenTuyen = dr["TenTuyen"] + "";
            // GetTuyen matches a Tuyen whose TenTuyen equals the MaTuyen cell and resolves the
            // NguoiDung from the TenTuyen cell, creating either one when it is absent.
            TuyenEntity tuyen = GetTuyen(strMaTuyen, strTenTuyen);
            KhachHangEntity khachhang = new KhachHangEntity();
            khachhang.Code = dr["MaKH"] + "";
            khachhang.TenKH = dr["TenKH"] + "";
            // MaLoaiKH comes from the first character of LoaiKH, so "1B-LOẠI A" yields 1; an empty
            // cell also yields 1.
            khachhang.MaTuyen = tuyen.MaTuyen;
            //1B-LOẠI A
            if (dr["LoaiKH"].ToString().Length > 0) khachhang.MaLoaiKH = Common.ParseInt(dr["LoaiKH"].ToString().Substring(0, 1));
            else khachhang.MaLoaiKH = 1;
            // Only the emptiness of LoaiGia is checked: an empty cell gives MaGia 4, and any text
            // gives 5.
            khachhang.MaGia = (dr["LoaiGia"].ToString() == "") ? 4 : 5;
            khachhang.DiaChi = dr["DiaChi"] + "";
            khachhang.TP = dr["TP"] + "";
            khachhang.Tel = dr["DienThoai"] + "";
            khachhang.NgayTao = DateTime.Now;
            khachhang.NgaySua = DateTime.Now;
            KhachHangBO.SaveKhachHang(khachhang);
            Console.WriteLine("Write KH " + khachhang.Code);
        }

    }
    private void CreateCongNo()
    {
        PhieuBanHangBO.DeletePhieuBanHangByCondition("1=1");
        DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.SQLSERVER);
        string conn = Common.GetAppKey("SqlConnectionString");
        DataTable dt = db.ExecuteDataTable("Select * from [_CongNoHN]", CommandType.Text, conn, 360, "All");
        Common.VNItoUNICODE(dt);
        foreach (DataRow dr in dt.Rows)
        {
            string strMaKH = dr["MaKH"] + "";
            string strTenKH = dr["TenKH"] + "";
            KhachHangEntity khachhang = GetKH(strMaKH, strTenKH);
            string strTenTuyen = dr["TenTuyen"] + "";
            string strMaTuyen = dr["MaTuyen"] + "";
            TuyenEntity tuyen = GetTuyen(strMaTuyen, strTenTuyen);
            int makho = (dr["Kho"].ToString() == "Lab") ? 1 : 2;
            double noVND = Common.ParseDouble(dr["NoCKVND"] + "");
            double noUSD = Common.ParseDouble(dr["NoCKUSD"] + "");
            if (noVND > 0)
            {
                PhieuBanHangEntity phieubanhang = new PhieuBanHangEntity();
                phieubanhang.Code = "VND" + khachhang.Code;
                phieubanhang.MaKH = khachhang.MaKH;
                phieubanhang.MaTienTe = 1;
                phieubanhang.Mua = noVND;
                phieubanhang.No = noVND;
                phieubanhang.MaNguoiLap = tuyen.MaNhanVien;
                phieubanhang.Ngay = new DateTime(2010, 1, 1);
                phieubanhang.NgayTao = DateTime.Now;
                phieubanhang.NgaySua = DateTime.Now;
                phieubanhang.TyGia = 19100;
                PhieuBanHangBO.SavePhieuBanHang(phieubanhang);
                Console.WriteLine("Write Phieu BH " + phieubanhang.MaPhieuBH);
            }
            if (noUSD > 0)
            {
                PhieuBanHangEntity phieubanhang = new PhieuBanHangEntity();
                phieubanhang.Code = "USD" + khachhang.Code;
                phieubanhang.MaKH = khachhang.MaKH;
                phieubanhang.MaTienTe = 2;
                phieubanhang.Mua = noUSD;
                phieubanhang.No = noUSD;
                phieubanhang.MaNguoiLap = tuyen.MaNhanVien;
                phieubanhang.Ngay = new DateTime(2010,1,1);
                phieubanhang.NgayTao = DateTime.Now;
                phieubanhang.NgaySua = DateTime.Now;
                phieubanhang.TyGia = 19100;
                PhieuBanHangBO.SavePhieuBanHang(phieubanhang);
                Console.WriteLine("Write Phieu BH " + phieubanhang.MaPhieuBH);
            }

        }
    }

    private void CreateCongNoCT()
    {
        // Every PhieuBanHang is deleted before the import, not only those coming from _CongNoHNCT.
        PhieuBanHangBO.DeletePhieuBanHangByCondition("1=1");
        DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.SQLSERVER);
        string conn = Common.GetAppKey("SqlConnectionString");
        DataTable dt = db.ExecuteDataTable("Select * from [_CongNoHNCT]", CommandType.Text, conn, 360, "All");
        Common.VNItoUNICODE(dt);
        foreach (DataRow dr in dt.Rows)
        {
            string strSoPhieu = dr["SoPhieu"] + "";
            // DateTime.Parse uses the current culture, so the Ngay text must match that culture's
            // date format or the run stops with an exception.
            DateTime dtmNgay = DateTime.Parse(dr["Ngay"] + "");
            string strMaKH = dr["MaKH"] + "";
            string strTenKH = dr["TenKH"] + "";
            KhachHangEntity khachhang = GetKH(strMaKH, strTenKH);
            string strTenTuyen = dr["TenTuyen"] + "";
            string strMaTuyen = dr["MaTuyen"] + "";
            TuyenEntity tuyen = GetTuyen(strMaTuyen, strTenTuyen);
            int makho = (dr["Kho"].ToString() == "Lab") ? 1 : 2;
            double noVND = Common.ParseDouble(dr["NoCKVND"] + "");
            double noUSD = Common.ParseDouble(dr["NoCKUSD"] + "");
            // Each row yields at most two slips: MaTienTe 1 for the VND amount and MaTienTe 2 for
            // the USD amount, each written only when the amount is above zero, so a row with
            // neither writes nothing. Mua and No both receive the full amount.
            if (noVND > 0)
            {
                PhieuBanHangEntity phieubanhang = new PhieuBanHangEntity();
                // The currency suffix is added only when the row has both amounts, which keeps the
                // two codes distinct: SoPhieu PX1 with VND 500 and USD 20 gives PX1VND and PX1USD,
                // while VND 500 alone gives PX1.
                phieubanhang.Code = strSoPhieu + ((noUSD==0)?"":"VND");
                phieubanhang.MaKH = khachhang.MaKH;
                phieubanhang.MaTienTe = 1;
                phieubanhang.Mua = noVND;
                phieubanhang.No = noVND;
                // MaNguoiLap is the employee linked to the row's Tuyen, as returned by GetTuyen.
                phieubanhang.MaNguoiLap = tuyen.MaNhanVien;
                phieubanhang.Ngay = dtmNgay;
                phieubanhang.NgayTao = DateTime.Now;
                phieubanhang.NgaySua = DateTime.Now;
                // TyGia is the fixed value 19100 for every slip in both currencies, whatever the
                // Ngay value.
                phieubanhang.TyGia = 19100;
                PhieuBanHangBO.SavePhieuBanHang(phieubanhang);
                Console.WriteLine("Write Phieu BH " + phieubanhang.MaPhieuBH);
            }
            if (noUSD > 0)
            {
                PhieuBanHangEntity phieubanhang = new PhieuBanHangEntity();
                phieubanhang.Code = strSoPhieu + ((noVND == 0) ? "" : "USD");
                phieubanhang.MaKH = khachhang.MaKH;
                phieubanhang.MaTienTe = 2;
                phieubanhang.Mua = noUSD;
                phieubanhang.No = noUSD;
                phieubanhang.MaNguoiLap = tuyen.MaNhanVien;
                phieubanhang.Ngay = dtmNgay;
                phieubanhang.NgayTao = DateTime.Now;
                phieubanhang.NgaySua = DateTime.Now;
                phieubanhang.TyGia = 19100;
                PhieuBanHangBO.SavePhieuBanHang(phieubanhang);
                Console.WriteLine("Write Phieu BH " + phieubanhang.MaPhieuBH);
            }

        }
    }
    private void CreateCanDoi()
    {
        // TaiKhoan, TaiKhoanChiTiet and CanDoi are all cleared before they are rebuilt from
        // _CanDoiHN.
        TaiKhoanBO.DeleteTaiKhoanByCondition("1=1");
        TaiKhoanChiTietBO.DeleteTaiKhoanChiTietByCondition("1=1");
        CanDoiBO.DeleteCanDoiByCondition("1=1");
        DatabaseInterface db = DatabaseFactory.CreateDatabase(DBMS.SQLSERVER);
        string conn = Common.GetAppKey("SqlConnectionString");
        DataTable dt = db.ExecuteDataTable("Select * from [_CanDoiHN]", CommandType.Text, conn, 360, "All");
        Common.VNItoUNICODE(dt);
        foreach (DataRow dr in dt.Rows)
        {
            string strMaTK = dr["TK"] + "";
            string strMaTKCT = dr["TKCT"] + "";
            string strTenTKCT = dr["TenTK"] + "";
            double duCK = Common.ParseDouble(dr["DuCK"] + "");
            // GetTK receives the code as both code and name, so a new TaiKhoan is named by its
            // code. Both lookups run for their find-or-create effect before the CanDoi row is
            // saved.
            TaiKhoanEntity taikhoan = GetTK(strMaTK, strMaTK);
            TaiKhoanChiTietEntity taikhoanchitiet = GetTKCT(strMaTKCT, strTenTKCT, strMaTK);
            CanDoiEntity candoi = new CanDoiEntity();
            candoi.MaTK = strMaTK;
            candoi.MaCT = strMaTKCT;
            // PSNO and DUCK both take the DuCK value from the source row.
            candoi.PSNO = duCK;
            candoi.DUCK = duCK;
            // Thang comes from the time of the run, as a two-digit year followed by a two-digit
            // month, not from the source row.
            candoi.Thang = DateTime.Now.ToString("yyMM");
            CanDoiBO.SaveCanDoi(candoi);
            Console.WriteLine("Write Can Doi " + candoi.MaCanDoi);
        }
    }
    /// <summary>
    /// Matches on TenNhomTuyen only. maNhomTuyenCha is used only when a new group is created, and
    /// when names repeat the first match wins.
    /// </summary>
    private NhomTuyenEntity GetNhomTuyen(string tenNhomTuyen, int maNhomTuyenCha)
    {
        IList<NhomTuyenEntity> lst = NhomTuyenBO.SelectByCondition("TenNhomTuyen=N'" + Sql(tenNhomTuyen) + "'", "");
        if (lst.Count <= 0) {
            NhomTuyenEntity nhomtuyen = new NhomTuyenEntity();
            nhomtuyen.TenNhomTuyen = tenNhomTuyen;
            nhomtuyen.MaNhomTuyenCha = maNhomTuyenCha;
            NhomTuyenBO.SaveNhomTuyen(nhomtuyen);
            return nhomtuyen;
        }
        else {
            return lst[0];
        }
    }
    private TuyenEntity GetTuyen(string tenTuyen, string tenNV)
    {
        // The user is resolved before the Tuyen lookup, so a NguoiDung can be created even when
        // the Tuyen already exists; that user is attached only to a newly created Tuyen.
        NguoiDungEntity nguoidung = GetNguoiDung(tenNV.Replace(" ",""), tenNV);
        IList<TuyenEntity> lst = TuyenBO.SelectByCondition("TenTuyen=N'" + Sql(tenTuyen) + "'", "");
        if (lst.Count <= 0)
        {
            TuyenEntity tuyen = new TuyenEntity();
            tuyen.TenTuyen = tenTuyen;
            tuyen.MaNhanVien = nguoidung.MaND;
            TuyenBO.SaveTuyen(tuyen);
            return tuyen;
        }
        else
        {
            return lst[0];
        }
    }
    private NguoiDungEntity GetNguoiDung(string tenDangNhap,string ten)
    {
        // Matches on the display name Ten. A new user gets a TenDangNhap built from the name with
        // spaces removed, e.g. "A B" gives "AB".
        IList<NguoiDungEntity> lst = NguoiDungBO.SelectByCondition("Ten=N'" + Sql(ten) + "'", "");
        if (lst.Count <= 0) {
            NguoiDungEntity nguoidung = new NguoiDungEntity();
            nguoidung.Ten = ten;
            nguoidung.TenDangNhap = ten.Replace(" ", "");
            nguoidung.MatMa = ten.Replace(" ", "");
            nguoidung.NgayBatDauLam = DateTime.Now;
            nguoidung.NgayTao = DateTime.Now;
            nguoidung.NgaySua = DateTime.Now;
            NguoiDungBO.SaveNguoiDung(nguoidung);
            return nguoidung;
        }
        else {
            return lst[0];
        }
    }
    private KhachHangEntity GetKH(string code,string ten)
    {

        // Matches on code; a new KhachHang carries only its code and name, with no Tuyen, MaLoaiKH
        // or MaGia set.
        IList<KhachHangEntity> lst = KhachHangBO.SelectByCondition("K.Code=N'" + Sql(code)+"'", "");
        if (lst.Count<=0){
            KhachHangEntity khachhang = new KhachHangEntity();
            khachhang.Code = code;
            khachhang.TenKH = ten;
            KhachHangBO.SaveKhachHang(khachhang);
            return khachhang;
        }
        else{
            return lst[0];
        }
        
    }
    private TaiKhoanEntity GetTK(string maTK, string tenTK)
    {
        // Find-or-create keyed on MaTK; tenTK is used only when a new record is saved.
        IList<TaiKhoanEntity> lst = TaiKhoanBO.SelectByCondition("MaTK=N'" + Sql(maTK) + "'", "");
        if (lst.Count <= 0)
        {
            TaiKhoanEntity taikhoan = new TaiKhoanEntity();
            taikhoan.MaTK = maTK;
            taikhoan.TenTK = tenTK;
            TaiKhoanBO.SaveTaiKhoan(taikhoan);
            return taikhoan;
        }
        else
        {
            return lst[0];
        }
    }
    private TaiKhoanChiTietEntity GetTKCT(string maTKCT, string tenTKCT, string maTK)
    {
        // Matches on both MaCT and MaTK, so the same detail code under two accounts gives two
        // separate TaiKhoanChiTiet records.
        IList<TaiKhoanChiTietEntity> lst = TaiKhoanChiTietBO.SelectByCondition("MaCT=N'" + Sql(maTKCT) + "' and MaTK='" + Sql(maTK)+"'", "");
        if (lst.Count <= 0)
        {
            TaiKhoanChiTietEntity taikhoanchitiet = new TaiKhoanChiTietEntity();
            taikhoanchitiet.MaCT = maTKCT;
            taikhoanchitiet.TenTKCT = tenTKCT;
            taikhoanchitiet.MaTK = maTK;
            TaiKhoanChiTietBO.SaveTaiKhoanChiTiet(taikhoanchitiet);
            return taikhoanchitiet;
        }
        else
        {
            return lst[0];
        }
    }
    }
}
