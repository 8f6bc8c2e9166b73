namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A fare of the train's fare table, in thousands of dong, for one seat type.
    /// </summary>
    public class DMLoaiCho
    {
        public string LoaiCho { get; set; }
        public int GiaVe { get; set; }
    }
}
