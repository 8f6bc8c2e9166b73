namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A station of the catalog.
    /// </summary>
    public class DMGa : BaseModel
    {
        public int Id { get; set; }
        public string MaGa { get; set; }
        public string TenGa { get; set; }
        /// <summary>
        /// Search keys (other spellings of the name) matched by the station filter.
        /// </summary>
        public string SKeys { get; set; }
        public bool IsShow { get; set; }
    }
}
