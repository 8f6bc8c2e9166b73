// Backend stand-in for the railway's servers: booking look-up (api/MuaVe/GetBookingInfos), the e-ticket PDFs,
// the invoice sites (hoadonhn / hoadonsg) and online ticket return (api/TraVeOnline).
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppBanVe.Backend;

public static class MyTicketRoutes
{
    public class LookupInput { public string BookingCode, Mobile, Email; }
    public class ReturnInput { public string BookingCode, Mobile, Email; public List<long> ListTicketId = new(); public int YeuCauId; }

    public static void Map(WebApplication app, State s)
    {
        app.Route<LookupInput>(s, "POST", "/banve/api/MuaVe/GetBookingInfos", Auth.Optional, c =>
        {
            var (person, tickets, err) = Lookup(s, c.In);
            return err != null ? Api.Err(err) : Api.Ok(new { BookingPerson = person, BookingInfos = tickets.Select(AppTicket).ToList() });
        });

        app.Route<LookupInput>(s, "GET", "/banve/api/TraVeOnline/GetVeTraOnline", Auth.Optional, c =>
        {
            var (person, tickets, err) = Lookup(s, c.In);
            if (err != null) return Api.Err(err);
            var ves = tickets.Select(t => { var (fee, why) = ReturnFee(t); return new { Ve = t, fee, why }; }).ToList();
            return Api.Ok(new
            {
                BookingPerson = person,
                BookingInfos = ves.Select(v => new
                {
                    v.Ve.TicketId, v.Ve.BookingCode, v.Ve.MacTau, v.Ve.NgayXP, v.Ve.NgayDi, v.Ve.GioDi, v.Ve.TenGaDi, v.Ve.TenGaDen, v.Ve.ToaSo, v.Ve.ChoSo,
                    v.Ve.TenLoaiCho, v.Ve.HoTen, v.Ve.SoGiayTo, v.Ve.GiayTo, v.Ve.TenDoiTuong, v.Ve.TienThu, v.Ve.Status, v.Ve.InvoiceMasterId,
                    CoTheTra = v.why == null, LePhi = v.why == null ? v.fee : 0, TienTra = v.why == null ? v.Ve.TienThu - v.fee : 0, LyDoKhongTra = v.why,
                }).ToList(),
            });
        });

        app.Route<ReturnInput>(s, "POST", "/banve/api/TraVeOnline/NewRequestTraVe", Auth.Optional, c =>
        {
            var (person, tickets, err) = Lookup(s, new LookupInput { BookingCode = c.In.BookingCode, Mobile = c.In.Mobile, Email = c.In.Email });
            if (err != null) return Api.Ok(new { Status = 0, Message = err });
            var ids = c.In.ListTicketId.Distinct().ToList();
            if (ids.Count == 0) return Api.Ok(new { Status = 0, Message = "Chưa chọn vé cần trả" });
            var req = new ReturnRequest { YeuCauId = (int)s.NextId(), BookingCode = c.In.BookingCode, NguoiTra = person.HoTen, CreatedAt = DateTime.Now, ExpiresAt = DateTime.Now.AddMinutes(10) };
            foreach (var id in ids)
            {
                var t = tickets.FirstOrDefault(x => x.TicketId == id);
                if (t == null) return Api.Ok(new { Status = 0, Message = $"Vé {id} không thuộc mã đặt chỗ {c.In.BookingCode}" });
                var (fee, why) = ReturnFee(t);
                if (why != null) return Api.Ok(new { Status = 0, Message = $"Vé {id}: {why}" });
                req.TicketIds.Add(id);
                req.TongTienVe += t.TienThu;
                req.TongLePhi += fee;
            }
            req.TongTienTra = req.TongTienVe - req.TongLePhi;
            s.Returns[req.YeuCauId] = req;
            return Api.Ok(new { Status = 1, Message = "Tạo yêu cầu trả vé thành công", req.YeuCauId, req.TongTienVe, req.TongLePhi, req.TongTienTra, ThoiHanXacNhan = req.ExpiresAt });
        });

        app.Route<ReturnInput>(s, "POST", "/banve/api/TraVeOnline/ConfirmRequestTraVe", Auth.Optional, c =>
        {
            if (!s.Returns.TryGetValue(c.In.YeuCauId, out var req) || (c.In.BookingCode != null && !req.BookingCode.Equals(c.In.BookingCode, StringComparison.OrdinalIgnoreCase)))
                return Api.Ok(new { Status = 0, Message = "Không tìm thấy yêu cầu trả vé" });
            if (req.Confirmed) return Api.Ok(new { Status = 0, Message = "Yêu cầu trả vé đã được xác nhận trước đó" });
            if (req.ExpiresAt <= DateTime.Now) return Api.Ok(new { Status = 0, Message = "Yêu cầu trả vé đã hết hạn, vui lòng tạo lại" });
            var now = DateTime.Now;
            foreach (var id in req.TicketIds)
            {
                var t = s.Tickets[id];
                var (fee, why) = ReturnFee(t);
                if (why != null) return Api.Ok(new { Status = 0, Message = $"Vé {id}: {why}" });
            }
            foreach (var id in req.TicketIds)
            {
                var t = s.Tickets[id];
                t.LePhi = ReturnFee(t).Fee;
                t.TienTra = t.TienThu - t.LePhi;
                t.Status = 3;
                t.NgayTra = now;
                SeatEvents.Raise(id, SeatEvents.Empty, 0);
            }
            if (s.Bookings.TryGetValue(req.BookingCode, out var b))
                b.PaymentStatus = CheckOutRoutes.TicketsOf(s, b).All(t => t.Status == 3) ? 3 : 2;
            req.Confirmed = true;
            req.MaBBTraVe = (int)s.NextId();
            return Api.Ok(new { Status = 1, Message = "Trả vé thành công", req.YeuCauId, req.MaBBTraVe, req.NguoiTra, NgayTra = now, req.TongTienVe, req.TongLePhi, req.TongTienTra });
        });

        app.MapGet("/banve/ve/{file}", (string file) =>
        {
            lock (s.Sync)
            {
                if (!file.EndsWith(".pdf") || !long.TryParse(file[..^4], out var id) || !s.Tickets.TryGetValue(id, out var t) || t.Status != 1 && t.Status != 3)
                    return Results.NotFound();
                return Results.File(Pdf(TicketLines(s, t)), "application/pdf", $"{id}.pdf");
            }
        });

        app.MapGet("/hoadonhn/", (HttpRequest r) => InvoicePage(s, r, "KHN"));
        app.MapGet("/hoadonsg/", (HttpRequest r) => InvoicePage(s, r, "KSG"));
    }

