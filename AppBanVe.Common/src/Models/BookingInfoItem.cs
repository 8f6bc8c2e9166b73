using System;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// One ticket of a booking as returned by api/MuaVe/GetBookingInfos. Amounts are in thousands
    /// of dong.
    /// </summary>
    public class BookingInfoItem : BaseModel
    {
        public long TicketId { get; set; }
        public string BookingCode { get; set; }
        public long? PaymentId { get; set; }
        /// <summary>
        /// Ticket state; 5 waits for issue, 6 and 7 are issue errors.
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Company code of the invoice ("KHN" for the Hanoi one).
        /// </summary>
        public string MaCT { get; set; }
        public string PDFUrl { get; set; }
        public string MacTau { get; set; }
        public DateTime NgayDi { get; set; }
        public DateTime NgayXP { get; set; }
        public DateTime NgayBan { get; set; }
        public string GioDi { get; set; }
        public string TenGaDi { get; set; }
        public string TenGaDen { get; set; }
        public string HoTen { get; set; }
        public string DoiTuongText { get; set; }
        public string GiayTo { get; set; }
        public int ToaSo { get; set; }
        public string ChoSo { get; set; }
        public string TenLoaiCho { get; set; }
        public decimal GiaVe { get; set; }
        public decimal TienThu { get; set; }
        public decimal GiaBaoHiem { get; set; }
        /// <summary>
        /// True for a ticket returned by the customer.
        /// </summary>
        public bool IsShowMesageTraVe { get; set; }
        public bool IsDownloadedPDF { get; set; }
        public bool IsShowProgressBar { get; set; }

        public bool IsNotDownloadedPDF
        {
            get { return !IsDownloadedPDF; }
        }

        /// <summary>
        /// A returned ticket has no e-ticket to download.
        /// </summary>
        public bool IsShowIconTicket
        {
            get { return !IsShowMesageTraVe; }
        }

        public string TaiVeText
        {
            get { return IsDownloadedPDF ? "Đã tải vé" : "Chưa tải vé"; }
        }

        public string GiaVeText
        {
            get { return (GiaVe * 1000).ToString("#,###,##0") + " đ"; }
        }

        public string TienThuText
        {
            get { return (TienThu * 1000).ToString("#,###,##0") + " đ"; }
        }

        public string Icon
        {
            get { return "ic_user"; }
        }
    }
}
