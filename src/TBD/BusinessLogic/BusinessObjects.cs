/*
 * Gives each table of the program a static facade that forwards to one shared EntityTable<T>,
 * built once per class from the table's name and its key column or columns. Selects, saves and
 * deletes all go through that EntityTable, which turns the caller's condition and order strings
 * into SQL text and maps rows to the matching entity class by property name. The key list decides
 * how Save writes: a single int key is treated as an identity, while the two-key tables and the
 * string-keyed TaiKhoan are updated first and inserted when no row matched. KhachHang alone
 * selects under an alias, and the classes differ in which of select, save and delete they offer.
 */
using System.Collections.Generic;
using TBD.Entity;

namespace TBD.BusinessLogic
{
    public static class MatHangBO
    {
        /// <summary>
        /// MaMH is one int key, so Save inserts when MaMH is 0 and writes the new identity back
        /// into the entity; any other value is only updated, and an update that matches no row
        /// writes nothing.
        /// </summary>
        private static readonly EntityTable<MatHangEntity> Table = new EntityTable<MatHangEntity>("MatHang", "MaMH");

        /// <summary>
        /// The condition and order text go into the SQL unchanged; WHERE is always emitted, so the
        /// condition must not be empty, while an empty or null orderBy just leaves out ORDER BY.
        /// </summary>
        public static IList<MatHangEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        /// <summary>
        /// Returns the same instance it was given, with MaMH filled in after an insert.
        /// </summary>
        public static MatHangEntity SaveMatHang(MatHangEntity entity)
        {
            return Table.Save(entity);
        }
    }

    public static class MatHang_GiaBO
    {
        /// <summary>
        /// With two keys there is no identity: Save updates the row matching both MaMH and MaGia
        /// and inserts it when no row matched, so the caller sets both keys first.
        /// </summary>
        private static readonly EntityTable<MatHang_GiaEntity> Table = new EntityTable<MatHang_GiaEntity>("MatHang_Gia", "MaMH", "MaGia");

        public static IList<MatHang_GiaEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static MatHang_GiaEntity SaveMatHang_Gia(MatHang_GiaEntity entity)
        {
            return Table.Save(entity);
        }
    }

    public static class NhomMatHangBO
    {
        /// <summary>
        /// Same single int identity key scheme as MatHangBO, keyed on MaNhomMH.
        /// </summary>
        private static readonly EntityTable<NhomMatHangEntity> Table = new EntityTable<NhomMatHangEntity>("NhomMatHang", "MaNhomMH");

        public static IList<NhomMatHangEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static NhomMatHangEntity SaveNhomMatHang(NhomMatHangEntity entity)
        {
            return Table.Save(entity);
        }
    }

    public static class DonViTinhBO
    {
        private static readonly EntityTable<DonViTinhEntity> Table = new EntityTable<DonViTinhEntity>("DonViTinh", "MaDVT");

        public static IList<DonViTinhEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static DonViTinhEntity SaveDonViTinh(DonViTinhEntity entity)
        {
            return Table.Save(entity);
        }
    }

    public static class KhoBO
    {
        private static readonly EntityTable<KhoEntity> Table = new EntityTable<KhoEntity>("Kho", "MaKho");

        public static IList<KhoEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static KhoEntity SaveKho(KhoEntity entity)
        {
            return Table.Save(entity);
        }
    }

    public static class NhaSanXuatBO
    {
        private static readonly EntityTable<NhaSanXuatEntity> Table = new EntityTable<NhaSanXuatEntity>("NhaSanXuat", "MaNhaSX");

        public static IList<NhaSanXuatEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static NhaSanXuatEntity SaveNhaSanXuat(NhaSanXuatEntity entity)
        {
            return Table.Save(entity);
        }
    }

