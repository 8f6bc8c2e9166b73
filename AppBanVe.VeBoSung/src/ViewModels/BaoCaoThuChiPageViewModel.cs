/*
 * Lets the user choose a start and end date and requests a report from IVeBoSungService, passing
 * MaCV and MaDV from Settings.Current.CuaVe. Results are not read from the returned task; they
 * arrive through FinishGetBaoCaoThuChiEvent, whose handler fills Data. IsLoading, IsShowDanhSach
 * and IsNotShowDanhSach form a three-way view state that the search command and the event handler
 * raise together. Back navigation and searching share a single _task field, so neither starts
 * while the other is still pending. The report is also requested on every OnNavigatedTo, using the
 * current dates.
 */
using AppBanVe.VeBoSung.Dto;
using AppBanVe.VeBoSung.Events;
using AppBanVe.VeBoSung.Services;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace AppBanVe.VeBoSung.ViewModels
{
    public class BaoCaoThuChiPageViewModel : ChildBaseViewModel
    {
        private IVeBoSungService _veBoSungService;

        private DateTime _ngayBatDau;
        private DateTime _ngayKetThuc;

        private ObservableCollection<BaoCaoThuChiItem> _data;

        private bool _isLoading;

        public BaoCaoThuChiPageViewModel(INavigationService navigationService, IVeBoSungService veBoSungService, IEventAggregator eventAggregator, IPageDialogService pageDialogService)
          : base(navigationService, eventAggregator, pageDialogService)
        {
            this._eventAggregator = eventAggregator;
            this._veBoSungService = veBoSungService;
            this._pageDialogService = pageDialogService;

            _data = new ObservableCollection<BaoCaoThuChiItem>();
            _isLoading = false;

            // Both dates start at today, so the first request covers a single day.
            _ngayBatDau = DateTime.Now;
            _ngayKetThuc = DateTime.Now;


            this.GoBackCommand = new DelegateCommand(new Action(this.OnBackCommandExecuted));
            this.TraTimCommand = new DelegateCommand(new Action(this.OnTraTimCommandExecuted));

            // The subscription lasts for the life of the view model and is removed in Destroy.
            // ThreadOption.UIThread makes the handler's dialog and property notifications run on
            // the UI thread.
            this._eventAggregator.GetEvent<FinishGetBaoCaoThuChiEvent>().Subscribe(new Action<BackGrndMsg>(this.onFinishTraCuuBaoCaoThuChiEvent), ThreadOption.UIThread);
        }

        private Task _task { get; set; }
        public DateTime NgayBatDau
        {
            get { return _ngayBatDau; }
            set { this.SetProperty(ref _ngayBatDau, value, () =>
            {
                RaisePropertyChanged(nameof(NgayBatDau));
            }); }
        }

        public DateTime NgayKetThuc
        {
            get { return _ngayKetThuc; }
            set
            {
                this.SetProperty(ref _ngayKetThuc, value, () =>
                {
                    RaisePropertyChanged(nameof(NgayKetThuc));
                });
            }
        }

        public ObservableCollection<BaoCaoThuChiItem> Data
        {
            get { return _data; }
            set
            {
                this.SetProperty(ref _data, value, () =>
                {
                    RaisePropertyChanged(nameof(Data));
                });
            }
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                this.SetProperty(ref _isLoading, value, () =>
                {
                    RaisePropertyChanged(nameof(IsLoading));
                });
            }
        }

        /// <summary>
        /// This value comes from IsLoading and Data.Count and raises no notification of its own, so
        /// code that changes either must raise it and IsNotShowDanhSach. Example: not loading with
        /// 3 items gives true here and false below; while loading, both are false.
        /// </summary>
        public bool IsShowDanhSach
        {
            get 
            {
                if (_isLoading || Data.Count <= 0) return false;
                return true;
            }
        }

        public bool IsNotShowDanhSach
        {
            get
            {
                if (_isLoading || Data.Count > 0) return false;
                return true;
            }
        }

        public DelegateCommand GoBackCommand { get; }
        private void OnBackCommandExecuted()
        {
            // Ignores taps while a previous navigation or report request stored in _task is still
            // running.
            if (_task == null || (_task != null && _task.IsCompleted))
                _task = _navigationService.GoBackAsync();
        }

        public DelegateCommand TraTimCommand { get; }
        private async void OnTraTimCommandExecuted()
        {
            // Compares only the date parts, so a start at 18:00 and an end at 08:00 on the same
            // day passes.
            if(_ngayBatDau.Date > _ngayKetThuc.Date)
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Ngày bắt đầu phải nhỏ hơn hoặc bằng ngày kết thúc. Vui lòng chọn lại giai đoạn. Xin cảm ơn!", "Đóng thông báo");
                return;
            }

            if (_task == null || (_task != null && _task.IsCompleted))
            {
                // The field is set directly and raised by hand, so the two derived visibility
                // flags update in the same step.
                _isLoading = true;
                RaisePropertyChanged(nameof(IsLoading));
                RaisePropertyChanged(nameof(IsShowDanhSach));
                RaisePropertyChanged(nameof(IsNotShowDanhSach));
                // Loai is sent empty, and MaCV and MaDV become null when Settings.Current.CuaVe is
                // null.
                _task = _veBoSungService.GetBaoCaoThuChiAsync(new BaoCaoThuChiInput { NgayBatDau = _ngayBatDau, NgayKetThuc = _ngayKetThuc, Loai="", MaCV = Common.Helpers.Settings.Current.CuaVe?.MaCV, MaDV = Common.Helpers.Settings.Current.CuaVe?.MaDV});
            }
        }

        public override void Destroy()
        {
            // Removes the handler registered in the constructor.
            this._eventAggregator.GetEvent<FinishGetBaoCaoThuChiEvent>().Unsubscribe(new Action<BackGrndMsg>(this.onFinishTraCuuBaoCaoThuChiEvent));
        }

        private async void onFinishTraCuuBaoCaoThuChiEvent(BackGrndMsg msg)
        {
            // Any code other than "ERROR" counts as success, and a success with a null output or
            // null output.Data leaves the previous list on screen.
            if (msg.Code != "ERROR")
            {
                BaoCaoThuChiOuput output = (BaoCaoThuChiOuput)msg.Data;
                if (output != null)
                {
                    if(output.Data != null)
                    {
                        // Replaces the whole collection instead of clearing it, so the Data
                        // notification is what makes the view rebind.
                        _data = new ObservableCollection<BaoCaoThuChiItem>(output.Data);
                        RaisePropertyChanged(nameof(Data));
                    }
                }
            }
            else if (!string.IsNullOrEmpty(msg.Message))
            {
                await this._pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
            // Reached on both success and error, including an error with an empty message, which
            // shows no alert.
            _isLoading = false;
            RaisePropertyChanged(nameof(IsLoading));
            RaisePropertyChanged(nameof(IsShowDanhSach));
            RaisePropertyChanged(nameof(IsNotShowDanhSach));
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Awaited directly, without the _task check or the IsLoading toggle that TraTimCommand
            // uses. The dates are raised afterwards so the pickers show the current range.
            await _veBoSungService.GetBaoCaoThuChiAsync(new BaoCaoThuChiInput { NgayBatDau = _ngayBatDau, NgayKetThuc = _ngayKetThuc, Loai = "", MaCV = Common.Helpers.Settings.Current.CuaVe?.MaCV, MaDV = Common.Helpers.Settings.Current.CuaVe?.MaDV }); ;
            RaisePropertyChanged(nameof(NgayBatDau));
            RaisePropertyChanged(nameof(NgayKetThuc));
        }
    }
}
