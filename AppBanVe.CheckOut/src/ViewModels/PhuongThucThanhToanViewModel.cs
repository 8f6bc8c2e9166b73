/*
 * Keeps one list of online methods plus a locally built pay-later entry, and Chon leaves only the
 * chosen entry selected across both. Parameters are read only on a new navigation, and the method
 * passed in is preselected by code. For a booking, OK sends the update and the page stays open
 * through two server events. The first, FinishUpdatePaymentMethodEvent, triggers the status read.
 * The second, FinishGetBookingStatusEvent, stores the status and closes the page. Other callers
 * get the choice back at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using AppBanVe.CheckOut.Services;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Events;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;

namespace AppBanVe.CheckOut.ViewModels
{
    /// <summary>
    /// Choice of the payment method: the online methods the app has cached, and paying later at a
    /// counter. Called from checkout ("thongtinhanhkhach": the choice goes back as "phuongthucthanhtoan"
    /// with "frompage" = "thanhtoan") and from an unpaid booking ("vecuatoi" with "bookinginfo": the
    /// choice is sent with UpdatePaymentMethod, then the booking's status is read again).
    /// </summary>
    public class PhuongThucThanhToanViewModel : BaseViewModel
    {
        /// <summary>
        /// Entries with this code are dropped from the cached list, so the entry built in the
        /// constructor is the only pay-later choice shown.
        /// </summary>
        public const string MaTraSau = "PAYLATER";

        readonly ICheckOutService _checkOutService;
        readonly IEventAggregator _eventAggregator;
        readonly IPageDialogService _pageDialogService;
        string _fromPage;
        BookingInfo _bookingInfo;
        DateTime? _ngayDiTau;

        public ObservableCollection<PThucThanhToan> DSPhuongThucThanhToanTrucTuyen { get; }
        public PThucThanhToan PhuongThucTTTraSau { get; }
        public string IconPayLater => "ic_paylater";
        /// <summary>Hours before departure after which paying later is no longer offered.</summary>
        public int Book_TS => 24;
        /// <summary>Hours a pay-later booking waits for its payment.</summary>
        public int Look_TS => _bookingInfo != null ? _bookingInfo.ThoiGianGiuVeTraSau : Settings.ThoiGianGiuVeTraSau;
        /// <summary>
        /// True only when a departure time was passed and fewer than Book_TS hours remain. For
        /// example, 20 hours left gives 20 &lt; 24 and blocks pay later. A departure already past
        /// gives a negative value and blocks it too.
        /// </summary>
        public bool IsVisibleCanhBao => _ngayDiTau.HasValue && (_ngayDiTau.Value - DateTime.Now).TotalHours < Book_TS;
        /// <summary>
        /// Searches the online list, then the pay-later entry, and returns the first selected one,
        /// or null when none is.
        /// </summary>
        public PThucThanhToan PhuongThucDaChon =>
            DSPhuongThucThanhToanTrucTuyen.Concat(new[] { PhuongThucTTTraSau }).FirstOrDefault(x => x.IsSelected);

        public DelegateCommand GoBackCommand { get; }
        public DelegateCommand<PThucThanhToan> ItemSelectedCommand { get; }
        public DelegateCommand<PThucThanhToan> TapThanhToanTraSauCommand { get; }
        public DelegateCommand OkCommand { get; }

        public PhuongThucThanhToanViewModel(INavigationService navigationService, ICommonDataService commonDataService,
            ICheckOutService checkOutService, IEventAggregator eventAggregator, IPageDialogService pageDialogService)
            : base(navigationService)
        {
            _checkOutService = checkOutService;
            _eventAggregator = eventAggregator;
            _pageDialogService = pageDialogService;
            DSPhuongThucThanhToanTrucTuyen = new ObservableCollection<PThucThanhToan>(
                commonDataService.getDSPhuongThucTT().Where(x => x.MaPTTT != MaTraSau));
            PhuongThucTTTraSau = new PThucThanhToan
            {
                MaPTTT = MaTraSau,
                TieuDe = "Trả sau",
                MoTa = "Thanh toán bằng tiền mặt tại quầy hoặc các kênh thanh toán khác"
            };
            GoBackCommand = new DelegateCommand(async () => await _navigationService.GoBackAsync());
            ItemSelectedCommand = new DelegateCommand<PThucThanhToan>(Chon);
            // A null command parameter falls back to the pay-later entry. When the warning
            // applies, only the alert is shown and the selection does not change.
            TapThanhToanTraSauCommand = new DelegateCommand<PThucThanhToan>(async item =>
            {
                if (IsVisibleCanhBao)
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Quý khách chỉ được phép chọn trả sau trước giờ tàu chạy " + Book_TS + " tiếng, vui lòng chọn thanh toán trực tuyến.", "Đóng thông báo");
                else
                    Chon(item ?? PhuongThucTTTraSau);
            });
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            // UIThread delivery lets the handlers show alerts and navigate directly, even when the
            // service publishes from a background thread.
            _eventAggregator.GetEvent<FinishUpdatePaymentMethodEvent>().Subscribe(OnFinishUpdatePaymentMethod, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishGetBookingStatusEvent>().Subscribe(OnFinishGetBookingStatus, ThreadOption.UIThread);
        }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishUpdatePaymentMethodEvent>().Unsubscribe(OnFinishUpdatePaymentMethod);
            _eventAggregator.GetEvent<FinishGetBookingStatusEvent>().Unsubscribe(OnFinishGetBookingStatus);
            base.Destroy();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Any mode other than New, such as coming back to this page, keeps the fields and
            // selection already set.
            if (parameters.GetNavigationMode() != NavigationMode.New)
                return;
            _fromPage = parameters.GetValue<string>("frompage");
            _bookingInfo = parameters.GetValue<BookingInfo>("bookinginfo");
            // Checked first because, when the key is absent, Prism's GetValue<DateTime> gives
            // default(DateTime). That date lies far in the past and would make IsVisibleCanhBao
            // true.
            if (parameters.ContainsKey("ngayditau"))
                _ngayDiTau = parameters.GetValue<DateTime>("ngayditau");
            var daChon = parameters.GetValue<PThucThanhToan>("phuongthucthanhtoan");
            // Matches by MaPTTT, since the object passed in need not be one of these instances. If
            // no method was passed, or nothing matches, the current selection stays.
            var item = DSPhuongThucThanhToanTrucTuyen.Concat(new[] { PhuongThucTTTraSau })
                .FirstOrDefault(x => daChon != null && x.MaPTTT == daChon.MaPTTT);
            if (item != null)
                Chon(item);
            // Both are computed from fields just set, so the view is told to read them again.
            RaisePropertyChanged(nameof(IsVisibleCanhBao));
            RaisePropertyChanged(nameof(Look_TS));
        }

        /// <summary>
        /// A null item is ignored. Otherwise each entry's flag is set to whether it is the item,
        /// and the computed PhuongThucDaChon is raised.
        /// </summary>
        void Chon(PThucThanhToan item)
        {
            if (item == null)
                return;
            foreach (var x in DSPhuongThucThanhToanTrucTuyen.Concat(new[] { PhuongThucTTTraSau }))
                x.IsSelected = x == item;
            RaisePropertyChanged(nameof(PhuongThucDaChon));
        }

        async void OnOkCommandExecuted()
        {
            var daChon = PhuongThucDaChon;
            if (daChon == null)
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Quý khách vui lòng chọn phương thức thanh toán!", "Đóng thông báo");
                return;
            }
            // Only the "vecuatoi" flow with a BookingPerson goes to the server, and the page then
            // stays open until the events arrive. Any other caller, including "vecuatoi" without a
            // booking, gets the choice back at once.
            if (_fromPage == "vecuatoi" && _bookingInfo?.BookingPerson != null)
            {
                await _checkOutService.UpdatePaymentMethodAsync(new UpdateBookingInput
                {
                    BookingCode = _bookingInfo.BookingPerson.BookingCode,
                    CongTT = daChon.MaPTTT
                });
                return;
            }
            await GoBackWith(daChon);
        }

        async void OnFinishUpdatePaymentMethod(BackGrndMsg msg)
        {
            // On error the page stays open with the choice intact, so the user can retry OK.
            if (msg.Code == "ERROR")
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
                return;
            }
            // only sent for a booking (OnOkCommandExecuted): its status is read again, then the page closes
            await _checkOutService.GetBookingStatusAsync(new BookingStatusInput
            {
                BookingCode = _bookingInfo.BookingPerson.BookingCode,
                PaymentId = _bookingInfo.PaymentId ?? 0
            });
        }

        /// <summary>The booking's status read again after the update is kept on it, then the page closes.</summary>
        async void OnFinishGetBookingStatus(BackGrndMsg msg)
        {
            // When Data is not a BookingStatusOutput, the booking's status stays as it was, but
            // the page still closes.
            if (msg.Data is BookingStatusOutput status)
                _bookingInfo.Status = status.PaymentStatus;
            await GoBackWith(PhuongThucDaChon);
        }

        /// <summary>
        /// Used by both closing paths, so every caller receives the same two keys.
        /// </summary>
        System.Threading.Tasks.Task<INavigationResult> GoBackWith(PThucThanhToan daChon)
        {
            return _navigationService.GoBackAsync(new NavigationParameters
            {
                { "frompage", "thanhtoan" },
                { "phuongthucthanhtoan", daChon }
            });
        }
    }
}
