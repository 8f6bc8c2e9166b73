/*
 * Invoice master record returned inside GetInvoiceMasterByIDOutput. It holds buyer and contact
 * fields, a document date, totals, a payment code, invoice numbering, status, and several fields
 * whose names end in Goc. Nullable members may be absent in the response, and non-nullable ones
 * fall back to their type defaults when missing.
 */
using System;

namespace AppBanVe.VeBoSung.Models
{
    public class InvoiceMasterInfo
    {
        public long Id { get; set; }

        public string NguoiMua { get; set; }

        public string CongTy { get; set; }

        public string DiaChi { get; set; }

        public string SoGiayTo { get; set; }

        public string Email { get; set; }

        public string MST { get; set; }

        public string TaiKhoanKH { get; set; }

        public string BookingCode { get; set; }

        public DateTime NgayChungTu { get; set; }

        /// <summary>
        /// Totals are plain ints, so amounts carry no fractional part.
        /// </summary>
        public int TongGiaChuaThue { get; set; }

        public int TongThueGTGT { get; set; }

        public int? TongSoLuong { get; set; }

        public int TongPhiBaoHiem { get; set; }

        public int TongTienThu { get; set; }

        public int? HinhThucThanhToan { get; set; }

        public string SoDienThoai { get; set; }

        public string SoTaiKhoan { get; set; }

        public int LoaiHoaDon { get; set; }

        public DateTime UpdatedTime { get; set; }

        public string MaNV { get; set; }

        public string MaCV { get; set; }

        public string SoHoaDon { get; set; }

        public string KyHieuHoaDon { get; set; }

        public DateTime? NgayKyHoaDon { get; set; }

        public int Status { get; set; }

        public string SoHoaDonGoc { get; set; }

        public string MaBienBan { get; set; }

        public string MaCT { get; set; }

        /// <summary>
        /// Nullable, unlike InsertVeBoSungInput.InvoiceMasterIDGoc, so a response may carry no such
        /// id.
        /// </summary>
        public long? MasterIdGoc { get; set; }

        public byte TachHoaDon { get; set; }

        public long? GroupID { get; set; }

        public string RefID { get; set; }

        public string SoHDGoc { get; set; }

        public string KyHieuHDGoc { get; set; }

        public DateTime? NgayHDGoc { get; set; }

        public string Message { get; set; }

        public int MauHoaDon { get; set; }
    }
}
