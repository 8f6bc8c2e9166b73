/*
 * One ListInputKhuyenMaiVeDetail entry goes in per ticket, and the answer's CalcListKhuyenMai rows
 * carry a TicketID too. Dates and times are plain strings, so they must already be in the
 * documented formats when set. ChoSo is a short, unlike the int ToaSo.
 */
namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// One ticket sent for a promotion check; dates are "yyyy-MM-dd" and times "hh:mm:ss".
    /// </summary>
    public class ListInputKhuyenMaiVeDetail
    {
        public long TicketID { get; set; }
        public long RefTicketID { get; set; }
        public string MacTau { get; set; }
        public string NgayDi { get; set; }
        public string NgayXP { get; set; }
        public string GioDi { get; set; }
        public string MaGaDi { get; set; }
        public string MaGaDen { get; set; }
        public int GaDiKM { get; set; }
        public int GaDenKM { get; set; }
        public string ToaXe { get; set; }
        public int ToaSo { get; set; }
        public short ChoSo { get; set; }
        public string LoaiCho { get; set; }
        public int GiaVe { get; set; }
        public int MaPT { get; set; }
        public bool IsVeChieuVe { get; set; }
    }
}
