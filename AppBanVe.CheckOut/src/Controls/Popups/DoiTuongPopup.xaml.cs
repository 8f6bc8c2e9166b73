/*
 * Shows the passenger types that ICommonDataService returns, marks the caller's current type as
 * selected, and sends the user's choice back through MessagingCenter under "UpdateDoiTuong". Types
 * with MaPT 2 or 13 need a birth date first: tapping one opens dpNgaySinh with a limited range.
 * DateSelected then checks the date, sends the type and the date string, and closes the popup. Any
 * other type is sent and closed on tap. A button on each row opens ChiTietDoiTuongPopup with fixed
 * text for that type.
 */
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoiTuongPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private ICommonDataService _dataService;

        /// <summary>
        /// Holds the last detail-popup push, so repeated taps cannot stack a new
        /// ChiTietDoiTuongPopup while a push is still running.
        /// </summary>
        private Task task { get; set; }
        private IPageDialogService _pageDialogService { get; set; }
        public ObservableCollection<PThuc> DanhSachDoiTuong { get; set; }
        /// <summary>
        /// Starts as the constructor argument and is replaced on each tap; it is what gets sent
        /// back, including from the later DateSelected handler.
        /// </summary>
        public PThuc _doiTuongHienTai { get; set; }
        /// <summary>
        /// Set in the constructor and cleared by the first DateSelected seen while MaPT is 13. It
        /// is never set back, so only that one event is skipped while the popup is open.
        /// </summary>
        private bool _isFirst { get; set; }
        public DoiTuongPopup(PThuc doiTuong, IPageDialogService pageDialogService, ICommonDataService dataService)
        {
            InitializeComponent();
            _pageDialogService = pageDialogService;
            _dataService = dataService;
            DanhSachDoiTuong = new ObservableCollection<PThuc>(_dataService.getListDoiTuongKH());
            // Selection is matched by MaPT because the list holds items from the service. Every
            // item sharing the caller's MaPT is marked and all others are cleared.
            foreach (var item in DanhSachDoiTuong)
            {
                if (doiTuong.MaPT == item.MaPT)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
            _doiTuongHienTai = doiTuong;
            BindableLayout.SetItemsSource(listDoiTuong, DanhSachDoiTuong);
            _isFirst = true;
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            StackLayout grid = sender as StackLayout;
            PThuc doiTuongMua = grid.BindingContext as PThuc;
            // Stored before branching so dpNgaySinh_DateSelected, which runs later, knows which
            // type asked for the date.
            _doiTuongHienTai = doiTuongMua;
            switch (doiTuongMua.MaPT)
            {
                case 2:
                    dpNgaySinh.MaximumDate = DateTime.Now;
                    // Detached while the range changes, because moving MinimumDate/MaximumDate can
                    // clamp Date and raise DateSelected, which would send and close before the
                    // user picks. The range here is the last ten years up to today.
                    dpNgaySinh.DateSelected -= dpNgaySinh_DateSelected;
                    dpNgaySinh.MinimumDate = DateTime.Now.AddYears(-10);
                    dpNgaySinh.MaximumDate = DateTime.Now;
                    dpNgaySinh.DateSelected += dpNgaySinh_DateSelected;
                    dpNgaySinh.Focus();
                    break;
                case 13:
                    // The range is 1 Jan 1900 to 60 years before today. The handler stays
                    // attached, so a DateSelected raised by clamping can arrive here and is
                    // absorbed by _isFirst.
                    dpNgaySinh.MinimumDate = new DateTime(1900, 1, 1);
                    dpNgaySinh.MaximumDate = DateTime.Now.AddYears(-60);
                    dpNgaySinh.Focus();
                    break;
                default:
                    MessagingCenter.Send(this, "UpdateDoiTuong", _doiTuongHienTai);
                    await PopupNavigation.Instance.PopAsync(true);
                    break;
            }
            
            
        }

        private async void dpNgaySinh_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (_doiTuongHienTai.MaPT == 13)
            {
                if (_isFirst)
                {
                    _isFirst = false;
                    return;
                }
                // Only years are compared: in year Y, a birth year of Y-59 fails and Y-60 passes
                // whatever the month and day. On failure the picker reopens and nothing is sent.
                if (dpNgaySinh.Date.Year > DateTime.Now.Year-60)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Người cao tuổi phải lớn hơn 60 tuổi,hãy chọn lại ngày sinh!", "Đóng thông báo");
                    dpNgaySinh.Focus();
                    return;
                }
            }
            else if(_doiTuongHienTai.MaPT == 2)
            {
                // Only informs the user; the flow continues and the selection is still sent.
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Trẻ em dưới 6 tuổi không cần mua vé nếu sử dụng chung chỗ của người lớn đi cùng. Bạn muốn tiếp tục mua vé riêng cho trẻ em này.", "Đóng thông báo");
            }
            MessagingCenter.Send(this, "UpdateDoiTuong", _doiTuongHienTai);
            // The date travels as a culture-dependent short date string, sent after the type.
            MessagingCenter.Send(this, "UpdateSoGiayTo", dpNgaySinh.Date.ToShortDateString());
            await PopupNavigation.Instance.PopAsync(true);
            
        }

        private async void imgback_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void btnChiTietDoiTuong_Clicked(object sender, EventArgs e)
        {
            ImageButton btn = sender as ImageButton;
            // Assumes the button's direct parent is a Grid whose BindingContext is the row's
            // PThuc. A null context skips the rest.
            var selectedDoiTuong = (btn.Parent as Grid).BindingContext as PThuc;
            string noidung = "";
            if (selectedDoiTuong != null)
            {
                switch (selectedDoiTuong.MaPT)
                {
                    case 1:
                        noidung = "Sử dụng giấy tờ tùy thân (CMND/CCCD/GPLX/Hộ chiếu)" +
                            "\nCông dân từ 10 - 16 tuổi chưa đăng ký giấy tờ tùy thân có thể sử dụng ngày tháng năm sinh và giấy khai sinh thay thế." +
                            "\nKhi đi mang theo giấy tờ tùy thân trùng khớp với thông tin đã điền khi mua vé.";
                        break;
                    case 2:
                        noidung = "Giảm 25% giá vé trẻ em từ 6-10 tuổi" +
                           "\nTrẻ dưới 6 tuổi được miễn vé và sử dụng chung với chỗ của người lớn đi cùng (Mỗi người lớn được kèm theo tối đa 2 trẻ em miễn vé)" +
                           "\nTuổi được tính theo ngày sinh và ngày đi tàu" +
                           "\nKhi đi mang theo giấy khai sinh trùng khớp với thông tin đã điền khi mua vé.";
                        break;
                    case 12:
                        noidung = "Giảm 10% giá vé Sinh viên các trường Dạy nghề, Trung học chuyên nghiệp, Cao đẳng, Đại học, Học viện (không bao gồm sau đại học) " +
                            "\nChỉ áp dụng cho công dân Việt Nam" +
                            "\nKhi đi mang theo thẻ sinh viên trùng khớp với thông tin đã điền khi mua vé.";
                        break;
                    case 13:
                        noidung = "Giảm 15% giá vé Người cao tuổi từ đủ 60 tuổi trở lên" +
                            "\nTuổi được tính theo ngày tháng năm sinh trên giấy tờ tùy thân và ngày đi tàu" +
                            "\nChỉ áp dụng cho công dân Việt Nam" +
                            "\nKhi đi mang theo giấy tờ tùy thân trùng khớp với thông tin đã điền khi mua vé.";
                        break;
                    default:
                        break;
                }
                // Pushes only when no push has started or the previous one has finished. For
                // example, if a second tap arrives while the first PushAsync is running, it is
                // dropped.
                if (task is null || task != null && task.IsCompleted)
                {

                    task = PopupNavigation.PushAsync(new ChiTietDoiTuongPopup(selectedDoiTuong,noidung),true);
                }
            }
        }
    }
}
