namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A kind of other receipt or payment; Loai is 1 for a receipt, 2 for a payment.
    /// </summary>
    public class LoaiVeBoSung
    {
        public int MaLoai { get; set; }
        public string TenLoai { get; set; }
        public int Loai { get; set; }
    }
}
