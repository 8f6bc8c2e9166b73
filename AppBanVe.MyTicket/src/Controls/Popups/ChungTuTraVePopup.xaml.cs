/*
 * Shows a read-only receipt for returned tickets. The constructor gathers the tickets flagged
 * IsCheckedTraVe from the booking's outbound and return legs into one list for the list view. It
 * fills the total labels from the booking's preformatted text and shows the return record number,
 * the person returning and the time. The close button pops this popup, and the list handlers clear
 * any selection.
 */
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChungTuTraVePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        ObservableCollection<VeBan> _danhSachVe;
        public BookingInfoTraVe BookingTraVe { get; set; }
       
        public ChungTuTraVePopup(BookingInfoTraVe booking, int maBBTraVe, string nguoiTra,DateTime ngayTra)
        {
            InitializeComponent();

            // booking must not be null, because its legs are read straight after this line.
            BookingTraVe = booking as BookingInfoTraVe;
            _danhSachVe = new ObservableCollection<VeBan>();

            // Either leg may be null or have no ticket list and is then skipped; outbound tickets
            // come before return-leg tickets.
            if (BookingTraVe.VeChieuDi != null && BookingTraVe.VeChieuDi.DanhSachVe != null)
            {
                foreach (var item in BookingTraVe.VeChieuDi.DanhSachVe)
                {
                    if (item.IsCheckedTraVe)
                        _danhSachVe.Add(item);
                }
            }
            if (BookingTraVe.VeChieuVe != null && BookingTraVe.VeChieuVe.DanhSachVe != null)
            {
                foreach (var item in BookingTraVe.VeChieuVe.DanhSachVe)
                {
                    if (item.IsCheckedTraVe)
                        _danhSachVe.Add(item);
                }
            }

            lvVeTra.ItemsSource = _danhSachVe;
            lblTongTien.Text = BookingTraVe.TongTienVeText;
            lblTongLePhi.Text = BookingTraVe.TongLePhiText;
            lblTongTienTra.Text = BookingTraVe.TongTienTraText;

            lblMaBBTraVe.Text = maBBTraVe.ToString();
            lblNguoiTra.Text = nguoiTra;
            // Uses a 24-hour time followed by day/month/year.
            lblNgayTra.Text = ngayTra.ToString("HH:mm dd/MM/yyyy");

            // Reuses the same refund total text that lblTongTienTra shows.
            lblThongBao.Text = @"Số tiền hoàn lại " + BookingTraVe.TongTienTraText + @" đã được tạo lệnh chuyển đến cổng thanh toán. Vui lòng đợi trong khoảng thời gian quy định của các ngân hàng thực hiện đối soát và hoàn về tài khoản cho quý khách";
        }
        

        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Clearing SelectedItem and setting SelectionMode to None keeps rows from staying
        /// highlighted, so after the first tap no row can be selected again.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
