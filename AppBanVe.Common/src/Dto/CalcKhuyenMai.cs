namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Prices of a ticket under one promotion, in thousands of dong.
    /// </summary>
    public class CalcKhuyenMai
    {
        public int GiamGiaTG { get; set; }
        public int GiamGiaPT { get; set; }
        public int BaoHiem { get; set; }
        public int TienThu { get; set; }
        public string Signature { get; set; }
    }
}
