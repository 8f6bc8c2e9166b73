// Backend stand-in for the railway's servers: other receipts and payments at a ticket gate (CuaVe api/vebosung,
// api/trave, api/Invoice) and their report (ReportWeb api/reportdt01/DT01M6).
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace AppBanVe.Backend;

public static class VeBoSungRoutes
{
    public class TicketInput { public long TicketID; }
    public class InvoiceInput { public long InvoiceMasterID; }
    public class IdInput { public long ID; }
    public class InsertInput { public VeBoSungItem VeBoSung; public LoaiVeBoSung LoaiVeBoSung; public short HinhThucThanhToan; public bool IsTaoHoaDon; public long InvoiceMasterIDGoc, TicketID; }
    public class ReportInput { public DateTime NgayBatDau, NgayKetThuc; public string Loai, MaDV, MaCV; }

    public static void Map(WebApplication app, State s)
    {
        app.Route<JObject>(s, "GET", "/cuave/api/vebosung/GetLoaiVeBoSungList", Auth.Required, c => Api.Ok(s.Data.LoaiVeBoSung));

        app.Route<TicketInput>(s, "POST", "/cuave/api/trave/GetVeBanByTicketId", Auth.Required, c =>
        {
            var t = s.Tickets.GetValueOrDefault(c.In.TicketID);
            return t == null || t.Status == 5 ? Api.Ok(new { VeBan = (Ticket)null }, "Không tìm thấy vé") : Api.Ok(new { VeBan = t });
        });

        app.Route<InvoiceInput>(s, "POST", "/cuave/api/Invoice/GetInvoiceMasterByID", Auth.Required, c =>
        {
            var inv = s.Invoices.GetValueOrDefault(c.In.InvoiceMasterID);
            return Api.Ok(new { InvoiceMaster = inv }, inv == null ? "Không tìm thấy hóa đơn" : "Thành công");
        });

        app.Route<InsertInput>(s, "POST", "/cuave/api/vebosung/InsertVeBoSung", Auth.Required, c =>
        {
            var err = Insert(c, out var item);
            return err != null ? Api.Ok(new { VeBoSungID = 0L, Message = err, RefID = (string)null }, err)
                : Api.Ok(new { VeBoSungID = item.ID, Message = "Tạo chứng từ thu chi khác thành công", item.RefID });
        });

        app.Route<IdInput>(s, "POST", "/cuave/api/vebosung/GetVeBSByID", Auth.Required, c =>
            Api.Ok(new { VeBoSung = s.VeBoSung.GetValueOrDefault(c.In.ID) }));

        app.Route<ReportInput>(s, "POST", "/reportweb/api/reportdt01/DT01M6", Auth.Required, c =>
        {
            var gates = s.Data.Gates.Where(g => string.IsNullOrEmpty(c.In.MaCV) ? string.IsNullOrEmpty(c.In.MaDV) || g.MaDV == c.In.MaDV : g.MaCV == c.In.MaCV).Select(g => g.MaCV).ToHashSet();
            var loai = (c.In.Loai ?? "").Trim().ToUpperInvariant() switch { "1" or "THU" => 1, "2" or "CHI" => 2, _ => 0 };
            var items = s.VeBoSung.Values
                .Where(v => v.NgayCT.Date >= c.In.NgayBatDau.Date && v.NgayCT.Date <= c.In.NgayKetThuc.Date && gates.Contains(v.MaCV) && (loai == 0 || v.LoaiThuChi == loai))
                .OrderBy(v => v.NgayCT)
                .Select(v => new
                {
                    ID = (int)v.ID, v.NgayCT, v.LyDo, SoTien = (v.TienThu ?? 0) * 1000, SoVe = v.SoVe ?? 0, v.MaCV, TicketID = (int?)null, TicketIDText = v.TicketID?.ToString(),
                    v.MacTau, NgayXP = string.IsNullOrEmpty(v.MacTau) ? (DateTime?)null : v.NgayXP, LoaiThuChi = v.LoaiThuChi == 2 ? "Chi" : "Thu", TenLoaiVeBS = v.TenLoai,
                    v.MaNV, v.TenNV, v.SoCT,
                }).ToList();
            return Api.Ok(new { Data = items });
        });
    }

