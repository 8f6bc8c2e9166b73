/*
 * Drives a seat-picking page that shows one DMTau at a time: TauDi first and, when
 * Settings.IsKhuHoi is set, TauVe after OkCommand, with GoBackCommand switching back. Commands
 * send XinVe, NhaVe and seat-search requests through ITimVeService. The results come back as Prism
 * events, and handlers subscribed on the UI thread update the shared VeXin lists in Settings and
 * the current coach exposed through DataSource. A SignalR hub connection joins one group per shown
 * coach, and its UpdateStatusFromServer messages change seat statuses in place. A one-second timer
 * counts Settings.Duration down and passes seats whose ThoiHanGiuVe has passed to the same handler
 * that NhaVe results use. Most state is written straight to private fields and then announced with
 * RaisePropertyChanged or RaiseChanged, so any new field write must raise the matching names
 * itself.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.Events;
using AppBanVe.TimVe.Services;
using Infra.Common.Config;
using Infra.Common.Events;
using Infra.Common.Form.Helpers;
using Microsoft.AspNet.SignalR.Client;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppBanVe.TimVe.ViewModels
{
    /// <summary>
    /// Computed flags such as IsShow, IsShowKhongCoToaXe, IsShowListVeXin and TongTienText have no
    /// setters. They refresh only when a method raises their names, usually through RaiseChanged or
    /// RaiseChangedNhomCho.
    /// </summary>
    public class ChiTietTauPageViewModel : Infra.Common.ViewModels.BaseViewModel
    {
        #region SignalR client

        private IEventAggregator _eventAggregator;
        private ITimVeService _timVeServices;
        private IPageDialogService _pageDialogService;
        /// <summary>
        /// Connection to the hub at Configuration.Msg_Url plus a fixed suffix. JoinGroupByName
        /// starts it and LeaveGroupByName stops it, so it is open only while a coach group is
        /// joined.
        /// </summary>
        private HubConnection TicketHubConnection;
        /// <summary>
        /// Proxy for the TicketHub hub; the constructor registers its two callbacks before any
        /// connection is started.
        /// </summary>
        private IHubProxy TickHubProxy;
        /// <summary>
        /// True only after a Start that did not fault, and until the next LeaveGroupByName;
        /// JoinGroupByName skips the hub call while it stays false.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Same instance as Settings.TimerDuration; Destroy detaches timer_Tick from it and stops
        /// it.
        /// </summary>
        private System.Timers.Timer _timerDuration;

        /// <summary>
        /// The setter raises IsConnected on every write, even when the value is unchanged; it is
        /// written from the background tasks in JoinGroupByName and LeaveGroupByName.
        /// </summary>
        [Obsolete]
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        #endregion SignalR client

        /// <summary>
        /// TauDi and TauVe come from the navigation parameters; _tau points at whichever of the two
        /// is shown, and _isChieuDi is true while it is TauDi.
        /// </summary>
        public DMTau TauDi { get; set; }
        public DMTau TauVe { get; set; }

        /// <summary>
        /// Navigation task started by OkCommand; another navigation starts only when this is null
        /// or completed, so quick repeated taps do not push the next page twice.
        /// </summary>
        private Task _task { get; set; }
        /// <summary>
        /// Seat-search input. ItemSelectedToaXeCommand overwrites its fields in place, while
        /// OnNavigatedTo, the group filters and OkCommand assign a new instance.
        /// </summary>
        private TimKiemChoByToaXeInput _input;

        public TimKiemChoByToaXeInput Input
        {
            get { return _input; }
            set
            {
                SetProperty(ref _input, value);
            }
        }

        /// <summary>
        /// Refers to Settings.DanhSachVeXinChieuDi or Settings.DanhSachVeXinChieuVe, depending on
        /// which DMTau is shown. Adding to it in onFinishXinVeEvent therefore also adds to the
        /// shared list that the timer and NhaVeList read.
        /// </summary>
        private ObservableCollection<DMLoaiChoVatLy> _danhSachVeXin;

        public ObservableCollection<DMLoaiChoVatLy> DanhSachVeXin
        {
            get { return _danhSachVeXin; }
            set { SetProperty(ref _danhSachVeXin, value, () => RaisePropertyChanged("DanhSachVeXin"), "DanhSachVeXin"); }
        }

        private bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value, () => RaisePropertyChanged("IsLoading"), "IsLoading"); }
        }

        /// <summary>
        /// Derived from _isLoading and has no change event of its own, so every place that changes
        /// loading also raises IsShow.
        /// </summary>
        public bool IsShow
        {
            get { return !_isLoading; }
        }

        /// <summary>
        /// True when not loading and the coach list is null or empty, which happens when a group
        /// filter matches no coach.
        /// </summary>
        public bool IsShowKhongCoToaXe
        {
            get
            {
                if (IsLoading) return false;
                if (_danhSachToaXe != null && _danhSachToaXe.Count > 0) return false;
                return true;
            }
        }

        /// <summary>
        /// True only for a coach that is not loading and whose ChoPhus list has at least one entry.
        /// </summary>
        public bool IsShowToaGhePhu
        {
            get
            {
                if (IsLoading) return false;
                if (_toaXeHienTai != null && _toaXeHienTai.ChoPhus != null && _toaXeHienTai.ChoPhus.Count > 0)
                    return true;

                return false;
            }
        }

        private DMTau _tau;

        public DMTau Tau
        {
            get { return _tau; }
            set
            {
                SetProperty(ref _tau, value, () => RaisePropertyChanged("Tau"), "Tau");
            }
        }

        private ObservableCollection<DMToaXeVatLy> _danhSachToaXe;

        public ObservableCollection<DMToaXeVatLy> DanhSachToaXe
        {
            get { return _danhSachToaXe; }
            set
            {
                _danhSachToaXe = value;
                RaisePropertyChanged("DanhSachToaXe");
            }
        }


        /// <summary>
        /// Holds at most the current coach. Every writer in this class clears it before adding
        /// _toaXeHienTai, so the bound list shows one coach at a time.
        /// </summary>
        private ObservableCollection<object> _datasource { get; set; }

        public ObservableCollection<object> DataSource
        {
            get { return _datasource; }
            set
            {
                _datasource = value;
                RaisePropertyChanged("DataSource");
            }
        }

        /// <summary>
        /// The coach being shown. Methods write this field directly and raise ToaXeHienTai
        /// themselves. The constructor sets an empty coach so HeightListViewToa and IsShowToaGhePhu
        /// have an object to read before navigation.
        /// </summary>
        private DMToaXeVatLy _toaXeHienTai;

        public DMToaXeVatLy ToaXeHienTai
        {
            get { return _toaXeHienTai; }
            set
            {
                SetProperty(ref _toaXeHienTai, value, () => RaisePropertyChanged("ToaXeHienTai"), "ToaXeHienTai");
            }
        }

        /// <summary>
        /// Reads the field, so the title changes only after _isChieuDi flips and TieuDeText is
        /// raised, which RaiseChanged does.
        /// </summary>
        public string TieuDeText
        {
            get
            {
                if (_isChieuDi)
                    return "Chọn chỗ chiều đi";
                return "Chọn chỗ chiều về";
            }
        }

        /// <summary>
        /// Short codes get the larger font: a three-letter code such as "SE1" gives 16, while a
        /// four-letter code such as "SE10", or an empty code, gives 12.
        /// </summary>
        public int MacTauFontZize
        {
            get
            {
                if (!string.IsNullOrEmpty(_tau.MacTau))
                {
                    if (_tau.MacTau.Length < 4)
                        return 16;

                    return 12;
                }

                return 12;
            }
        }

        private bool _isChieuDi;

        public bool IsChieuDi
        {
            get { return _isChieuDi; }
            set
            {
                SetProperty(ref _isChieuDi, value, () => RaisePropertyChanged("IsChieuDi"), "IsChieuDi");
            }
        }

        /// <summary>
        /// Joins the two station names, GioDi formatted as a TimeSpan with an escaped colon (6
        /// hours 5 minutes gives "06:05") and NgayDi as day and month separated by a slash; an
        /// empty MacTau gives an empty string.
        /// </summary>
        public string MoTaTauText
        {
            get
            {
                if (!string.IsNullOrEmpty(_tau.MacTau))
                {
                    return $"{_tau.TenGaDi} - {_tau.TenGaDen}  { _tau.GioDi.ToString(@"hh\:mm")} - {_tau.NgayDi.ToString("dd/MM")}";
                }

                return "";
            }
        }

        /// <summary>
        /// Sums GiaVe plus BaoHiem over the current VeXin list and multiplies by 1000. Seats of
        /// 350+1 and 200+0 give 551 × 1000 = 551000, shown as "551,000 đ" under a comma-grouping
        /// culture. An empty list sums to 0, and an all-# pattern prints nothing for 0, so only "
        /// đ" remains.
        /// </summary>
        public string TongTienText
        {
            get
            {
                return (_danhSachVeXin.Sum(x => x.GiaVe + x.BaoHiem) * 1000).ToString("#,###,###") + " đ";
            }
        }

        /// <summary>
        /// Appends the remaining time while Settings.Duration is positive: 125 seconds shows
        /// "02:05". The mm part is only the minutes component, so 3725 seconds also shows "02:05".
        /// </summary>
        public string XacNhanText
        {
            get
            {
                if (Settings.Duration > 0)
                    return "Tiếp tục (" + TimeSpan.FromSeconds(Settings.Duration).ToString(@"mm\:ss") + ")";

                return "Tiếp tục";
            }
        }

        /// <summary>
        /// Falls back to 100 until the current coach has a Chos list; after that the height comes
        /// from the coach type string in ToaXe.
        /// </summary>
        public int HeightListViewToa
        {
            get
            {
                if (_toaXeHienTai != null && _toaXeHienTai.Chos != null)
                    return CalHeightListViewByLoaiToaXe(_toaXeHienTai.ToaXe);

                return 100;
            }
        }

        /// <summary>
        /// Hidden while loading, even when the VeXin list has entries.
        /// </summary>
        public bool IsShowListVeXin
        {
            get
            {
                if (_danhSachVeXin != null && _danhSachVeXin.Count > 0 && !_isLoading)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True when any coach's NhomChoWeb contains the NAM or NAC code, compared in lower case. A
        /// coach with NhomChoWeb "nam" matches, while a DMTau whose coaches only hold "NGC" or
        /// "NGM" gives false. A missing DMTau or coach list gives true.
        /// </summary>
        public bool IsShowNhomGiuongNam
        {
            get
            {
                if (_tau != null && _tau.ToaXes != null)
                {
                    var toaxes = _tau.ToaXes.Where(x => x.NhomChoWeb.ToLower().Contains(NamKhoang4.Code.ToLower()) || x.NhomChoWeb.ToLower().Contains(NamKhoang6.Code.ToLower()));
                    if (toaxes == null || (toaxes != null && toaxes.Count() == 0))
                        return false;

                    return true;
                }

                return true;
            }
        }

        /// <summary>
        /// The five NhomCho objects work as a radio group: each filter command sets its own
        /// IsActive and clears the other four. The All entry has a null Code because its command
        /// lists every coach without matching.
        /// </summary>
        private NhomCho _nhomChoAll;

        public NhomCho NhomChoAll
        {
            get { return _nhomChoAll; }
            set
            {
                SetProperty(ref _nhomChoAll, value, () => RaisePropertyChanged("NhomChoAll"), "NhomChoAll");
            }
        }

        private NhomCho _ngoiCung;

        public NhomCho NgoiCung
        {
            get { return _ngoiCung; }
            set
            {
                SetProperty(ref _ngoiCung, value, () => RaisePropertyChanged("NgoiCung"), "NgoiCung");
            }
        }

        private NhomCho _ngoiMem;

        public NhomCho NgoiMem
        {
            get { return _ngoiMem; }
            set
            {
                SetProperty(ref _ngoiMem, value, () => RaisePropertyChanged("NgoiMem"), "NgoiMem");
            }
        }

        private NhomCho _namKhoang6;

        public NhomCho NamKhoang6
        {
            get { return _namKhoang6; }
            set
            {
                SetProperty(ref _namKhoang6, value, () => RaisePropertyChanged("NamKhoang6"), "NamKhoang6");
            }
        }

        private NhomCho _namKhoang4;

        public NhomCho NamKhoang4
        {
            get { return _namKhoang4; }
            set
            {
                SetProperty(ref _namKhoang4, value, () => RaisePropertyChanged("NamKhoang4"), "NamKhoang4");
            }
        }

        #region COMMANDS

        /// <summary>
        /// Go Back command will go back
        /// </summary>
        public DelegateCommand GoBackCommand { get; }

        /// <summary>
        /// While TauDi is shown, it leaves the coach group and then asks for confirmation only if
        /// either VeXin list has entries. Yes sends NhaVeList, whose result handler empties both
        /// lists and navigates back; no keeps the page. With empty lists it navigates back at once.
        /// While TauVe is shown it stays on the page and switches the view back to TauDi.
        /// </summary>
        [Obsolete]
        private async void OnBackCommandExecuted()
        {
            if (_isChieuDi)
            {
                if (_toaXeHienTai != null)
                {
                    // The group key is DMTauVatLyId followed by Id as text: with DMTauVatLyId 12
                    // and Id 5, number plus string concatenates to "125".
                    await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                }

                if ((Settings.DanhSachVeXinChieuDi != null && Settings.DanhSachVeXinChieuDi.Count > 0) ||
                    (Settings.DanhSachVeXinChieuVe != null && Settings.DanhSachVeXinChieuVe.Count > 0))
                {
                    var isContinue = await _pageDialogService.DisplayAlertAsync("Cảnh báo", "Các vé của bạn sẽ bị nhả nếu trở về! Bạn có muốn trở về?", "Có", "Không");
                    if (isContinue)
                    {
                        await NhaVeList();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    await _navigationService.GoBackAsync();
                }
            }
            else
            {
                // Loading is set and raised before the awaits below, so the seat grid is hidden
                // while the shown DMTau is swapped.
                IsLoading = true;
                _nhomChoAll.IsActive = true;
                _ngoiMem.IsActive = _ngoiCung.IsActive = _namKhoang4.IsActive = _namKhoang6.IsActive = false;
                RaisePropertyChanged("IsShow");
                RaisePropertyChanged("IsShowToaGhePhu");
                RaisePropertyChanged("IsShowListVeXin");
                RaiseChangedNhomCho();
                // Flipping back to TauDi changes TieuDeText and the ChieuDi value sent in later
                // XinVe requests; RaiseChanged at the end refreshes the title.
                _isChieuDi = !_isChieuDi;
                _tau = TauDi;
                // The result arrives through FinishGetBangGiaVeByTauIdEvent, whose handler reads
                // _tau.ToaXes, so _tau must already point at TauDi here.
                await _timVeServices.GetBangGiaVeByTauIdAsync(new GetBangGiaVeByTauInput { BookingCode = Settings.BookingCode, DMTauId = _tau.Id });
                _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes);
                RaisePropertyChanged("IsShowNhomGiuongNam");
                // Restores the coach flagged IsActive on TauDi, since the flag stays on the coach
                // objects between switches. With none flagged, the first coach in list order is
                // taken and flagged.
                var toaxe = _danhSachToaXe.Where(x => x.IsActive).FirstOrDefault();
                if (toaxe != null)
                {
                    // The group is left only when the current coach has a positive DMTauVatLyId
                    // and Id.
                    if (_toaXeHienTai != null && _toaXeHienTai.DMTauVatLyId > 0 && _toaXeHienTai.Id > 0)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    _toaXeHienTai = toaxe;
                }
                else
                {
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    _toaXeHienTai = _danhSachToaXe[0];
                    _toaXeHienTai.IsActive = true;
                }

                // Joining comes after every leave, because LeaveGroupByName stops the hub
                // connection and JoinGroupByName starts it again.
                await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                // Seats are not searched again; the coach keeps its earlier Chos, and the VeXin
                // list switches back to the TauDi list.
                _danhSachVeXin = Settings.DanhSachVeXinChieuDi;
                _isLoading = false;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Nhả vé đã chọn
        /// </summary>
        public DelegateCommand<object> NhaVeCommand { get; }

        /// <summary>
        /// Sends a NhaVe request for a seat tapped in the VeXin list. The seat's Task field holds
        /// its pending request, and a new request starts only when none is pending, so double taps
        /// send one request. The result is handled in onFinishNhaVeEvent.
        /// </summary>
        private void OnNhaVeCommandExecuted(object obj)
        {
            if (obj is DMLoaiChoVatLy vexin)
            {
                if (vexin.Task == null || (vexin.Task != null && vexin.Task.IsCompleted))
                {
                    NhaVeInput input = new NhaVeInput
                    {
                        TicketId = vexin.TicketId,
                        BookingCode = Settings.BookingCode,
                        DMTauId = _tau.Id,
                        DMToaVLId = vexin.DMToaXeVatLyId,
                        DMChoVLId = vexin.Id,
                        DMTauVLId = _tau.DMTauVatLyId
                    };
                    vexin.Task = _timVeServices.NhaVeAsync(input, vexin);
                }
            }
        }



        /// <summary>
        /// Item selected list view
        /// </summary>
        public DelegateCommand<object> ItemSelectedToaXeCommand { get; }

        /// <summary>
        /// Switches the shown coach; it does nothing for the coach already shown or when no coach
        /// is current. The old group is left before the new one is joined. Joining first would let
        /// the later leave stop the connection and drop the new group.
        /// </summary>
        [Obsolete]
        public async void OnItemSelectedToaXeCommandExecuted(object item)
        {
            var toaxe = item as DMToaXeVatLy;
            if (toaxe != null && _toaXeHienTai != null)
            {
                if (toaxe.Id != _toaXeHienTai.Id)
                {
                    await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    await JoinGroupByName("JoinGroupTauCount", toaxe.DMTauVatLyId + toaxe.Id.ToString());
                    _isLoading = true;
                    RaisePropertyChanged("IsLoading");
                    RaisePropertyChanged("IsShow");
                    RaisePropertyChanged("IsShowToaGhePhu");

                    // Each coach raises IsActive, IsNotActive and SelectedColor itself, so its tab
                    // redraws as deselected or selected.
                    _toaXeHienTai.IsActive = false;
                    _toaXeHienTai.RaisePropertyChange("IsActive");
                    _toaXeHienTai.RaisePropertyChange("IsNotActive");
                    _toaXeHienTai.RaisePropertyChange("SelectedColor");

                    _toaXeHienTai = toaxe;
                    _toaXeHienTai.IsActive = true;
                    _toaXeHienTai.RaisePropertyChange("IsActive");
                    _toaXeHienTai.RaisePropertyChange("IsNotActive");
                    _toaXeHienTai.RaisePropertyChange("SelectedColor");

                    // The short delay lets the UI show the loading state before the coach content
                    // is swapped.
                    await Task.Delay(50);
                    // A coach whose Chos were loaded earlier is shown straight from that list,
                    // without a request.
                    if (toaxe.Chos != null && toaxe.Chos.Count > 0)
                    {
                        _datasource.Clear();
                        _datasource.Add(_toaXeHienTai);
                        _isLoading = false;
                        RaisePropertyChanged("IsLoading");
                        RaisePropertyChanged("IsShow");
                        RaisePropertyChanged("ToaXeHienTai");
                        RaisePropertyChanged("DanhSachToaXe");
                        RaisePropertyChanged("DataSource");
                        RaisePropertyChanged("HeightListViewToa");
                        RaisePropertyChanged("IsShowToaGhePhu");
                    }
                    else
                    {
                        // The shared _input is changed in place. The search result replaces
                        // _toaXeHienTai and fills DataSource in
                        // onFinishTimKiemChoByToaXeListEvent, not here.
                        _isLoading = true;
                        _input.DMTauId = _tau.Id;
                        _input.DMToaVLId = _toaXeHienTai.Id;
                        _input.LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray();
                        _input.BookingCode = Settings.BookingCode;
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                        RaisePropertyChanged("ToaXeHienTai");
                        RaisePropertyChanged("DanhSachToaXe");
                        RaisePropertyChanged("IsLoading");
                        RaisePropertyChanged("IsShow");
                        RaisePropertyChanged("IsShowToaGhePhu");
                        RaisePropertyChanged("HeightListViewToa");
                        await Task.Delay(150);
                    }
                }
            }
        }

        /// <summary>
        /// Chọn vé để giữ vé hoặc hủy vé
        /// </summary>
        public DelegateCommand<object> ChonChoCommand { get; }

        /// <summary>
        /// Toggles a seat. An Empty seat with a positive GiaVe gets a XinVe request, a seat in
        /// DangGiu gets a NhaVe request, and any other status is ignored. Each seat carries its own
        /// pending Task, so a tap while a request runs does nothing.
        /// </summary>
        public async void OnChonChoCommandExecuted(object item)
        {
            if (item is DMLoaiChoVatLy loaicho)
            {
                if (loaicho.Task == null || (loaicho.Task != null && loaicho.Task.IsCompleted))
                {
                    if (loaicho.Status.Status == (short)SeatStatus.Empty && loaicho.GiaVe > 0)
                    {
                        if (loaicho.GiaVe > 0)
                        {
                            // Counts entries with a positive Id in the current VeXin list, which
                            // belongs to the shown DMTau only. With 4 entries already there, a
                            // fifth tap shows a notice instead of a request, so the limit applies
                            // to each DMTau separately.
                            var curChos = _danhSachVeXin.Where(x => x.Id > 0);
                            if (curChos != null && curChos.Count() < 4)
                            {
                                // The seat records which DMTau it belongs to, so NhaVeList can
                                // later choose TauDi or TauVe ids for it.
                                loaicho.IsChieuDi = _isChieuDi;
                                // ChieuDi is sent as 0 while TauDi is shown and 1 while TauVe is
                                // shown, the inverse of _isChieuDi.
                                XinVeInput input = new XinVeInput
                                {
                                    Ngay = (short)_tau.Ngay,
                                    TicketId = loaicho.TicketId,
                                    BookingCode = Settings.BookingCode,
                                    ChieuDi = !_isChieuDi ? (short)1 : (short)0,
                                    DMTauId = _tau.Id,
                                    DMToaVLId = loaicho.DMToaXeVatLyId,
                                    DMChoVLId = loaicho.Id,
                                    DMTauVLId = _tau.DMTauVatLyId
                                };

                                // The result is handled in onFinishXinVeEvent; the returned task
                                // stays on the seat as its pending-request guard.
                                loaicho.Task = _timVeServices.XinVeAsync(input, loaicho);
                            }
                            else
                            {
                                //Không thể chọn cho thứ 5 trở lên!
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn đã chọn đủ tối đa 4 vé cho chuyến tàu này!", "Đóng thông báo");
                            }
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Chỗ này chưa có giá, Vui lòng chọn chỗ khác!", "Đóng thông báo");
                        }
                    }
                    else if (loaicho.Status.Status == (short)SeatStatus.DangGiu)
                    {
                        NhaVeInput input = new NhaVeInput
                        {
                            TicketId = loaicho.TicketId,
                            BookingCode = Settings.BookingCode,
                            DMTauId = _tau.Id,
                            DMToaVLId = loaicho.DMToaXeVatLyId,
                            DMChoVLId = loaicho.Id,
                            DMTauVLId = _tau.DMTauVatLyId
                        };


                        loaicho.Task = _timVeServices.NhaVeAsync(input, loaicho);
                    }
                }
            }
        }

        /// <summary>
        /// Chọn tất cả nhóm chỗ
        /// </summary>
        public DelegateCommand SelectAllNhomChoCommand { get; }

        /// <summary>
        /// Lists every coach ordered by ToaNo, and does nothing if All is already active. The
        /// current coach is deactivated and its group left. The first coach with ToaXeStatus 1 in
        /// ToaNo order is picked, or else the first coach. Its group is joined and its seats
        /// searched if not yet loaded. With no coaches at all, an empty placeholder coach is shown
        /// and IsShowKhongCoToaXe becomes true.
        /// </summary>
        [Obsolete]
        public async void OnSelectAllNhomChoCommandExecuted()
        {
            if (!_nhomChoAll.IsActive)
            {
                _nhomChoAll.IsActive = true;
                _ngoiMem.IsActive = _ngoiCung.IsActive = _namKhoang4.IsActive = _namKhoang6.IsActive = false;
                _isLoading = true;
                _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes.OrderBy(x => x.ToaNo));
                _toaXeHienTai.IsActive = false;

                RaiseChangedNhomCho();
                if (_danhSachToaXe.Count > 0)
                {
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    var toaxe = _danhSachToaXe.Where(x => x.ToaXeStatus == 1);
                    if (toaxe != null && toaxe.Count() > 0)
                        _toaXeHienTai = toaxe.OrderBy(x => x.ToaNo).First();
                    else
                        _toaXeHienTai = _danhSachToaXe[0];

                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    _toaXeHienTai.IsActive = true;
                    RaisePropertyChanged("ToaXeHienTai");
                    RaisePropertyChanged("DanhSachToaXe");
                    // A short yield lets the coach tabs render the new selection before the seat
                    // search starts.
                    await Task.Delay(10);
                    // Seats are searched at most once per coach object; a coach that already has
                    // Chos skips the request.
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                    }
                }
                else
                {
                    _toaXeHienTai = new DMToaXeVatLy();
                }

                // Clearing before adding keeps DataSource at exactly one coach, whichever of this
                // code and the search handler writes it last.
                _isLoading = false;
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                RaiseChanged();
            }
        }

        /// <summary>
        /// Chọn ngồi mềm
        /// </summary>
        public DelegateCommand ChonNgoiMemCommand { get; }

        /// <summary>
        /// Same sequence as the All filter, but only coaches whose NhomChoWeb contains NGM in any
        /// letter case are listed: "ngm" matches while "NGC" does not.
        /// </summary>
        [Obsolete]
        public async void OnChonNgoiMemCommandExecuted()
        {
            if (!_ngoiMem.IsActive)
            {
                _ngoiMem.IsActive = true;
                _nhomChoAll.IsActive = _ngoiCung.IsActive = _namKhoang4.IsActive = _namKhoang6.IsActive = false;
                _isLoading = true;
                _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes.Where(x => x.NhomChoWeb.ToLower().Contains(_ngoiMem.Code.ToLower())).OrderBy(x => x.ToaNo));
                _toaXeHienTai.IsActive = false;

                RaiseChangedNhomCho(); if (_danhSachToaXe.Count > 0)
                {
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    var toaxe = _danhSachToaXe.Where(x => x.ToaXeStatus == 1);
                    if (toaxe != null && toaxe.Count() > 0)
                        _toaXeHienTai = toaxe.OrderBy(x => x.ToaNo).First();
                    else
                        _toaXeHienTai = _danhSachToaXe[0];

                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    _toaXeHienTai.IsActive = true;
                    RaisePropertyChanged("ToaXeHienTai");
                    RaisePropertyChanged("DanhSachToaXe");
                    await Task.Delay(10);
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                    }
                }
                else
                {
                    _toaXeHienTai = new DMToaXeVatLy();
                }

                _isLoading = false;
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                RaiseChanged();
            }
        }

        /// <summary>
        /// Chọn ngồi cứng
        /// </summary>
        public DelegateCommand ChonNgoiCungCommand { get; }

        /// <summary>
        /// Same sequence as the other group filters, limited to coaches whose NhomChoWeb contains
        /// NGC in any letter case.
        /// </summary>
        [Obsolete]
        public async void OnChonNgoiCungCommandExecuted()
        {
            if (!_ngoiCung.IsActive)
            {
                _ngoiCung.IsActive = true;
                _nhomChoAll.IsActive = _ngoiMem.IsActive = _namKhoang4.IsActive = _namKhoang6.IsActive = false;
                _isLoading = true;
                _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes.Where(x => x.NhomChoWeb.ToLower().Contains(_ngoiCung.Code.ToLower())).OrderBy(x => x.ToaNo));
                _toaXeHienTai.IsActive = false;
                RaiseChangedNhomCho();

                if (_danhSachToaXe.Count > 0)
                {
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    var toaxe = _danhSachToaXe.Where(x => x.ToaXeStatus == 1);
                    if (toaxe != null && toaxe.Count() > 0)
                        _toaXeHienTai = toaxe.OrderBy(x => x.ToaNo).First();
                    else
                        _toaXeHienTai = _danhSachToaXe[0];
                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    _toaXeHienTai.IsActive = true;
                    RaisePropertyChanged("ToaXeHienTai");
                    RaisePropertyChanged("DanhSachToaXe");
                    await Task.Delay(10);
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                    }
                }
                else
                {
                    _toaXeHienTai = new DMToaXeVatLy();
                }

                _isLoading = false;
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                RaiseChanged();

            }
        }

        /// <summary>
        /// CHọn nằm khoang 6
        /// </summary>
        public DelegateCommand ChonNamKhoang6Command { get; }

        /// <summary>
        /// Same filter sequence, limited to coaches whose NhomChoWeb contains the NAC code.
        /// </summary>
        [Obsolete]
        public async void OnChonNamKhoang6CommandExecuted()
        {
            if (!_namKhoang6.IsActive)
            {
                _namKhoang6.IsActive = true;
                _nhomChoAll.IsActive = _ngoiMem.IsActive = _ngoiCung.IsActive = _namKhoang4.IsActive = false;
                _isLoading = true;
                _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes.Where(x => x.NhomChoWeb.ToLower().Contains(_namKhoang6.Code.ToLower())).OrderBy(x => x.ToaNo));
                _toaXeHienTai.IsActive = false;
                RaiseChangedNhomCho();

                if (_danhSachToaXe.Count > 0)
                {
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    var toaxe = _danhSachToaXe.Where(x => x.ToaXeStatus == 1);
                    if (toaxe != null && toaxe.Count() > 0)
                        _toaXeHienTai = toaxe.OrderBy(x => x.ToaNo).First();
                    else
                        _toaXeHienTai = _danhSachToaXe[0];
                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    _toaXeHienTai.IsActive = true;
                    RaisePropertyChanged("ToaXeHienTai");
                    RaisePropertyChanged("DanhSachToaXe");
                    await Task.Delay(10);
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                    }
                }
                else
                {
                    _toaXeHienTai = new DMToaXeVatLy();
                }

                _isLoading = false;
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                RaiseChanged();

            }
        }

        /// <summary>
        /// CHọn nằm khoang 4
        /// </summary>
        public DelegateCommand ChonNamKhoang4Command { get; }

        /// <summary>
        /// Same filter sequence for the NAM code. Because the match is a substring test, a
        /// NhomChoWeb value holding several codes appears under each matching filter.
        /// </summary>
        [Obsolete]
        public async void OnChonNamKhoang4CommandExecuted()
        {
            if (!_namKhoang4.IsActive)
            {
                _namKhoang4.IsActive = true;
                _nhomChoAll.IsActive = _ngoiMem.IsActive = _ngoiCung.IsActive = _namKhoang6.IsActive = false;
                _isLoading = true;
                _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes.Where(x => x.NhomChoWeb.ToLower().Contains(_namKhoang4.Code.ToLower())).OrderBy(x => x.ToaNo));
                _toaXeHienTai.IsActive = false;
                RaiseChangedNhomCho();

                if (_danhSachToaXe.Count > 0)
                {
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    var toaxe = _danhSachToaXe.Where(x => x.ToaXeStatus == 1);
                    if (toaxe != null && toaxe.Count() > 0)
                        _toaXeHienTai = toaxe.OrderBy(x => x.ToaNo).First();
                    else
                        _toaXeHienTai = _danhSachToaXe[0];
                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    _toaXeHienTai.IsActive = true;
                    RaisePropertyChanged("ToaXeHienTai");
                    RaisePropertyChanged("DanhSachToaXe");
                    await Task.Delay(10);
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                    }
                }
                else
                {
                    _toaXeHienTai = new DMToaXeVatLy();
                }

                _isLoading = false;
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                RaiseChanged();

            }
        }


        /// <summary>
        /// Xac nhan chon
        /// </summary>
        public DelegateCommand OkCommand { get; }

        /// <summary>
        /// When Settings.IsKhuHoi is false, it needs a non-empty VeXin list and then navigates to
        /// ThongTinHanhKhach with the shown DMTau. When IsKhuHoi is set and TauDi is shown, it
        /// switches the view to TauVe without checking the TauDi list. When TauVe is shown, it
        /// navigates with both DMTau objects, after a prompt if the TauVe list is empty.
        /// </summary>
        [Obsolete]
        private async void OnOkCommandExecuted()
        {
            if (!Settings.IsKhuHoi)
            {
                if (_danhSachVeXin != null && _danhSachVeXin.Count > 0)
                {
                    // The _task guard keeps a second tap from starting another navigation while
                    // the first is still running.
                    if (_task == null || (_task != null && _task.IsCompleted))
                    {
                        if (_toaXeHienTai != null)
                        {
                            // The coach group is left before navigating away; OnNavigatedTo joins
                            // it again when the page is returned to.
                            await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                        }

                        _isLoading = false;
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("taudi", _tau);
                        _task = _navigationService.NavigateAsync("ThongTinHanhKhach", parameters);
                    }
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn hãy chọn vé chiều đi! Vui lòng kiểm tra lại.", "Đóng thông báo");
                }
            }
            else
            {
                if (_isChieuDi)
                {
                    // Mirrors the TauVe branch of OnBackCommandExecuted: the filter resets to All,
                    // the price table is requested for TauVe, and the coach flagged IsActive is
                    // restored, or else the first coach is flagged.
                    _isLoading = true;
                    _nhomChoAll.IsActive = true;
                    _ngoiMem.IsActive = _ngoiCung.IsActive = _namKhoang4.IsActive = _namKhoang6.IsActive = false;
                    RaisePropertyChanged("IsLoading");
                    RaisePropertyChanged("IsShow");
                    RaisePropertyChanged("IsShowListVeXin");
                    RaisePropertyChanged("IsShowToaGhePhu");
                    RaiseChangedNhomCho();
                    _isChieuDi = !_isChieuDi;
                    _tau = TauVe;
                    await _timVeServices.GetBangGiaVeByTauIdAsync(new GetBangGiaVeByTauInput { BookingCode = Settings.BookingCode, DMTauId = _tau.Id });
                    _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes);
                    RaisePropertyChanged("IsShowNhomGiuongNam");
                    if (_toaXeHienTai != null)
                    {
                        await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    }

                    var toaxe = _danhSachToaXe.Where(x => x.IsActive).FirstOrDefault();
                    if (toaxe != null)
                    {
                        _toaXeHienTai = toaxe;
                    }
                    else
                    {
                        _toaXeHienTai = _danhSachToaXe[0];
                        _toaXeHienTai.IsActive = true;
                    }

                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    // Seats are searched only for a coach without Chos, and in that path loading
                    // ends in the search handler; otherwise the coach is shown at once.
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                    }
                    else
                    {
                        _isLoading = false;
                        _datasource.Clear();
                        _datasource.Add(_toaXeHienTai);
                    }
                    // The TauVe list is created on demand, so _danhSachVeXin is not null while
                    // TauVe is shown.
                    if (Settings.DanhSachVeXinChieuVe == null)
                    {
                        Settings.DanhSachVeXinChieuVe = new ObservableCollection<DMLoaiChoVatLy>();
                    }
                    _danhSachVeXin = Settings.DanhSachVeXinChieuVe;
                }
                else
                {
                    // With an empty TauVe list, declining the prompt keeps the page. Accepting
                    // continues unless the TauDi list exists and is empty; in that case a notice
                    // is shown and OnBackCommandExecuted switches back to TauDi.
                    if (_danhSachVeXin == null || (_danhSachVeXin != null && _danhSachVeXin.Count == 0))
                    {
                        var isContinue = await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn chưa chọn vé chiều về! Bạn có muốn tiếp tục không?", "Có", "Không");
                        if (isContinue == false)
                        {
                            _isLoading = false;
                            return;
                        }
                        if (Settings.DanhSachVeXinChieuDi != null && Settings.DanhSachVeXinChieuDi.Count == 0)
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn hãy chọn vé chiều đi! Vui lòng kiểm tra lại.", "Đóng thông báo");
                            // Called without await, so the switch back to TauDi continues after
                            // this method returns.
                            OnBackCommandExecuted();
                            return;
                        }
                    }

                    if (_task == null || (_task != null && _task.IsCompleted))
                    {
                        if (_toaXeHienTai != null)
                        {
                            await LeaveGroupByName("LeaveGroup", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                        }

                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("taudi", TauDi);
                        parameters.Add("tauve", TauVe);
                        // Both DMTau objects are passed, so the next page gets TauDi and TauVe
                        // even when only one VeXin list has entries.
                        _task = _navigationService.NavigateAsync("ThongTinHanhKhach", parameters);
                    }
                }
            }
            // Refreshes every bound value after each branch that did not return early.
            RaiseChanged();
        }
        #endregion

        #region Raise Changed

        /// <summary>
        /// Raises the five filter buttons and the loading-dependent flags; called whenever the
        /// active NhomCho changes.
        /// </summary>
        public void RaiseChangedNhomCho()
        {
            RaisePropertyChanged("NhomChoAll");
            RaisePropertyChanged("NgoiCung");
            RaisePropertyChanged("NgoiMem");
            RaisePropertyChanged("NamKhoang4");
            RaisePropertyChanged("NamKhoang6");
            RaisePropertyChanged("IsLoading");
            RaisePropertyChanged("IsShow");
            RaisePropertyChanged("IsShowKhongCoToaXe");
            RaisePropertyChanged("IsShowToaGhePhu");
        }

        /// <summary>
        /// Broad refresh after a DMTau, coach or list swap. IsShowListVeXin and TongTienText depend
        /// on _danhSachVeXin and must be raised whenever that field is reassigned.
        /// </summary>
        public void RaiseChanged()
        {
            RaisePropertyChanged("IsLoading");
            RaisePropertyChanged("IsShow");
            RaisePropertyChanged("ToaXeHienTai");
            RaisePropertyChanged("TongTienText");
            RaisePropertyChanged("MoTaTauText");
            RaisePropertyChanged("TieuDeText");
            RaisePropertyChanged("Tau");
            RaisePropertyChanged("MacTauFontZize");
            RaisePropertyChanged("DanhSachVeXin");
            RaisePropertyChanged("DanhSachToaXe");
            RaisePropertyChanged("DataSource");
            RaisePropertyChanged("IsShowListVeXin");
            RaisePropertyChanged("IsShowNhomGiuongNam");
            RaisePropertyChanged("IsShowKhongCoToaXe");
            RaisePropertyChanged("IsShowToaGhePhu");
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles a finished XinVe request on the UI thread. A non-ERROR result with an empty
        /// Message counts as success: the returned seat is appended to the current VeXin list and
        /// Settings.Duration is recomputed. A non-ERROR result with a Message shows it as a notice.
        /// An ERROR result shows its Message when there is one.
        /// </summary>
        private async void onFinishXinVeEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                if (string.IsNullOrEmpty(msg.Message))
                {
                    DMLoaiChoVatLy result = (DMLoaiChoVatLy)msg.Data;
                    if (_danhSachVeXin == null)
                    {
                        _danhSachVeXin = new ObservableCollection<DMLoaiChoVatLy>();
                    }

                    _danhSachVeXin.Add(result);
                    // Among seats in both lists whose ThoiHanGiuVe is still ahead, takes the one
                    // with the smallest Status.Duration and counts down from its remaining
                    // seconds. With seats ending in 300 and 120 seconds where the second has the
                    // smaller Duration, Settings.Duration becomes 120; with none still ahead it
                    // becomes 0.
                    var vexin = Settings.DanhSachVeXinChieuDi.Concat(Settings.DanhSachVeXinChieuVe).Where(x => (x.ThoiHanGiuVe - DateTime.Now).TotalSeconds > 0).OrderBy(x => x.Status.Duration).FirstOrDefault();
                    if (vexin == null)
                    {
                        Settings.Duration = 0;
                    }
                    else
                    {
                        Settings.Duration = (int)(vexin.ThoiHanGiuVe - DateTime.Now).TotalSeconds;
                    }
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", msg.Message, "Đóng");
                }
                RaisePropertyChanged("TongTienText");
                RaisePropertyChanged("DanhSachVeXin");
                RaisePropertyChanged("IsShowListVeXin");

            }
            else
            {
                if (!string.IsNullOrEmpty(msg.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng");
                }
            }
        }

        /// <summary>
        /// Handles a NhaVe result, and also a timer-published event for a seat whose ThoiHanGiuVe
        /// has passed. The seat is removed by Id from the TauDi list, or else from the TauVe list,
        /// marked Empty with ThoiHanGiuVe set to now, and redrawn. Once removed, the timer scan no
        /// longer finds it.
        /// </summary>
        private void onFinishNhaVeEvent(BackGrndMsg msg)
        {
            var cho = (DMLoaiChoVatLy)msg.Data;
            var veXin = Settings.DanhSachVeXinChieuDi.Where(x => x.Id == cho.Id).FirstOrDefault();
            if (veXin != null)
            {
                Settings.DanhSachVeXinChieuDi.Remove(veXin);
            }
            else
            {
                veXin = Settings.DanhSachVeXinChieuVe.Where(x => x.Id == cho.Id).FirstOrDefault();
                if (veXin != null)
                {
                    Settings.DanhSachVeXinChieuVe.Remove(veXin);
                }
            }
            cho.Status.Status = (short)SeatStatus.Empty;
            cho.ThoiHanGiuVe = DateTime.Now;
            cho.RaiseObjChange();
            // Unlike the XinVe handler, this pick does not skip seats whose ThoiHanGiuVe has
            // passed. Both lists empty gives 0, and a remaining seat past its end gives zero or
            // less, which XacNhanText shows without a countdown.
            var vexin = Settings.DanhSachVeXinChieuDi.Concat(Settings.DanhSachVeXinChieuVe).OrderBy(x => x.Status.Duration).FirstOrDefault();
            if (vexin == null)
            {
                Settings.Duration = 0;
            }
            else
            {
                Settings.Duration = (int)(vexin.ThoiHanGiuVe - DateTime.Now).TotalSeconds;
            }

            RaisePropertyChanged("TongTienText");
            RaisePropertyChanged("XacNhanText");
            RaisePropertyChanged("DanhSachVeXin");
            RaisePropertyChanged("IsShowListVeXin");
        }

        /// <summary>
        /// Completes the batch started by NhaVeList. Each result entry with Status 1 marks the seat
        /// with the same TicketId, searched across both lists, as Empty. Whatever the outcome,
        /// ERROR included, both lists are replaced with empty ones and the page navigates back.
        /// </summary>
        private async void onFinishNhaVeListEvent(BackGrndMsg msg)
        {
            NhaVeListOutput output = (NhaVeListOutput)msg.Data;
            if (output != null)
            {
                if (output.Result != null)
                {
                    var result = Settings.DanhSachVeXinChieuDi.Concat(Settings.DanhSachVeXinChieuVe);
                    foreach (var item in output.Result)
                    {
                        if (item != null)
                        {
                            if (item.Status == 1)
                            {
                                var cho = result.Where(x => x.TicketId == item.TicketId).FirstOrDefault();
                                if (cho != null)
                                {
                                    cho.Status.Status = (short)SeatStatus.Empty;
                                    cho.RaiseObjChange();
                                }
                            }
                        }
                    }
                }
            }
            if (msg.Code == "ERROR")
            {
                if (!string.IsNullOrEmpty(msg.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng");
                }
            }
            // The lists are replaced rather than cleared, so _danhSachVeXin keeps referring to the
            // old collection until it is reassigned.
            Settings.DanhSachVeXinChieuDi = new ObservableCollection<DMLoaiChoVatLy>();
            Settings.DanhSachVeXinChieuVe = new ObservableCollection<DMLoaiChoVatLy>();
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Shows a search result: the returned coach replaces _toaXeHienTai, ends loading and
        /// becomes the single DataSource item. An ERROR result only shows its Message, leaving
        /// loading as it was.
        /// </summary>
        private async void onFinishTimKiemChoByToaXeListEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                DMToaXeVatLy result = (DMToaXeVatLy)msg.Data;
                _toaXeHienTai = result;
                _isLoading = false;
                _datasource.Clear();
                _datasource.Add(_toaXeHienTai);
                RaisePropertyChanged("IsLoading");
                RaisePropertyChanged("IsShow");
                RaisePropertyChanged("ToaXeHienTai");
                RaisePropertyChanged("DanhSachToaXe");
                RaisePropertyChanged("DataSource");
                RaisePropertyChanged("HeightListViewToa");
                RaisePropertyChanged("IsShowToaGhePhu");
            }
            else
            {
                if (!string.IsNullOrEmpty(msg.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
                }
            }
        }

        /// <summary>
        /// Fills the price ranges of the four seat-group buttons from the price table, using the
        /// coaches of the current _tau; the All entry gets none. The buttons are raised in every
        /// case, including ERROR.
        /// </summary>
        private void onFinishGetBangGiaVeEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var result = (List<DMLoaiCho>)msg.Data;
                if (result != null)
                {
                    _timVeServices.CalcKhoangGiaByNhomChoAsync(result, _tau.ToaXes, _ngoiMem);
                    _timVeServices.CalcKhoangGiaByNhomChoAsync(result, _tau.ToaXes, _ngoiCung);
                    _timVeServices.CalcKhoangGiaByNhomChoAsync(result, _tau.ToaXes, _namKhoang4);
                    _timVeServices.CalcKhoangGiaByNhomChoAsync(result, _tau.ToaXes, _namKhoang6);
                }
            }
            RaisePropertyChanged("NamKhoang4");
            RaisePropertyChanged("NamKhoang6");
            RaisePropertyChanged("NgoiCung");
            RaisePropertyChanged("NgoiMem");
        }

        /// <summary>
        /// Runs once a second on a System.Timers thread. While Settings.Duration is 0 or more it
        /// drops by one, so it comes to rest at -1; each drop refreshes XacNhanText and sends
        /// UpdateDuration through MessagingCenter. A background scan then publishes
        /// FinishNhaVeEvent for each seat in either list whose ThoiHanGiuVe has passed. No NhaVe
        /// request is sent here; only local state changes, through onFinishNhaVeEvent on the UI
        /// thread.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            if (Settings.Duration >= 0)
            {
                Settings.Duration--;
                RaisePropertyChanged("XacNhanText");
                Xamarin.Forms.MessagingCenter.Send<object>(this, "UpdateDuration");
            }

            Task.Run(() =>
            {
                var all = Settings.DanhSachVeXinChieuDi.Concat(Settings.DanhSachVeXinChieuVe);
                if (all != null && all.Count() > 0)
                {
                    foreach (var cho in all)
                    {
                        if ((cho.ThoiHanGiuVe - DateTime.Now).TotalSeconds <= 0)
                        {
                            _eventAggregator.GetEvent<FinishNhaVeEvent>().Publish(new BackGrndMsg("Finish_NhaVe", "Nhả vé thành công", cho));
                        }
                    }
                }
            });
        }

        #endregion Event Handlers

        #region PublicMethod

        /// <summary>
        /// Detaches the five event handlers and the timer handler, then stops the timer shared
        /// through Settings.TimerDuration.
        /// </summary>
        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishTimKiemChoByToaXeEvent>().Unsubscribe(onFinishTimKiemChoByToaXeListEvent);
            _eventAggregator.GetEvent<FinishNhaVeEvent>().Unsubscribe(onFinishNhaVeEvent);
            _eventAggregator.GetEvent<FinishXinVeEvent>().Unsubscribe(onFinishXinVeEvent);
            _eventAggregator.GetEvent<FinishNhaVeListEvent>().Unsubscribe(onFinishNhaVeListEvent);
            _eventAggregator.GetEvent<FinishGetBangGiaVeByTauIdEvent>().Unsubscribe(onFinishGetBangGiaVeEvent);
            _timerDuration.Elapsed -= timer_Tick;
            _timerDuration.Stop();
        }
        #endregion

        /// <summary>
        /// Wires the commands and creates the five NhomCho entries with All active. It sets
        /// defaults so getters have objects before navigation: an empty DMTau, coach and lists,
        /// TauDi shown, loading on. It then replaces the shared countdown timer, subscribes the
        /// result handlers on the UI thread and builds the hub proxy. The hub connection starts
        /// only on the first JoinGroupByName.
        /// </summary>
        [Obsolete]
        public ChiTietTauPageViewModel(INavigationService navigationService,
            ITimVeService timVeServices,
            IEventAggregator eventAggregator,
            IPageDialogService pageDialogService) : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _timVeServices = timVeServices;
            _pageDialogService = pageDialogService;
            SelectAllNhomChoCommand = new DelegateCommand(OnSelectAllNhomChoCommandExecuted);
            ChonNgoiCungCommand = new DelegateCommand(OnChonNgoiCungCommandExecuted);
            ChonNgoiMemCommand = new DelegateCommand(OnChonNgoiMemCommandExecuted);
            ChonNamKhoang4Command = new DelegateCommand(OnChonNamKhoang4CommandExecuted);
            ChonNamKhoang6Command = new DelegateCommand(OnChonNamKhoang6CommandExecuted);

            ChonChoCommand = new DelegateCommand<object>(OnChonChoCommandExecuted);
            ItemSelectedToaXeCommand = new DelegateCommand<object>(OnItemSelectedToaXeCommandExecuted);
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            NhaVeCommand = new DelegateCommand<object>(OnNhaVeCommandExecuted);


            // The Code values are matched as substrings of each coach's NhomChoWeb by the filter
            // commands and by IsShowNhomGiuongNam.
            _nhomChoAll = new NhomCho { Code = null, Name = "Tất cả", IsActive = true };
            _ngoiCung = new NhomCho { Code = "NGC", Name = "Ngồi cứng", IsActive = false };
            _ngoiMem = new NhomCho { Code = "NGM", Name = "Ngồi mềm", IsActive = false };
            _namKhoang6 = new NhomCho { Code = "NAC", Name = "Nằm khoang 6", IsActive = false };
            _namKhoang4 = new NhomCho { Code = "NAM", Name = "Nằm khoang 4", IsActive = false };

            _input = new TimKiemChoByToaXeInput();
            _tau = new DMTau();
            _toaXeHienTai = new DMToaXeVatLy();
            _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>();
            _danhSachVeXin = new ObservableCollection<DMLoaiChoVatLy>();
            _isChieuDi = true;
            _isLoading = true;
            _datasource = new ObservableCollection<object>();

            // A new timer is stored in the shared Settings every time this view model is built.
            // The earlier timer is stopped first, so one countdown runs at a time.
            if (Settings.TimerDuration != null)
                Settings.TimerDuration.Stop();
            Settings.TimerDuration = _timerDuration = new System.Timers.Timer();
            Settings.TimerDuration.Elapsed += new System.Timers.ElapsedEventHandler(timer_Tick);
            Settings.TimerDuration.Interval = 1000;
            Settings.TimerDuration.Enabled = true;
            Settings.TimerDuration.Start();

            _eventAggregator.GetEvent<FinishTimKiemChoByToaXeEvent>().Subscribe(onFinishTimKiemChoByToaXeListEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishNhaVeEvent>().Subscribe(onFinishNhaVeEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishXinVeEvent>().Subscribe(onFinishXinVeEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishNhaVeListEvent>().Subscribe(onFinishNhaVeListEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishGetBangGiaVeByTauIdEvent>().Subscribe(onFinishGetBangGiaVeEvent, ThreadOption.UIThread);

            TicketHubConnection = new HubConnection($"{ Configuration.Msg_Url }wss");
            TickHubProxy = TicketHubConnection.CreateHubProxy("TicketHub");
            // The JoinGroupTauCount callback has an empty body, so those hub messages are received
            // and ignored.
            TickHubProxy.On<ClientTicketStatus>("JoinGroupTauCount", data =>
            {
            });
            // Seat updates pushed by the hub are applied to the seat objects reachable from
            // Settings.TauDi and Settings.TauVe.
            TickHubProxy.On<ClientTicketStatus>("UpdateStatusFromServer", data =>
            {
                UpdateStatusFromServer(data);
            });
        }

        /// <summary>
        /// On first arrival it reads TauDi and TauVe from the parameters and clears both VeXin
        /// lists and the countdown. It then requests the price table, picks the coach to show,
        /// joins its group and searches its seats if needed. On a return from the next page it
        /// clears loading and joins again the group that OkCommand left. When the returning page
        /// passes isbackroot, the flag is forwarded and this page goes back too, so a chain of
        /// pages unwinds together.
        /// </summary>
        [Obsolete]
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            var mode = parameters.GetNavigationMode();
            if (mode == Prism.Navigation.NavigationMode.New)
            {
                TauDi = parameters.GetValue<DMTau>("taudi");
                TauVe = parameters.GetValue<DMTau>("tauve");
                _tau = TauDi;
                Settings.DanhSachVeXinChieuDi = new ObservableCollection<DMLoaiChoVatLy>();
                Settings.DanhSachVeXinChieuVe = new ObservableCollection<DMLoaiChoVatLy>();
                Settings.Duration = 0;
                RaisePropertyChanged("XacNhanText");
                // A DMTau without a coach list stops here, with loading left on.
                if (_tau.ToaXes != null)
                {
                    await _timVeServices.GetBangGiaVeByTauIdAsync(new GetBangGiaVeByTauInput { BookingCode = Settings.BookingCode, DMTauId = _tau.Id });
                    // A coach already flagged IsActive wins. Otherwise the first coach with
                    // ToaXeStatus 1 ordered by ToaSo is taken, or else the first coach in list
                    // order, and it is then flagged active.
                    var toaxe = _tau.ToaXes.Where(x => x.IsActive).FirstOrDefault();
                    if (toaxe != null)
                    {
                        _toaXeHienTai = toaxe;
                    }
                    else
                    {
                        var list = _tau.ToaXes.Where(x => x.ToaXeStatus == 1);
                        if (list != null && list.Count() > 0)
                            _toaXeHienTai = list.OrderBy(x => x.ToaSo).First();
                        else
                            _toaXeHienTai = _tau.ToaXes[0];
                        _toaXeHienTai.IsActive = true;
                    }
                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                    if (_toaXeHienTai.Chos == null)
                    {
                        _input = new TimKiemChoByToaXeInput
                        {
                            DMTauId = _tau.Id,
                            LoaiCho = _toaXeHienTai.ListLoaiCho.ToArray(),
                            DMToaVLId = _toaXeHienTai.Id,
                            BookingCode = Settings.BookingCode
                        };
                        await _timVeServices.TimKiemChoByToaXeAsync(_input, _toaXeHienTai);
                        // The search handler shows the result; only the VeXin list is set here.
                        _danhSachVeXin = Settings.DanhSachVeXinChieuDi;
                    }
                    else
                    {
                        _isLoading = false;
                        _datasource.Clear();
                        _datasource.Add(_toaXeHienTai);
                        _danhSachVeXin = Settings.DanhSachVeXinChieuDi;
                    }
                    // The tab list is sorted by ToaNo, so its order can differ from the unsorted
                    // ToaXes used to pick the coach above.
                    _danhSachToaXe = new ObservableCollection<DMToaXeVatLy>(_tau.ToaXes.OrderBy(x => x.ToaNo));
                    RaiseChanged();
                }
            }
            else if (mode == Prism.Navigation.NavigationMode.Back)
            {
                var isbackroot = parameters.GetValue<bool>("isbackroot");
                if (isbackroot)
                {
                    NavigationParameters paras = new NavigationParameters();
                    paras.Add("isbackroot", true);
                    await _navigationService.GoBackAsync(paras);
                }

                IsLoading = false;
                RaisePropertyChanged("IsLoading");
                RaisePropertyChanged("IsShow");
                RaisePropertyChanged("IsShowToaGhePhu");
                RaisePropertyChanged("DanhSachVeXin");
                RaisePropertyChanged("DataSource");
                if (_toaXeHienTai != null)
                {
                    await JoinGroupByName("JoinGroupTauCount", _toaXeHienTai.DMTauVatLyId + _toaXeHienTai.Id.ToString());
                }
            }
        }

        /// <summary>
        /// Builds one batch NhaVe request for every seat in both VeXin lists and sends it on a
        /// background task. Each seat's IsChieuDi flag decides whether TauDi or TauVe ids are used.
        /// The result arrives through FinishNhaVeListEvent, whose handler empties the lists and
        /// navigates back.
        /// </summary>
        private System.Threading.Tasks.Task NhaVeList()
        {
            return Task.Run(async () =>
            {
                NhaVeListInput input = new NhaVeListInput
                {
                    ListVe = new List<NhaVeInput>()
                };
                foreach (var item in Settings.DanhSachVeXinChieuDi.Concat(Settings.DanhSachVeXinChieuVe))
                {
                    input.ListVe.Add(new NhaVeInput
                    {
                        TicketId = item.TicketId,
                        BookingCode = Settings.BookingCode,
                        DMTauId = item.IsChieuDi ? TauDi.Id : TauVe.Id,
                        DMToaVLId = item.DMToaXeVatLyId,
                        DMChoVLId = item.Id,
                        DMTauVLId = item.IsChieuDi ? TauDi.DMTauVatLyId : TauVe.DMTauVatLyId
                    });
                }

                await _timVeServices.NhaVeListAsync(input);
            });
        }


        /// <summary>
        /// Tính chiều cao list view offer
        /// </summary>
        public int CalHeightListViewByLoaiToaXe(string strLoaiToa)
        {
            // Maps the coach type string through GetCoachCategory to a fixed list height: AB4
            // gives 1250 and C6 gives 2300. A category without a case, or any exception thrown by
            // the lookup, gives 200.
            try
            {
                switch (strLoaiToa.GetCoachCategory())
                {
                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.AB4:
                        return 1250;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.C4:
                        return 1700;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.AB6:
                        return 1350;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.C6:
                        return 2300;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.C8:
                        return 2100;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.I:
                        return 1150;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.AB8:
                        return 1100;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.T:
                        return 2450;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.C:
                        return 2450;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.S8:
                        return 2200;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.M7:
                        return 2450;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.M6:
                        return 2450;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.ND2:
                        return 2450;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.NS4:
                        return 1200;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.NM7:
                        return 1150;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.NM5:
                        return 1100;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.NM3:
                        return 1000;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.HL6:
                        return 1100;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.NL:
                        return 1000;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.NK:
                        return 1100;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.XC:
                        return 1680;

                    case Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory.E:
                        return 150;

                    default:
                        return 200;
                }
            }
            catch (Exception)
            {
                return 200;
            }
        }

        /// <summary>
        /// Applies a hub status to a seat according to its current status, and skips a seat without
        /// a Status. From Empty, any incoming status is taken, and DangXuLy also brings its
        /// Duration. From DangXuLy, another DangXuLy refreshes only Duration, while any other
        /// status replaces it. From Disable, DangXuLy sets only Duration and Disable stays; any
        /// other status replaces it. Seats in any other status keep it, but every seat that reaches
        /// the end is redrawn.
        /// </summary>
        public void UpdateSeat(DMLoaiChoVatLy seat, ClientTicketStatus data)
        {
            if (seat == null || (seat != null && seat.Status == null)) return;
            if (seat.Status.Status == (short)SeatStatus.Empty)
            {
                if (data.Status == (short)SeatStatus.DangXuLy)
                {
                    seat.Status.Status = (short)SeatStatus.DangXuLy;
                    seat.Status.Duration = data.Duration;
                }
                else if (data.Status == (short)SeatStatus.DaBan)
                {
                    seat.Status.Status = (short)SeatStatus.DaBan;
                }
                else
                    seat.Status.Status = data.Status;
            }
            else if (seat.Status.Status == (short)SeatStatus.DangXuLy)
            {
                if (data.Status == (short)SeatStatus.Empty)
                {
                    seat.Status.Status = (short)SeatStatus.Empty;
                }
                else if (data.Status == (short)SeatStatus.DangXuLy)
                {
                    seat.Status.Duration = data.Duration;
                }
                else
                    seat.Status.Status = data.Status;
            }
            else if (seat.Status.Status == (short)SeatStatus.Disable)
            {
                if (data.Status == (short)SeatStatus.DangXuLy)
                {
                    seat.Status.Duration = data.Duration;
                }
                else
                    seat.Status.Status = data.Status;
            }

            seat.RaiseObjChange();
        }

        /// <summary>
        /// Finds the seat named by a hub message in three steps. First the DMTau among
        /// Settings.TauDi and Settings.TauVe with the matching DMTauVatLyId, then its coach with
        /// the matching Id that has loaded Chos, then the seat with the matching Id whose
        /// Status.TicketId equals the message's TicketId. Only the first matching DMTau is
        /// searched, and coaches without loaded seats are skipped.
        /// </summary>
        public void UpdateStatusFromServer(ClientTicketStatus data)
        {
            if (data == null)
            {
                return;
            }

            ObservableCollection<DMTau> taus = new ObservableCollection<DMTau>();
            if (Settings.TauDi != null)
            {
                taus.Add(Settings.TauDi);
            }
            if (Settings.TauVe != null)
            {
                taus.Add(Settings.TauVe);
            }
            for (int i = 0; i < taus.Count; i++)
            {
                if (taus[i].DMTauVatLyId == data.DMTauVLId)
                {
                    var toaxes = taus[i].ToaXes;
                    for (int j = 0; j < toaxes.Count; j++)
                    {
                        if (toaxes[j].Id == data.DMToaVLId && toaxes[j].Chos != null && toaxes[j].Chos.Count > 0)
                        {
                            // Main seats and extra seats are searched together. A null ChoPhus
                            // is treated as an empty list.
                            var chos = toaxes[j].Chos.Union(toaxes[j].ChoPhus ?? Enumerable.Empty<DMLoaiChoVatLy>()).ToList();
                            for (int k = 0; k < chos.Count; k++)
                            {
                                if (chos[k].Id == data.DMChoVLId && chos[k].Status.TicketId == data.TicketId)
                                {
                                    UpdateSeat(chos[k], data);
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Runs on a background task. When not connected, it starts the hub connection and sets
        /// IsConnected only if the start did not fault. It then invokes the hub method named by
        /// groupName with the group key. All exceptions are caught and ignored, so callers never
        /// see a failure.
        /// </summary>
        [Obsolete]
        private Task JoinGroupByName(string groupName, object data)
        {
            return Task.Run(async () =>
            {
                try
                {
                    if (!IsConnected)
                    {
                        await TicketHubConnection.Start().ContinueWith(task =>
                        {
                            if (!task.IsFaulted)
                            {
                                IsConnected = true;
                            }
                        });

                        TicketHubConnection.Error += (exception) => { };
                        TicketHubConnection.Closed += () => { };
                    }

                    if (IsConnected)
                    {
                        await TickHubProxy.Invoke(groupName, data);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// When connected, it invokes the hub method, then stops the whole connection and clears
        /// IsConnected, so the next JoinGroupByName must start a new connection. When not
        /// connected, nothing is sent. Exceptions are caught and ignored.
        /// </summary>
        [Obsolete]
        private Task LeaveGroupByName(string groupName, object data)
        {
            return Task.Run(async () =>
            {
                try
                {
                    if (IsConnected)
                    {
                        await TickHubProxy.Invoke(groupName, data);
                        TicketHubConnection.Stop();
                        IsConnected = false;
                    }
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
