/*
 * Shows a popup that summarizes a completed ticket purchase from a customer ticket record. The
 * constructor fills the labels once from the record and adds a fixed success message. The OK
 * button closes the popups, and the share button builds a text with a link that carries the
 * booking code, email and mobile number, then hands it to the platform share sheet.
 */
using AppBanVe.Report.Models;
using Infra.Common.Config;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KetQuaThanhToan : Rg.Plugins.Popup.Pages.PopupPage
    {
        private TraCuuVeBanKhachHangItem _data;
        public KetQuaThanhToan(TraCuuVeBanKhachHangItem data)
        {
            InitializeComponent();
            _data = data;
            lblBookingCode.Text = _data.BookingCode;
            lblNguoiMua.Text = _data.HoTen;
            lblSoGiayTo.Text = data.SoGiayTo;
            lblEmail.Text = _data.Email;
            lblSoDienThoai.Text = _data.Mobile;
            lblTongSoVe.Text = _data.SoVeBan.ToString();
            lblTongTien.Text = _data.SoTienBanText;
            lblKetQuaTT.Text = "Hệ thống bán vé điện tử đã tạo thành công";
            lblIcon.Text = "\uf058";
            lblIcon.TextColor = Color.FromRgb(194, 232, 255);
            lblMoTa.Text = "Cám ơn quý khách đã sử dụng dịch vụ vận chuyển hành khách của Hãng Vận tải Mẫu.\nQuý khách đã thực hiện mua vé thành công với thông tin chi tiết như trên";
        }
        private async void btnOk_Clicked(object sender, EventArgs e)
        {
            // Pops every popup on the stack, not only this one.
            await PopupNavigation.Instance.PopAllAsync();
        }
        private Task _task { get; set; }
        private async void btnShare_Clicked(object sender, EventArgs e)
        {
            // A tap while an earlier share request is still running does nothing, so only one
            // share sheet opens at a time.
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                if (_data != null)
                {
                    string _link = Configuration.Website + "#/thongtingiaodich?bookingCode=" + _data.BookingCode +
                    "&email=" + _data.Email + "&mobile=" + _data.Mobile;
                    var _tmsg = "Mã đặt chỗ: " + _data.BookingCode + "\nNgười mua: " + _data.HoTen + 
                        "\nSố giấy tờ: " + _data.SoGiayTo + "\nEmail: " + _data.Email + "\nĐiện thoại: " +
                        _data.Mobile + "\nLink tải vé: " + _link;
                    // The task is stored rather than awaited so the guard above can check whether
                    // it has finished.
                    _task = Share.RequestAsync(_tmsg, "Chia sẻ mã đặt chỗ");
                }
            }
        }
    }
}
