// Backend stand-in for the railway's servers: the seller's own sales reports (BanVeOld api/TaiKhoan/TraCuuVeBan*),
// computed from the tickets this staff member issued.
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class ReportRoutes
{
    public class PeriodInput { public DateTime Start, End; public int PageSize, PageNumber; }
    public class BookingInput { public string BookingCode; }

    public static void Map(WebApplication app, State s)
    {
        app.Route<PeriodInput>(s, "POST", "/banveold/api/TaiKhoan/TraCuuVeBanTongHop", Auth.Required, c =>
        {
            if (c.In.End < c.In.Start) return Api.Err("Thời gian kết thúc phải sau thời gian bắt đầu");
            var sold = Sold(s, c.User, c.In).ToList();
            var returned = Mine(s, c.User).Where(t => t.Status == 3 && t.NgayTra >= c.In.Start && t.NgayTra <= c.In.End).ToList();
            return Api.Ok(new { SoVeBan = sold.Count, SoTienBan = sold.Sum(t => t.TienThu), SoVeTra = returned.Count, SoTienTra = returned.Sum(t => t.TienTra) });
        });

        app.Route<PeriodInput>(s, "POST", "/banveold/api/TaiKhoan/TraCuuVeBanKhachHang", Auth.Required, c =>
        {
            var all = Sold(s, c.User, c.In).GroupBy(t => t.BookingCode).Select(g =>
            {
                var p = Person(s, g.Key, g.First());
                return new
                {
                    BookingCode = g.Key, p.HoTen, p.SoGiayTo, p.Email, p.Mobile, p.CongTy, p.MST, p.DiaChi, SoVeBan = g.Count(), SoTienBan = g.Sum(t => t.TienThu),
                    ThoiGianBan = g.Max(t => t.NgayBan),
                };
            }).OrderByDescending(x => x.ThoiGianBan).ToList();
            var page = c.In.PageSize > 0 ? all.Skip(Math.Max(0, c.In.PageNumber - 1) * c.In.PageSize).Take(c.In.PageSize).ToList() : all;
            return Api.Ok(new { KhachHangs = page, TongSoKhachHangs = all.Count });
        });

        app.Route<BookingInput>(s, "POST", "/banveold/api/TaiKhoan/TraCuuVeBanChiTiet", Auth.Required, c =>
        {
            var ves = Mine(s, c.User).Where(t => string.Equals(t.BookingCode, c.In.BookingCode, StringComparison.OrdinalIgnoreCase)).OrderBy(t => t.TicketId).ToList();
            if (ves.Count == 0) return Api.Err("Không tìm thấy vé bán của mã đặt chỗ này");
            return Api.Ok(new
            {
                VeBans = ves.Select(t => new
                {
                    TicketID = t.TicketId, t.BookingCode, t.HoTen, GiayTo = t.SoGiayTo, t.TenLoaiCho, t.TienThu, t.NgayBan, t.MacTau, t.ToaSo, t.ChoSo, t.TenGaDi, t.TenGaDen,
                    t.NgayDi, t.TenDoiTuong, t.Status, t.TienTra,
                }).ToList(),
            });
        });
    }

    static IEnumerable<Ticket> Mine(State s, Account u) =>
        s.Tickets.Values.Where(t => (t.Status == 1 || t.Status == 3) && string.Equals(t.NguoiBan, u.UserName, StringComparison.OrdinalIgnoreCase));

    static IEnumerable<Ticket> Sold(State s, Account u, PeriodInput p) => Mine(s, u).Where(t => t.NgayBan >= p.Start && t.NgayBan <= p.End);

    static BookingPerson Person(State s, string code, Ticket t)
    {
        if (s.Bookings.TryGetValue(code, out var b)) return b.Person;
        var inv = s.Invoices.GetValueOrDefault(t.InvoiceMasterId);
        return new BookingPerson { BookingCode = code, HoTen = inv?.NguoiMua, SoGiayTo = inv?.SoGiayTo, Email = inv?.Email, Mobile = inv?.SoDienThoai, CongTy = inv?.CongTy, MST = inv?.MST, DiaChi = inv?.DiaChi };
    }
}
