using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// One seat (or berth) of a coach. Prices are in thousands of dong.
    /// </summary>
    public class DMLoaiChoVatLy : BaseModel
    {
        public int Id { get; set; }
        public int DMToaXeVatLyId { get; set; }
        public int DMLoaiChoId { get; set; }
        public short ChoSo { get; set; }
        public string LoaiCho { get; set; }
        public string ToaXe { get; set; }
        public int ToaSo { get; set; }
        public int GiaVe { get; set; }
        public int BaoHiem { get; set; }
        public bool IsGhePhu { get; set; }
        public bool IsChieuDi { get; set; }
        public ChoStatus Status { get; set; }
        /// <summary>
        /// End of this booking's hold on the seat.
        /// </summary>
        public DateTime ThoiHanGiuVe { get; set; }

        /// <summary>
        /// The hold or release request under way for this seat.
        /// </summary>
        [JsonIgnore]
        public Task Task { get; set; }

        /// <summary>
        /// The ticket of the seat, as given by its status.
        /// </summary>
        public long TicketId
        {
            get { return Status != null ? Status.TicketId : 0; }
        }

        public string ChoSoText
        {
            get { return IsGhePhu ? "GP" + ChoSo : ChoSo.ToString(); }
        }

        public string GiaVeText
        {
            get { return GiaVe > 0 ? GiaVe.ToString("N0") + "k" : ""; }
        }

        /// <summary>
        /// Empty slots of the held-seat list have no seat id and show nothing.
        /// </summary>
        public bool IsShowContent
        {
            get { return Id > 0; }
        }

        private SeatStatus TrangThai
        {
            get { return Status != null ? (SeatStatus)Status.Status : SeatStatus.Disable; }
        }

        public Color BorderColor
        {
            get { return TrangThai == SeatStatus.DangGiu ? Color.FromHex("#2FA4E7") : Color.FromHex("#CCD0D4"); }
        }

        public Color BackgroundColor
        {
            get
            {
                switch (TrangThai)
                {
                    case SeatStatus.Empty:
                        return Color.White;
                    case SeatStatus.DangGiu:
                        return Color.FromRgb(210, 241, 255);
                    case SeatStatus.DangXuLy:
                        return Color.FromHex("#FFE8C2");
                    default:
                        return Color.FromHex("#F0F0F0");
                }
            }
        }

        public Color StatusColor
        {
            get
            {
                switch (TrangThai)
                {
                    case SeatStatus.Empty:
                        return Color.FromHex("#4CAF50");
                    case SeatStatus.DangGiu:
                        return Color.FromHex("#2FA4E7");
                    case SeatStatus.DangXuLy:
                        return Color.FromHex("#FF9800");
                    default:
                        return Color.FromHex("#9B9B9B");
                }
            }
        }
    }
}
