/*
 * View model for the list of customer bookings in a sales report. On first navigation it reads the
 * report range passed under "input" and asks the report service for the customer list. The list
 * arrives on the customer event on the UI thread and replaces Bookings. Selecting a booking opens
 * the detail page and passes the item as "booking". Sharing a booking builds text with its details
 * and a link and opens the Xamarin.Essentials share sheet. A shared task field blocks a command
 * while the previous navigation or share is still running.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AppBanVe.Report.Dto;
using AppBanVe.Report.Events;
using AppBanVe.Report.Models;
using AppBanVe.Report.Services;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Prism.Services;
using NavigationMode = Prism.Navigation.NavigationMode;
using Infra.Common.Config;

namespace AppBanVe.Report.ViewModels
{
    public class DanhSachVeBanKhachHangPageViewModel : ChildBaseViewModel
    {
        IReportService _reportServices;
        
        ObservableCollection<TraCuuVeBanKhachHangItem> _bookings;
        public DanhSachVeBanKhachHangPageViewModel(INavigationService navigationService, IReportService reportServices, IEventAggregator eventAggregator, IPageDialogService pageDialogService)
            : base(navigationService, eventAggregator, pageDialogService)
        {
            _eventAggregator = eventAggregator;
            _reportServices = reportServices;
            _pageDialogService = pageDialogService;

            _bookings = new ObservableCollection<TraCuuVeBanKhachHangItem>();
      
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            ItemSelectedCommand = new DelegateCommand<TraCuuVeBanKhachHangItem>(OnItemSelectedCommandExecuted);
            ShareCommand = new DelegateCommand<TraCuuVeBanKhachHangItem>(OnShareCommandExecuted);

            _eventAggregator.GetEvent<FinishGetBaoCaoVeBanKhachHangEvent>().Subscribe(onFinishTraCuuVeBanKhachHangEvent, ThreadOption.UIThread);
       }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishGetBaoCaoVeBanKhachHangEvent>().Unsubscribe(onFinishTraCuuVeBanKhachHangEvent);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only New navigation sends the request, so coming back from the detail page keeps the
            // list already shown.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                //Get Api Data
                TraCuuVeBanKhachHangInput input = parameters.GetValue<TraCuuVeBanKhachHangInput>("input");
                _reportServices.GetBaoCaoVeBanKhachHangAsync(input);
            }
        }

        /// <summary>
        /// Holds the last navigation or share task. GoBack, Share and ItemSelected all wait for it
        /// to complete.
        /// </summary>
        private Task _task { get; set; }

        #region [ Public Properties ]
        public ObservableCollection<TraCuuVeBanKhachHangItem> Bookings
        {
            get => _bookings;
            set => SetProperty(ref _bookings, value, () => RaisePropertyChanged(nameof(Bookings)));
        }
        #endregion

        #region [ Commands ]
        public DelegateCommand GoBackCommand { get; }
        void OnBackCommandExecuted()
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                _task = _navigationService.GoBackAsync();
            }
        }

        public DelegateCommand<TraCuuVeBanKhachHangItem> ShareCommand { get; }
        void OnShareCommandExecuted(TraCuuVeBanKhachHangItem item)
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                // A null item, which can happen if the command is invoked with no parameter, is
                // ignored.
                if (item != null)
                {
                    // The link goes to the configured website's hash route, with booking code,
                    // email and phone added as query values in plain text.
                    string linkPath = Configuration.Website + "#/thongtingiaodich?bookingCode=" + item.BookingCode + "&email=" + item.Email + "&mobile=" + item.Mobile;
                    // Each field goes on its own line, and the link comes last.
                    string Body = "Mã đặt chỗ: " + item.BookingCode
                        + "\nNgười mua: " + item.HoTen
                        + "\nSố giấy tờ: " + item.SoGiayTo
                        + "\nEmail: " + item.Email
                        + "\nĐiện thoại: " + item.Mobile
                        + "\nLink tải vé: " + linkPath;
                    // Storing the share task blocks navigation and further shares until the share
                    // sheet's request completes.
                    _task = Share.RequestAsync(Body, "Chia sẻ mã đặt chỗ");
                }
            }
        }

        public DelegateCommand<TraCuuVeBanKhachHangItem> ItemSelectedCommand { get; }
        void OnItemSelectedCommandExecuted(TraCuuVeBanKhachHangItem item)
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                if (item != null)
                {
                    NavigationParameters param = new NavigationParameters();
                    // The key "booking" matches what the detail page reads on New navigation.
                    param.Add("booking", item);

                    _task = _navigationService.NavigateAsync("DanhSachVeBanChiTietPage", param);
                }
            }
        }
        #endregion

        #region [ Events Proccess ]
        async void onFinishTraCuuVeBanKhachHangEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                TraCuuVeBanKhachHangOutput result = (TraCuuVeBanKhachHangOutput)msg.Data;
                if (result != null && result.KhachHangs != null)
                {
                    // A new collection replaces the old one and Bookings is raised so the bound
                    // list redraws.
                    _bookings = new ObservableCollection<TraCuuVeBanKhachHangItem>(result.KhachHangs);
                    RaisePropertyChanged(nameof(Bookings));
                }
            }
            else
            {
                // An error with an empty message shows nothing.
                if (!string.IsNullOrEmpty(msg.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
                }
            }
        }        
        #endregion
    }
}
