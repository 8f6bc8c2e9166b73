/*
 * View model for one booking's detail page, with two tabs: general info and the ticket list. On
 * first navigation it takes the booking passed under "booking", shows it, and asks the report
 * service for that booking's tickets by code. The tickets arrive on the detail-ticket event on the
 * UI thread and replace the DSVeBan list. The two tab commands flip one flag, and IsThongTinChung
 * is always the opposite of IsDanhSachVe.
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
using Prism.Services;

namespace AppBanVe.Report.ViewModels
{
    public class DanhSachVeBanChiTietPageViewModel : ChildBaseViewModel
    {
        IReportService _reportServices;

        /// <summary>
        /// False means the general info tab is shown first.
        /// </summary>
        bool _isDanhSach;
        TraCuuVeBanKhachHangItem _booking;
        ObservableCollection<TraCuuVeBanChiTietItem> _dsVeBan;
        public DanhSachVeBanChiTietPageViewModel(INavigationService navigationService, IReportService reportServices, IEventAggregator eventAggregator, IPageDialogService pageDialogService)
            : base(navigationService, eventAggregator, pageDialogService)
        {
            _eventAggregator = eventAggregator;
            _reportServices = reportServices;
            _pageDialogService = pageDialogService;

            // An empty booking stands in until navigation supplies the real one.
            _booking = new TraCuuVeBanKhachHangItem();
            _dsVeBan = new ObservableCollection<TraCuuVeBanChiTietItem>();
            _isDanhSach = false;

            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            TapThongTinChungCommand = new DelegateCommand(OnTapThongTinChungCommandExecuted);
            TapDanhSachVeCommand = new DelegateCommand(OnTapDanhSachVeCommandExecuted);

            _eventAggregator.GetEvent<FinishGetBaoCaoChiTietVeBanEvent>().Subscribe(onFinishTraCuuVeBanChiTietEvent, ThreadOption.UIThread);
        }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishGetBaoCaoChiTietVeBanEvent>().Unsubscribe(onFinishTraCuuVeBanChiTietEvent);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only New navigation loads data, so coming back to this page from another one does
            // not fetch again.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // If no booking is passed, this becomes null, no request is made, and a null
                // Booking is raised.
                _booking = parameters.GetValue<TraCuuVeBanKhachHangItem>("booking");
                if (_booking != null)
                {
                    TraCuuVeBanChiTietInput input = new TraCuuVeBanChiTietInput();
                    input.BookingCode = _booking.BookingCode;
                    // The request task is not stored in _task, so the back command is not held up
                    // while it runs.
                    _reportServices.GetBaoCaoVeBanChiTietAsync(input);
                }

                RaisePropertyChanged(nameof(Booking));
            }
        }

        private Task _task { get; set; }

        #region [ Public Properties ]
        public TraCuuVeBanKhachHangItem Booking
        {
            get => _booking;
            set => SetProperty(ref _booking, value, () => RaisePropertyChanged(nameof(Booking)));
        }
        public ObservableCollection<TraCuuVeBanChiTietItem> DSVeBan
        {
            get => _dsVeBan;
            set => SetProperty(ref _dsVeBan, value, () => RaisePropertyChanged(nameof(DSVeBan)));
        }
        /// <summary>
        /// Both tab properties are read-only and come from one flag, so the tab commands raise both
        /// names themselves.
        /// </summary>
        public bool IsDanhSachVe
        {
            get => _isDanhSach;
        }
        public bool IsThongTinChung
        {
            get => !_isDanhSach;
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

        public DelegateCommand TapThongTinChungCommand { get; }
        void OnTapThongTinChungCommandExecuted()
        {
            // Tapping the tab that is already shown does nothing.
            if (_isDanhSach)
            {
                _isDanhSach = !_isDanhSach;
                RaisePropertyChanged(nameof(IsThongTinChung));
                RaisePropertyChanged(nameof(IsDanhSachVe));
            }
        }

        public DelegateCommand TapDanhSachVeCommand { get; }
        void OnTapDanhSachVeCommandExecuted()
        {
            if (!_isDanhSach)
            {
                _isDanhSach = !_isDanhSach;
                RaisePropertyChanged(nameof(IsThongTinChung));
                RaisePropertyChanged(nameof(IsDanhSachVe));
            }
        }
        #endregion

        #region [ Events Proccess ]
        async void onFinishTraCuuVeBanChiTietEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                TraCuuVeBanChiTietOutput result = (TraCuuVeBanChiTietOutput)msg.Data;
                if (result != null && result.VeBans != null)
                {
                    // A new collection replaces the old one and DSVeBan is raised, so bound lists
                    // switch over to the new items.
                    _dsVeBan = new ObservableCollection<TraCuuVeBanChiTietItem>(result.VeBans);
                    RaisePropertyChanged(nameof(DSVeBan));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(msg.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
                }
            }
        }
        #endregion
    }
}
