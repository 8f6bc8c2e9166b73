// Backend stand-in for the railway's servers: the data file's shape (staff, devices, catalogues, trains, fares,
// promotions, supplementary-ticket types, invoices) and the in-memory state that earlier requests leave behind.
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace AppBanVe.Backend;

public class Store
{
    public int TokenLifetimeSeconds = 3600;
    public string StoreVersion = "1.0";
    public bool FilesInstalled = true, FilesMaintenance;   // the file server's status
    public SystemSettings Settings = new();
    public List<Company> Companies = new();
    public List<Gate> Gates = new();
    public List<Account> Accounts = new();
    public List<Device> Devices = new();
    public List<Station> Stations = new();
    public List<SeatType> SeatTypes = new();
    public List<SeatGroup> SeatGroups = new();
    public List<CoachType> CoachTypes = new();
    public List<PassengerType> PassengerTypes = new();
    public List<PaymentMethod> PaymentMethods = new();
    public List<TrainSchedule> Trains = new();
    public List<Promotion> Promotions = new();
    public List<LoaiVeBoSung> LoaiVeBoSung = new();
    public List<Invoice> Invoices = new();
    public List<Ticket> SoldTickets = new();

    public static Store Load(string path) => JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), Api.Settings);
}

public class SystemSettings
{
    public int DataVersion;                  // catalogue version; the app reloads catalogues when it changes
    public int ThoiGianGiuVe = 600;          // seconds a seat stays held (XinVe)
    public int ThoiGianGiuVeOnline = 15;     // minutes an online-paid booking waits for payment
    public int ThoiGianGiuVeTraSau = 24;     // hours an unpaid (pay later) booking keeps its seats
    public int GiaBaoHiem = 1000;            // insurance per ticket, VND
    public int ChanBanTruocGio = 30;         // minutes before departure when holding stops
    public int SoChoToiDa = 4;               // seats one booking may hold per train
    public int SoNgayMoBan = 90;             // days ahead that sale is open
    public string Hotline;
}

public class Company { public string MaCT, TenCT, FileAPIKey, LogoUrl, DiaChi, MST; }
public class Gate { public string MaCV, TenCV, MaCT, MaDV, TenDV, DiaChi; }

public class Account
{
    public string UserName, Password, UserID, TenNV, MaCV, DienThoai, Email, Avarta, DiaChi, CMT, BiDanh, PathDonVi;
    public int NhanVienID;
    public short LoaiNV;
    public short? GioiTinh, TrangThai = 1;
    public DateTime? NgaySinh;
    public List<string> Roles = new();
    [JsonIgnore] public string ThietBiID;
}

public class Device { public string DeviceKey, DeviceName, Manufacturer, Model, Platform, PlatformVersion, SerialNumber, IMEI; public int Status; }
public class Station { public int Id; public string MaGa, TenGa, SKeys; public int Km; }
public class SeatType { public string MaLoaiCho, DienGiai, NhomCho; public int GiaKm; }
public class SeatGroup { public string Code, Name; }
public class CoachType { public string ToaXe, TenToa, NhomChoWeb; public int SoCho, SoGhePhu; public List<string> LoaiCho = new(); }
public class PassengerType { public int MaPT, TyLe; public string TenPT, TenPTOnline, MoTaDoiTuong; public bool CanNgaySinh; }
public class PaymentMethod { public string CongTT, TieuDe, MoTa, Icon; public bool TraSau; }
public class TrainStop { public string MaGa; public int Phut; }
public class TrainSchedule { public string MacTau; public TimeSpan GioXP; public List<TrainStop> Stops = new(); public List<string> Toa = new(); }

public class Promotion
{
    public int MasterID, DetailID, LoaiDC, GiaTriDC, DatTruocNgay;   // LoaiDC 1 = percent, 2 = thousand VND
    public string TenKhuyenMai, NoiDungKhuyenMai, MaGaDi, MaGaDen;
    public bool KhuHoi;
    public List<int> MaPT = new();                                   // empty = every passenger type
}

public class LoaiVeBoSung { public int MaLoai, Loai; public string TenLoai; }   // Loai 1 = thu (receipt), 2 = chi (payment)

