/*
 * User part of a promotion query, sent as InputKhuyenMaiOnly.InputKhuyenMaiUserInfo.
 */
namespace AppBanVe.Common.Dto
{
    public class InputKhuyenMaiUserInfo
    {
        public int BookingType { get; set; }
        public string VoucherCode { get; set; }
        public string HoiVien { get; set; }
    }
}
