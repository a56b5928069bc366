-- Sample data for the SQL Server stand-in: the older Hanoi tables that UpdateHN.Run reads, as copied
-- into the database, names in VNI text.
create table [_TuyenHN] (NhomTuyen1 nvarchar(255), NhomTuyen2 nvarchar(255), NhanVien nvarchar(255), TenTuyen nvarchar(255));
insert into [_TuyenHN] values (N'Mieàn Baéc', N'Haø Noäi', N'Nguyeãn Vaên AÙnh', N'Tuyeán 1');
insert into [_TuyenHN] values (N'Mieàn Baéc', N'Haø Noäi', N'Ñoã Thò Höông', N'Tuyeán 2');

create table [_KhachHangHN] (MaTuyen nvarchar(255), TenTuyen nvarchar(255), MaKH nvarchar(255), TenKH nvarchar(255), LoaiKH nvarchar(255), LoaiGia nvarchar(255), DiaChi nvarchar(255), TP nvarchar(255), DienThoai nvarchar(255));
insert into [_KhachHangHN] values (N'Tuyeán 1', N'Nguyeãn Vaên AÙnh', N'KH01', N'Nhaø thuoác Höông', N'1B-LOAÏI A', N'', N'12 Traàn Phuù', N'Haø Noäi', N'0241234567');
insert into [_KhachHangHN] values (N'Tuyeán 2', N'Ñoã Thò Höông', N'KH02', N'Phoøng khaùm Tröôøng An', N'', N'Gia 2', N'5 Kim Maõ', N'Haø Noäi', N'');

create table [_CongNoHNCT] (SoPhieu nvarchar(255), Ngay datetime, MaKH nvarchar(255), TenKH nvarchar(255), TenTuyen nvarchar(255), MaTuyen nvarchar(255), Kho nvarchar(255), NoCKVND float, NoCKUSD float);
insert into [_CongNoHNCT] values (N'HD01', '2010-01-05', N'KH01', N'Nhaø thuoác Höông', N'Nguyeãn Vaên AÙnh', N'Tuyeán 1', N'Lab', 1500000, 0);
insert into [_CongNoHNCT] values (N'HD02', '2010-01-06', N'KH02', N'Phoøng khaùm Tröôøng An', N'Ñoã Thò Höông', N'Tuyeán 2', N'Clinic', 250000, 40);

create table [_CanDoiHN] (TK nvarchar(255), TKCT nvarchar(255), TenTK nvarchar(255), DuCK float);
insert into [_CanDoiHN] values (N'131', N'KH01', N'Nhaø thuoác Höông', 1500000);
insert into [_CanDoiHN] values (N'331', N'NCC01', N'Coâng ty Döôïc', 2000);
