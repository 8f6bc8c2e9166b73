using Xamarin.Forms;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// One traveller of the booking with the ticket of each leg (VeChieuVe is null on a one-way
    /// trip).
    /// </summary>
    public class ThongTinHanhKhach : BaseModel
    {
        public string HoTen { get; set; }
        public string SoGiayTo { get; set; }
        public PThuc DoiTuong { get; set; }
        public HanhKhach VeChieuDi { get; set; }
        public HanhKhach VeChieuVe { get; set; }
        /// <summary>
        /// The traveller currently picked in a list; callers raise BackGroundColor after a change.
        /// </summary>
        public bool IsActive { get; set; }
        public bool IsShowIconXoa { get; set; }

        public Color BackGroundColor
        {
            get { return IsActive ? Color.FromRgb(210, 241, 255) : Color.White; }
        }

        /// <summary>
        /// The picture of the traveller's passenger type.
        /// </summary>
        public string Icon
        {
            get { return DoiTuong?.Icon; }
        }
    }
}