    static string Insert(Call<InsertInput> c, out VeBoSungItem item)
    {
        var s = c.S;
        var v = item = c.In.VeBoSung;
        if (!c.User.Roles.Contains("G10")) return "Tài khoản không có quyền lập chứng từ thu chi khác";
        var gate = s.GateOf(c.User);
        if (gate == null) return "Nhân viên chưa được phân công cửa vé";
        var loai = s.Data.LoaiVeBoSung.FirstOrDefault(l => l.MaLoai == (c.In.LoaiVeBoSung?.MaLoai ?? v?.MaLoai ?? 0));
        if (item == null || loai == null) return "Vui lòng chọn nội dung điều chỉnh";
        if (!(item.SoVe > 0)) return "Vui lòng nhập số vé";
        if (!(item.TienThu > 0)) return "Vui lòng nhập tiền thu";
        if (item.TienThu > 2100000) return "Số tiền thu/chi vượt quá giá trị 2 tỷ 1";
        if (string.IsNullOrWhiteSpace(item.NguoiMua)) return "Vui lòng nhập họ tên người mua";
        if (string.IsNullOrWhiteSpace(item.LyDo)) return "Vui lòng nhập lý do";
        Invoice goc = null;
        var ticketId = c.In.TicketID > 0 ? c.In.TicketID : item.TicketID ?? 0;
        if (ticketId > 0)
        {
            if (!s.Tickets.TryGetValue(ticketId, out var t) || t.Status == 5) return "Không có vé nhập bổ sung điều chỉnh này trên hệ thống";
            goc = s.Invoices.GetValueOrDefault(t.InvoiceMasterId);
            if (goc == null) return "Không có số hóa đơn này của vé nhập bổ sung điều chỉnh";
            if (string.IsNullOrEmpty(goc.SoHoaDon) && goc.MaCT == "KHN") return "Hóa đơn cho mã vé nhập bổ sung chưa được xuất (chưa có số hóa đơn)";
            if (item.TienThu > goc.TongTienThu / 1000) return "Tiền điều chỉnh lớn hơn hóa đơn gốc";
        }
        var now = DateTime.Now;
        item.ID = s.NextId();
        item.TicketID = ticketId > 0 ? ticketId : null;
        item.NgayCT = now; item.NgayTH = now; item.NgayXV = now;
        item.MaCT = gate.MaCT; item.MaCV = gate.MaCV; item.MaNV = c.User.UserName; item.TenNV = c.User.TenNV;
        item.MaLoai = loai.MaLoai; item.TenLoai = loai.TenLoai; item.LoaiThuChi = loai.Loai; item.HinhThucThanhToan = c.In.HinhThucThanhToan;
        item.InvoiceMasterIDGoc = goc?.Id ?? c.In.InvoiceMasterIDGoc;
        item.SoCT = "BS" + item.ID;
        if (string.IsNullOrEmpty(item.MacTau)) item.NgayXP = new DateTime(1900, 1, 1);
        if (c.In.IsTaoHoaDon)
        {
            var inv = new Invoice
            {
                Id = 5000000 + s.NextId(), NguoiMua = item.NguoiMua, CongTy = item.CongTy, DiaChi = item.DiaChi, MST = item.MST, SoGiayTo = item.GiayTo, NgayChungTu = now,
                UpdatedTime = now, TongTienThu = item.TienThu.Value * 1000, TongSoLuong = item.SoVe, HinhThucThanhToan = item.HinhThucThanhToan, LoaiHoaDon = loai.Loai == 2 ? 3 : 2,
                MaNV = item.MaNV, MaCV = item.MaCV, MaCT = item.MaCT, Status = 1, RefID = State.RandomCode(10), MasterIdGoc = goc?.Id, SoHoaDonGoc = goc?.SoHoaDon,
                SoHDGoc = goc?.SoHoaDon, KyHieuHDGoc = goc?.KyHieuHoaDon, NgayHDGoc = goc?.NgayKyHoaDon, MaBienBan = item.SoCT, BookingCode = goc?.BookingCode,
            };
            inv.TongGiaChuaThue = (int)Math.Round(inv.TongTienThu / 1.08);
            inv.TongThueGTGT = inv.TongTienThu - inv.TongGiaChuaThue;
            s.Invoices[inv.Id] = inv;
            item.RefID = inv.RefID;
        }
        s.VeBoSung[item.ID] = item;
        return null;
    }
}
