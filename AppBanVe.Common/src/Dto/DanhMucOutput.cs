/*
 * Catalog lists of one GetDanhMuc answer. ListPhuongThucTT holds PThucThanhToan entries, the type
 * the payment method page shows and matches by MaPTTT.
 */
using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// The catalog returned by api/HeThong/GetDanhMuc.
    /// </summary>
    public class DanhMucOutput
    {
        public List<DMGa> ListGaBacNam { get; set; }
        public List<LoaiCho> ListLoaiCho { get; set; }
        public List<NhomCho> ListNhomCho { get; set; }
        public List<PThuc> ListDoiTuongKH { get; set; }
        public List<PThucThanhToan> ListPhuongThucTT { get; set; }
    }
}
