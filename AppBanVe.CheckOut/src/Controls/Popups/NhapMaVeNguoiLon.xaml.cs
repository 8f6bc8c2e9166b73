/*
 * Shows a popup where the user enters an adult ticket number, plus a return-trip number when the
 * constructor shows the return row. On OK, each shown field is checked for empty text and parsed
 * to long. The parsed values are written into the CheckAdultTicketInput passed in, which then goes
 * to ICheckOutService.CheckAdultTicketAsync. The returned task is kept in _task so that a new
 * check starts only after the last one has finished. It is not awaited here, and the popup closes
 * at once.
 */
using AppBanVe.CheckOut.Services;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using Prism.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhapMaVeNguoiLon
    {
        private CheckAdultTicketInput _inputCheckTreEm { get; set; }

        private IPageDialogService _pageDialogService { get; set; }

        private ICheckOutService _checkOutService { get; set; }

        public NhapMaVeNguoiLon(CheckAdultTicketInput inputCheckTreEm,
            IPageDialogService pageDialogService,
            ICheckOutService checkOutService)
        {
            InitializeComponent();

            _pageDialogService = pageDialogService;

            _checkOutService = checkOutService;

            _inputCheckTreEm = inputCheckTreEm;

            // The return row shows only on a round trip with at least one return child. A null or
            // empty ReturnChildren hides it, and then the return field is neither checked nor
            // parsed.
            if (Settings.IsKhuHoi && _inputCheckTreEm.ReturnChildren != null && _inputCheckTreEm.ReturnChildren.Count > 0)
            {
                StackChieuVe.IsVisible = true;
            }
            else
            {
                StackChieuVe.IsVisible = false;
            }
        }

        private void btnThoat_Clicked(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.PopAsync();
        }

        private async void btnOk_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtMaVeNguoiLon.Text) || (!string.IsNullOrEmpty(txtMaVeNguoiLon.Text) && txtMaVeNguoiLon.Text.Trim() == null))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Quý khách cần nhập mã vé người lớn. Kiểm tra lại!", "Đóng");
                return;
            }

            if (string.IsNullOrEmpty(txtMaVeNguoiLonChieuVe.Text) || (!string.IsNullOrEmpty(txtMaVeNguoiLonChieuVe.Text) && txtMaVeNguoiLonChieuVe.Text.Trim() == null))
            {
                // An empty return field is rejected only when the return row is shown; otherwise
                // the check goes on without it.
                if (StackChieuVe.IsVisible)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Quý khách cần nhập mã vé người lớn chiều về. Kiểm tra lại!", "Đóng");
                    return;
                }
            }

            // While an earlier check is still running, a tap does nothing and shows no message.
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                try
                {
                    // long.Parse accepts surrounding spaces, so " 12 " gives 12. "12a", or a
                    // number past the long range, throws and lands in the catch below.
                    _inputCheckTreEm.AdultTicketID = long.Parse(txtMaVeNguoiLon.Text);

                    if (StackChieuVe.IsVisible)
                    {
                        // The return ticket is parsed only when the return row is shown.
                        _inputCheckTreEm.ReturnAdultTicketID = long.Parse(txtMaVeNguoiLonChieuVe.Text);
                    }

                    _task = _checkOutService.CheckAdultTicketAsync(_inputCheckTreEm);

                    Rg.Plugins.Popup.Services.PopupNavigation.PopAsync();
                }
                catch (Exception ex)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Quý khách cần nhập mã vé đúng định dạng. Kiểm tra lại!", "Đóng");
                }
            }
        }

        /// <summary>
        /// Holds the last check that was started, and stays null until the first OK passes
        /// validation.
        /// </summary>
        private Task _task { get; set; }
    }
}
