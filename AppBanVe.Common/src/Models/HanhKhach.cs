using System;
using System.Collections.Generic;
using AppBanVe.Common.Dto;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// The ticket of one traveller on one leg, with its price and promotion. Amounts are in
    /// thousands of dong, like the seat prices.
    /// </summary>
    public class HanhKhach : BaseModel
    {
        public long TicketId { get; set; }
        /// <summary>
        /// Ticket of the same traveller on the other leg of a return trip.
        /// </summary>
        public long RefTicketID { get; set; }
        public int DMTauId { get; set; }
        public int DMTauVLId { get; set; }
        public int DMToaVLId { get; set; }
        public int DMChoVLId { get; set; }
        public int DMLoaiChoId { get; set; }
        public string HoTen { get; set; }
        public string SoGiayTo { get; set; }
        public int MaPT { get; set; }
        public PThuc LoaiKhach { get; set; }
        public string ToaXe { get; set; }
        public int ToaSo { get; set; }
        public short ChoSo { get; set; }
        public string ChoSoText { get; set; }
        public string LoaiCho { get; set; }
        public string TenLoaiCho { get; set; }
        public byte Ngay { get; set; }
        public DateTime NgayDi { get; set; }
        public string MaGaDi { get; set; }
        public string MaGaDen { get; set; }
        public string TenGaDi { get; set; }
        public string TenGaDen { get; set; }
        public int GaDiKM { get; set; }
        public int GaDenKM { get; set; }
        public bool IsVeChieuVe { get; set; }
        /// <summary>
        /// Leg summary, for example "Đi SE1  19:25  20/05".
        /// </summary>
        public string ThogTinChuyenDi { get; set; }
        public int GiaVe { get; set; }
        public int BaoHiem { get; set; }
        public int GiamGiaPT { get; set; }
        public int GiamGiaTG { get; set; }
        public int TienThu { get; set; }
        /// <summary>
        /// Signature of the applied promotion, checked by the server when the booking is saved.
        /// </summary>
        public string Signature { get; set; }
        public CalcListKhuyenMai KhuyenMaiApDung { get; set; }
        public List<CalcListKhuyenMai> ListKhuyenMaiApDung { get; set; }
        public List<HanhKhachKhuyenMai> ListKhuyenMai { get; set; }
    }
}
