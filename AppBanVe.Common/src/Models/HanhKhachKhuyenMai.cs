namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A promotion line applied to a ticket, sent with the booking.
    /// </summary>
    public class HanhKhachKhuyenMai
    {
        public int MasterID { get; set; }
        public int DetailID { get; set; }
        public decimal GiaTriDC { get; set; }
        public int LoaiDC { get; set; }
        public int SoTienGiam { get; set; }
    }
}
