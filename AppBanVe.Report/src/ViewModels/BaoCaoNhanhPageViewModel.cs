/*
 * View model for the quick sales summary page. The user picks start and end dates and times, and
 * the report command joins each date and time into a range and sends it to the report service. The
 * result comes back on the quick-report event, on the UI thread, and fills in the total amount and
 * ticket count. The detail command sends the same range to the customer list page, but only if the
 * last summary found tickets. One shared task field blocks a command while the previous navigation
 * or request is still running.
 */
using System;
using System.Threading.Tasks;
using AppBanVe.Common.Models;
using AppBanVe.Report.Dto;
using AppBanVe.Report.Events;
using AppBanVe.Report.Services;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;

namespace AppBanVe.Report.ViewModels
{
    public class BaoCaoNhanhPageViewModel : ChildBaseViewModel
    {
        IReportService _ReportServices;

        DateTime _startDate;
        DateTime _endDate;
        TimeSpan _startTime;
        TimeSpan _endTime;
        string _tongTienText;
        int _tongveBan;
        public BaoCaoNhanhPageViewModel(INavigationService navigationService, IReportService ReportServices, IEventAggregator eventAggregator, IPageDialogService pageDialogService)
            : base(navigationService, eventAggregator, pageDialogService)
        {
            _eventAggregator = eventAggregator;
            _ReportServices = ReportServices;
            _pageDialogService = pageDialogService;

            // The default range covers all of today, from 00:00:00 to 23:59:59.
            _startDate = DateTime.Today;
            _endDate = DateTime.Today;
            _startTime = new TimeSpan(0, 0, 0);
            _endTime = new TimeSpan(23, 59, 59);
            _tongTienText = "0 đ";

            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            BaoCaoNhanhCommand = new DelegateCommand(OnBaoCaoNhanhCommandExecuted);
            XemChiTietCommand = new DelegateCommand(OnXemChiTietCommandExecuted);

            // Handling on the UI thread lets the callback raise property changes. Destroy removes
            // this subscription.
            _eventAggregator.GetEvent<FinishGetBaoCaoNhanhEvent>().Subscribe(onFinishGetBaoBaoEvent, ThreadOption.UIThread);
        }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishGetBaoCaoNhanhEvent>().Unsubscribe(onFinishGetBaoBaoEvent);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Shared by every command, so a new command is ignored until the previous navigation or
        /// report request completes.
        /// </summary>
        private Task task { get; set; }

        #region [ Public Properties ]

        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value, () => RaisePropertyChanged(nameof(StartDate)));
        }

        public DateTime EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value, () => RaisePropertyChanged(nameof(EndDate)));
        }

        public TimeSpan StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value, () => RaisePropertyChanged(nameof(StartTime)));
        }

        public TimeSpan EndTime
        {
            get => _endTime;
            set => SetProperty(ref _endTime, value, () => RaisePropertyChanged(nameof(EndTime)));
        }

        public string TongTienText
        {
            get => _tongTienText;
            set => SetProperty(ref _tongTienText, value, () => RaisePropertyChanged(nameof(TongTienText)));
        }

        public int TongVeBan
        {
            get => _tongveBan;
            set => SetProperty(ref _tongveBan, value, () => RaisePropertyChanged(nameof(TongVeBan)));
        }
        #endregion


        #region [ Commands ]
        public DelegateCommand GoBackCommand { get; }
        void OnBackCommandExecuted()
        {
            if (task == null || (task != null && task.IsCompleted))
            {
                task = _navigationService.GoBackAsync();
            }            
        }
        public DelegateCommand BaoCaoNhanhCommand { get; }
        void OnBaoCaoNhanhCommandExecuted()
        {
            if (task == null || (task != null && task.IsCompleted))
            {
                // The totals are reset before the query so old figures do not stay on screen if it
                // fails.
                _tongTienText = "0 đ";
                _tongveBan = 0;
                RaisePropertyChanged(nameof(TongTienText));
                RaisePropertyChanged(nameof(TongVeBan));             

                TraCuuVeBanTongHopInput input = new TraCuuVeBanTongHopInput();
                // Adding the time to the date gives the full timestamp. For example, today at
                // midnight plus 23:59:59 is the last second of today.
                input.Start = _startDate.Add(_startTime);
                input.End = _endDate.Add(_endTime);
                task = _ReportServices.GetBaoCaoVeBanTongHopAsync(input);
            }
        }
        public DelegateCommand XemChiTietCommand { get; }
        async void OnXemChiTietCommandExecuted()
        {
            if (task == null || (task != null && task.IsCompleted))
            {
                // The count is above zero only after a successful summary with tickets. Before any
                // query, or after an empty one, an alert is shown instead.
                if (_tongveBan > 0)
                {
                    NavigationParameters param = new NavigationParameters();
                    TraCuuVeBanKhachHangInput input = new TraCuuVeBanKhachHangInput();
                    input.Start = _startDate.Add(_startTime);
                    input.End = _endDate.Add(_endTime);
                    input.PageNumber = 1;
                    input.PageSize = 0;
                    // The key "input" is what the customer list page reads when it is first
                    // navigated to.
                    param.Add("input", input);

                    task = _navigationService.NavigateAsync("DanhSachVeBanKhachHangPage", param);
                }
                else
                {
                    // The alert is not stored in the task field, so it does not block other
                    // commands.
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Dữ liệu tra cứu không có, vui lòng chọn giai đoạn khác.", "Đóng thông báo");
                }
            }
        }
        #endregion


        #region [ Events Proccess ]
        async void onFinishGetBaoBaoEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                // The cast expects the data that the service publishes for this event.
                TraCuuVeBanTongHopOutput result = (TraCuuVeBanTongHopOutput)msg.Data;
                if (result != null)
                {
                    // The amount is multiplied by a thousand and then grouped. For example, 1234
                    // becomes "1,234,000 đ", with the separator set by the current culture. Zero
                    // or less shows "0 đ" because this format would turn 0 into an empty string.
                    _tongTienText = (result.SoTienBan > 0 ? (result.SoTienBan * 1000).ToString("#,###,###") : "0") + " đ";
                    _tongveBan = result.SoVeBan;                    
                    RaisePropertyChanged(nameof(TongTienText));
                    RaisePropertyChanged(nameof(TongVeBan));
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
