namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// A return or exchange condition of a promotion.
    /// </summary>
    public class KhuyenMaiDetailTraVe
    {
        public string MoTa { get; set; }
    }
}
