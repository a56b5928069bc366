/*
 * Holds plain classes whose public properties mirror table columns one for one. EntityTable reads
 * and writes them by property name, so a property that is added or renamed must match a column,
 * and every property is written on each save. int and double properties cannot hold NULL: a NULL
 * cell leaves them at 0 when read, and they are saved as 0. Strings that are null and DateTimes
 * left at their default are saved as NULL.
 */
using System;

namespace TBD.Entity
{
    public class MatHangEntity
    {
        /// <summary>
        /// MaMH is the identity key: leave it 0 to insert a new row.
        /// </summary>
        public int MaMH { get; set; }
        public string Code { get; set; }
        public string TenMH { get; set; }
        public string DatTa { get; set; }
        public int MaDVT { get; set; }
        public int MaKho { get; set; }
        public int MaNhomMH { get; set; }
        public int MaNhaSX { get; set; }
        public int MaMHCha { get; set; }
        public int MaNguoiTao { get; set; }
        public double TyLeQuyDoi { get; set; }
        public double TyLeQuyDoi2 { get; set; }
        public double TyLeQuyDoi3 { get; set; }
        public double TyLeQuyDoi4 { get; set; }
        public double VAT { get; set; }
        public double Tax { get; set; }
    }

    public class MatHang_GiaEntity
    {
        /// <summary>
        /// MaMH and MaGia together form the key, so both must be set before saving; neither is
        /// generated.
        /// </summary>
        public int MaMH { get; set; }
        public int MaGia { get; set; }
        public int MaTienTe { get; set; }
        public int MaNguoiTao { get; set; }
        public double Gia { get; set; }
        public double GiaQuyDoi { get; set; }
        public double GiaQuyDoi2 { get; set; }
        public double GiaQuyDoi3 { get; set; }
        public double GiaQuyDoi4 { get; set; }
    }

    public class NhomMatHangEntity
    {
        public int MaNhomMH { get; set; }
        public string Code { get; set; }
        public string TenNhomMH { get; set; }
        public int MaNhomMHCha { get; set; }
        public int MaNguoiTao { get; set; }
    }

    public class DonViTinhEntity
    {
        public int MaDVT { get; set; }
        public string TenDVT { get; set; }
        public int MaNguoiTao { get; set; }
    }

    public class KhoEntity
    {
        public int MaKho { get; set; }
        public string TenKho { get; set; }
        public int MaNguoiTao { get; set; }
    }

    public class NhaSanXuatEntity
    {
        public int MaNhaSX { get; set; }
        public string TenSX { get; set; }
        public int MaNguoiTao { get; set; }
    }

    public class KhachHangEntity
    {
        public int MaKH { get; set; }
        public string Code { get; set; }
        public string TenKH { get; set; }
        public string DiaChi { get; set; }
        public string TP { get; set; }
        public string Tel { get; set; }
        public int MaTuyen { get; set; }
        public int MaLoaiKH { get; set; }
        public int MaGia { get; set; }
        public int MaNguoiTao { get; set; }
        /// <summary>
        /// Nothing shown sets these; left at their default they are stored as NULL.
        /// </summary>
        public DateTime NgayTao { get; set; }
        public DateTime NgaySua { get; set; }
    }

    public class PhieuBanHangEntity
    {
        /// <summary>
        /// MaPhieuBH is the identity key, filled from SCOPE_IDENTITY by the first save.
        /// </summary>
        public int MaPhieuBH { get; set; }
        public string Code { get; set; }
        public DateTime Ngay { get; set; }
        public int MaKH { get; set; }
        public string MoTa { get; set; }
        public int MaTienTe { get; set; }
        public double Mua { get; set; }
        public double No { get; set; }
        public double TyGia { get; set; }
        public int MaNguoiLap { get; set; }
        public DateTime NgayTao { get; set; }
        public DateTime NgaySua { get; set; }
    }

    public class TuyenEntity
    {
        public int MaTuyen { get; set; }
        public string TenTuyen { get; set; }
        public int MaNhomTuyen { get; set; }
        public int MaNhanVien { get; set; }
        public DateTime NgayTao { get; set; }
        public DateTime NgaySua { get; set; }
    }

    public class NhomTuyenEntity
    {
        public int MaNhomTuyen { get; set; }
        public string TenNhomTuyen { get; set; }
        public int MaNhomTuyenCha { get; set; }
    }

    public class NguoiDungEntity
    {
        public int MaND { get; set; }
        public string TenDangNhap { get; set; }
        public string Ten { get; set; }
        public string MatMa { get; set; }
        public DateTime NgayBatDauLam { get; set; }
        public DateTime NgayTao { get; set; }
        public DateTime NgaySua { get; set; }
    }

    public class TaiKhoanEntity
    {
        /// <summary>
        /// A string key, so this table has no identity and the caller supplies MaTK.
        /// </summary>
        public string MaTK { get; set; }
        public string TenTK { get; set; }
    }

    public class TaiKhoanChiTietEntity
    {
        /// <summary>
        /// MaTK and MaCT together are the key of TaiKhoanChiTiet.
        /// </summary>
        public string MaTK { get; set; }
        public string MaCT { get; set; }
        public string TenTKCT { get; set; }
    }

    public class CanDoiEntity
    {
        /// <summary>
        /// MaCanDoi is the identity key; MaTK and MaCT here are ordinary columns, not part of the
        /// key.
        /// </summary>
        public int MaCanDoi { get; set; }
        public string MaTK { get; set; }
        public string MaCT { get; set; }
        public string Thang { get; set; }
        public double PSNO { get; set; }
        public double DUCK { get; set; }
    }
}
