/*
 * Backs a train-list page: it asks ITimVeService for trains matching a TimKiemTauInput, receives
 * the result through FinishTimKiemTauEvent on the UI thread, and shows a sorted copy of it in
 * DanhSachTau. When Settings.IsKhuHoi is set, the page works in two phases tracked by _isChieuDi.
 * Picking a train in the first phase stores it in TauDi, swaps the stations, sets the date to
 * Settings.NgayVe and searches again. Picking in the second phase navigates to ChiTietTau with
 * both trains. Commands move the date by one day within limits taken from Settings and
 * DateTime.Now, and four SapXepTau objects record which sort key is active and in which direction.
 * Most handlers write backing fields directly and then call RaiseChanged, which notifies every
 * bound property at once, including the computed ones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.Events;
using AppBanVe.TimVe.Services;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;

namespace AppBanVe.TimVe.ViewModels
{
    public class DanhSachTauPageViewModel : BaseViewModel
    {
        ITimVeService _timVeServices;
        IPageDialogService _pageDialogService;
        private IEventAggregator _eventAggregator { get; }

        /// <summary>
        /// The displayed list. Each handler builds it as a new collection from DanhSachTauDi or
        /// DanhSachTauVe, or sets it to null when a search returns nothing, so sorting never
        /// reorders the source lists themselves.
        /// </summary>
        ObservableCollection<DMTau> _danhSachTau;
        /// <summary>
        /// True for the first phase. The handlers here set it to false only when a first-phase
        /// train is picked in round-trip mode. It decides which source list the sorts read and
        /// which date limits apply.
        /// </summary>
        bool _isChieuDi;
        bool _isLoading;
        /// <summary>
        /// Changed in place through its Date property rather than replaced, so a SetProperty call
        /// on CurrentDate would see the same reference and raise nothing; RaiseChanged is what
        /// refreshes the view after a date step.
        /// </summary>
        DateSelected _currentDate;
        TimKiemTauInput _input;
        bool _isNotShowDanhSach;

        /// <summary>
        /// Each sort handler marks its own SapXepTau active and the other three inactive, and every
        /// search result makes GioDiOrder the active one, so after any of these steps exactly one
        /// key is active.
        /// </summary>
        SapXepTau _choConOrder;
        SapXepTau _gioDiOrder;
        SapXepTau _thoigianOrder;
        SapXepTau _gioDenOrder;

        public DanhSachTauPageViewModel(INavigationService navigationService,ITimVeService timVeServices, 
            IEventAggregator eventAggregator,
            IPageDialogService pageDialogService) : base(navigationService)
        {
            _timVeServices = timVeServices;
            _eventAggregator = eventAggregator;
            _pageDialogService = pageDialogService;

            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            ThayDoiNgayDiCommand = new DelegateCommand<object>(OnThayDoiNgayDiCommandExecuted);
            ItemSelectedCommand = new DelegateCommand<object>(OnItemSelectedCommandExecuted);
            SapXepChoConCommand = new DelegateCommand(OnSapXepChoConCommandExecuted);
            SapXepGioDiCommand = new DelegateCommand(OnSapXepGioDiCommandExecuted);
            SapXepThoiGianCommand = new DelegateCommand(OnSapXepThoiGianCommandExecuted);
            SapXepGioDenCommand = new DelegateCommand(OnSapXepGioDenCommandExecuted);

            DanhSachTauDi = new ObservableCollection<DMTau>();
            // Outside round-trip mode DanhSachTauVe stays null here. The sort handlers read it
            // only when _isChieuDi is false, and the handlers in this class set that only in
            // round-trip mode.
            if(Settings.IsKhuHoi)
            {
                DanhSachTauVe = new ObservableCollection<DMTau>();
            }
            // The starting date is copied from Settings.NgayDi, which is app-wide state that
            // several getters and handlers below also read and one handler overwrites.
            _currentDate = new DateSelected { Date = Settings.NgayDi};
            
            _danhSachTau = new ObservableCollection<DMTau>();
            
            _input = new TimKiemTauInput();
            // GioDiOrder starts active with IsDesc true because each result is first shown ordered
            // by NgayDi, the same state onFinishTimKiemTauEvent sets when a result arrives.
            _gioDiOrder = new SapXepTau { Key = "giodi", IsActive = true, IsDesc = true };
            _gioDenOrder = new SapXepTau { Key = "gioden", IsActive = false, IsDesc = true };
            _thoigianOrder = new SapXepTau { Key = "thoigian", IsActive = false, IsDesc = true };
            _choConOrder = new SapXepTau { Key = "chocon", IsActive = false, IsDesc = true };
            // Loading starts true because the first search is started only in OnNavigatedTo, and
            // the list stays hidden until its result event arrives.
            _isLoading = true;
            _isChieuDi = true;
            _isNotShowDanhSach = false;

            // The handler runs on the UI thread because it replaces bound collections and may show
            // a dialog. Destroy removes this same delegate.
            _eventAggregator.GetEvent<FinishTimKiemTauEvent>().Subscribe(onFinishTimKiemTauEvent,ThreadOption.UIThread);
        }
        public override void Destroy()
        {
            // Removes the handler subscribed in the constructor, so search results published later
            // no longer reach this view model.
            _eventAggregator.GetEvent<FinishTimKiemTauEvent>().Unsubscribe(onFinishTimKiemTauEvent);
        }
        /// <summary>
        /// Holds the last navigation started by ItemSelectedCommand. While that navigation is still
        /// running, further item taps are ignored, so a double tap cannot push ChiTietTau twice.
        /// </summary>
        Task task { get; set; }

        public ObservableCollection<DMTau> DanhSachTauDi { get; set; }
        public ObservableCollection<DMTau> DanhSachTauVe { get; set; }
        /// <summary>
        /// In round-trip mode this is set by the first-phase pick and later sent as taudi. The
        /// second-phase result uses its NgayDen to disable trains.
        /// </summary>
        public DMTau TauDi { get; set; }
        public DMTau TauVe { get; set; }

        public ObservableCollection<DMTau> DanhSachTau
        {
            get { return this._danhSachTau; }
            set
            {
                this._danhSachTau = value;
                RaisePropertyChanged("DanhSachTau");
            }
        }
        public bool IsChieuDi
        {
            get { return _isChieuDi; }
            set { SetProperty(ref _isChieuDi,value, () => { RaisePropertyChanged("IsChieuDi"); }); }
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value, () => { RaisePropertyChanged("IsLoading"); }); }
        }
        public DateSelected CurrentDate
        {
            get { return _currentDate; }
            set { SetProperty(ref _currentDate, value, () => { RaisePropertyChanged("CurrentDate"); }); }
        }
        public TimKiemTauInput Input
        {
            get { return _input; }
            set { SetProperty(ref _input, value, () => { RaisePropertyChanged("Input"); }); }
        }
        /// <summary>
        /// NextDate and PreDate are new objects on every read, one day on either side of
        /// CurrentDate: with CurrentDate on day D, PreDate is D-1 and NextDate is D+1. The view
        /// sees new values only when RaiseChanged notifies them.
        /// </summary>
        public DateSelected NextDate
        {
            get { return new DateSelected { Date = _currentDate.Date.AddDays(1)}; }
        }
        public DateSelected PreDate
        {
            get { return new DateSelected { Date = _currentDate.Date.AddDays(-1) }; }
        }

        /// <summary>
        /// In the first phase the date must be later than exactly one day before now. In the second
        /// phase of a round trip it must be later than Settings.NgayDi, so the second search cannot
        /// be stepped to a day before the first.
        /// </summary>
        public bool IsEnabledGiam
        {
            get
            {
                if(!Settings.IsKhuHoi)
                {
                    if (_currentDate.Date > DateTime.Now.AddDays(-1)) return true;
                    return false;
                }
                else
                {
                    if(_isChieuDi)
                    {
                        if (_currentDate.Date > DateTime.Now.AddDays(-1)) return true;
                        return false;
                    }
                    else
                    {
                        if (_currentDate.Date > Settings.NgayDi) return true;
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// An upper bound applies only in the first phase of a round trip, where it is
        /// Settings.NgayVe. One-way searches and the second phase can step forward without limit.
        /// </summary>
        public bool IsEnabledTang
        {
            get
            {
                if (!Settings.IsKhuHoi) return true;
                else
                {
                    if (_isChieuDi)
                    {
                        if (_currentDate.Date <= Settings.NgayVe) return true;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        /// <summary>
        /// Each opacity getter uses the same conditions as the IsEnabled getter for its direction,
        /// returning 1 where that getter returns true and 0.3 where it returns false.
        /// </summary>
        public float OpacityGiam
        {
            get
            {
                if (!Settings.IsKhuHoi)
                {
                    if (_currentDate.Date > DateTime.Now.AddDays(-1)) return 1;
                    return 0.3f;
                }
                else
                {
                    if (_isChieuDi)
                    {
                        if (_currentDate.Date > DateTime.Now.AddDays(-1)) return 1;
                        return 0.3f;
                    }
                    else
                    {
                        if (_currentDate.Date > Settings.NgayDi) return 1;
                        return 0.3f;
                    }
                }
            }
        }
        public float OpacityTang
        {
            get
            {
                if (!Settings.IsKhuHoi) return 1;
                else
                {
                    if (_isChieuDi)
                    {
                        if (_currentDate.Date <= Settings.NgayVe) return 1;
                        return 0.3f;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }

        /// <summary>
        /// Derived from _isLoading and has no field of its own, so it must be raised whenever
        /// _isLoading changes; RaiseChanged does this.
        /// </summary>
        public bool IsShowDanhSach
        {
            get { return !_isLoading; }
        }
        /// <summary>
        /// In the second phase the two station names are shown in reverse order, matching the
        /// swapped MaGaDi and MaGaDen that OnItemSelectedCommandExecuted puts into the search
        /// input.
        /// </summary>
        public string TieuDeText
        {
            get
            {
                if (!Settings.IsKhuHoi) return $"Chọn tàu đi ({Settings.GaDi.TenGa} - {Settings.GaDen.TenGa})";
                else
                {
                    if(_isChieuDi)
                    {
                        return $"Chọn tàu đi ({Settings.GaDi.TenGa} - {Settings.GaDen.TenGa})";
                    }
                    else
                    {
                        return $"Chọn tàu về ({Settings.GaDen.TenGa} - {Settings.GaDi.TenGa})";
                    }
                }
            }
        }
        /// <summary>
        /// Set when a result is null or empty, so the view can show an empty state in place of the
        /// list; the next non-empty result clears it.
        /// </summary>
        public bool IsNotShowDanhSach
        {
            get { return _isNotShowDanhSach; }
            set { SetProperty(ref _isNotShowDanhSach, value, () => { RaisePropertyChanged("IsNotShowDanhSach"); }); }
        }

        public SapXepTau ChoConOrder
        {
            get { return _choConOrder; }
            set { SetProperty(ref _choConOrder, value, () => { RaisePropertyChanged("ChoConOrder"); }); }
        }
        public SapXepTau GioDiOrder
        {
            get { return _gioDiOrder; }
            set { SetProperty(ref _gioDiOrder, value, () => { RaisePropertyChanged("GioDiOrder"); }); }
        }
        public SapXepTau ThoiGianOrder
        {
            get { return _thoigianOrder; }
            set { SetProperty(ref _thoigianOrder, value, () => { RaisePropertyChanged("ThoiGianOrder"); }); }
        }
        public SapXepTau GioDenOrder
        {
            get { return _gioDenOrder; }
            set { SetProperty(ref _gioDenOrder, value, () => { RaisePropertyChanged("GioDenOrder"); }); }
        }

        public DelegateCommand GoBackCommand { get; }
        /// <summary>
        /// On the return leg of a round trip, Back returns to the outbound list for the original
        /// outbound date and route instead of leaving the page. The list reuses the outbound
        /// results already loaded and does no new search; a return-leg search still running is
        /// no longer waited for.
        /// </summary>
        async void OnBackCommandExecuted()
        {
            if(!_isChieuDi && Settings.IsKhuHoi)
            {
                _isChieuDi = true;
                _isLoading = false;
                // Settings.NgayDi holds the day the first-phase train was picked on, because
                // OnItemSelectedCommandExecuted writes it there, so the list returns to that day.
                _currentDate.Date = Settings.NgayDi;
                _input.NgayDi = Settings.NgayDi;
                _input.MaGaDi = Settings.GaDi.MaGa;
                _input.MaGaDen = Settings.GaDen.MaGa;

                // The list is rebuilt from DanhSachTauDi in descending NgayDi order. The SapXepTau
                // objects are left as they were.
                _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderByDescending(x => x.NgayDi));
                RaiseChanged();
            }
            else
            {
                // Outside the second phase of a round trip, Back simply leaves the page.
                await _navigationService.GoBackAsync();
            }
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // A new navigation carries the search input under the key "input" and starts the first
            // search. Its result comes back through FinishTimKiemTauEvent, not from this call.
            // Later date and phase changes modify this same _input object in place.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _input = parameters.GetValue<TimKiemTauInput>("input");
                _timVeServices.GetDSTauAsync(_input);
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // When a page further along returns with isbackroot set to true, this page passes
                // the same flag back and leaves as well, so the whole chain of pages unwinds.
                var result = parameters.GetValue<bool>("isbackroot");
                if(result)
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("isbackroot", true);
                    _navigationService.GoBackAsync(param);
                }
            }
        }

        public DelegateCommand SapXepGioDiCommand { get; }
        /// <summary>
        /// Tapping the active key flips IsDesc and re-sorts. Tapping an inactive key activates it
        /// with IsDesc true. In this handler IsDesc true goes with OrderBy on NgayDi and false with
        /// OrderByDescending, so the first tap lists the earliest NgayDi first.
        /// </summary>
        void OnSapXepGioDiCommandExecuted()
        {
            if (_gioDiOrder.IsActive)
            {
                _gioDiOrder.IsDesc = !_gioDiOrder.IsDesc;
                if (_gioDiOrder.IsDesc)
                {
                    if (_isChieuDi)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => x.NgayDi));
                    }
                    else
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => x.NgayDi));
                    }
                }
                else
                {
                    if(_isChieuDi)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderByDescending(x => x.NgayDi));
                    }
                    else
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderByDescending(x => x.NgayDi));
                    }
                }
            }
            else
            {
                if (_isChieuDi)
                {
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => x.NgayDi));
                }
                else
                {
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => x.NgayDi));
                }
                _gioDiOrder.IsActive = true;
                _gioDiOrder.IsDesc = true;

                _gioDenOrder.IsActive = false;
                _choConOrder.IsActive = false;
                _thoigianOrder.IsActive = false;
            }
            RaiseChanged();
        }

        public DelegateCommand SapXepThoiGianCommand { get; }
        /// <summary>
        /// Uses the same toggle scheme, keyed on the TimeSpan NgayDen minus NgayDi. A train leaving
        /// at 08:00 and arriving at 14:30 sorts by 6 h 30 min. IsDesc true again uses OrderBy, so
        /// the first tap lists the shortest span first.
        /// </summary>
        void OnSapXepThoiGianCommandExecuted()
        {
            if (_thoigianOrder.IsActive)
            {
                _thoigianOrder.IsDesc = !_thoigianOrder.IsDesc;
                if (_thoigianOrder.IsDesc)
                {
                    if (_isChieuDi)
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => (x.NgayDen - x.NgayDi)));
                    else
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => (x.NgayDen - x.NgayDi)));
                }
                else
                {
                    if(_isChieuDi)
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderByDescending(x => (x.NgayDen - x.NgayDi)));
                    else
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderByDescending(x => (x.NgayDen - x.NgayDi)));
                }
            }
            else
            {
                if(_isChieuDi)
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => (x.NgayDen - x.NgayDi)));
                else
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => (x.NgayDen - x.NgayDi)));

                _thoigianOrder.IsActive = true;
                _thoigianOrder.IsDesc = true;

                _gioDenOrder.IsActive = false;
                _choConOrder.IsActive = false;
                _gioDiOrder.IsActive = false;
            }
            RaiseChanged();
        }

        public DelegateCommand SapXepChoConCommand { get; }
        /// <summary>
        /// Here IsDesc true goes with OrderByDescending on TongChoCon, so the first tap lists the
        /// largest TongChoCon first; flipping it switches to OrderBy.
        /// </summary>
        void OnSapXepChoConCommandExecuted()
        {
            if (_choConOrder.IsActive)
            {
                _choConOrder.IsDesc = !_choConOrder.IsDesc;
                if (_choConOrder.IsDesc)
                {
                    if (_isChieuDi)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderByDescending(x => x.TongChoCon));
                    }
                    else
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderByDescending(x => x.TongChoCon));
                    }
                }
                else
                {
                    if (_isChieuDi)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => x.TongChoCon));
                    }
                    else
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => x.TongChoCon));
                    }
                }
            }
            else
            {
                if (_isChieuDi)
                {
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderByDescending(x => x.TongChoCon));
                }
                else
                {
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderByDescending(x => x.TongChoCon));
                }
                _choConOrder.IsActive = true;
                _choConOrder.IsDesc = true;

                _gioDenOrder.IsActive = false;
                _thoigianOrder.IsActive = false;
                _gioDiOrder.IsActive = false;
            }
            RaiseChanged();
        }

        public DelegateCommand SapXepGioDenCommand { get; }
        /// <summary>
        /// Uses the same scheme as the NgayDi sort but keyed on NgayDen, so the first tap lists the
        /// earliest NgayDen first.
        /// </summary>
        void OnSapXepGioDenCommandExecuted()
        {
            if (_gioDenOrder.IsActive)
            {
                _gioDenOrder.IsDesc = !_gioDenOrder.IsDesc;
                if (_gioDenOrder.IsDesc)
                {
                    if (_isChieuDi)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => x.NgayDen));
                    }
                    else
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => x.NgayDen));
                    }
                }
                else
                {
                    if(_isChieuDi)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderByDescending(x => x.NgayDen));
                    }
                    else
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderByDescending(x => x.NgayDen));
                    }
                }
            }
            else
            {
                if (_isChieuDi)
                {
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => x.NgayDen));
                }
                else
                {
                    _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => x.NgayDen));
                }
                _gioDenOrder.IsActive = true;
                _gioDenOrder.IsDesc = true;

                _choConOrder.IsActive = false;
                _thoigianOrder.IsActive = false;
                _gioDiOrder.IsActive = false;
            }
            RaiseChanged();
        }

        public DelegateCommand<object> ThayDoiNgayDiCommand { get; }
        void OnThayDoiNgayDiCommandExecuted(object obj)
        {
            // Only the string "giam" steps the date back. Any other parameter, including null,
            // steps it forward.
            if(obj as string == "giam")
            {
                // These limits repeat those of IsEnabledGiam. When a limit blocks the step, no
                // search starts and only RaiseChanged below runs.
                if(Settings.IsKhuHoi && !_isChieuDi)
                {
                    if (_currentDate.Date > Settings.NgayDi)
                    {
                        _currentDate.Date = _currentDate.Date.AddDays(-1);
                        // _input.NgayDi is kept equal to the shown date so that the search and the
                        // header agree. _isLoading is set before the call so the list hides until
                        // the result event arrives.
                        _input.NgayDi = _currentDate.Date;

                        _isLoading = true;
                        _timVeServices.GetDSTauAsync(_input);
                    }
                }
                else
                {
                    if (_currentDate.Date > DateTime.Now.AddDays(-1))
                    {
                        _currentDate.Date = _currentDate.Date.AddDays(-1);
                        _input.NgayDi = _currentDate.Date;

                        _isLoading = true;
                        _timVeServices.GetDSTauAsync(_input);
                    }
                }
            }
            else
            {
                // In the first phase of a round trip the date may not pass Settings.NgayVe. With
                // NgayVe on day D, a date on D-1 steps to D and then stops. If NgayVe has no
                // value, the lifted comparison is false and nothing changes.
                if (Settings.IsKhuHoi && _isChieuDi)
                {
                    if(_currentDate.Date < Settings.NgayVe)
                    {
                        _currentDate.Date = _currentDate.Date.AddDays(1);
                        _input.NgayDi = _currentDate.Date;

                        _isLoading = true;
                        _timVeServices.GetDSTauAsync(_input);
                    }
                }
                else
                {
                    _currentDate.Date = _currentDate.Date.AddDays(1);
                    _input.NgayDi = _currentDate.Date;

                    _isLoading = true;
                    _timVeServices.GetDSTauAsync(_input);
                }
            }

            // This runs even when no step was taken, which refreshes the dates, enabled flags and
            // opacities.
            RaiseChanged();
        }

        public DelegateCommand<object> ItemSelectedCommand { get; }
        public async void OnItemSelectedCommandExecuted(object item)
        {
            DMTau _tau = item as DMTau;
            if (task == null || (task != null && task.IsCompleted))
            {
                // A train whose NgayDi has already passed but is still IsEnabled needs
                // confirmation. Declining ends the handler with no state changed.
                if(_tau.NgayDi < DateTime.Now && _tau.IsEnabled)
                {
                    var accept = await _pageDialogService.DisplayAlertAsync("Thông báo", @"Tàu đã chạy. Bạn có chắc chắn muốn bán vé cho tàu đó không?", "Có", "Không");
                    if(!accept)
                    {
                        return;
                    }
                }
                // In one-way mode the pick is stored in Settings.TauDi and sent as taudi, with
                // tauve set to null.
                if (!Settings.IsKhuHoi)
                {
                    if(_tau.IsEnabled)
                    {
                        Settings.TauDi = _tau;

                        var param = new NavigationParameters();
                        param.Add("taudi", _tau);
                        param.Add("tauve", null);
                        task = _navigationService.NavigateAsync("ChiTietTau", param);
                    }
                    else
                    {
                        if (TauDi != null)
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Tàu không còn chỗ trống. Vui lòng chọn tàu khác!", "Đóng thông báo");
                        }
                    }
                }
                else
                {
                    if(_tau.IsEnabled)
                    {
                        if (!_isChieuDi)
                        {
                            // A second-phase pick completes the pair: TauDi from the first phase
                            // and this train are both passed to ChiTietTau.
                            Settings.TauVe = _tau;

                            var param = new NavigationParameters();
                            param.Add("taudi", TauDi);
                            param.Add("tauve", _tau);
                            task = _navigationService.NavigateAsync("ChiTietTau", param);
                        }
                        else
                        {
                            // A first-phase pick remembers the train, flips the phase, and turns
                            // the input into the reverse search: the stations are swapped and the
                            // date set to Settings.NgayVe.
                            TauDi = _tau;
                            Settings.TauDi = _tau;
                            _isChieuDi = !_isChieuDi;

                            _isLoading = true;
                            // Settings.NgayVe must have a value here, because .Value throws
                            // InvalidOperationException when it is null.
                            _input.NgayDi = Settings.NgayVe.Value;
                            _input.MaGaDi = Settings.GaDen.MaGa;
                            _input.MaGaDen = Settings.GaDi.MaGa;

                            // Settings.NgayDi is overwritten with the day the first train was
                            // picked on before _currentDate moves. OnBackCommandExecuted and the
                            // second-phase lower bound both read it, and swapping these two lines
                            // would store NgayVe instead.
                            Settings.NgayDi = _currentDate.Date;
                            _currentDate.Date = Settings.NgayVe.Value;

                            // The result arrives later through the event. Because _isChieuDi is
                            // already false by then, the handler stores it as DanhSachTauVe.
                            _timVeServices.GetDSTauAsync(_input);

                            this.RaiseChanged();
                        }
                    }
                    else
                    {
                        if(TauDi != null)
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Tàu đi chưa kết thúc hành trình hoặc không còn chỗ trống.", "Đóng thông báo");
                        }
                    }
                }
            }
        }

        //xử lí sự kiện sau khi nhận được danh sách tàu
        private async void onFinishTimKiemTauEvent(BackGrndMsg msg)
        {
            // Any Code other than "ERROR" is handled as a result, and msg.Data must then be an
            // ObservableCollection<DMTau> or null for the cast below to succeed.
            if (msg.Code != "ERROR")
            {
                // A list for another route than the one now searched (the return leg's, when Back
                // was pressed before it came) belongs to no leg shown and is dropped.
                var dsTau = (ObservableCollection<DMTau>)msg.Data;
                if (dsTau != null && dsTau.Count > 0 && dsTau[0].MaGaDi != _input.MaGaDi) return;
                _isLoading = false;
                _isNotShowDanhSach = false;
                // The phase at the time the event arrives decides which source list is replaced.
                if(_isChieuDi)
                {
                    DanhSachTauDi = dsTau;
                    if (DanhSachTauDi != null && DanhSachTauDi.Count > 0)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauDi.OrderBy(x => x.NgayDi));
                    }
                    else
                    {
                        // The empty-state flag is cleared again by the next search that returns
                        // trains.
                        _danhSachTau = null;
                        _isNotShowDanhSach = true;
                    }
                }
                else
                {
                    DanhSachTauVe = dsTau;
                    if (DanhSachTauVe != null)
                    {
                        // Each train leaving before TauDi arrives is disabled. With TauDi arriving
                        // at 14:00, a train leaving at 13:00 gets IsEnabled set to false, while
                        // one leaving at 15:00 keeps its value.
                        foreach(var item in DanhSachTauVe)
                        {
                            if(TauDi != null)
                            {
                                if(TauDi.NgayDen > item.NgayDi)
                                {
                                    item.IsEnabled = false;
                                }
                            }
                        }
                    }
                    if (DanhSachTauVe != null && DanhSachTauVe.Count > 0)
                    {
                        _danhSachTau = new ObservableCollection<DMTau>(DanhSachTauVe.OrderBy(x => x.NgayDi));
                    }
                    else
                    {
                        _danhSachTau = null;
                        _isNotShowDanhSach = true;
                    }
                }
                // Every new result resets sorting to NgayDi with GioDiOrder active and IsDesc
                // true, matching the OrderBy used to build the list above.
                _gioDiOrder.IsActive = true;
                _gioDiOrder.IsDesc = true;
                _choConOrder.IsActive = false;
                _thoigianOrder.IsActive = false;
                _gioDenOrder.IsActive = false;
                this.RaiseChanged();
            }
            else
            {
                // The search has ended, so the loading view gives way to the list again.
                _isLoading = false;
                this.RaiseChanged();
                // A dialog appears only when the error carries a message. An empty message just
                // ends the loading state.
                if (!string.IsNullOrEmpty(msg.Message))
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }

        /// <summary>
        /// Notifies every bound property, including the computed ones that have no setter of their
        /// own, such as the opacities, enabled flags, dates, title and IsShowDanhSach. A new
        /// property derived from these fields must be added here, or the view will keep showing its
        /// old value.
        /// </summary>
        public void RaiseChanged()
        {
            RaisePropertyChanged("DanhSachTau");
            RaisePropertyChanged("TieuDeText");
            RaisePropertyChanged("IsLoading");
            RaisePropertyChanged("IsShowDanhSach");
            RaisePropertyChanged("OpacityGiam");
            RaisePropertyChanged("OpacityTang");
            RaisePropertyChanged("IsEnabledGiam");
            RaisePropertyChanged("IsEnabledTang");
            RaisePropertyChanged("PreDate");
            RaisePropertyChanged("CurrentDate");
            RaisePropertyChanged("NextDate");
            RaisePropertyChanged("IsNotShowDanhSach");
            RaisePropertyChanged("ChoConOrder");
            RaisePropertyChanged("GioDiOrder");
            RaisePropertyChanged("GioDenOrder");
            RaisePropertyChanged("ThoiGianOrder");
        }
    }
}
