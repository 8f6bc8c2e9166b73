/*
 * Shows the user's bookings under three filter tabs, backed by a full list loaded from the data
 * service and a displayed list that is rebuilt from it for the active tab. Refresh, PDF download
 * and PDF open results come back as Prism aggregator events, handled on the UI thread. Loading the
 * cached list starts one refresh request per booking that still needs it, and each refresh result
 * is grouped into outbound and return legs, merged into the full list and saved. MessagingCenter
 * messages from the passenger-info view model and the booking menu popup switch tabs, start a full
 * download or open an invoice page. Destroy removes the five aggregator subscriptions made in the
 * constructor.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Events;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using AppBanVe.CheckOut.ViewModels;
using AppBanVe.MyTicket.Controls.Popups;
using AppBanVe.MyTicket.Services;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Plugin.Toast;
using AppBanVe.Common.Helpers;
using System.Timers;
using System.Threading.Tasks;
using Infra.Common.Config;

namespace AppBanVe.MyTicket.ViewModels
{
    /// <summary>
    /// Every tab handler rebuilds the displayed list from the backing list, so tab switching never
    /// loses bookings, and all changes that must be persisted are made on the backing list before
    /// SaveListBookings is called.
    /// </summary>
    public class MyTicketPageViewModel : ChildBaseViewModel
    {
        /// <summary>
        /// Supplies the persisted booking list through getDSBookingInfo and writes it back through
        /// SaveListBookings.
        /// </summary>
        private IMyTicketDataService _dataService;
        /// <summary>
        /// Starts refresh, status and PDF requests; most of their results arrive later as
        /// aggregator events rather than as return values.
        /// </summary>
        private IMyTicketService _myTicketServices;
        private ICommonDataService _commonDataServices;

        /// <summary>
        /// Tab state objects for the three filters. Every handler in this class sets exactly one of
        /// them active and raises IsActive on all three, so the bound tab headers stay consistent.
        /// </summary>
        ItemBookingType _bookingCodeAll;
        ItemBookingType _bookingCodeChuaTT;
        ItemBookingType _bookingCodeChuaDi;
        /// <summary>
        /// Displayed list. It is usually a filtered copy of _danhSachBookingBak, but after the
        /// cache-load event it is the same instance as the backing list.
        /// </summary>
        private ObservableCollection<BookingInfo> _danhSachBooking;


        [Obsolete]
        public MyTicketPageViewModel(INavigationService navigationService, IMyTicketDataService dataService,
            IMyTicketService myTicketServices, ICommonDataService commonDataServices, IEventAggregator eventAggregator,
            IPageDialogService pageDialogService)
            : base(navigationService, eventAggregator, pageDialogService)
        {
            _eventAggregator = eventAggregator;
            _myTicketServices = myTicketServices;
            _dataService = dataService;
            _commonDataServices = commonDataServices;
            _pageDialogService = pageDialogService;
            // Both lists start empty, so IsNotShowDanhSach is true and the empty-list text shows
            // until navigation or an event fills them.
            _danhSachBooking = new ObservableCollection<BookingInfo>();
            _danhSachBookingBak = new ObservableCollection<BookingInfo>();

            // The all-bookings tab is active at start, which matches the unfiltered copy made in
            // OnNavigatedTo.
            _bookingCodeAll = new ItemBookingType() { IsActive = true, Text = "Tất cả" };
            _bookingCodeChuaTT = new ItemBookingType() { IsActive = false, Text = "Chưa thanh toán" };
            _bookingCodeChuaDi = new ItemBookingType() { IsActive = false, Text = "Vé chưa đi" };


            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);

            TapAllCommand = new DelegateCommand(OnTapAllCommandExecuted);
            TapVeChuaThanhToanCommand = new DelegateCommand(OnTapVeChuaThanhToanExecuted);
            TapVeChuaDiCommand = new DelegateCommand(OnTapVeChuaDiCommandExecuted);

            // Object-parameter commands receive the bound item and cast it inside the handler, so
            // the binding must pass a BookingInfo (or a BookingInfoItem for TapVeDienTuCommand).
            ChonTaiVeCommand = new DelegateCommand<object>(OnChonTaiVeCommandExecuted);
            TapMenuBookingCommand = new DelegateCommand<object>(OnTapMenuBookingCommandExecuted);

            ChonThanhToanCommand = new DelegateCommand<object>(OnChonThanhToanCommandExecuted);
            ChonXoaBookingCommand = new DelegateCommand<object>(OnChonXoaBookingCommandExecuted);

            TapVeDienTuCommand = new DelegateCommand<object>(OnTapVeDienTuCommandExecuted);
            //subscribe lay DSBooking khi chay background
            _eventAggregator.GetEvent<FinishGetBookingsEvent>().Subscribe(onFinishGetBookingsEvent, ThreadOption.UIThread);

            //subscribe load dữ liệu lần đầu cache DSBooking
            _eventAggregator.GetEvent<FinishGetBookingCacheEvent>().Subscribe(onFinishGetBookingCacheEvent, ThreadOption.UIThread);

            //subscribe tải file PDF từng vé riêng lẻ xong
            _eventAggregator.GetEvent<FinishDownLoadPDFEvent>().Subscribe(onFinishDownLoadPDFEvent, ThreadOption.UIThread);
            //subscribe tải file PDF tất cả vé xong
            _eventAggregator.GetEvent<FinishDownLoadPDFAllEvent>().Subscribe(onFinishDownLoadPDFAllEvent, ThreadOption.UIThread);
            //subscribe mở file PDF, có lỗi thông báo
            _eventAggregator.GetEvent<FinishOpenPDFEvent>().Subscribe(onFinishOpenPDFEvent, ThreadOption.UIThread);

            //Nhấn nút thanh toán
            MessagingCenter.Subscribe<ThongTinHanhKhachViewModel, string>(this, "hanhkhach_thanhtoanloi", async (sender, bookingCode) =>
            {
                // Only the tab flags change here; the displayed list is not rebuilt. The next
                // refresh result rebuilds it for the active tab, and tapping this tab later does
                // nothing because it is already active.
                _bookingCodeAll.IsActive = false;
                _bookingCodeChuaDi.IsActive = false;
                _bookingCodeChuaTT.IsActive = true;
                _bookingCodeAll.RaisePropertyChange("IsActive");
                _bookingCodeChuaDi.RaisePropertyChange("IsActive");
                _bookingCodeChuaTT.RaisePropertyChange("IsActive");
            });
            MessagingCenter.Subscribe<ThongTinHanhKhachViewModel, string>(this, "hanhkhach_xuatvethanhcong", async (sender, bookingCode) =>
            {
                // Same as the handler above, but selects the tab filtered on
                // BookingStatus.ThanhToanThanhCong.
                _bookingCodeAll.IsActive = false;
                _bookingCodeChuaDi.IsActive = true;
                _bookingCodeChuaTT.IsActive = false;
                _bookingCodeAll.RaisePropertyChange("IsActive");
                _bookingCodeChuaDi.RaisePropertyChange("IsActive");
                _bookingCodeChuaTT.RaisePropertyChange("IsActive");
            });

            MessagingCenter.Subscribe<MenuBookingPopup, string>(this, "booking_download", (sender, bookingCode) =>
            {
                // The lookup uses the displayed list, so a booking hidden by the current filter is
                // not found and no download starts.
                var _bookingInfo = _danhSachBooking.Where(x => x.BookingPerson.BookingCode == bookingCode).FirstOrDefault();
                if (_bookingInfo != null)
                {
                    Task.Delay(3000);
                    // Reuses the download command handler, which gathers the booking's tickets
                    // from both legs.
                    OnChonTaiVeCommandExecuted(_bookingInfo);
                }
            });

            MessagingCenter.Subscribe<MenuBookingPopup, BookingInfo>(this, "layhoadon", async (sender, booking) =>
            {
               
                // Only the first outbound ticket is used to build the invoice link, so DanhSachVe
                // must hold at least one element.
                if (booking.VeChieuDi != null && booking.VeChieuDi.DanhSachVe != null)
                {
                    BookingInfoItem _veCD = booking.VeChieuDi.DanhSachVe[0];
                    if (_veCD != null && !string.IsNullOrEmpty(_veCD.MaCT))
                    {
                        // A MaCT of "KHN" selects HoaDonHN_url; any other non-empty code selects
                        // HoaDonSG_url. The ticket id is appended, so TicketId 42 gives the chosen
                        // base URL followed by "42".
                        var _url = (_veCD.MaCT == "KHN" ? Configuration.HoaDonHN_url : Configuration.HoaDonSG_url) + _veCD.TicketId.ToString();

                        NavigationParameters _para = new NavigationParameters();
                        _para.Add("url", _url);
                        _para.Add("tieude", "Thông tin hóa  đơn");
                        await _navigationService.NavigateAsync("ThongTinHoaDon", _para);
                    }
                }
            });
        }

        /// <summary>
        /// Unsubscribes the same handler delegates that the constructor registered with the
        /// aggregator.
        /// </summary>
        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishGetBookingsEvent>().Unsubscribe(onFinishGetBookingsEvent);
            _eventAggregator.GetEvent<FinishGetBookingCacheEvent>().Unsubscribe(onFinishGetBookingCacheEvent);
            _eventAggregator.GetEvent<FinishDownLoadPDFEvent>().Unsubscribe(onFinishDownLoadPDFEvent);
            _eventAggregator.GetEvent<FinishDownLoadPDFAllEvent>().Unsubscribe(onFinishDownLoadPDFAllEvent);
            _eventAggregator.GetEvent<FinishOpenPDFEvent>().Unsubscribe(onFinishOpenPDFEvent);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The list is loaded only on a fresh navigation; returning to this page keeps the
            // in-memory lists and the active tab.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _danhSachBookingBak = _dataService.getDSBookingInfo();
                // The displayed list is a separate copy, so removing from it does not remove from
                // the backing list.
                _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak);
                RaisePropertyChanged(nameof(DanhSachBooking));
            }
        }

        private System.Timers.Timer _timer { get; set; }
        private Task task { get; set; }

        #region Properties

        /// <summary>
        /// The tab handlers change IsActive on these objects in place and raise the change on the
        /// item, rather than assigning new objects through these setters.
        /// </summary>
        public ItemBookingType BookingCodeAll
        {
            get => _bookingCodeAll;
            set => SetProperty(ref _bookingCodeAll, value, () => RaisePropertyChanged(nameof(BookingCodeAll)));
        }
        public ItemBookingType BookingCodeChuaTT
        {
            get => _bookingCodeChuaTT;
            set => SetProperty(ref _bookingCodeChuaTT, value, () => RaisePropertyChanged(nameof(BookingCodeChuaTT)));
        }
        public ItemBookingType BookingCodeChuaDi
        {
            get => _bookingCodeChuaDi;
            set => SetProperty(ref _bookingCodeChuaDi, value, () => RaisePropertyChanged(nameof(BookingCodeChuaDi)));
        }

        /// <summary>
        /// Computed from the displayed list, so every code path that replaces or changes that list
        /// must raise this property too.
        /// </summary>
        public bool IsNotShowDanhSach
        {
            get
            {
                if (_danhSachBooking != null && _danhSachBooking.Count > 0) return false;
                return true;
            }
        }

        /// <summary>
        /// Chooses the empty-list message for the active tab and returns null whenever the
        /// displayed list has items.
        /// </summary>
        public string ThongBaoText
        {
            get
            {
                if (IsNotShowDanhSach && _bookingCodeChuaTT.IsActive) return "Bạn không có đơn chưa thanh toán nào";
                if (IsNotShowDanhSach && _bookingCodeChuaDi.IsActive) return "Bạn không có đơn chưa đi nào";
                if (IsNotShowDanhSach && _bookingCodeAll.IsActive) return "Bạn không có đơn nào";
                return null;
            }
        }
        /// <summary>
        /// Full set of bookings. It is the source for every tab filter and for every lookup by
        /// BookingCode in the event handlers.
        /// </summary>
        private ObservableCollection<BookingInfo> _danhSachBookingBak { get; set; }
        /// <summary>
        /// Internal code assigns _danhSachBooking directly and then raises DanhSachBooking itself,
        /// so this setter is used only by the binding side.
        /// </summary>
        public ObservableCollection<BookingInfo> DanhSachBooking
        {
            get => _danhSachBooking;
            set => SetProperty(ref _danhSachBooking, value, () => RaisePropertyChanged(nameof(DanhSachBooking)));
        }

        #endregion

        #region Commands
        public DelegateCommand GoBackCommand { get; }
        private async void OnBackCommandExecuted()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand<object> TapMenuBookingCommand { get; }
        [Obsolete]
        private async void OnTapMenuBookingCommandExecuted(object obj)
        {
            // Messages whose sender type is MenuBookingPopup are handled by the MessagingCenter
            // subscriptions registered in the constructor.
            await PopupNavigation.PushAsync(new MenuBookingPopup((BookingInfo)obj, _myTicketServices, _navigationService));
        }

        public DelegateCommand<object> ChonThanhToanCommand { get; }
        private async void OnChonThanhToanCommandExecuted(object item)
        {
            var _booking = (BookingInfo)item;
            // A new, empty payment method object is passed on, with "frompage" telling the payment
            // page that it was opened from this list.
            var _phuongThucThanhToan = new PThucThanhToan();
            var _para = new NavigationParameters();
            _para.Add("frompage", "vecuatoi");
            _para.Add("phuongthucthanhtoan", _phuongThucThanhToan);
            _para.Add("bookinginfo", _booking);
            await _navigationService.NavigateAsync("PhuongThucThanhToan", _para);
        }


        public DelegateCommand<object> ChonXoaBookingCommand { get; }
        private void OnChonXoaBookingCommandExecuted(object item)
        {
            var _booking = (BookingInfo)item;

            // Matching on BookingCode in the backing list finds the booking even when the item
            // came from a filtered copy, because the copies hold the same object references.
            var _bookingX = _danhSachBookingBak.Where(x => x.BookingPerson.BookingCode == _booking.BookingPerson.BookingCode).FirstOrDefault();
            if (_bookingX != null)
            {
                //remove item
                _danhSachBookingBak.Remove(_bookingX);
                // When the displayed list is the same instance as the backing list, the first
                // Remove has already taken the item out and this call finds nothing.
                _danhSachBooking.Remove(_bookingX);
                // Persists the list after the removal, then raises the computed properties so the
                // empty-list message can appear.
                _dataService.SaveListBookings();
                RaisePropertyChanged(nameof(DanhSachBooking));
                RaisePropertyChanged(nameof(ThongBaoText));
                RaisePropertyChanged(nameof(IsNotShowDanhSach));
            }
        }

        public DelegateCommand<object> ChonTaiVeCommand { get; }
        private void OnChonTaiVeCommandExecuted(object item)
        {
            // A null item skips all work because of the check that follows.
            var _booking = (BookingInfo)item;
            if (_booking != null)
            {
                // Outbound tickets come first, then return tickets. For example, two outbound
                // tickets and one return ticket give three items sent in one DownloadPDFFileAll
                // call.
                var _danhSachVe = new ObservableCollection<BookingInfoItem>();
                if (_booking.VeChieuDi != null && _booking.VeChieuDi.DanhSachVe != null)
                {
                    foreach (var ve in _booking.VeChieuDi.DanhSachVe)
                    {
                        _danhSachVe.Add(ve);
                    }
                }
                if (_booking.VeChieuVe != null && _booking.VeChieuVe.DanhSachVe != null)
                {
                    foreach (var ve in _booking.VeChieuVe.DanhSachVe)
                    {
                        _danhSachVe.Add(ve);
                    }
                }
                // A booking with no tickets sends no request. The result arrives as
                // FinishDownLoadPDFAllEvent.
                if (_danhSachVe.Count > 0)
                    _myTicketServices.DownloadPDFFileAll(_booking.BookingPerson, _danhSachVe);
            }
        }

        public DelegateCommand TapAllCommand { get; }
        private void OnTapAllCommandExecuted()
        {
            // Tapping the tab that is already active does nothing, so the list is not rebuilt.
            if (!_bookingCodeAll.IsActive)
            {
                _bookingCodeAll.IsActive = true;
                _bookingCodeChuaDi.IsActive = false;
                _bookingCodeChuaTT.IsActive = false;
                _bookingCodeAll.RaisePropertyChange("IsActive");
                _bookingCodeChuaDi.RaisePropertyChange("IsActive");
                _bookingCodeChuaTT.RaisePropertyChange("IsActive");
                // A fresh copy of the backing list, so the displayed list is no longer the backing
                // instance.
                _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak);

                // IsNotShowDanhSach and ThongBaoText are computed from the new list and tab state,
                // so they are raised after the list.
                RaisePropertyChanged(nameof(DanhSachBooking));
                RaisePropertyChanged(nameof(IsNotShowDanhSach));
                RaisePropertyChanged(nameof(ThongBaoText));
            }
        }
        public DelegateCommand TapVeChuaThanhToanCommand { get; }
        private void OnTapVeChuaThanhToanExecuted()
        {
            if (!_bookingCodeChuaTT.IsActive)
            {
                _bookingCodeAll.IsActive = false;
                _bookingCodeChuaDi.IsActive = false;
                _bookingCodeChuaTT.IsActive = true;
                _bookingCodeAll.RaisePropertyChange("IsActive");
                _bookingCodeChuaDi.RaisePropertyChange("IsActive");
                _bookingCodeChuaTT.RaisePropertyChange("IsActive");
                // Keeps only bookings whose Status is 0.
                _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak.Where(x => x.Status == 0));

                RaisePropertyChanged(nameof(DanhSachBooking));
                RaisePropertyChanged(nameof(IsNotShowDanhSach));
                RaisePropertyChanged(nameof(ThongBaoText));
            }
        }
        public DelegateCommand TapVeChuaDiCommand { get; }
        private void OnTapVeChuaDiCommandExecuted()
        {
            if (!_bookingCodeChuaDi.IsActive)
            {
                _bookingCodeAll.IsActive = false;
                _bookingCodeChuaDi.IsActive = true;
                _bookingCodeChuaTT.IsActive = false;
                _bookingCodeAll.RaisePropertyChange("IsActive");
                _bookingCodeChuaDi.RaisePropertyChange("IsActive");
                _bookingCodeChuaTT.RaisePropertyChange("IsActive");
                // Keeps only bookings whose Status equals BookingStatus.ThanhToanThanhCong.
                _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak.Where(x => x.Status == (int)BookingStatus.ThanhToanThanhCong));

                RaisePropertyChanged(nameof(DanhSachBooking));
                RaisePropertyChanged(nameof(IsNotShowDanhSach));
                RaisePropertyChanged(nameof(ThongBaoText));
            }
        }

        public DelegateCommand<object> TapVeDienTuCommand { get; }
        private void OnTapVeDienTuCommandExecuted(object obj)
        {
            // With as, any parameter that is not a BookingInfoItem becomes null and nothing
            // happens.
            BookingInfoItem ve = obj as BookingInfoItem;

            // The body runs only when task is null or finished.
            if (task == null || (task != null && task.IsCompleted))
            {

                //nhấn mở file xuất vé điện tử
                if (ve != null)
                {
                    // A ticket that is already downloaded is opened directly; an open failure
                    // comes back through FinishOpenPDFEvent as a toast.
                    if (ve.IsDownloadedPDF)
                    {
                        _myTicketServices.OpenPDFFile(ve);
                    }
                    else
                    {
                        // Shows the progress bar and raises all three bound properties, including
                        // the computed IsNotDownloadedPDF, before the download starts.
                        ve.IsShowProgressBar = true;
                        //chua dowload file PDF
                        ve.IsDownloadedPDF = false;
                        ve.RaisePropertyChange("IsDownloadedPDF");
                        ve.RaisePropertyChange("IsNotDownloadedPDF");
                        ve.RaisePropertyChange("IsShowProgressBar");

                        // The owning booking is found in the backing list by the ticket's
                        // BookingCode. It must exist, because its BookingPerson is read without a
                        // null check.
                        var _booking = _danhSachBookingBak.Where(x => x.BookingPerson.BookingCode == ve.BookingCode).FirstOrDefault();
                        //tải file PDF
                        _myTicketServices.DownloadPDFFile(ve, false, _booking.BookingPerson);
                    }
                }
            }
        }

        #endregion

        #region Sub EventAggregator
        /// <summary>
        /// Handles one refresh result. Code "ERROR" shows an alert; otherwise Data holds one
        /// booking as a flat list of ticket items, which is turned into a BookingInfo with up to
        /// two legs and merged into the backing list.
        /// </summary>
        private async void onFinishGetBookingsEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                // The cast requires Data to be a BookingInfoOutput when Code is not "ERROR".
                var _bookingDS = (BookingInfoOutput)msg.Data;
                if (_bookingDS != null)
                {
                    if (_bookingDS.BookingInfos != null && _bookingDS.BookingInfos.Any())
                    {
                        foreach (var item in _bookingDS.BookingInfos)
                        {
                            // The insurance price from settings is divided by 1000 for every
                            // ticket; for example, 15000 becomes 15.
                            item.GiaBaoHiem = _commonDataServices.GetSettings().GiaBaoHiem / 1000;
                            // Server times are converted to local time before grouping, so tickets
                            // are grouped on their local departure time.
                            item.NgayDi = item.NgayDi.ToLocalTime();
                            item.NgayXP = item.NgayXP.ToLocalTime();
                            item.NgayBan = item.NgayBan.ToLocalTime();
                            // Every refreshed ticket starts as not downloaded; the download events
                            // set the flag again later.
                            item.IsDownloadedPDF = false;
                        }

                        //tách ca booking che bốn vào dc phần tử bookingDetail
                        var _ds = _bookingDS.BookingInfos
                        .GroupBy(c => new { c.NgayDi, c.MacTau })
                        .Select(gcs => new BookingInfoDetail()
                        {
                            MacTau = gcs.Key.MacTau,
                            NgayDi = gcs.Key.NgayDi,
                            DanhSachVe = new ObservableCollection<BookingInfoItem>(gcs.ToList())
                        });

                        //kiểm tra có chiều về không, có chiếu về thì tách booking chiều đi và chiều về
                        BookingInfo _booking = new BookingInfo();
                        // LockBD and the three hold times start from now and from Settings, but
                        // are replaced with the stored values when the booking already exists on
                        // the device.
                        _booking.LockBD = DateTime.Now;
                        _booking.IsDownLoadedAll = false;
                        _booking.BookingPerson = _bookingDS.BookingPerson;
                        _booking.ThoiHanGiuVe = Settings.ThoiHanGiuVe;
                        _booking.ThoiGianGiuVeOnline = Settings.ThoiGianGiuVeOnline;
                        _booking.ThoiGianGiuVeTraSau = Settings.ThoiGianGiuVeTraSau;

                        // _ds groups tickets by (NgayDi, MacTau), in the order each key first
                        // appears. The first group becomes the outbound leg and the second becomes
                        // the return leg; any further group is dropped. For example, three tickets
                        // on train A on day 1 and two on train B on day 5 give A outbound and B
                        // return.
                        foreach (var _item in _ds)
                        {
                            // gán thông in vé tàu
                            if (_item.DanhSachVe != null)
                            {
                                // Station names and time come from the first ticket of each group.
                                // PaymentId and BookingCode are overwritten for each group, so the
                                // values from the last group are kept. BookingCode is written into
                                // the BookingPerson object taken from the result.
                                var _bookingItemF = _item.DanhSachVe.First();
                                _item.TenGaDi = _bookingItemF.TenGaDi;
                                _item.TenGaDen = _bookingItemF.TenGaDen;
                                _item.GioDi = _bookingItemF.GioDi;
                                _booking.PaymentId = _bookingItemF.PaymentId;
                                _booking.BookingPerson.BookingCode = _bookingItemF.BookingCode;
                            }
                            if (_booking.VeChieuDi == null)
                            {
                                // Saved train data is applied only when the booking that Settings
                                // remembers is this one and the saved outbound train matches this
                                // group's train.
                                if (!String.IsNullOrEmpty(Settings.BookingCode)
                                    && Settings.BookingCode == _booking.BookingPerson.BookingCode
                                    && Settings.TauDi != null
                                    && Settings.TauDi.MacTau == _item.MacTau)
                                {
                                    _item.NgayDen = Settings.TauDi.NgayDen;
                                    // The arrival time is formatted with hh\:mm, which gives
                                    // two-digit hours and minutes separated by a colon.
                                    _item.GioDen = Settings.TauDi.GioDen.ToString(@"hh\:mm");
                                    _item.ThoiGianDiTau = Settings.TauDi.ThoiGianDiTau;
                                }
                                // IsChieuDi marks which leg the group was assigned to; the return
                                // branch below sets it to false.
                                _item.IsChieuDi = true;
                                _booking.VeChieuDi = _item;
                            }
                            else if (_booking.VeChieuVe == null)
                            {
                                // Same check as for the outbound leg, using the saved return
                                // train.
                                if (!String.IsNullOrEmpty(Settings.BookingCode)
                                    && Settings.BookingCode == _booking.BookingPerson.BookingCode
                                    && Settings.TauVe != null
                                    && Settings.TauVe.MacTau == _item.MacTau)
                                {
                                    _item.NgayDen = Settings.TauVe.NgayDen;
                                    _item.GioDen = Settings.TauVe.GioDen.ToString(@"hh\:mm");
                                    _item.ThoiGianDiTau = Settings.TauVe.ThoiGianDiTau;
                                }
                                _item.IsChieuDi = false;
                                _booking.VeChieuVe = _item;
                            }
                        }

                        // PaymentId is cast to long, so a null PaymentId from the server makes
                        // this cast throw inside an async void handler.
                        _booking.Status = await _myTicketServices.GetBookingStatusAsync(new BookingStatusInput()
                        { BookingCode = _booking.BookingPerson.BookingCode, PaymentId = (long)_booking.PaymentId });
                        //kiếm tra booking đã có trên máy chưa
                        var _bookingOld = _danhSachBookingBak.Where(x => x.BookingPerson.BookingCode == _booking.BookingPerson.BookingCode).FirstOrDefault();

                        // For a booking already on the device, the download flag, hold times,
                        // LockBD and arrival details are copied from the stored booking, because
                        // the server result does not carry them.
                        if (_bookingOld != null)
                        {
                            _booking.IsDownLoadedAll = _bookingOld.IsDownLoadedAll;
                            _booking.ThoiHanGiuVe = _bookingOld.ThoiHanGiuVe;
                            _booking.LockBD = _bookingOld.LockBD;
                            _booking.ThoiGianGiuVeTraSau = _bookingOld.ThoiGianGiuVeTraSau;
                            _booking.ThoiGianGiuVeOnline = _bookingOld.ThoiGianGiuVeOnline;
                            _booking.LockBD = _bookingOld.LockBD;
                            // dua thong tin đến di đồng bộ
                            if (_bookingOld.VeChieuDi != null && _booking.VeChieuDi != null)
                            {
                                _booking.VeChieuDi.NgayDen = _bookingOld.VeChieuDi.NgayDen;
                                _booking.VeChieuDi.GioDen = _bookingOld.VeChieuDi.GioDen;
                                _booking.VeChieuDi.ThoiGianDiTau = _bookingOld.VeChieuDi.ThoiGianDiTau;
                            }
                            if (_bookingOld.VeChieuVe != null && _booking.VeChieuVe != null)
                            {
                                _booking.VeChieuVe.NgayDen = _bookingOld.VeChieuVe.NgayDen;
                                _booking.VeChieuVe.GioDen = _bookingOld.VeChieuVe.GioDen;
                                _booking.VeChieuVe.ThoiGianDiTau = _bookingOld.VeChieuVe.ThoiGianDiTau;
                            }                           

                            // The stored instance is updated in place rather than replaced, so the
                            // backing list and any displayed copy, which hold the same reference,
                            // both show the new data.
                            _bookingOld.ReloadData(_booking);
                            _bookingOld.RaiseObjChange();
                            _dataService.SaveListBookings();
                        }
                        //chưa có booking tren
                        else
                        {
                            // A new booking goes to the front of the backing list.
                            _danhSachBookingBak.Insert(0, _booking);
                        }

                        // The shown list is rebuilt from the backing list for the active tab.
                        if (_bookingCodeChuaTT.IsActive)
                        {
                            // The displayed list is rebuilt for whichever tab is active, so a new
                            // or changed booking appears only if it passes that filter.
                            _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak.Where(x => x.Status == 0));
                        }
                        else if (_bookingCodeChuaDi.IsActive)
                        {
                            _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak.Where(x => x.Status == (int)BookingStatus.ThanhToanThanhCong));
                        }
                        else if (!ReferenceEquals(_danhSachBooking, _danhSachBookingBak))
                        {
                            // On the all-bookings tab, a displayed list that is already the
                            // backing instance shows the insert without copying; otherwise a fresh
                            // copy is made.
                            _danhSachBooking = new ObservableCollection<BookingInfo>(_danhSachBookingBak);
                        }

                        //Xóa giá trị lưu bookingCode sau khi thanh toán.
                        if (!String.IsNullOrEmpty(Settings.BookingCode) && Settings.BookingCode == _booking.BookingPerson.BookingCode)
                        {
                            // Once the refresh for the booking that Settings remembers arrives,
                            // its saved trains and hold time are cleared, so later refreshes stop
                            // applying that saved arrival data. ThoiHanGiuVe goes back to the
                            // default DateTime.
                            Settings.BookingCode = null;
                            Settings.TauDi = null;
                            Settings.TauVe = null;
                            Settings.ThoiHanGiuVe = new DateTime();
                        }

                        // Saves after both the merge and the settings clear, including the case
                        // where the stored booking was already saved.
                        _dataService.SaveListBookings();
                    }

                    // Raised even when the result held no tickets, so the bindings stay current.
                    RaisePropertyChanged(nameof(DanhSachBooking));
                    RaisePropertyChanged(nameof(IsNotShowDanhSach));
                    RaisePropertyChanged(nameof(ThongBaoText));
                }
            }
            else
            {
                // An error without a message is ignored silently.
                if (!string.IsNullOrEmpty(msg.Message))
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }

        }
        /// <summary>
        /// Reloads the persisted list and shows it directly, without applying the active tab's
        /// filter, then requests a refresh for each booking that still needs one.
        /// </summary>
        private async void onFinishGetBookingCacheEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                _danhSachBookingBak = _dataService.getDSBookingInfo();
                // The displayed list becomes the backing instance itself, which the all-bookings
                // branch in onFinishGetBookingsEvent checks with ReferenceEquals.
                _danhSachBooking = _danhSachBookingBak;
                
                //kiem tra status 0 = 1 hay không
                foreach (var _bookingInfo in _danhSachBooking.ToList())
                {
                    // Because && binds tighter than ||, a booking is refreshed when it has a code
                    // and is not yet ThanhToanThanhCong, or when it is ThanhToanThanhCong but not
                    // fully downloaded. For example, a paid booking with IsDownLoadedAll false is
                    // refreshed even if its code is empty.
                    if (!String.IsNullOrEmpty(_bookingInfo.BookingPerson.BookingCode) && _bookingInfo.Status != (int)BookingStatus.ThanhToanThanhCong
                        || (_bookingInfo.Status == (int)BookingStatus.ThanhToanThanhCong && !_bookingInfo.IsDownLoadedAll)
                        )
                    {
                        // The requests run one after another because of the await. The results
                        // arrive as events and may modify the backing list; this loop enumerates
                        // a snapshot of it.
                        await _myTicketServices.GetBookingInfosAsync(new BookingInfoInput()
                        {
                            bookingCode = _bookingInfo.BookingPerson.BookingCode,
                            mobile = _bookingInfo.BookingPerson.Mobile,
                            email = _bookingInfo.BookingPerson.Email
                        });
                    }
                }

                // Raised only after every awaited request in the loop has completed.
                RaisePropertyChanged(nameof(DanhSachBooking));
                RaisePropertyChanged(nameof(IsNotShowDanhSach));
                RaisePropertyChanged(nameof(ThongBaoText));
            }
        }
        /// <summary>
        /// Handles the result of one ticket's PDF download. SourceRequest carries the BookingCode
        /// used to find the owning booking.
        /// </summary>
        private async void onFinishDownLoadPDFEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var _bookingCode = msg.SourceRequest;
                var booking = _danhSachBookingBak.Where(x => x.BookingPerson.BookingCode == _bookingCode).FirstOrDefault();
                if (booking != null)
                {
                    // Starts as true and turns false as soon as any ticket in either leg is still
                    // not downloaded.
                    bool _checkDownloadedAll = true;

                    //kiểm tra các vé chiều đi đã tải file đủ chưa
                    if (booking.VeChieuDi != null && booking.VeChieuDi.DanhSachVe != null)
                    {
                        var _bcItem = booking.VeChieuDi.DanhSachVe.Where(x => x.IsDownloadedPDF == false).FirstOrDefault();
                        if (_bcItem != null)
                        {
                            _checkDownloadedAll = false;
                        }
                    }

                    //kiểm tra các vé chiều về đã tải file đủ chưa
                    if (booking.VeChieuVe != null && booking.VeChieuVe.DanhSachVe != null)
                    {
                        var _bcItem = booking.VeChieuVe.DanhSachVe.Where(x => x.IsDownloadedPDF == false).FirstOrDefault();
                        if (_bcItem != null)
                        {
                            _checkDownloadedAll = false;
                        }
                    }

                    // The booking is marked fully downloaded only when no ticket in either leg is
                    // pending. For example, with two of three tickets done, the flag stays false,
                    // but the list is still saved and the toast still shows.
                    if (_checkDownloadedAll)
                    {
                        booking.IsDownLoadedAll = true;
                        booking.RaisePropertyChange("IsShowTaiVe");
                    }

                    _dataService.SaveListBookings();
                    CrossToastPopUp.Current.ShowToastMessage("Vé đã tải xong.", Plugin.Toast.Abstractions.ToastLength.Short);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(msg.Message))
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }
        /// <summary>
        /// Handles the full-booking download. Every ticket in both legs is marked downloaded with
        /// its progress bar hidden, then the booking is flagged complete and saved.
        /// </summary>
        private async void onFinishDownLoadPDFAllEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var _bookingCode = msg.SourceRequest;
                var booking = _danhSachBookingBak.Where(x => x.BookingPerson.BookingCode == _bookingCode).FirstOrDefault();
                if (booking != null)
                {
                    // The toast text is the message sent with the event, not a fixed string.
                    CrossToastPopUp.Current.ShowToastMessage(msg.Message, Plugin.Toast.Abstractions.ToastLength.Long);

                    if (booking.VeChieuDi != null && booking.VeChieuDi.DanhSachVe != null)
                    {
                        foreach (var item in booking.VeChieuDi.DanhSachVe)
                        {
                            item.IsDownloadedPDF = true;
                            item.IsShowProgressBar = false;
                            item.RaiseObjChange();
                        }
                    }

                    if (booking.VeChieuVe != null && booking.VeChieuVe.DanhSachVe != null)
                    {
                        foreach (var item in booking.VeChieuVe.DanhSachVe)
                        {
                            item.IsDownloadedPDF = true;
                            item.IsShowProgressBar = false;
                            item.RaiseObjChange();
                        }
                    }
                    // IsShowTaiVe is raised by name because it depends on IsDownLoadedAll.
                    booking.IsDownLoadedAll = true;
                    booking.RaisePropertyChange("IsShowTaiVe");
                    //save data
                    _dataService.SaveListBookings();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(msg.Message))
                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }
        /// <summary>
        /// Only failures produce feedback, as a short toast with the event's message.
        /// </summary>
        private void onFinishOpenPDFEvent(BackGrndMsg msg)
        {
            if (msg.Code == "ERROR")
            {
                CrossToastPopUp.Current.ShowToastMessage(msg.Message, Plugin.Toast.Abstractions.ToastLength.Short);
            }

        }
        #endregion
    }
}