    /// <summary>A booking by its code, proven by the buyer's phone or e-mail (live bookings, then sold history).</summary>
    public static (BookingPerson, List<Ticket>, string) Lookup(State s, LookupInput i)
    {
        if (string.IsNullOrWhiteSpace(i.BookingCode)) return (null, null, "Chưa nhập mã đặt chỗ");
        if (string.IsNullOrWhiteSpace(i.Mobile) && string.IsNullOrWhiteSpace(i.Email)) return (null, null, "Cần nhập số điện thoại hoặc email người mua");
        BookingPerson person;
        List<Ticket> tickets;
        if (s.Bookings.TryGetValue(i.BookingCode.Trim(), out var b))
        {
            if (b.PaymentStatus == 4) return (null, null, "Đơn hàng đã hết thời hạn thanh toán");
            person = b.Person;
            tickets = CheckOutRoutes.TicketsOf(s, b);
        }
        else
        {
            tickets = s.Tickets.Values.Where(t => string.Equals(t.BookingCode, i.BookingCode.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            var inv = tickets.Select(t => s.Invoices.GetValueOrDefault(t.InvoiceMasterId)).FirstOrDefault(x => x != null);
            if (tickets.Count == 0 || inv == null) return (null, null, "Không tìm thấy mã đặt chỗ");
            person = new BookingPerson { BookingCode = inv.BookingCode, HoTen = inv.NguoiMua, SoGiayTo = inv.SoGiayTo, Email = inv.Email, Mobile = inv.SoDienThoai, CongTy = inv.CongTy, MST = inv.MST, DiaChi = inv.DiaChi };
        }
        bool phone = !string.IsNullOrWhiteSpace(i.Mobile) && Digits(i.Mobile) == Digits(person.Mobile);
        bool mail = !string.IsNullOrWhiteSpace(i.Email) && string.Equals(i.Email.Trim(), person.Email?.Trim(), StringComparison.OrdinalIgnoreCase);
        if (!phone && !mail) return (null, null, "Thông tin người mua không khớp với mã đặt chỗ");
        return (person, tickets, null);
    }

    /// <summary>A ticket as the app's list reads it: its passenger type text and whether it was returned.</summary>
    static JObject AppTicket(Ticket t)
    {
        var o = JObject.FromObject(t, JsonSerializer.Create(Api.Settings));
        o["DoiTuongText"] = t.TenDoiTuong;
        o["IsShowMesageTraVe"] = t.Status == 3;
        return o;
    }

    static string Digits(string x) => new string((x ?? "").Where(char.IsDigit).ToArray()).TrimStart('0');

    /// <summary>Return fee (thousand VND): 10% from 24 h before departure, 20% from 4 h; none later.</summary>
    public static (int Fee, string Why) ReturnFee(Ticket t)
    {
        if (t.Status != 1) return (0, t.Status == 3 ? "Vé đã được trả" : "Vé chưa được xuất");
        var hours = (t.NgayDi - DateTime.Now).TotalHours;
        if (hours < 4) return (0, "Đã quá thời hạn trả vé (trước giờ tàu chạy 4 giờ)");
        return (Math.Max(10, (int)Math.Round(t.TienThu * (hours >= 24 ? 0.10 : 0.20))), null);
    }

    static IResult InvoicePage(State s, HttpRequest r, string maCT)
    {
        string id = r.Query["id"];
        var site = maCT == "KHN" ? "Tra cứu hóa đơn - Vận tải Miền Bắc" : "Tra cứu hóa đơn - Vận tải Miền Nam";
        var form = "<form method=\"get\"><label>Mã vé <input name=\"id\"></label> <button>Tra cứu</button></form>";
        if (string.IsNullOrEmpty(id)) return Api.Page(site, form);
        lock (s.Sync)
        {
            Invoice inv = null;
            if (long.TryParse(id, out var tid) && s.Tickets.TryGetValue(tid, out var t)) inv = s.Invoices.GetValueOrDefault(t.InvoiceMasterId);
            if (inv == null || inv.MaCT != maCT) return Api.Page(site, "<p>Không tìm thấy hóa đơn.</p>" + form);
            if (string.IsNullOrEmpty(inv.SoHoaDon)) return Api.Page(site, $"<p>Hóa đơn của mã đặt chỗ {Api.Html(inv.BookingCode)} chưa được phát hành.</p>");
            var rows = s.Tickets.Values.Where(x => x.InvoiceMasterId == inv.Id).Select(x =>
                $"<tr><td>{x.TicketId}</td><td>{Api.Html(x.HoTen)}</td><td>{Api.Html(x.MacTau)} {x.NgayDi:dd/MM/yyyy HH:mm}</td><td>{Api.Html(x.TenGaDi)} - {Api.Html(x.TenGaDen)}</td><td>{x.TienThu * 1000:N0}</td></tr>");
            return Api.Page(site,
                $"<p>Ký hiệu: {Api.Html(inv.KyHieuHoaDon)} - Số: {Api.Html(inv.SoHoaDon)} - Ngày: {inv.NgayKyHoaDon ?? inv.NgayChungTu:dd/MM/yyyy}</p>" +
                $"<p>Người mua: {Api.Html(inv.NguoiMua)} {Api.Html(inv.CongTy)} MST: {Api.Html(inv.MST)}</p><p>Mã đặt chỗ: {Api.Html(inv.BookingCode)} - Mã tra cứu: {Api.Html(inv.RefID)}</p>" +
                $"<table border=\"1\"><tr><th>Mã vé</th><th>Hành khách</th><th>Tàu</th><th>Hành trình</th><th>Thành tiền (đ)</th></tr>{string.Concat(rows)}</table>" +
                $"<p>Tiền chưa thuế: {inv.TongGiaChuaThue:N0} đ - Thuế GTGT: {inv.TongThueGTGT:N0} đ - Bảo hiểm: {inv.TongPhiBaoHiem:N0} đ - Tổng cộng: {inv.TongTienThu:N0} đ</p>");
        }
    }

    static IEnumerable<string> TicketLines(State s, Ticket t) => new[]
    {
        (s.CompanyOf(t.MaCT)?.TenCT ?? "Duong sat") + " - VE DIEN TU / E-TICKET",
        $"Ma ve: {t.TicketId}   Ma dat cho: {t.BookingCode}",
        $"Tau: {t.MacTau}   Toa: {t.ToaSo}   Cho: {t.ChoSo}   ({t.TenLoaiCho})",
        $"Ga di: {t.TenGaDi}   {t.NgayDi:dd/MM/yyyy HH:mm}",
        $"Ga den: {t.TenGaDen}   {t.NgayDen:dd/MM/yyyy HH:mm}",
        $"Hanh khach: {t.HoTen}   Giay to: {t.SoGiayTo}   Doi tuong: {t.TenDoiTuong}",
        $"Gia ve: {t.GiaVe * 1000:N0} d   Giam: {(t.GiamGiaPT + t.GiamGiaTG) * 1000:N0} d   Bao hiem: {t.BaoHiem * 1000:N0} d",
        $"Thanh tien: {t.TienThu * 1000:N0} d   Ngay ban: {t.NgayBan:dd/MM/yyyy HH:mm}",
        t.Status == 3 ? $"Da tra ve: {t.NgayTra:dd/MM/yyyy HH:mm}   Tien tra: {t.TienTra * 1000:N0} d" : null,
    }.Where(l => l != null);

    // Vietnamese letters and their plain letters, one for one (normalisation is not to be had with InvariantGlobalization).
    const string Accented = "àáảãạâầấẩẫậăằắẳẵặèéẻẽẹêềếểễệìíỉĩịòóỏõọôồốổỗộơờớởỡợùúủũụưừứửữựỳýỷỹỵđ";
    const string Plain = "aaaaaaaaaaaaaaaaaeeeeeeeeeeeiiiiiooooooooooooooooouuuuuuuuuuuyyyyyd";

    /// <summary>A one-page PDF (Helvetica, text without diacritics).</summary>
    public static byte[] Pdf(IEnumerable<string> lines)
    {
        static string Ascii(string x)
        {
            var sb = new StringBuilder();
            foreach (var c in x ?? "")
            {
                int k = Accented.IndexOf(char.ToLowerInvariant(c));
                var ch = k < 0 ? c : char.IsUpper(c) ? char.ToUpperInvariant(Plain[k]) : Plain[k];
                if (ch < 128) sb.Append(ch is '(' or ')' or '\\' ? "\\" + ch : ch.ToString());
            }
            return sb.ToString();
        }
        var content = "BT /F1 11 Tf 40 540 Td 16 TL " + string.Concat(lines.Select(l => $"({Ascii(l)}) Tj T* ")) + "ET";
        var objs = new[]
        {
            "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>",
            "<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 600]/Resources<</Font<</F1 4 0 R>>>>/Contents 5 0 R>>",
            "<</Type/Font/Subtype/Type1/BaseFont/Helvetica/Encoding/WinAnsiEncoding>>", $"<</Length {content.Length}>>\nstream\n{content}\nendstream",
        };
        var sbPdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objs.Length; i++) { offsets.Add(sbPdf.Length); sbPdf.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
        int xref = sbPdf.Length;
        sbPdf.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) sbPdf.Append($"{o:D10} 00000 n \n");
        sbPdf.Append($"trailer\n<</Size {objs.Length + 1}/Root 1 0 R>>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(sbPdf.ToString());
    }
}
