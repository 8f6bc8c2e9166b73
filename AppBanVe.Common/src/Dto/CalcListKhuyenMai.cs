using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// A promotion the server offers for one ticket, with the prices it gives.
    /// </summary>
    public class CalcListKhuyenMai : BaseModel
    {
        /// <summary>
        /// Set on arrival to tell the offers apart; null for the "no promotion" row.
        /// </summary>
        public string Id { get; set; }
        public long TicketID { get; set; }
        public string TenKhuyenMai { get; set; }
        public CalcKhuyenMai CalcKhuyenMai { get; set; }
        public List<KhuyenMaiIDApDung> ListKhuyenMaiIDApDung { get; set; }
        public List<KhuyenMaiDetailTraVe> ListKhuyenMaiDetailTraVe { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public string SoTienGiamText
        {
            get { return CalcKhuyenMai != null ? "-" + (CalcKhuyenMai.GiamGiaTG * 1000).ToString("#,###,##0") + " đ" : ""; }
        }

        public bool IsShowChiTietKhuyenMai
        {
            get { return ListKhuyenMaiIDApDung != null && ListKhuyenMaiIDApDung.Count > 0; }
        }

        public bool IsShowTraVe
        {
            get { return ListKhuyenMaiDetailTraVe != null && ListKhuyenMaiDetailTraVe.Count > 0; }
        }
    }
}
