/*
 * Data holder for one person record, made of auto-properties that carry values with no logic of
 * their own beyond four read-only string getters.
 */
using System;
namespace Infra.Common.Form.Models
{
    public class NhanVienModel
    {
        /// <summary>
        /// NhanVienID is a non-nullable int, so a record built without it reads 0. The short?, int?
        /// and DateTime? members read null when unset.
        /// </summary>
        public int NhanVienID { get; set; }
        public string TenNV { get; set; }

        public string PathDonVi { get; set; }
        public string MaCT { get; set; }
        public short? LoaiNV { get; set; }

        public string TenLoaiNV
        {
            get
            {
                return "";
            }
        }

        public string UserName { get; set; }
        public string UserID { get; set; }
        public string Email { get; set; }
        public string DiaChi { get; set; }
        public string DienThoai { get; set; }
        public DateTime? NgaySinh { get; set; }
        public string NgaySinhExt
        {
            get
            {
                return "";
            }
        }
        public short? GioiTinh { get; set; }
        public string CMT { get; set; }

        public DateTime? NgayCapCMT { get; set; }
        public string NgayCapCMTExt
        {
            get
            {
                return "";
            }
        }
        public string SDTNguoiThan { get; set; }
        public string BiDanh { get; set; }
        public string Avarta { get; set; }
        public int? LoaiGPLX { get; set; }
        public DateTime? NgayHetHanGPLX { get; set; }
        public string NgayHetHanGPLXExt
        {
            get
            {
                return "";
            }
        }
        public string SoGiayPhepLX { get; set; }
        public short? TrangThai { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? ModifiedBy { get; set; }
        /// <summary>
        /// Deleted is a plain bool and reads false unless assigned.
        /// </summary>
        public bool Deleted { get; set; }
        public string ThietBiID { get; set; }
        public int TotalCount { get; set; }
        public string TenCT { get; set; }
        public string FileAPIKey { get; set; }
        public string MapAPIKey { get; set; }
        public string LogoUrl { get; set; }
    }
}
