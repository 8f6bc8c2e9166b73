/*
 * Shows a popup menu of actions for one booking and carries out the chosen one. The constructor
 * builds the menu as plain strings, and the selection handler dispatches on those same strings.
 * Copying puts the booking code on the clipboard. Reloading calls the ticket service and then
 * posts a message, and the invoice entry posts the booking as a message. The popup then closes
 * itself.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;
using AppBanVe.MyTicket.Services;
using Plugin.Toast;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuBookingPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The booking's BookingPerson is read here for the title, so it must not be null.
        /// </summary>
        public MenuBookingPopup(BookingInfo booking, IMyTicketService myTicketServices, INavigationService navigationService)
        {
            InitializeComponent();

            _bookingInfo = booking;
            _myTicketServices = myTicketServices;
            _navigationService = navigationService;

            DanhSachMenu = new ObservableCollection<string>();

            DanhSachMenu.Add("Sao chép mã đơn");

            // The reload entry appears only for these three statuses; for any other status the
            // menu has just two entries.
            if(_bookingInfo.Status == (int)BookingStatus.ThanhToanThanhCong || _bookingInfo.Status == (int)BookingStatus.ThanhToanThanhCongMotPhan || _bookingInfo.Status == (int)BookingStatus.DaTraVe)
            {
                DanhSachMenu.Add("Tải lại vé");
            }

            DanhSachMenu.Add("Lấy hóa đơn");

            lvDanhSach.ItemsSource = DanhSachMenu;

            lblTieuDe.Text = "Mã đơn " + _bookingInfo.BookingPerson.BookingCode;
        }
        private INavigationService _navigationService { get; set; }
        private IMyTicketService _myTicketServices { get; set; }
        public ObservableCollection<string> DanhSachMenu { get; set; }
        public BookingInfo _bookingInfo { get; set; }

        /// <summary>
        /// Clears the selection on tap and turns off further selection, so the same row can be
        /// tapped again without staying highlighted.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var thongKeList = sender as ListView;
            // The item is read before the selection is cleared; clearing it can raise this event
            // again with no selection, which the null check below ignores.
            var selectedItem = thongKeList.SelectedItem;
            thongKeList.SelectedItem = null;
            thongKeList.SelectionMode = ListViewSelectionMode.None;

            if (selectedItem != null)
            {
                var item = (string)selectedItem;

                if(!string.IsNullOrEmpty(item))
                {
                    // Entries are matched by their exact display text, so any change to the
                    // strings added in the constructor must be made here too.
                    if(item == "Sao chép mã đơn")
                    {
                        Infra.Common.Services.IClipboardService clipboard = DependencyService.Get<Infra.Common.Services.IClipboardService>();
                        if (clipboard != null)
                        {
                            clipboard.CopyToClipboard(_bookingInfo.BookingPerson.BookingCode);
                        }
                        // The toast is shown even when no clipboard service is registered and
                        // nothing was copied.
                        CrossToastPopUp.Current.ShowToastMessage("Booking đã được sao chép.", Plugin.Toast.Abstractions.ToastLength.Short);
                    }
                    else if(item == "Tải lại vé")
                    {
                        // The returned task is awaited, so the message below is sent after
                        // this call completes.
                        await _myTicketServices.GetBookingInfosAsync(new BookingInfoInput()
                        {
                            bookingCode = _bookingInfo.BookingPerson.BookingCode,
                            mobile = _bookingInfo.BookingPerson.Mobile,
                            email = _bookingInfo.BookingPerson.Email
                        });

                        // Subscribers to this message on this popup type receive the booking code.
                        MessagingCenter.Send(this, "booking_download", _bookingInfo.BookingPerson.BookingCode);
                    }
                    else if(item == "Lấy hóa đơn")
                    {
                        MessagingCenter.Send(this, "layhoadon", _bookingInfo);
                    }

                    // The popup closes after any non-empty entry, including text that matches no
                    // branch.
                    await PopupNavigation.Instance.PopAsync();
                }
            }
        }

        /// <summary>
        /// The close button pops the topmost popup without taking any action.
        /// </summary>
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
