using Xamarin.Forms;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// The buyer of a booking, with the invoice details.
    /// </summary>
    public class BookingPerson : BaseModel
    {
        /// <summary>
        /// Local key of a saved buyer (a Guid string).
        /// </summary>
        public string Id { get; set; }
        public string BookingCode { get; set; }
        public string HoTen { get; set; }
        public string SoGiayTo { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string CongTy { get; set; }
        public string MST { get; set; }
        public string DiaChi { get; set; }
        public bool IsActive { get; set; }
        public bool IsShowIconUpdate { get; set; }

        public Color BackGroundColor
        {
            get { return IsActive ? Color.FromRgb(210, 241, 255) : Color.White; }
        }
    }
}
