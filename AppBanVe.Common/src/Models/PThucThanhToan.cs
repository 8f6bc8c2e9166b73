using Xamarin.Forms;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A payment method offered at checkout.
    /// </summary>
    public class PThucThanhToan : BaseModel
    {
        public string MaPTTT { get; set; }
        public string TieuDe { get; set; }
        public string MoTa { get; set; }
        public string Icon { get; set; }

        private bool _isSelected;
        /// <summary>
        /// The method currently chosen; it is the one drawn highlighted.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); RaisePropertyChange(nameof(BackGroundColor)); }
        }

        public Color BackGroundColor
        {
            get { return IsSelected ? Color.FromRgb(210, 241, 255) : Color.White; }
        }
    }
}
