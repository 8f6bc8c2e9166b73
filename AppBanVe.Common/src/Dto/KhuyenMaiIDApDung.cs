namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// One promotion rule that applies to the ticket.
    /// </summary>
    public class KhuyenMaiIDApDung
    {
        public int MasterID { get; set; }
        public int DetailID { get; set; }
        public double GiaTriDC { get; set; }
        public int LoaiDC { get; set; }
        public int SoTienGiam { get; set; }
        public string NoiDungKhuyenMai { get; set; }
    }
}
