// Backend stand-in for the railway's servers: promotions (KhuyenMai giave API), saving a booking from held seats,
// issuing its tickets and invoice (XuatVeWeb), child-only bookings, payment method and payment status.
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class CheckOutRoutes
{
    public class KmVe { public long TicketID, RefTicketID; public int GiaVe, MaPT; public string MaGaDi, MaGaDen, MacTau, NgayDi, LoaiCho; public bool IsVeChieuVe; }
    public class KmInput { public List<KmVe> ListInputKhuyenMaiVeDetail = new(); }
    public class HanhKhachDto
    {
        public long TicketId, RefTicketID;
        public int DMTauId, MaPT, GiamGiaTG;
        public string HoTen, SoGiayTo, Signature;
        public bool IsVeChieuVe;
    }
    public class SaveBookingInput { public BookingPerson BookingPerson; public string CongTT; public List<HanhKhachDto> HanhKhachs = new(); }
    public class XuatVeWebInput { public string BookingCode; public int HinhThucThanhToan; public bool TachHoaDon; }
    public class ChildInput { public long TicketId; public int DMTauVLId; }
    public class CheckAdultInput { public List<ChildInput> Children = new(), ReturnChildren = new(); public long AdultTicketID, ReturnAdultTicketID; }
    public class BookingInput { public string BookingCode, CongTT; public long PaymentId; }

    public static void Map(WebApplication app, State s)
    {
        app.Route<KmInput>(s, "POST", "/khuyenmai/giave/KhuyenMai/GetKhuyenMaiOnly", Auth.Optional, c =>
            Api.Ok(new { CalcListKhuyenMai = c.In.ListInputKhuyenMaiVeDetail.SelectMany(v => Promotions(s, v)).ToList() }));

        app.Route<SaveBookingInput>(s, "POST", "/banve/api/MuaVe/SaveBookings", Auth.Required, c =>
        {
            var err = Save(c, out var b);
            return Api.Ok(err == null
                ? new { Status = 1, ErrorMsg = (string)null, b.BookingCode, b.PaymentId, TongTien = Total(s, b), SoVe = b.TicketIds.Count, ThoiHanThanhToan = b.ExpiresAt }
                : new { Status = 0, ErrorMsg = err, BookingCode = c.In.BookingPerson?.BookingCode, PaymentId = 0L, TongTien = 0, SoVe = 0, ThoiHanThanhToan = DateTime.MinValue });
        });

        app.Route<XuatVeWebInput>(s, "POST", "/banveold/api/BanVe/XuatVeWeb", Auth.Required, c =>
        {
            if (string.IsNullOrEmpty(c.In.BookingCode) || !s.Bookings.TryGetValue(c.In.BookingCode, out var b))
                return Api.Ok(new { Status = 1, Message = "Không tìm thấy mã đặt chỗ", BookingIns = new List<Ticket>() });
            if (b.PaymentStatus == 4) return Api.Ok(new { Status = 1, Message = "Đơn hàng đã hết thời hạn thanh toán", BookingIns = new List<Ticket>() });
            if (b.PaymentStatus == 0) Issue(c, b, c.In.HinhThucThanhToan, c.In.TachHoaDon);
            return Api.Ok(new { Status = 0, Message = "Xuất vé thành công", BookingIns = TicketsOf(s, b) });
        });

        app.Route<CheckAdultInput>(s, "POST", "/banve/api/MuaVe/CheckAdultTicket", Auth.Optional, c =>
        {
            var err = CheckAdult(s, c.In.AdultTicketID, c.In.Children) ?? (c.In.ReturnChildren.Count > 0 ? CheckAdult(s, c.In.ReturnAdultTicketID, c.In.ReturnChildren) : null);
            if (err != null) return Api.Ok(new { Status = 1, ErrMsg = err });
            foreach (var ch in c.In.Children.Concat(c.In.ReturnChildren)) s.ApprovedChildren.Add(ch.TicketId);
            return Api.Ok(new { Status = 0, ErrMsg = (string)null });
        });

        app.Route<BookingInput>(s, "POST", "/banve/api/MuaVe/UpdatePaymentMethod", Auth.Optional, c =>
        {
            if (string.IsNullOrEmpty(c.In.BookingCode) || !s.Bookings.TryGetValue(c.In.BookingCode, out var b)) return Api.Ok(new { Status = 0, ErrorMsg = "Không tìm thấy mã đặt chỗ" });
            if (b.PaymentStatus != 0) return Api.Ok(new { Status = 0, ErrorMsg = b.PaymentStatus == 4 ? "Đơn hàng đã hết thời hạn thanh toán" : "Đơn hàng đã được thanh toán" });
            var pm = s.Data.PaymentMethods.FirstOrDefault(p => string.Equals(p.CongTT, c.In.CongTT, StringComparison.OrdinalIgnoreCase));
            if (pm == null) return Api.Ok(new { Status = 0, ErrorMsg = "Phương thức thanh toán không hợp lệ" });
            b.CongTT = pm.CongTT;
            b.PaymentId = 9000000 + s.NextId();
            b.ExpiresAt = pm.TraSau ? DateTime.Now.AddHours(s.Data.Settings.ThoiGianGiuVeTraSau) : DateTime.Now.AddMinutes(s.Data.Settings.ThoiGianGiuVeOnline);
            foreach (var t in TicketsOf(s, b)) t.PaymentId = b.PaymentId;
            return Api.Ok(new { Status = 1, ErrorMsg = (string)null, b.BookingCode, b.CongTT, b.PaymentId, b.PaymentStatus, ThoiHanThanhToan = b.ExpiresAt, TongTien = Total(s, b) });
        });

        app.Route<BookingInput>(s, "POST", "/banve/api/MuaVe/GetBookingStatus", Auth.Optional, c =>
        {
            if (string.IsNullOrEmpty(c.In.BookingCode) || !s.Bookings.TryGetValue(c.In.BookingCode, out var b))
            {
                var hist = s.Tickets.Values.Where(t => string.Equals(t.BookingCode, c.In.BookingCode, StringComparison.OrdinalIgnoreCase)).ToList();
                if (hist.Count == 0) return Api.Err("Không tìm thấy mã đặt chỗ");
                return Api.Ok(new { BookingCode = c.In.BookingCode, hist[0].PaymentId, PaymentStatus = hist.All(t => t.Status == 3) ? 3 : hist.Any(t => t.Status == 3) ? 2 : 1, hist[0].CongTT });
            }
            return Api.Ok(new { b.BookingCode, b.PaymentId, b.PaymentStatus, b.CongTT, ThoiHanThanhToan = b.ExpiresAt });
        });
    }

    public static List<Ticket> TicketsOf(State s, Booking b) => b.TicketIds.Select(id => s.Tickets.TryGetValue(id, out var t) && t.BookingCode == b.BookingCode ? t : null).Where(t => t != null).ToList();
    static int Total(State s, Booking b) => TicketsOf(s, b).Sum(t => t.TienThu);

    /// <summary>Discount for the passenger type (the app's own formula: fare times one minus TyLe percent).</summary>
    static int TypeDiscount(PassengerType pt, int giaVe) => (int)(long)Math.Round(giaVe * (1.0 - (pt?.TyLe ?? 100) / 100.0) - 0.0001);

    /// <summary>Every promotion a ticket qualifies for, priced and signed.</summary>
    static IEnumerable<object> Promotions(State s, KmVe v)
    {
        var seat = Trains.SeatOf(v.TicketID);
        var run = Trains.Run(s, seat.RunId);
        if (run == null) yield break;
        var seg = Trains.Search(s, v.MaGaDi, v.MaGaDen, DateTime.TryParse(v.NgayDi, out var d) ? d : run.NgayDi).FirstOrDefault(x => x.RunId == seat.RunId);
        var ct = seg == null ? null : Trains.Coach(s, seg, seat.ToaNo);
        if (ct == null) yield break;
        int giaVe = Trains.Fare(s, seg, Trains.SeatTypeOf(ct, seat)), baoHiem = s.Data.Settings.GiaBaoHiem / 1000;
        var pt = s.PassengerType(v.MaPT) ?? s.PassengerType(1);
        int giamPT = TypeDiscount(pt, giaVe);
        foreach (var p in s.Data.Promotions)
        {
            bool ok = (!p.KhuHoi || (v.IsVeChieuVe && v.RefTicketID != 0))
                && (p.DatTruocNgay == 0 || (seg.NgayDi.Date - DateTime.Now.Date).TotalDays >= p.DatTruocNgay)
                && (p.MaGaDi == null || (p.MaGaDi == seg.GaDi.MaGa && p.MaGaDen == seg.GaDen.MaGa) || (p.MaGaDi == seg.GaDen.MaGa && p.MaGaDen == seg.GaDi.MaGa))
                && (p.MaPT.Count == 0 || p.MaPT.Contains(pt.MaPT));
            if (!ok) continue;
            int basis = giaVe - giamPT;
            int giamTG = p.LoaiDC == 1 ? (int)Math.Round(basis * p.GiaTriDC / 100.0) : Math.Min(p.GiaTriDC, basis);
            int tienThu = giaVe - giamPT - giamTG + baoHiem;
            yield return new
            {
                TicketID = v.TicketID, p.TenKhuyenMai, MoTa = p.NoiDungKhuyenMai, p.NoiDungKhuyenMai, SoTienGiam = giamTG, IsShowChiTietKhuyenMai = true, IsShowTraVe = false,
                CalcKhuyenMai = new { GiaVe = giaVe, GiamGiaPT = giamPT, GiamGiaTG = giamTG, BaoHiem = baoHiem, TienThu = tienThu, Signature = s.Sign(v.TicketID, giamTG, tienThu) },
                ListKhuyenMaiIDApDung = new[] { new { p.MasterID, p.DetailID, GiaTriDC = (double)p.GiaTriDC, p.LoaiDC, SoTienGiam = giamTG, p.TenKhuyenMai, p.NoiDungKhuyenMai } },
                ListKhuyenMaiDetailTraVe = Array.Empty<object>(),
            };
        }
    }

    /// <summary>Checks the buyer and every passenger against the seats this booking holds; prices come from the server.</summary>
    static string Save(Call<SaveBookingInput> c, out Booking booking)
    {
        var s = c.S;
        booking = null;
        var p = c.In.BookingPerson;
        if (p == null || string.IsNullOrEmpty(p.BookingCode) || !s.SearchCodes.ContainsKey(p.BookingCode)) return "Mã đặt chỗ không hợp lệ";
        if (s.Bookings.ContainsKey(p.BookingCode)) return "Mã đặt chỗ đã được lưu";
        if (string.IsNullOrWhiteSpace(p.HoTen) || p.HoTen.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length < 2) return "Họ tên người mua phải có 2 từ trở lên";
        if (string.IsNullOrWhiteSpace(p.SoGiayTo)) return "Thiếu số giấy tờ người mua";
        if (string.IsNullOrWhiteSpace(p.Mobile) || !System.Text.RegularExpressions.Regex.IsMatch(p.Mobile.Trim(), @"^\+?\d{9,12}$")) return "Số điện thoại người mua không hợp lệ";
        if (!string.IsNullOrWhiteSpace(p.Email) && !System.Text.RegularExpressions.Regex.IsMatch(p.Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return "Email người mua không hợp lệ";
        if (c.In.HanhKhachs == null || c.In.HanhKhachs.Count == 0) return "Chưa có hành khách";
        if (c.In.HanhKhachs.Select(h => h.TicketId).Distinct().Count() != c.In.HanhKhachs.Count) return "Một chỗ chỉ được bán cho một hành khách";
        var now = DateTime.Now;
        var tickets = new List<Ticket>();
        foreach (var h in c.In.HanhKhachs)
        {
            var seat = Trains.SeatOf(h.TicketId);
            if (!s.Holds.TryGetValue(h.TicketId, out var hold) || !hold.BookingCode.Equals(p.BookingCode, StringComparison.OrdinalIgnoreCase) || hold.Expiry <= now)
                return $"Chỗ {seat.ChoSo} toa {seat.ToaNo} đã hết thời gian giữ chỗ, vui lòng chọn lại vé";
            if (string.IsNullOrWhiteSpace(h.HoTen) || h.HoTen.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length < 2) return "Họ tên người đi tàu phải có 2 từ trở lên";
            if (string.IsNullOrWhiteSpace(h.SoGiayTo)) return "Số giấy tờ người đi tàu không được để trống";
            var pt = s.PassengerType(h.MaPT);
            if (pt == null) return "Đối tượng hành khách không hợp lệ";
            var seg = Trains.Segment(s, hold.DMTauId);
            var ct = Trains.Coach(s, seg, seat.ToaNo);
            var loai = Trains.SeatTypeOf(ct, seat);
            int giaVe = Trains.Fare(s, seg, loai), baoHiem = s.Data.Settings.GiaBaoHiem / 1000, giamPT = TypeDiscount(pt, giaVe);
            int giamTG = 0;
            if (h.GiamGiaTG > 0 && h.Signature != null && h.Signature == s.Sign(h.TicketId, h.GiamGiaTG, giaVe - giamPT - h.GiamGiaTG + baoHiem)) giamTG = h.GiamGiaTG;
            var gate = s.GateOf(c.User);
            tickets.Add(new Ticket
            {
                TicketId = h.TicketId, BookingCode = p.BookingCode, Status = 5, MaCT = gate?.MaCT ?? (seg.GaDi.Km < 700 ? "KHN" : "KSG"), MacTau = seg.Train.MacTau,
                DMTauId = seg.DMTauId, DMTauVLId = seg.RunId, DMToaVLId = seat.ToaNo, DMChoVLId = seat.ChoId, NgayXP = seg.NgayXP, NgayDi = seg.NgayDi, NgayDen = seg.NgayDen,
                GioDi = seg.NgayDi.ToString("HH:mm"), GioDen = seg.NgayDen.ToString("HH:mm"), MaGaDi = seg.GaDi.MaGa, MaGaDen = seg.GaDen.MaGa, TenGaDi = seg.GaDi.TenGa,
                TenGaDen = seg.GaDen.TenGa, ToaSo = seat.ToaNo.ToString(), ChoSo = seat.ChoSo, ToaXe = ct.ToaXe, LoaiCho = loai, TenLoaiCho = s.SeatType(loai)?.DienGiai,
                HoTen = h.HoTen.Trim(), SoGiayTo = h.SoGiayTo.Trim(), MaPT = pt.MaPT, TenDoiTuong = pt.TenPT, GiaVe = giaVe, GiamGiaPT = giamPT, GiamGiaTG = giamTG,
                BaoHiem = baoHiem, TienThu = giaVe - giamPT - giamTG + baoHiem, IsVeChieuVe = h.IsVeChieuVe, RefTicketID = h.RefTicketID, NgayBan = now,
                NguoiBan = c.User.UserName, Signature = giamTG > 0 ? h.Signature : null,
            });
        }
        if (tickets.All(t => t.MaPT == 2) && !tickets.All(t => s.ApprovedChildren.Contains(t.TicketId)))
            return "Vé trẻ em phải đi kèm vé người lớn, vui lòng nhập mã vé người lớn";
        var pm = s.Data.PaymentMethods.FirstOrDefault(x => string.Equals(x.CongTT, c.In.CongTT, StringComparison.OrdinalIgnoreCase)) ?? s.Data.PaymentMethods.FirstOrDefault(x => x.TraSau);
        booking = new Booking
        {
            BookingCode = p.BookingCode, Person = p, CongTT = pm?.CongTT ?? "PAYLATER", Seller = c.User.UserName, PaymentId = 9000000 + s.NextId(), CreatedAt = now,
            ExpiresAt = pm?.TraSau == false ? now.AddMinutes(s.Data.Settings.ThoiGianGiuVeOnline) : now.AddHours(s.Data.Settings.ThoiGianGiuVeTraSau),
        };
        foreach (var t in tickets)
        {
            t.PaymentId = booking.PaymentId;
            s.Tickets[t.TicketId] = t;
            s.Holds.Remove(t.TicketId);
            booking.TicketIds.Add(t.TicketId);
            SeatEvents.Raise(t.TicketId, SeatEvents.DaBan, 0);
        }
        s.Bookings[booking.BookingCode] = booking;
        return null;
    }

    /// <summary>Cash received at the gate: the booking is paid, its tickets issued with their PDF links and invoice(s).</summary>
    static void Issue(Call<XuatVeWebInput> c, Booking b, int hinhThuc, bool tach)
    {
        var s = c.S;
        var now = DateTime.Now;
        b.PaymentStatus = 1;
        b.PaidAt = now;
        var tickets = TicketsOf(s, b);
        foreach (var group in tach ? tickets.Select(t => new List<Ticket> { t }) : new[] { tickets })
        {
            int tong = group.Sum(t => t.TienThu) * 1000, bh = group.Sum(t => t.BaoHiem) * 1000;
            var maCT = group[0].MaCT;
            var gate = s.GateOf(c.User);
            var inv = new Invoice
            {
                Id = 5000000 + s.NextId(), NguoiMua = b.Person.HoTen, CongTy = b.Person.CongTy, DiaChi = b.Person.DiaChi, MST = b.Person.MST, SoGiayTo = b.Person.SoGiayTo,
                Email = b.Person.Email, SoDienThoai = b.Person.Mobile, BookingCode = b.BookingCode, NgayChungTu = now, UpdatedTime = now, TongPhiBaoHiem = bh, TongTienThu = tong,
                TongGiaChuaThue = (int)Math.Round((tong - bh) / 1.08), TongSoLuong = group.Count, HinhThucThanhToan = hinhThuc, LoaiHoaDon = 1, MaNV = c.User.UserName,
                MaCV = gate?.MaCV, MaCT = maCT, SoHoaDon = (s.Invoices.Count + 1).ToString("D7"), KyHieuHoaDon = $"1K{now:yy}T{(maCT == "KHN" ? "AA" : "SG")}",
                NgayKyHoaDon = now, Status = 1, RefID = State.RandomCode(10), TachHoaDon = (byte)(tach ? 1 : 0),
            };
            inv.TongThueGTGT = tong - bh - inv.TongGiaChuaThue;
            inv.MasterIdGoc = inv.Id;
            s.Invoices[inv.Id] = inv;
            b.InvoiceId = inv.Id;
            foreach (var t in group)
            {
                t.Status = 1;
                t.NgayBan = now;
                t.InvoiceMasterId = inv.Id;
                t.PDFUrl = $"{c.BaseUrl}banve/ve/{t.TicketId}.pdf";
            }
        }
    }

    static string CheckAdult(State s, long adultId, List<ChildInput> children)
    {
        if (children == null || children.Count == 0) return "Không có vé trẻ em cần kiểm tra";
        if (!s.Tickets.TryGetValue(adultId, out var a) || a.Status != 1) return $"Mã vé người lớn {adultId} không tồn tại hoặc chưa được xuất";
        if (a.MaPT == 2) return $"Vé {adultId} không phải vé người lớn";
        foreach (var ch in children)
            if (Trains.SeatOf(ch.TicketId).RunId != a.DMTauVLId) return $"Vé người lớn {adultId} không cùng chuyến tàu với vé trẻ em";
        return null;
    }
}