    public static class KhachHangBO
    {
        /// <summary>
        /// Selects read FROM KhachHang K, so select conditions may qualify columns as K.column;
        /// DeleteByCondition builds its own statement without the alias, so conditions passed to
        /// DeleteKhachHangByCondition must use bare column names.
        /// </summary>
        private static readonly EntityTable<KhachHangEntity> Table = new EntityTable<KhachHangEntity>("KhachHang", "MaKH") { Alias = "K" };

        public static IList<KhachHangEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static KhachHangEntity SaveKhachHang(KhachHangEntity entity)
        {
            return Table.Save(entity);
        }

        /// <summary>
        /// Removes every row the condition matches; as with selects, the condition must not be
        /// empty.
        /// </summary>
        public static void DeleteKhachHangByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class PhieuBanHangBO
    {
        /// <summary>
        /// There is no select here; after an insert MaPhieuBH carries the new identity, and Ngay,
        /// NgayTao or NgaySua left unset are written as NULL.
        /// </summary>
        private static readonly EntityTable<PhieuBanHangEntity> Table = new EntityTable<PhieuBanHangEntity>("PhieuBanHang", "MaPhieuBH");

        public static PhieuBanHangEntity SavePhieuBanHang(PhieuBanHangEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeletePhieuBanHangByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class TuyenBO
    {
        private static readonly EntityTable<TuyenEntity> Table = new EntityTable<TuyenEntity>("Tuyen", "MaTuyen");

        public static IList<TuyenEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static TuyenEntity SaveTuyen(TuyenEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeleteTuyenByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class NhomTuyenBO
    {
        private static readonly EntityTable<NhomTuyenEntity> Table = new EntityTable<NhomTuyenEntity>("NhomTuyen", "MaNhomTuyen");

        public static IList<NhomTuyenEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static NhomTuyenEntity SaveNhomTuyen(NhomTuyenEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeleteNhomTuyenByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class NguoiDungBO
    {
        private static readonly EntityTable<NguoiDungEntity> Table = new EntityTable<NguoiDungEntity>("NguoiDung", "MaND");

        public static IList<NguoiDungEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static NguoiDungEntity SaveNguoiDung(NguoiDungEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeleteNguoiDungByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class TaiKhoanBO
    {
        /// <summary>
        /// MaTK is a string, so Save first updates the row with that MaTK and inserts when none
        /// matched; the key is never generated here.
        /// </summary>
        private static readonly EntityTable<TaiKhoanEntity> Table = new EntityTable<TaiKhoanEntity>("TaiKhoan", "MaTK");

        public static IList<TaiKhoanEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static TaiKhoanEntity SaveTaiKhoan(TaiKhoanEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeleteTaiKhoanByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class TaiKhoanChiTietBO
    {
        /// <summary>
        /// Keyed on MaTK and MaCT together, updated and then inserted like MatHang_Gia.
        /// </summary>
        private static readonly EntityTable<TaiKhoanChiTietEntity> Table = new EntityTable<TaiKhoanChiTietEntity>("TaiKhoanChiTiet", "MaTK", "MaCT");

        public static IList<TaiKhoanChiTietEntity> SelectByCondition(string condition, string orderBy)
        {
            return Table.SelectByCondition(condition, orderBy);
        }

        public static TaiKhoanChiTietEntity SaveTaiKhoanChiTiet(TaiKhoanChiTietEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeleteTaiKhoanChiTietByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }

    public static class CanDoiBO
    {
        /// <summary>
        /// Only MaCanDoi is the key, an int identity, so MaTK and MaCT are written as ordinary
        /// columns.
        /// </summary>
        private static readonly EntityTable<CanDoiEntity> Table = new EntityTable<CanDoiEntity>("CanDoi", "MaCanDoi");

        public static CanDoiEntity SaveCanDoi(CanDoiEntity entity)
        {
            return Table.Save(entity);
        }

        public static void DeleteCanDoiByCondition(string condition)
        {
            Table.DeleteByCondition(condition);
        }
    }
}
