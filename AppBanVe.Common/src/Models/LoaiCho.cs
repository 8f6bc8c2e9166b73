namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A seat type of the catalog.
    /// </summary>
    public class LoaiCho
    {
        public string MaLoaiCho { get; set; }
        public string DienGiai { get; set; }
    }
}
