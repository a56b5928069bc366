-- The new database's tables: one per entity of TBD.Entity, a column per property.

create table [MatHang] (
    [MaMH] int identity(1,1) primary key,
    [Code] nvarchar(255),
    [TenMH] nvarchar(255),
    [DatTa] nvarchar(255),
    [MaDVT] int,
    [MaKho] int,
    [MaNhomMH] int,
    [MaNhaSX] int,
    [MaMHCha] int,
    [MaNguoiTao] int,
    [TyLeQuyDoi] float,
    [TyLeQuyDoi2] float,
    [TyLeQuyDoi3] float,
    [TyLeQuyDoi4] float,
    [VAT] float,
    [Tax] float
);
create table [MatHang_Gia] (
    [MaMH] int,
    [MaGia] int,
    [MaTienTe] int,
    [MaNguoiTao] int,
    [Gia] float,
    [GiaQuyDoi] float,
    [GiaQuyDoi2] float,
    [GiaQuyDoi3] float,
    [GiaQuyDoi4] float,
    primary key ([MaMH], [MaGia])
);
create table [NhomMatHang] (
    [MaNhomMH] int identity(1,1) primary key,
    [Code] nvarchar(255),
    [TenNhomMH] nvarchar(255),
    [MaNhomMHCha] int,
    [MaNguoiTao] int
);
create table [DonViTinh] (
    [MaDVT] int identity(1,1) primary key,
    [TenDVT] nvarchar(255),
    [MaNguoiTao] int
);
create table [Kho] (
    [MaKho] int identity(1,1) primary key,
    [TenKho] nvarchar(255),
    [MaNguoiTao] int
);
create table [NhaSanXuat] (
    [MaNhaSX] int identity(1,1) primary key,
    [TenSX] nvarchar(255),
    [MaNguoiTao] int
);
create table [KhachHang] (
    [MaKH] int identity(1,1) primary key,
    [Code] nvarchar(255),
    [TenKH] nvarchar(255),
    [DiaChi] nvarchar(255),
    [TP] nvarchar(255),
    [Tel] nvarchar(255),
    [MaTuyen] int,
    [MaLoaiKH] int,
    [MaGia] int,
    [MaNguoiTao] int,
    [NgayTao] datetime,
    [NgaySua] datetime
);
create table [PhieuBanHang] (
    [MaPhieuBH] int identity(1,1) primary key,
    [Code] nvarchar(255),
    [Ngay] datetime,
    [MaKH] int,
    [MoTa] nvarchar(255),
    [MaTienTe] int,
    [Mua] float,
    [No] float,
    [TyGia] float,
    [MaNguoiLap] int,
    [NgayTao] datetime,
    [NgaySua] datetime
);
create table [Tuyen] (
    [MaTuyen] int identity(1,1) primary key,
    [TenTuyen] nvarchar(255),
    [MaNhomTuyen] int,
    [MaNhanVien] int,
    [NgayTao] datetime,
    [NgaySua] datetime
);
create table [NhomTuyen] (
    [MaNhomTuyen] int identity(1,1) primary key,
    [TenNhomTuyen] nvarchar(255),
    [MaNhomTuyenCha] int
);
create table [NguoiDung] (
    [MaND] int identity(1,1) primary key,
    [TenDangNhap] nvarchar(255),
    [Ten] nvarchar(255),
    [MatMa] nvarchar(255),
    [NgayBatDauLam] datetime,
    [NgayTao] datetime,
    [NgaySua] datetime
);
create table [TaiKhoan] (
    [MaTK] nvarchar(255),
    [TenTK] nvarchar(255),
    primary key ([MaTK])
);
create table [TaiKhoanChiTiet] (
    [MaTK] nvarchar(255),
    [MaCT] nvarchar(255),
    [TenTKCT] nvarchar(255),
    primary key ([MaTK], [MaCT])
);
create table [CanDoi] (
    [MaCanDoi] int identity(1,1) primary key,
    [MaTK] nvarchar(255),
    [MaCT] nvarchar(255),
    [Thang] nvarchar(255),
    [PSNO] float,
    [DUCK] float
);
