/*
 * Holds one customer's sales row: booking, buyer details and ticket count. SoTienBanText shows
 * SoTienBan times 1000, so 2 reads "2,000 đ" with the current culture's separator, and zero or
 * below reads "0 đ".
 */
using System;

namespace AppBanVe.Report.Models
{
    public class TraCuuVeBanKhachHangItem
    {
        public string BookingCode { get; set; }
        public DateTime ThoiGianBan { get; set; }
        public string HoTen { get; set; }
        public string SoGiayTo { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string CongTy { get; set; }
        public string MST { get; set; }
        public string DiaChi { get; set; }
        public int SoVeBan { get; set; }
        public int SoTienBan { get; set; }
        public string SoTienBanText => (SoTienBan > 0 ? (SoTienBan * 1000).ToString("#,###,###") : "0") + " đ";
    }
}
