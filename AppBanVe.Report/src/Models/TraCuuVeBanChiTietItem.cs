/*
 * Holds one detailed sold-ticket row. TienThuText multiplies TienThu by 1000, so 125 reads
 * "125,000 đ" with the current culture's separator, while zero or below reads "0 đ".
 */
using System;

namespace AppBanVe.Report.Models
{
    public class TraCuuVeBanChiTietItem
    {
        public long TicketID { get; set; }
        public string HoTen { get; set; }
        public string GiayTo { get; set; }
        public string TenLoaiCho { get; set; }
        public int TienThu { get; set; }
        public string TienThuText => (TienThu > 0 ? (TienThu * 1000).ToString("#,###,###") : "0") + " đ";
        public DateTime NgayBan { get; set; }
        public string MacTau { get; set; }
        public int ToaSo { get; set; }
        public string ChoSo { get; set; }
    }
}
