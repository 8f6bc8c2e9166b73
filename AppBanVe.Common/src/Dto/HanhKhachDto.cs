/*
 * Because the copy goes through JSON, each property takes the value of the like-named property of
 * HanhKhach, and keeps its default, 0 or null, when there is none. GiamGiaTG, GiamGiaPT, BaoHiem,
 * TienThu and Signature share their names and integer types with CalcKhuyenMai, the per-promotion
 * prices in thousands of dong.
 */
using System;
using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// A ticket of the booking as sent to the server; filled from HanhKhach by JSON copy.
    /// </summary>
    public class HanhKhachDto
    {
        public long TicketId { get; set; }
        public long RefTicketID { get; set; }
        public int DMTauId { get; set; }
        public int DMTauVLId { get; set; }
        public int DMToaVLId { get; set; }
        public int DMChoVLId { get; set; }
        public int DMLoaiChoId { get; set; }
        public string HoTen { get; set; }
        public string SoGiayTo { get; set; }
        public int MaPT { get; set; }
        public string MaGaDi { get; set; }
        public string MaGaDen { get; set; }
        public DateTime NgayDi { get; set; }
        public int GiaVe { get; set; }
        public int BaoHiem { get; set; }
        public int GiamGiaPT { get; set; }
        public int GiamGiaTG { get; set; }
        public int TienThu { get; set; }
        public string Signature { get; set; }
        public List<HanhKhachKhuyenMai> ListKhuyenMai { get; set; }
    }
}
