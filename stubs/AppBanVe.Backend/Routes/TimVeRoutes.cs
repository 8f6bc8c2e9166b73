// Backend stand-in for the railway's servers: train search, fare table, seat map, seat hold and release
// (BanVe api/MuaVe). Holds are kept per booking code with an expiry and announced through SeatEvents.
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class TimVeRoutes
{
    public class TimKiemTauInput { public string MaGaDi, MaGaDen, BookingCode; public DateTime NgayDi; public string[] LoaiCho; }
    public class TauInput { public string BookingCode; public int DMTauId, DMToaVLId; public string[] LoaiCho; }
    public class VeInput { public long TicketId; public string BookingCode; public int DMTauId, DMToaVLId, DMChoVLId, DMTauVLId; public short Ngay, ChieuDi; }
    public class NhaVeListInput { public List<VeInput> ListVe = new(); }

    public static void Map(WebApplication app, State s)
    {
        app.Route<TimKiemTauInput>(s, "POST", "/banve/api/MuaVe/TimKiemTau", Auth.Required, c =>
        {
            var gaDi = s.Station(c.In.MaGaDi);
            var gaDen = s.Station(c.In.MaGaDen);
            if (gaDi == null || gaDen == null) return Api.Err("Không tìm thấy ga đi hoặc ga đến");
            if (gaDi == gaDen) return Api.Err("Ga đi và ga đến phải khác nhau");
            var code = !string.IsNullOrEmpty(c.In.BookingCode) && s.SearchCodes.ContainsKey(c.In.BookingCode) && !s.Bookings.ContainsKey(c.In.BookingCode)
                ? c.In.BookingCode : NewSearchCode(s);
            var taus = Trains.Search(s, gaDi.MaGa, gaDen.MaGa, c.In.NgayDi).Select(seg => Tau(s, seg, code)).ToList();
            return Api.Ok(new { BookingCode = code, ListTau = taus }, taus.Count == 0 ? "Không có chuyến tàu nào trong ngày" : "Tìm kiếm tàu thành công");
        });

        app.Route<TauInput>(s, "POST", "/banve/api/MuaVe/GetBangGiaVeByTau", Auth.Required, c =>
        {
            var seg = Trains.Segment(s, c.In.DMTauId);
            if (seg == null) return Api.Err("Không tìm thấy tàu");
            var types = seg.Train.Toa.Select(t => s.Data.CoachTypes.First(x => x.ToaXe == t))
                .SelectMany(ct => ct.SoGhePhu > 0 ? ct.LoaiCho.Append("GP") : ct.LoaiCho).Distinct();
            return Api.Ok(new
            {
                DMTauId = seg.DMTauId,
                BangGiaVes = types.Select(t => new { LoaiCho = t, MaLoaiCho = t, DienGiai = s.SeatType(t)?.DienGiai, NhomCho = s.SeatType(t)?.NhomCho, GiaVe = Trains.Fare(s, seg, t) }).ToList(),
            });
        });

        app.Route<TauInput>(s, "POST", "/banve/api/MuaVe/TimKiemChoByToaXe", Auth.Required, c =>
        {
            var seg = Trains.Segment(s, c.In.DMTauId);
            var ct = seg == null ? null : Trains.Coach(s, seg, c.In.DMToaVLId);
            if (ct == null) return Api.Err("Không tìm thấy toa xe");
            var seats = Trains.Seats(s, seg, c.In.DMToaVLId).Select(x => SeatDto(s, seg, ct, x, c.In.BookingCode)).ToList();
            return Api.Ok(new
            {
                ChoChinhs = seats.Where(x => !x.IsGhePhu).ToList(),
                ChoPhus = seats.Where(x => x.IsGhePhu).ToList(),
                ChoChinhStatus = seats.Any(x => x.Status.Status == SeatEvents.Empty) ? 1 : 0,
            });
        });

        app.Route<VeInput>(s, "POST", "/banve/api/MuaVe/XinVe", Auth.Required, c =>
        {
            var (seg, err) = Check(s, c.In);
            if (err != null) return Api.Err(err);
            if (s.Bookings.ContainsKey(c.In.BookingCode)) return Api.Err("Đơn hàng đã được lưu, không giữ thêm chỗ được");
            var st = s.Data.Settings;
            var now = DateTime.Now;
            if (seg.NgayDi <= now.AddMinutes(st.ChanBanTruocGio)) return Api.Ok(new { Status = 8, Duration = 0, c.In.TicketId });
            if (seg.NgayDi.Date > now.Date.AddDays(st.SoNgayMoBan)) return Api.Ok(new { Status = 9, Duration = 0, c.In.TicketId });
            var (status, left) = StatusOf(s, c.In.TicketId, c.In.BookingCode);
            if (status == SeatEvents.DaBan) return Api.Ok(new { Status = 2, Duration = 0, c.In.TicketId });
            if (status == SeatEvents.DangXuLy) return Api.Ok(new { Status = 3, Duration = left, c.In.TicketId });
            if (status == SeatEvents.DangGiu) return Api.Ok(new { Status = 1, Duration = left, c.In.TicketId });
            var mine = s.Holds.Count(h => h.Value.BookingCode.Equals(c.In.BookingCode, StringComparison.OrdinalIgnoreCase) && Trains.SeatOf(h.Key).RunId == seg.RunId);
            if (mine >= st.SoChoToiDa) return Api.Err($"Mỗi chuyến tàu chỉ được giữ tối đa {st.SoChoToiDa} chỗ");
            var hold = new Hold { BookingCode = c.In.BookingCode, UserName = c.User.UserName, Expiry = now.AddSeconds(st.ThoiGianGiuVe), DMTauId = seg.DMTauId };
            s.Holds[c.In.TicketId] = hold;
            SeatEvents.Raise(c.In.TicketId, SeatEvents.DangXuLy, st.ThoiGianGiuVe);
            return Api.Ok(new { Status = 1, Duration = st.ThoiGianGiuVe, c.In.TicketId, ThoiHanGiuVe = hold.Expiry }, "Giữ chỗ thành công");
        });

        app.Route<VeInput>(s, "POST", "/banve/api/MuaVe/NhaVe", Auth.Required, c =>
        {
            var (_, err) = Check(s, c.In);
            return err != null ? Api.Err(err) : Api.Ok(new { Status = Release(s, c.In), c.In.TicketId });
        });

        app.Route<NhaVeListInput>(s, "POST", "/banve/api/MuaVe/NhaVeList", Auth.Required, c =>
            Api.Ok(new { Result = (c.In.ListVe ?? new()).Select(v => new { v.TicketId, Status = Check(s, v).Err == null ? Release(s, v) : 0 }).ToList() }));
    }

    static string NewSearchCode(State s)
    {
        string code;
        do code = State.RandomCode(8); while (s.SearchCodes.ContainsKey(code) || s.Bookings.ContainsKey(code));
        s.SearchCodes[code] = DateTime.Now;
        return code;
    }

    /// <summary>The seat named by a hold/release request must lie on the named train, coach and run.</summary>
    static (Segment Seg, string Err) Check(State s, VeInput v)
    {
        var seg = Trains.Segment(s, v.DMTauId);
        if (seg == null) return (null, "Không tìm thấy tàu");
        var seat = Trains.SeatOf(v.TicketId);
        if (!Trains.SeatExists(s, seg, seat) || seat.ToaNo != v.DMToaVLId || seat.ChoId != v.DMChoVLId || (v.DMTauVLId != 0 && v.DMTauVLId != seg.RunId))
            return (seg, "Thông tin chỗ không hợp lệ");
        if (string.IsNullOrEmpty(v.BookingCode) || !s.SearchCodes.ContainsKey(v.BookingCode)) return (seg, "Mã đặt chỗ không hợp lệ");
        return (seg, null);
    }

    /// <summary>1 when the seat is free afterwards, 0 when someone else holds it.</summary>
    static int Release(State s, VeInput v)
    {
        if (!s.Holds.TryGetValue(v.TicketId, out var h)) return 1;
        if (!h.BookingCode.Equals(v.BookingCode, StringComparison.OrdinalIgnoreCase)) return 0;
        s.Holds.Remove(v.TicketId);
        SeatEvents.Raise(v.TicketId, SeatEvents.Empty, 0);
        return 1;
    }

    /// <summary>Seat status as the given booking sees it, with the seconds a hold has left.</summary>
    public static (short Status, int Left) StatusOf(State s, long ticketId, string bookingCode)
    {
        if (s.Tickets.TryGetValue(ticketId, out var t) && (t.Status == 1 || t.Status == 5)) return (SeatEvents.DaBan, 0);
        if (s.Holds.TryGetValue(ticketId, out var h) && h.Expiry > DateTime.Now)
        {
            var left = (int)Math.Ceiling((h.Expiry - DateTime.Now).TotalSeconds);
            return (string.Equals(h.BookingCode, bookingCode, StringComparison.OrdinalIgnoreCase) ? SeatEvents.DangGiu : SeatEvents.DangXuLy, left);
        }
        return (SeatEvents.Empty, 0);
    }

    public class ChoStatus { public short Status; public long TicketId; public int Duration; }
    public class ChoDto
    {
        public int Id, DMToaXeVatLyId, DMTauVatLyId, DMLoaiChoId, GiaVe, BaoHiem;
        public short ChoSo;
        public string LoaiCho, TenLoaiCho, ToaSo, ToaXe;
        public long TicketId;
        public bool IsGhePhu;
        public ChoStatus Status;
    }

    public static ChoDto SeatDto(State s, Segment seg, CoachType ct, Seat x, string bookingCode)
    {
        var loai = Trains.SeatTypeOf(ct, x);
        var (st, left) = StatusOf(s, x.TicketId, bookingCode);
        if (seg.NgayDi <= DateTime.Now && st == SeatEvents.Empty) st = SeatEvents.Disable;
        return new ChoDto
        {
            Id = x.ChoId, DMToaXeVatLyId = x.ToaNo, DMTauVatLyId = seg.RunId, ChoSo = x.ChoSo, LoaiCho = loai, TenLoaiCho = s.SeatType(loai)?.DienGiai,
            DMLoaiChoId = s.Data.SeatTypes.FindIndex(t => t.MaLoaiCho == loai) + 1, GiaVe = Trains.Fare(s, seg, loai), BaoHiem = s.Data.Settings.GiaBaoHiem / 1000,
            ToaSo = x.ToaNo.ToString(), ToaXe = ct.ToaXe, TicketId = x.TicketId, IsGhePhu = x.IsExtra,
            Status = new ChoStatus { Status = st, TicketId = x.TicketId, Duration = left },
        };
    }

    /// <summary>One train of a search answer (the app's DMTau) with its coaches (DMToaXeVatLy, seats not yet loaded).</summary>
    static object Tau(State s, Segment seg, string code)
    {
        var departed = seg.NgayDi <= DateTime.Now;
        var toaXes = seg.Train.Toa.Select((t, i) =>
        {
            var ct = Trains.Coach(s, seg, i + 1);
            var free = departed ? 0 : Trains.Seats(s, seg, i + 1).Count(x => StatusOf(s, x.TicketId, code).Status == SeatEvents.Empty);
            return new
            {
                Id = i + 1, DMTauVatLyId = seg.RunId, ToaNo = i + 1, ToaSo = (i + 1).ToString(), ToaXe = ct.ToaXe, TenToa = ct.TenToa, ct.NhomChoWeb,
                ListLoaiCho = ct.LoaiCho, ToaXeStatus = free > 0 ? 1 : 0, SoChoTrong = free, SoCho = ct.SoCho + ct.SoGhePhu,
            };
        }).ToList();
        return new
        {
            Id = seg.DMTauId, DMTauVatLyId = seg.RunId, seg.Train.MacTau, MaGaDi = seg.GaDi.MaGa, MaGaDen = seg.GaDen.MaGa, TenGaDi = seg.GaDi.TenGa,
            TenGaDen = seg.GaDen.TenGa, GaDiKM = seg.GaDi.Km, GaDenKM = seg.GaDen.Km, seg.NgayXP, seg.NgayDi, seg.NgayDen, GioDi = seg.NgayDi.TimeOfDay,
            GioDen = seg.NgayDen.TimeOfDay, seg.Ngay, ThoiGianDiTau = Trains.Duration(seg.NgayDen - seg.NgayDi), TongChoCon = toaXes.Sum(x => x.SoChoTrong),
            ToaXes = toaXes,
        };
    }
}