public class Invoice
{
    public long Id;
    public string NguoiMua, CongTy, DiaChi, SoGiayTo, Email, MST, TaiKhoanKH, BookingCode, SoDienThoai, SoTaiKhoan, MaNV, MaCV,
        SoHoaDon, KyHieuHoaDon, SoHoaDonGoc, MaBienBan, MaCT, RefID, SoHDGoc, KyHieuHDGoc, Message;
    public DateTime NgayChungTu, UpdatedTime;
    public DateTime? NgayKyHoaDon, NgayHDGoc;
    public int TongGiaChuaThue, TongThueGTGT, TongPhiBaoHiem, TongTienThu, LoaiHoaDon, Status, MauHoaDon = 1;
    public int? TongSoLuong, HinhThucThanhToan;
    public long? MasterIdGoc, GroupID;
    public byte TachHoaDon;
}

/// <summary>A sold (or booked) ticket; serialised as the app's booking item / VeBan.</summary>
public class Ticket
{
    public long TicketId, PaymentId, InvoiceMasterId, RefTicketID;
    public string BookingCode, PDFUrl, MaCT, MacTau, GioDi, GioDen, MaGaDi, MaGaDen, TenGaDi, TenGaDen, ToaSo, ToaXe, LoaiCho,
        TenLoaiCho, HoTen, SoGiayTo, TenDoiTuong, NguoiBan, Signature, CongTT;
    public int Status;            // 5 = waiting to be issued, 1 = issued, 3 = returned
    public int DMTauId, DMTauVLId, DMToaVLId, DMChoVLId, MaPT, GiaVe, GiamGiaPT, GiamGiaTG, BaoHiem, TienThu, LePhi, TienTra;
    public short ChoSo;
    public bool IsVeChieuVe;
    public DateTime NgayXP, NgayDi, NgayDen, NgayBan;
    public DateTime? NgayTra;
    public string GiayTo => SoGiayTo;
    public long TicketID => TicketId;
}

public class BookingPerson { public string Id, HoTen, SoGiayTo, Email, Mobile, BookingCode, CongTy, MST, DiaChi; }

public class Booking
{
    public string BookingCode, CongTT = "PAYLATER", Seller;
    public BookingPerson Person = new();
    public List<long> TicketIds = new();
    public long PaymentId;
    public int PaymentStatus;     // 0 unpaid, 1 paid, 2 partly returned, 3 returned, 4 expired
    public DateTime CreatedAt, ExpiresAt;
    public DateTime? PaidAt;
    public long InvoiceId;
}

public class Hold { public string BookingCode, UserName; public DateTime Expiry; public int DMTauId; }

public class VeBoSungItem
{
    public long ID;
    public long? TicketID;
    public string MacTau, NguoiMua, GiayTo, CongTy, DiaChi, MST, LyDo, MaCT, MaCV, MaNV, TenLoai, TenNV, RefID, SoCT;
    public DateTime NgayXP, NgayTH, NgayXV, NgayCT;
    public int? SoVe, TienThu;
    public int MaLoai, LoaiThuChi, HinhThucThanhToan;
    public long InvoiceMasterIDGoc;
    public string TienThuText => TienThu.HasValue ? (TienThu.Value * 1000L).ToString("#,##0") + " đ" : "";
}

public class ReturnRequest
{
    public int YeuCauId;
    public string BookingCode, NguoiTra;
    public List<long> TicketIds = new();
    public int TongTienVe, TongLePhi, TongTienTra;
    public DateTime CreatedAt, ExpiresAt;
    public bool Confirmed;
    public int MaBBTraVe;
}

public class StoredFile { public string Id, MaCT, Name, ContentType; public byte[] Bytes; public DateTime Uploaded; }

