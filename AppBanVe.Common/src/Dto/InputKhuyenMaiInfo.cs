/*
 * Booking part of a promotion query, sent as InputKhuyenMaiOnly.InputKhuyenMaiInfo.
 */
namespace AppBanVe.Common.Dto
{
    public class InputKhuyenMaiInfo
    {
        public string KenhBanVe { get; set; }
        public string MaCV { get; set; }
        public string BookingCode { get; set; }
    }
}
