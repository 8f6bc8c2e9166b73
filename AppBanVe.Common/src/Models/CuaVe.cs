namespace AppBanVe.Common.Models
{
    /// <summary>
    /// The ticket gate the device sells from.
    /// </summary>
    public class CuaVe
    {
        public string MaCV { get; set; }
        public string MaCT { get; set; }
        public string MaDV { get; set; }
    }
}