/// <summary>Everything earlier requests did. All access goes through Sync.</summary>
public class State
{
    public readonly object Sync = new();
    public readonly Store Data;
    public readonly Dictionary<string, (string User, DateTime Expiry)> Tokens = new();
    public readonly Dictionary<long, Hold> Holds = new();
    public readonly Dictionary<long, Ticket> Tickets = new();
    public readonly Dictionary<string, Booking> Bookings = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, DateTime> SearchCodes = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<long, Invoice> Invoices = new();
    public readonly Dictionary<long, VeBoSungItem> VeBoSung = new();
    public readonly Dictionary<int, ReturnRequest> Returns = new();
    public readonly HashSet<long> ApprovedChildren = new();
    public readonly Dictionary<string, StoredFile> Files = new();
    public readonly byte[] Secret = RandomNumberGenerator.GetBytes(32);
    public string StoreVersion;
    long _seq = 1000;
    Timer _clock;

    public State(Store data)
    {
        Data = data;
        StoreVersion = data.StoreVersion;
        foreach (var i in data.Invoices) Invoices[i.Id] = i;
        foreach (var t in data.SoldTickets) Tickets[t.TicketId] = t;
        _seq = Math.Max(_seq, Invoices.Keys.DefaultIfEmpty().Max() % 1000000);
    }

    public long NextId() => ++_seq;

    public Account Account(string userName) =>
        Data.Accounts.FirstOrDefault(a => string.Equals(a.UserName, userName, StringComparison.OrdinalIgnoreCase));

    public Gate GateOf(Account a) => Data.Gates.FirstOrDefault(g => g.MaCV == a?.MaCV);
    public Company CompanyOf(string maCT) => Data.Companies.FirstOrDefault(c => string.Equals(c.MaCT, maCT, StringComparison.OrdinalIgnoreCase));
    public Station Station(string maGa) => Data.Stations.FirstOrDefault(g => string.Equals(g.MaGa, maGa, StringComparison.OrdinalIgnoreCase));
    public Device Device(string key) => Data.Devices.FirstOrDefault(d => string.Equals(d.DeviceKey, key, StringComparison.OrdinalIgnoreCase));
    public SeatType SeatType(string code) => Data.SeatTypes.FirstOrDefault(t => t.MaLoaiCho == code);
    public PassengerType PassengerType(int maPT) => Data.PassengerTypes.FirstOrDefault(p => p.MaPT == maPT);

    public string IssueToken(Account a)
    {
        var t = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        Tokens[t] = (a.UserName, DateTime.Now.AddSeconds(Data.TokenLifetimeSeconds));
        return t;
    }

    public Account UserOfToken(string token)
    {
        if (!Tokens.TryGetValue(token, out var e)) return null;
        if (e.Expiry <= DateTime.Now) { Tokens.Remove(token); return null; }
        return Account(e.User);
    }

    public static string RandomCode(int length)
    {
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        return new string(RandomNumberGenerator.GetItems<char>(chars, length));
    }

    /// <summary>HMAC that the promotion answer puts on a ticket's price, so a saved booking cannot change it.</summary>
    public string Sign(long ticketId, int giamGiaTG, int tienThu)
    {
        using var h = new HMACSHA256(Secret);
        return Convert.ToHexString(h.ComputeHash(System.Text.Encoding.UTF8.GetBytes($"{ticketId}|{giamGiaTG}|{tienThu}")));
    }

    public void StartClock() => _clock = new Timer(_ => { lock (Sync) Expire(DateTime.Now); }, null, 1000, 1000);
    public void StopClock() => _clock?.Dispose();

    /// <summary>Releases seat holds past their time and cancels unpaid bookings past theirs, telling the hub.</summary>
    public void Expire(DateTime now)
    {
        foreach (var (tid, h) in Holds.Where(kv => kv.Value.Expiry <= now).ToList())
        {
            Holds.Remove(tid);
            SeatEvents.Raise(tid, SeatEvents.Empty, 0);
        }
        foreach (var b in Bookings.Values.Where(b => b.PaymentStatus == 0 && b.ExpiresAt <= now).ToList())
        {
            b.PaymentStatus = 4;
            foreach (var tid in b.TicketIds)
                if (Tickets.TryGetValue(tid, out var t) && t.Status == 5 && t.BookingCode == b.BookingCode)
                {
                    Tickets.Remove(tid);
                    SeatEvents.Raise(tid, SeatEvents.Empty, 0);
                }
        }
    }
}
