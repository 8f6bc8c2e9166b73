using System.Collections.Generic;
using Xamarin.Forms;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A coach of a train with its seats once they have been searched.
    /// </summary>
    public class DMToaXeVatLy : BaseModel
    {
        public int Id { get; set; }
        public int DMTauVatLyId { get; set; }
        /// <summary>
        /// Coach type code, mapped to a seat map by GetCoachCategory.
        /// </summary>
        public string ToaXe { get; set; }
        public int ToaSo { get; set; }
        public int ToaNo { get; set; }
        public string NhomChoWeb { get; set; }
        public List<string> ListLoaiCho { get; set; }
        /// <summary>
        /// 1 when the coach still has seats to sell.
        /// </summary>
        public int ToaXeStatus { get; set; }
        public List<DMLoaiChoVatLy> Chos { get; set; }
        public List<DMLoaiChoVatLy> ChoPhus { get; set; }

        public bool IsActive { get; set; }

        public bool IsNotActive
        {
            get { return !IsActive; }
        }

        public Color SelectedColor
        {
            get { return IsActive ? Color.FromHex("#2FA4E7") : Color.White; }
        }

        public Color ToaSoTextColor
        {
            get { return IsActive ? Color.White : Color.Black; }
        }
    }
}
