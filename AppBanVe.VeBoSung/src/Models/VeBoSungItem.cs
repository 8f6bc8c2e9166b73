using System;

namespace AppBanVe.VeBoSung.Models
{
    /// <summary>
    /// One other receipt/payment (vé bổ sung): the form's fields, the body of InsertVeBoSung and the
    /// record GetVeBSByID reads back. TienThu is in thousands of đồng.
    /// </summary>
    public class VeBoSungItem : AppBanVe.Common.Models.BaseModel
    {
        public long ID { get; set; }
        public long? TicketID { get; set; }
        public string MacTau { get; set; }
        public DateTime NgayXP { get; set; }
        public int? SoVe { get; set; }
        public long? TienThu { get; set; }
        public string NguoiMua { get; set; }
        public string GiayTo { get; set; }
        public string CongTy { get; set; }
        public string DiaChi { get; set; }
        public string MST { get; set; }
        public string LyDo { get; set; }
        public string MaCT { get; set; }
        public string MaCV { get; set; }
        public string MaNV { get; set; }
        public string TenNV { get; set; }
        public int MaLoai { get; set; }
        public string TenLoai { get; set; }
        public int LoaiThuChi { get; set; }
        public DateTime NgayTH { get; set; }
        public DateTime NgayXV { get; set; }
        public string RefID { get; set; }
        public string TienThuDienGiai { get; set; }

        public string TienThuText
        {
            get { return TienThu.HasValue ? (TienThu.Value * 1000L).ToString("N0") + " đồng" : ""; }
        }
    }
}
