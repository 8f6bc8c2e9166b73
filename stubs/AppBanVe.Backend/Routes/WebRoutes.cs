// Backend stand-in for the railway's public website: the help page (#/huongdan) and the transaction page
// (#/thongtingiaodich?bookingCode=..&email=..&mobile=..) the app links to, as plain HTML.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace AppBanVe.Backend;

public static class WebRoutes
{
    public static void Map(WebApplication app, State s)
    {
        // The app's links carry the page in the fragment; a line of script turns it into a path the server can read.
        // "/web" and "/web/" are one route; the page's relative links need the slash.
        app.MapGet("/web/", (HttpRequest r) => !r.Path.Value.EndsWith('/') ? Results.Redirect("/web/") : Api.Page("Hướng dẫn bán vé",
            "<script>var h=location.hash;if(h.indexOf('#/thongtingiaodich')===0)location.replace('thongtingiaodich'+h.substring(18));</script>" +
            "<h2 id=\"huongdan\">Hướng dẫn</h2><ol><li>Chọn ga đi, ga đến và ngày đi, bấm Tìm kiếm.</li><li>Chọn tàu, chọn toa và chạm vào chỗ trống để giữ chỗ (tối đa 4 chỗ, giữ trong thời gian quy định).</li>" +
            "<li>Nhập thông tin hành khách và người mua, chọn khuyến mại nếu có.</li><li>Thu đủ tiền của khách rồi xác nhận để hệ thống xuất vé.</li>" +
            "<li>Khách tải vé điện tử theo mã đặt chỗ cùng email hoặc số điện thoại.</li></ol>" +
            "<form action=\"thongtingiaodich\"><label>Mã đặt chỗ <input name=\"bookingCode\"></label> <label>Email <input name=\"email\"></label> <label>Điện thoại <input name=\"mobile\"></label> <button>Tra cứu giao dịch</button></form>"));

        app.MapGet("/web/thongtingiaodich", (HttpRequest r) =>
        {
            lock (s.Sync)
            {
                var (p, tickets, err) = MyTicketRoutes.Lookup(s, new MyTicketRoutes.LookupInput { BookingCode = r.Query["bookingCode"], Email = r.Query["email"], Mobile = r.Query["mobile"] });
                if (err != null) return Api.Page("Thông tin giao dịch", $"<p>{Api.Html(err)}</p>");
                var rows = tickets.Select(t => $"<tr><td>{t.TicketId}</td><td>{Api.Html(t.HoTen)}</td><td>{Api.Html(t.MacTau)}</td><td>{t.NgayDi:dd/MM/yyyy HH:mm}</td>" +
                    $"<td>{Api.Html(t.TenGaDi)} - {Api.Html(t.TenGaDen)}</td><td>Toa {Api.Html(t.ToaSo)} chỗ {t.ChoSo}</td><td>{t.TienThu * 1000:N0} đ</td>" +
                    $"<td>{(t.Status == 1 && t.PDFUrl != null ? $"<a href=\"{Api.Html(t.PDFUrl)}\">Tải vé</a>" : t.Status == 3 ? "Đã trả" : "Chờ xuất vé")}</td></tr>");
                return Api.Page("Thông tin giao dịch",
                    $"<p>Mã đặt chỗ: {Api.Html(p.BookingCode)} - Người mua: {Api.Html(p.HoTen)} - Email: {Api.Html(p.Email)} - Điện thoại: {Api.Html(p.Mobile)}</p>" +
                    $"<table border=\"1\"><tr><th>Mã vé</th><th>Hành khách</th><th>Tàu</th><th>Ngày đi</th><th>Hành trình</th><th>Chỗ</th><th>Thành tiền</th><th>Vé</th></tr>{string.Concat(rows)}</table>");
            }
        });
    }
}
