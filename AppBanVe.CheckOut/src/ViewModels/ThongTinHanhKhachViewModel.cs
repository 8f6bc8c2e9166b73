/*
 * Drives the checkout step where passengers and the buyer are entered. On first navigation it
 * turns the seats held in Settings.DanhSachVeXinChieuDi and Settings.DanhSachVeXinChieuVe into
 * ThongTinHanhKhach rows, pairing outbound seats with reverse-direction seats when
 * Settings.IsKhuHoi is set, and sends one promotion request for those tickets. Results come back
 * through Prism events: FinishGetKhuyenMaiOnlyEvent applies promotions and prices,
 * FinishCheckAdultTicketEvent resumes the OK flow after the NhapMaVeNguoiLon popup, and
 * FinishSaveBookingEvent issues the tickets, updates local caches and resets Settings. A shared
 * _task field keeps most popups, navigations and the save call from overlapping.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using AppBanVe.Common.Events;
using AppBanVe.Report.Models;
using AppBanVe.CheckOut.Services;
using AppBanVe.CheckOut.Events;
using AppBanVe.CheckOut.Controls.Popups;
using AppBanVe.CheckOut.Dto;
using Infra.Common.Config;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppBanVe.CheckOut.ViewModels
{
    /// <summary>
    /// Several read-only properties (TongTienText, XacNhanText, IsShowChonPTTTText, TongSoVeText)
    /// are recomputed on every read, so the UI only sees a new value when the code raises their
    /// names explicitly.
    /// </summary>
    public class ThongTinHanhKhachViewModel : BaseViewModel
    {
        /// <summary>
        /// GetItemHanhKhach copies this train's ids, stations, times and distances onto each ticket
        /// built with isChieuDi true. OnNavigatedTo replaces it from the "taudi" parameter.
        /// </summary>
        public DMTau TauDi { get; set; }
        /// <summary>
        /// Assigned from "tauve" only when Settings.IsKhuHoi is set. GetItemHanhKhach reads it for
        /// each reverse-direction ticket, so it must be assigned before any such ticket is built.
        /// </summary>
        public DMTau TauVe { get; set; }        

        ICheckOutDataService _dataService { get; set; }
        ICheckOutService _checkOutServices { get; set; }
        ICommonDataService _commonDataServices { get; set; }
        IEventAggregator _eventAggregator { get; }
        IPageDialogService _pageDialogService { get; set; }
        /// <summary>
        /// Holds the last popup, navigation or save task that was started. The gated commands and
        /// SaveBookings start new work only when this is null or completed, so one pending task
        /// blocks the others.
        /// </summary>
        Task _task { get; set; }        
        /// <summary>
        /// Snapshot of stored buyers read on first navigation. Its first entry prefills NguoiDatVe.
        /// </summary>
        ObservableCollection<BookingPerson> listNguoiDatVeCache { get; set; }
        /// <summary>
        /// TicketIds of return-list seats already given to a row by GetVeChieuVe, so that each seat
        /// is paired only once. It is created only when Settings.IsKhuHoi is set.
        /// </summary>
        public ObservableCollection<long> listTicketChieuVe { get; set; }
        BookingPerson _nguoiDatVe;
        /// <summary>
        /// The same instance is passed as "nguoidatve" to the passenger, buyer and invoice pages.
        /// OkCommand validates it, and SaveBookings sends it as BookingPerson.
        /// </summary>
        public BookingPerson NguoiDatVe
        {
            get => _nguoiDatVe; set => SetProperty(ref _nguoiDatVe, value, () =>
            {
                RaisePropertyChanged(nameof(NguoiDatVe));
            });
        }
        SaveBookingInput _bookingInfo;
        public SaveBookingInput BookingInfo
        {
            get => _bookingInfo; set => SetProperty(ref _bookingInfo, value, () =>
            {
                RaisePropertyChanged(nameof(BookingInfo));
            });
        }
        InputKhuyenMaiOnly _inputKhuyenMai;
        public InputKhuyenMaiOnly InputKhuyenMai
        {
            get => _inputKhuyenMai; set => SetProperty(ref _inputKhuyenMai, value, () =>
            {
                RaisePropertyChanged(nameof(InputKhuyenMai));
            });
        }
        bool _isCheckedHoaDon;
        /// <summary>
        /// Checking the box opens ThongTinHoaDonChiTiet. When that page returns, OnNavigatedTo sets
        /// the field again from whether CongTy and DiaChi are filled. Unchecking only refreshes
        /// IsNotCheckedHoaDon. OkCommand then clears CongTy, MST and DiaChi before saving.
        /// </summary>
        public bool IsCheckedHoaDon
        {
            get => _isCheckedHoaDon;
            set
            {
                SetProperty(ref _isCheckedHoaDon, value, () =>
                {
                    RaisePropertyChanged(nameof(IsCheckedHoaDon));
                });
                if (value)
                {
                    OnChonNhapThongTinHoaDonCommandExecuted();
                }
                else
                {
                    RaisePropertyChanged(nameof(IsNotCheckedHoaDon));
                }
            }
        }
        /// <summary>
        /// Computed from IsCheckedHoaDon. It refreshes only when its name is raised.
        /// </summary>
        public bool IsNotCheckedHoaDon => !IsCheckedHoaDon;
        ObservableCollection<ThongTinHanhKhach> _danhSachHK;
        public ObservableCollection<ThongTinHanhKhach> DanhSachHK
        {
            get => _danhSachHK; set => SetProperty(ref _danhSachHK, value, () =>
            {
                RaisePropertyChanged(nameof(DanhSachHK));
            });
        }
        /// <summary>
        /// Last promotion result received. Each FinishGetKhuyenMaiOnlyEvent that is not an error
        /// replaces it.
        /// </summary>
        OutputKhuyenMaiOnly _khuyenMai { get; set; }
        /// <summary>
        /// Formatted from the current TienThu values. It is raised after promotions are mapped or
        /// changed.
        /// </summary>
        public string TongTienText => GetTongTienText();
        bool _isCheckedXacThuc;
        public bool IsCheckedXacThuc
        {
            get => _isCheckedXacThuc;
            set
            {
                SetProperty(ref _isCheckedXacThuc, value, () =>
                {
                    RaisePropertyChanged(nameof(IsCheckedXacThuc));
                });
            }
        }
        PThucThanhToan _phuongThucThanhToan;
        public PThucThanhToan PhuongThucThanhToan
        {
            get => _phuongThucThanhToan; set => SetProperty(ref _phuongThucThanhToan, value, () =>
            {
                RaisePropertyChanged(nameof(PhuongThucThanhToan));
            });
        }
        /// <summary>
        /// True while _phuongThucThanhToan.MaPTTT is null or empty. It is raised again when a
        /// method comes back from the "thanhtoan" page.
        /// </summary>
        public bool IsShowChonPTTTText
        {
            get
            {
                if (string.IsNullOrEmpty(_phuongThucThanhToan.MaPTTT))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Counts seats from Settings lists, not from DanhSachHK. For example, 2 outbound and 2
        /// return seats in round-trip mode give "Tổng  4  vé". Otherwise only the outbound count is
        /// shown.
        /// </summary>
        public string TongSoVeText
        {
            get
            {
                if (Settings.IsKhuHoi)
                {
                    return "Tổng  " + (Settings.DanhSachVeXinChieuDi.Count + Settings.DanhSachVeXinChieuVe.Count).ToString() + "  vé";
                }
                return "Tổng  " + Settings.DanhSachVeXinChieuDi.Count.ToString() + "  vé";
            }
        }
        /// <summary>
        /// Settings.Duration is read as seconds of hold time left. For example, 125 gives "Tiếp tục
        /// (02:05)". Zero or a negative value gives the expired text. The label refreshes on each
        /// "UpdateDuration" message.
        /// </summary>
        public string XacNhanText
        {
            get
            {
                if (Settings.Duration > 0)
                {
                    var countDown = TimeSpan.FromSeconds(Settings.Duration);

                    return $"Tiếp tục ({countDown:mm\\:ss})";
                }
                return $"Hết hạn giữ chỗ";
            }
        }
        [Obsolete]
        public ThongTinHanhKhachViewModel(INavigationService navigationService,
                                                 ICheckOutDataService dataService,
                                                 ICheckOutService checkOutServices,
                                                 ICommonDataService commonDataServices,
                                                 IEventAggregator eventAggregator, IPageDialogService pageDialogService)
       : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _checkOutServices = checkOutServices;
            _dataService = dataService;
            _commonDataServices = commonDataServices;
            _pageDialogService = pageDialogService;

            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            ChonHanhKhachCommand = new DelegateCommand<object>(OnChonHanhKhachCommandExecuted);
            TapChonKhuyenMaiCommand = new DelegateCommand<object>(OnTapChonKhuyenMaiCommandExecuted);
            ChonNhapThongTinNguoiMuaCommand = new DelegateCommand(OnChonNhapThongTinNguoiMuaCommandExecuted);
            ChonPhuongThucThanhToanCommand = new DelegateCommand(OnChonPhuongThucThanhToanCommandExecuted);
            ChonNhapThongTinHoaDonCommand = new DelegateCommand(OnChonNhapThongTinHoaDonCommandExecuted);
            ChonXacThucThongTinCommand = new DelegateCommand(OnChonXacThucThongTinCommandExecuted);
            // The buyer starts with Settings.BookingCode. The issue step later sends it as
            // XuatVeWebInput.BookingCode, and the cache updates use it as the booking reference.
            _nguoiDatVe = new BookingPerson
            {
                BookingCode = Settings.BookingCode
            };
            _danhSachHK = new ObservableCollection<ThongTinHanhKhach>();
            _bookingInfo = new SaveBookingInput();
            _inputKhuyenMai = new InputKhuyenMaiOnly();
            _khuyenMai = new OutputKhuyenMaiOnly();
            _isCheckedHoaDon = false;
            _isCheckedXacThuc = false;

            // Placeholder so TauDi is not null before OnNavigatedTo assigns the real train.
            TauDi = new DMTau();

            // Handlers are dispatched to the UI thread because they raise bindings, show dialogs
            // and navigate.
            _eventAggregator.GetEvent<FinishGetKhuyenMaiOnlyEvent>().Subscribe(onFinishGetKhuyenMaiOnlyEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishSaveBookingEvent>().Subscribe(onFinishSaveBookingsEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishCheckAdultTicketEvent>().Subscribe(onFinishCheckAdultTicketEvent, ThreadOption.UIThread);

            _phuongThucThanhToan = new PThucThanhToan();

            // KhuyenMaiPopup sends the ticket whose promotion choice changed. A null payload is
            // ignored.
            MessagingCenter.Subscribe<KhuyenMaiPopup, HanhKhach>(this, "UpdateKhuyenMai", (KhuyenMaiPopup sender, HanhKhach hanhKhach) =>
            {
                if (hanhKhach != null)
                {
                    UpdateKhuyenMaiInfo(hanhKhach);
                }
            });

            // Raises XacNhanText so the countdown label re-reads Settings.Duration.
            MessagingCenter.Subscribe<object>(this, "UpdateDuration", (sender) =>
            {
                RaisePropertyChanged(nameof(XacNhanText));
            });
        }

        [Obsolete]
        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishGetKhuyenMaiOnlyEvent>().Unsubscribe(onFinishGetKhuyenMaiOnlyEvent);
            _eventAggregator.GetEvent<FinishSaveBookingEvent>().Unsubscribe(onFinishSaveBookingsEvent);
            _eventAggregator.GetEvent<FinishCheckAdultTicketEvent>().Unsubscribe(onFinishCheckAdultTicketEvent);
        }

        /// <summary>
        /// A new navigation builds rows, the promotion request and the buyer prefill once. A back
        /// navigation only applies what a child page returned, as identified by "frompage".
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                listNguoiDatVeCache = _dataService.getListNguoiDatVeCache();
                TauDi = parameters.GetValue<DMTau>("taudi");
                // Restores the checkbox state that the successful save path stores with
                // SaveIsCheckXacThuc.
                _isCheckedXacThuc = _dataService.getIsCheckXacThucCache();

                if (Settings.IsKhuHoi)
                {
                    TauVe = parameters.GetValue<DMTau>("tauve");
                    // Created before the row loop because GetVeChieuVe both reads this list and
                    // appends to it.
                    listTicketChieuVe = new ObservableCollection<long>();
                }


                //khuyen mai
                List<ListInputKhuyenMaiVeDetail> dsKhuyenMai = new List<ListInputKhuyenMaiVeDetail>();

                // Request-level fields shared by every ticket entry sent in this promotion call.
                var inputKhuyenMaiInfo = new InputKhuyenMaiInfo()
                {
                    KenhBanVe = "PARTNER",
                    MaCV = Configuration.MaCV,
                    BookingCode = Settings.BookingCode
                };

                var inputKhuyenMaiUserInfo = new InputKhuyenMaiUserInfo()
                {
                    BookingType = 0,
                    VoucherCode = "",
                    HoiVien = ""
                };

                // Each outbound seat becomes one row. In round-trip mode, that row also receives
                // the first unused reverse-direction seat.
                foreach (var item in Settings.DanhSachVeXinChieuDi)
                {
                    ThongTinHanhKhach thongTinHK = new ThongTinHanhKhach();
                    // Defaults the row to the first customer type from the common list, or an
                    // empty PThuc if that list is empty.
                    thongTinHK.DoiTuong = _commonDataServices.getListDoiTuongKH().FirstOrDefault() ?? new AppBanVe.Common.Models.PThuc();
                    thongTinHK.DoiTuong.IsSelected = true;

                    HanhKhach veChieuDi = GetItemHanhKhach(item, true);

                    if (veChieuDi != null)
                    {
                        thongTinHK.VeChieuDi = veChieuDi;
                        // Settings.DanhSachHK holds the rows stored by the back command. Matching
                        // on the outbound TicketId restores name, document and DoiTuong when the
                        // page is opened again.
                        if (Settings.DanhSachHK != null)
                        {
                            var hk = Settings.DanhSachHK.Where(x => x.VeChieuDi != null && x.VeChieuDi.TicketId == item.TicketId).FirstOrDefault();
                            if (hk != null)
                            {
                                thongTinHK.DoiTuong = hk.DoiTuong ?? new AppBanVe.Common.Models.PThuc();
                                thongTinHK.HoTen = hk.HoTen;
                                thongTinHK.SoGiayTo = hk.SoGiayTo;
                                thongTinHK.DoiTuong.IsSelected = true;
                            }
                        }

                        // One promotion entry per ticket. It carries the row's current MaPT, and
                        // RefTicketID starts at 0 until a return seat is paired below.
                        var inputKhVeChieuDi = new ListInputKhuyenMaiVeDetail()
                        {
                            ChoSo = veChieuDi.ChoSo,
                            GaDenKM = TauDi.GaDenKM,
                            GaDiKM = TauDi.GaDiKM,
                            GiaVe = veChieuDi.GiaVe,
                            GioDi = TauDi.GioDi.ToString(@"hh\:mm\:ss"),
                            LoaiCho = veChieuDi.LoaiCho,
                            MaGaDen = TauDi.MaGaDen,
                            MaGaDi = TauDi.MaGaDi,
                            MaPT = thongTinHK.DoiTuong.MaPT,
                            MacTau = TauDi.MacTau,
                            NgayDi = TauDi.NgayDi.ToString("yyyy-MM-dd"),
                            NgayXP = TauDi.NgayXP.ToString("yyyy-MM-dd"),
                            TicketID = item.TicketId,
                            ToaXe = veChieuDi.ToaXe,
                            ToaSo = veChieuDi.ToaSo,
                            RefTicketID = 0,
                            IsVeChieuVe = false
                        };
                        dsKhuyenMai.Add(inputKhVeChieuDi);
                    }

                    if (Settings.IsKhuHoi)
                    {
                        // GetVeChieuVe may return null when no unused seat runs in the reverse
                        // direction. In that case the row keeps only its outbound ticket.
                        thongTinHK.VeChieuVe = GetVeChieuVe(veChieuDi);

                        if (thongTinHK.VeChieuVe != null)
                        {
                            // Return-side restoration applies only when the outbound lookup above
                            // left both name and document empty.
                            if (Settings.DanhSachHK != null && string.IsNullOrEmpty(thongTinHK.HoTen) && string.IsNullOrEmpty(thongTinHK.SoGiayTo))
                            {
                                var hk = Settings.DanhSachHK.Where(x => x.VeChieuVe != null && x.VeChieuVe.TicketId == item.TicketId).FirstOrDefault();
                                if (hk != null)
                                {
                                    thongTinHK.DoiTuong = hk.DoiTuong ?? new AppBanVe.Common.Models.PThuc();
                                    thongTinHK.HoTen = hk.HoTen;
                                    thongTinHK.SoGiayTo = hk.SoGiayTo;
                                    thongTinHK.DoiTuong.IsSelected = true;
                                }
                            }

                            // Entry for the paired return seat. Its GioDi is formatted with a day
                            // component, while the other entries use hours, minutes and seconds
                            // only.
                            var inputKhVeChieuVe = new ListInputKhuyenMaiVeDetail()
                            {
                                ChoSo = thongTinHK.VeChieuVe.ChoSo,
                                GaDenKM = TauVe.GaDenKM,
                                GaDiKM = TauVe.GaDiKM,
                                GiaVe = thongTinHK.VeChieuVe.GiaVe,
                                GioDi = TauVe.GioDi.ToString(@"dd\.hh\:mm\:ss"),
                                LoaiCho = thongTinHK.VeChieuVe.LoaiCho,
                                MaGaDen = TauVe.MaGaDen,
                                MaGaDi = TauVe.MaGaDi,
                                MacTau = TauVe.MacTau,
                                NgayDi = TauVe.NgayDi.ToString("yyyy-MM-dd"),
                                NgayXP = TauVe.NgayXP.ToString("yyyy-MM-dd"),
                                TicketID = thongTinHK.VeChieuVe.TicketId,
                                ToaXe = thongTinHK.VeChieuVe.ToaXe,
                                ToaSo = thongTinHK.VeChieuVe.ToaSo,
                                RefTicketID = thongTinHK.VeChieuVe.RefTicketID,
                                MaPT = thongTinHK.DoiTuong.MaPT,
                                IsVeChieuVe = true
                            };

                            dsKhuyenMai.Add(inputKhVeChieuVe);

                            // Back-fills the outbound entry added above so both directions
                            // reference each other. For example, outbound 101 paired with return
                            // 205 leaves entry 101 with RefTicketID 205 and entry 205 with
                            // RefTicketID 101, the value GetVeChieuVe set.
                            var inputKhChieuDi = dsKhuyenMai.Where(x => x.TicketID == thongTinHK.VeChieuDi.TicketId).FirstOrDefault();

                            if (inputKhChieuDi != null)
                            {
                                inputKhChieuDi.RefTicketID = thongTinHK.VeChieuVe.TicketId;
                            }
                            thongTinHK.VeChieuDi.RefTicketID = thongTinHK.VeChieuVe.TicketId;
                        }
                    }
                    _danhSachHK.Add(thongTinHK);
                }

                // Runs only when there are strictly more return seats than outbound seats. Each
                // return seat not yet paired becomes its own row with only VeChieuVe and
                // RefTicketID 0. For example, 1 outbound and 3 returns with one pair give 2 extra
                // rows.
                if (Settings.DanhSachVeXinChieuDi.Count < Settings.DanhSachVeXinChieuVe.Count)
                {
                    foreach (var item in Settings.DanhSachVeXinChieuVe)
                    {
                        // Seats already in listTicketChieuVe were given to a row by GetVeChieuVe
                        // and are skipped.
                        if (listTicketChieuVe.IndexOf(item.TicketId) == -1)
                        {
                            {
                                ThongTinHanhKhach thongTinHK = new ThongTinHanhKhach();
                                thongTinHK.DoiTuong = _commonDataServices.getListDoiTuongKH().FirstOrDefault() ?? new AppBanVe.Common.Models.PThuc();
                                thongTinHK.DoiTuong.IsSelected = true;

                                if (Settings.DanhSachHK != null)
                                {
                                    var hk = Settings.DanhSachHK.Where(x => x.VeChieuVe != null && x.VeChieuVe.TicketId == item.TicketId).FirstOrDefault();
                                    if (hk != null)
                                    {
                                        thongTinHK.DoiTuong = hk.DoiTuong ?? new AppBanVe.Common.Models.PThuc();
                                        thongTinHK.HoTen = hk.HoTen;
                                        thongTinHK.SoGiayTo = hk.SoGiayTo;
                                        thongTinHK.DoiTuong.IsSelected = true;
                                    }
                                }

                                var veChieuVe = GetItemHanhKhach(item, false);

                                if (veChieuVe != null)
                                {
                                    thongTinHK.VeChieuVe = veChieuVe;
                                    //khuyen mai
                                    var inputKhVeChieuVe = new ListInputKhuyenMaiVeDetail()
                                    {
                                        ChoSo = veChieuVe.ChoSo,
                                        GaDenKM = TauVe.GaDenKM,
                                        GaDiKM = TauVe.GaDiKM,
                                        GiaVe = veChieuVe.GiaVe,
                                        GioDi = TauVe.GioDi.ToString(@"hh\:mm\:ss"),
                                        LoaiCho = veChieuVe.LoaiCho,
                                        MaGaDen = TauVe.MaGaDen,
                                        MaGaDi = TauVe.MaGaDi,
                                        MaPT = thongTinHK.DoiTuong.MaPT,
                                        MacTau = TauVe.MacTau,
                                        NgayDi = TauVe.NgayDi.ToString("yyyy-MM-dd"),
                                        NgayXP = TauVe.NgayXP.ToString("yyyy-MM-dd"),
                                        TicketID = item.TicketId,
                                        ToaXe = veChieuVe.ToaXe,
                                        ToaSo = veChieuVe.ToaSo,
                                        RefTicketID = 0,
                                        IsVeChieuVe = true
                                    };

                                    dsKhuyenMai.Add(inputKhVeChieuVe);

                                    _danhSachHK.Add(thongTinHK);
                                }
                            }
                        }
                    }
                }

                // Kept in _inputKhuyenMai because ChonHanhKhachCommand passes the same request to
                // the passenger detail page.
                _inputKhuyenMai = new InputKhuyenMaiOnly()
                {
                    ListInputKhuyenMaiVeDetail = dsKhuyenMai,
                    InputKhuyenMaiInfo = inputKhuyenMaiInfo,
                    InputKhuyenMaiUserInfo = inputKhuyenMaiUserInfo
                };

                // Nothing is read from this call here. Promotions are applied in
                // onFinishGetKhuyenMaiOnlyEvent when FinishGetKhuyenMaiOnlyEvent arrives.
                await _checkOutServices.GetKhuyenMaiOnlyAsync(_inputKhuyenMai);

                // Copies the first cached buyer, including Id. With the Id set, the success path
                // in onFinishSaveBookingsEvent updates that cache entry instead of adding a new
                // one.
                if (listNguoiDatVeCache.Count > 0)
                {
                    _nguoiDatVe.Id = listNguoiDatVeCache[0].Id;
                    _nguoiDatVe.HoTen = listNguoiDatVeCache[0].HoTen;
                    _nguoiDatVe.SoGiayTo = listNguoiDatVeCache[0].SoGiayTo;
                    _nguoiDatVe.Email = listNguoiDatVeCache[0].Email;
                    _nguoiDatVe.Mobile = listNguoiDatVeCache[0].Mobile;

                    RaisePropertyChanged(nameof(NguoiDatVe));
                }

                // Backing fields were set directly, bypassing the setters, so the bindings are
                // raised by name here.
                RaisePropertyChanged(nameof(XacNhanText));
                RaisePropertyChanged(nameof(DanhSachHK));
                RaisePropertyChanged(nameof(IsCheckedXacThuc));
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // A Settings.Duration of zero means the hold has expired, so the page steps back.
                if (Settings.Duration == 0)
                {
                    await _navigationService.GoBackAsync();
                }

                if (parameters.Count > 0 && parameters.TryGetValue<string>("frompage", out string frompage))
                {
                    if (frompage != null)
                    {
                        if (frompage == "hoadonchitiet")
                        {
                            // Sets the backing field rather than IsCheckedHoaDon because that
                            // setter, when given true, would open the invoice page again. The
                            // decision reads CongTy and DiaChi from the same _nguoiDatVe instance
                            // that was passed to that page.
                            if (string.IsNullOrEmpty(_nguoiDatVe.CongTy) || string.IsNullOrEmpty(_nguoiDatVe.DiaChi))
                            {
                                _isCheckedHoaDon = false;
                                RaisePropertyChanged(nameof(IsCheckedHoaDon));
                                RaisePropertyChanged(nameof(IsNotCheckedHoaDon));
                            }
                            else
                            {
                                _isCheckedHoaDon = true;
                                RaisePropertyChanged(nameof(IsCheckedHoaDon));
                                RaisePropertyChanged(nameof(IsNotCheckedHoaDon));
                            }
                        }
                        else if (frompage == "thanhtoan")
                        {
                            // Takes the method chosen on the payment page and refreshes both the
                            // selection and the "choose" prompt.
                            _phuongThucThanhToan = parameters.GetValue<PThucThanhToan>("phuongthucthanhtoan");
                            RaisePropertyChanged(nameof(IsShowChonPTTTText));
                            RaisePropertyChanged(nameof(PhuongThucThanhToan));
                        }
                    }
                }
            }
        }

        #region COMMAND
        public DelegateCommand GoBackCommand { get; }
        /// <summary>
        /// Stores the rows in Settings.DanhSachHK so that a later new navigation to this page can
        /// restore names, documents and DoiTuong.
        /// </summary>
        async void OnBackCommandExecuted()
        {
            Settings.DanhSachHK = DanhSachHK;

            await _navigationService.GoBackAsync();
        }

        public DelegateCommand OkCommand { get; }
        [Obsolete]
        async void OnOkCommandExecuted()
        {
            await Task.Delay(1000);
            if (Settings.Duration == 0)
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Đã hết thời gian giữ chỗ, vui lòng chọn lại vé!", "Đóng thông báo");
                await Task.Delay(250);
                await _navigationService.GoBackAsync();

                return;
            }

            // Rejects a missing name or one made only of whitespace.
            if (string.IsNullOrEmpty(_nguoiDatVe.HoTen) || (!string.IsNullOrEmpty(_nguoiDatVe.HoTen) && _nguoiDatVe.HoTen.Trim().Length == 0))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần điền đầy đủ họ và tên người mua giống với CMTND!", "Đóng thông báo");
                return;
            }
            // The name is trimmed and then split on single spaces. For example, "Le An" gives 2
            // parts and passes, while "An" gives 1 and is rejected.
            _nguoiDatVe.HoTen = _nguoiDatVe.HoTen.Trim();
            if (_nguoiDatVe.HoTen.Split(' ').Count() < 2)
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Họ tên người mua phải có 2 từ trở lên. Kiểm tra lại thông tin!", "Đóng thông báo");
                return;
            }

            if (string.IsNullOrEmpty(_nguoiDatVe.SoGiayTo) || (!string.IsNullOrEmpty(_nguoiDatVe.SoGiayTo) && _nguoiDatVe.SoGiayTo.Trim().Length == 0))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Qúy khách vui lòng nhập thông tin giấy tờ người mua!", "Đóng thông báo");
                return;
            }

            if (string.IsNullOrEmpty(_nguoiDatVe.Mobile) || (!string.IsNullOrEmpty(_nguoiDatVe.Mobile) && _nguoiDatVe.Mobile.Trim().Length == 0))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Qúy khách vui lòng nhập thông tin số điện thoại người mua!", "Đóng thông báo");
                return;
            }

            // Each passenger name is trimmed in place, so the trimmed value is what SaveBookings
            // later copies onto the tickets.
            foreach (var item in _danhSachHK)
            {
                if (string.IsNullOrEmpty(item.HoTen) || (!string.IsNullOrEmpty(item.HoTen) && item.HoTen.Trim().Length == 0))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Họ tên người đi tàu không được để trống. Kiểm tra lại!", "Đóng thông báo");
                    return;
                }
                item.HoTen = item.HoTen.Trim();

                if (item.HoTen.Split(' ').Count() < 2)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Họ tên người đi tàu phải có 2 từ trở lên. Kiểm tra lại thông tin!", "Đóng thông báo");
                    return;
                }
                if (string.IsNullOrEmpty(item.SoGiayTo) || (!string.IsNullOrEmpty(item.SoGiayTo) && item.SoGiayTo.Trim().Length == 0))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Số giấy tờ người đi tàu không được để trống. Kiểm tra lại!", "Đóng thông báo");
                    return;
                }
            }


            // With an invoice requested, company and address must be non-blank. Without one, the
            // company fields are cleared so they are not sent with BookingPerson.
            if (IsCheckedHoaDon)
            {
                if (string.IsNullOrEmpty(_nguoiDatVe.CongTy) || _nguoiDatVe.CongTy.Trim().Length == 0 || string.IsNullOrEmpty(_nguoiDatVe.DiaChi) || _nguoiDatVe.DiaChi.Trim().Length == 0)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Qúy khách vui lòng nhập thông tin công ty để xuất hóa đơn điện tử!", "Đóng thông báo");
                    return;
                }
            }
            else
            {
                _nguoiDatVe.CongTy = null;
                _nguoiDatVe.MST = null;
                _nguoiDatVe.DiaChi = null;
            }

            // The popup path is taken only when there is at least one row and every row has
            // DoiTuong.MaPT 2. A single row with another MaPT sends the flow straight to the
            // confirmation.
            var nguoiLon = _danhSachHK.Where(x => x.DoiTuong.MaPT == 2);
            if (nguoiLon != null && nguoiLon.Count() > 0 && nguoiLon.Count() == _danhSachHK.Count())
            {
                CheckAdultTicketInput checkAdultTicketInput = new CheckAdultTicketInput()
                {
                    Children = new List<CheckAdultTicketInputChild>(),
                    ReturnChildren = new List<CheckAdultTicketInputChild>(),
                    AdultTicketID = 0,
                    ReturnAdultTicketID = 0,
                };

                // Collects the seat identifiers of the MaPT 2 tickets, with outbound tickets in
                // Children and return tickets in ReturnChildren when Settings.IsKhuHoi is set.
                foreach (var hanhkhach in _danhSachHK)
                {
                    if (hanhkhach.VeChieuDi != null && hanhkhach.DoiTuong.MaPT == 2)
                    {
                        checkAdultTicketInput.Children.Add(new CheckAdultTicketInputChild()
                        {
                            TicketId = hanhkhach.VeChieuDi.TicketId,
                            DMTauVLId = hanhkhach.VeChieuDi.DMTauVLId,
                            DMToaVLId = hanhkhach.VeChieuDi.DMToaVLId,
                            DMChoVLId = hanhkhach.VeChieuDi.DMChoVLId,
                            DMTauId = hanhkhach.VeChieuDi.DMTauId
                        });
                    }

                    if (Settings.IsKhuHoi)
                    {
                        if (hanhkhach.VeChieuVe != null && hanhkhach.DoiTuong.MaPT == 2)
                        {
                            checkAdultTicketInput.ReturnChildren.Add(new CheckAdultTicketInputChild()
                            {
                                TicketId = hanhkhach.VeChieuVe.TicketId,
                                DMTauVLId = hanhkhach.VeChieuVe.DMTauVLId,
                                DMToaVLId = hanhkhach.VeChieuVe.DMToaVLId,
                                DMChoVLId = hanhkhach.VeChieuVe.DMChoVLId,
                                DMTauId = hanhkhach.VeChieuVe.DMTauId
                            });
                        }
                    }
                }

                // Returning here leaves the save to onFinishCheckAdultTicketEvent, which shows the
                // same confirmation before calling SaveBookings.
                _task = PopupNavigation.PushAsync(new NhapMaVeNguoiLon(checkAdultTicketInput, _pageDialogService, _checkOutServices), true);
                return;
            }

            // The confirmation text includes the formatted total from GetTongTienText. Only "Tiếp
            // tục" leads to SaveBookings.
            if (await _pageDialogService.DisplayAlertAsync("Thông báo",
                    "Bạn có chắc chắn đã thu đủ số tiền " + GetTongTienText() + " của khách hàng chưa? Nếu đã thu đủ tiền hệ thống sẽ tạo vé khi nhấn tiếp tục.", "Tiếp tục", "Quay lại"))
            {
                SaveBookings();
            }
        }

        public DelegateCommand<object> TapChonKhuyenMaiCommand { get; }
        [Obsolete]
        void OnTapChonKhuyenMaiCommandExecuted(object item)
        {
            // Opens the promotion picker for one ticket. The choice comes back through the
            // "UpdateKhuyenMai" message and is applied in UpdateKhuyenMaiInfo.
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                _task = PopupNavigation.PushAsync(new KhuyenMaiPopup(item as HanhKhach), true);
            }
        }

        public DelegateCommand<object> ChonHanhKhachCommand { get; }
        /// <summary>
        /// Passes the tapped row, the buyer and the promotion request to ThongTinHanhKhachChiTiet,
        /// gated by _task.
        /// </summary>
        void OnChonHanhKhachCommandExecuted(object item)
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("hanhkhach", item);
                parameters.Add("nguoidatve", _nguoiDatVe);
                parameters.Add("inputkhuyenmai", _inputKhuyenMai);

                _task = _navigationService.NavigateAsync("ThongTinHanhKhachChiTiet", parameters);
            }
        }

        public DelegateCommand ChonNhapThongTinNguoiMuaCommand { get; }
        /// <summary>
        /// Only rows with a name or document already entered are offered as candidates. If cached
        /// buyers exist, the list page opens; otherwise the detail page opens with "isupdate" true.
        /// This command is not gated by _task.
        /// </summary>
        async void OnChonNhapThongTinNguoiMuaCommandExecuted()
        {
            ObservableCollection<BookingPerson> listNguoiDatVe = _dataService.getListNguoiDatVeCache();
            ObservableCollection<ThongTinHanhKhach> dsNguoiDatVe = new ObservableCollection<ThongTinHanhKhach>();

            foreach (ThongTinHanhKhach item in DanhSachHK)
            {
                if (!string.IsNullOrEmpty(item.HoTen) || !string.IsNullOrEmpty(item.SoGiayTo))
                {
                    dsNguoiDatVe.Add(item);
                }
            }

            if (listNguoiDatVe.Count > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("nguoidatve", _nguoiDatVe);
                parameters.Add("dsnguoiditau", dsNguoiDatVe);

                await _navigationService.NavigateAsync("DanhSachThongTinNguoiMua", parameters);
            }
            else
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("nguoidatve", _nguoiDatVe);
                parameters.Add("isupdate", true);
                parameters.Add("dsnguoiditau", dsNguoiDatVe);

                await _navigationService.NavigateAsync("ThongTinNguoiMuaChiTiet", parameters);
            }
        }

        public DelegateCommand ChonPhuongThucThanhToanCommand { get; }
        /// <summary>
        /// Sends the current method and TauDi.NgayDi to the payment page. The choice returns
        /// through the "thanhtoan" branch of OnNavigatedTo.
        /// </summary>
        void OnChonPhuongThucThanhToanCommandExecuted()
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("frompage", "thongtinhanhkhach");
                parameters.Add("phuongthucthanhtoan", _phuongThucThanhToan);
                parameters.Add("ngayditau", TauDi.NgayDi);
                _task = _navigationService.NavigateAsync("PhuongThucThanhToan", parameters);
            }
        }

        public DelegateCommand ChonXacThucThongTinCommand { get; }
        /// <summary>
        /// Toggles the field directly. The value is stored by SaveIsCheckXacThuc only after a
        /// successful issue.
        /// </summary>
        void OnChonXacThucThongTinCommandExecuted()
        {
            _isCheckedXacThuc = !_isCheckedXacThuc;
            RaisePropertyChanged(nameof(IsCheckedXacThuc));
        }

        public DelegateCommand ChonNhapThongTinHoaDonCommand { get; }
        /// <summary>
        /// Also invoked by the IsCheckedHoaDon setter when it is given true.
        /// </summary>
        void OnChonNhapThongTinHoaDonCommandExecuted()
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("nguoidatve", _nguoiDatVe);

                _task = _navigationService.NavigateAsync("ThongTinHoaDonChiTiet", parameters);
            }
        }

        #endregion

        #region EVENT
        [Obsolete]
        async void onFinishSaveBookingsEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var result = (SaveBookingOutput)msg.Data;

                // Issues the tickets by booking code with TachHoaDon false and HinhThucThanhToan
                // 0. Only a non-null result with Status 0 counts as success.
                XuatVeWebInput input = new XuatVeWebInput()
                {
                    BookingCode = _nguoiDatVe.BookingCode,
                    TachHoaDon = false,
                    HinhThucThanhToan = 0
                };

                var checkResult = await _checkOutServices.XuatVeWebAsync(input);

                if (checkResult != null && checkResult.Status == 0)
                {
                    // SoTienBan comes from GetTongTien, the raw sum of TienThu, not the value
                    // multiplied by 1000 that TongTienText displays.
                    await PopupNavigation.PushAsync(new KetQuaThanhToan(
                        new TraCuuVeBanKhachHangItem()
                        {
                            BookingCode = _nguoiDatVe.BookingCode,
                            Mobile = _nguoiDatVe.Mobile,
                            Email = _nguoiDatVe.Email,
                            HoTen = _nguoiDatVe.HoTen,
                            SoGiayTo = _nguoiDatVe.SoGiayTo,
                            SoTienBan = GetTongTien(),
                            SoVeBan = GetSoVe()
                        }), true);
                    // The issued booking goes to the tickets tab: its list is fetched and the tab
                    // marks the not-yet-travelled filter.
                    MessagingCenter.Send(this, "hanhkhach_xuatvethanhcong", _nguoiDatVe.BookingCode);
                    _eventAggregator.GetEvent<GoToMyTicketTabEvent>().Publish(null);
                    // Fetches the booking details for the issued code using the buyer's mobile and
                    // email.
                    await _checkOutServices.GetBookingInfosAsync(new BookingInfoInput() { bookingCode = _nguoiDatVe.BookingCode, mobile = _nguoiDatVe.Mobile, email = _nguoiDatVe.Email });
                }
                else
                {
                    // The saved booking stays unpaid; the tickets tab lists it under the unpaid filter.
                    MessagingCenter.Send(this, "hanhkhach_thanhtoanloi", _nguoiDatVe.BookingCode);
                    await _checkOutServices.GetBookingInfosAsync(new BookingInfoInput() { bookingCode = _nguoiDatVe.BookingCode, mobile = _nguoiDatVe.Mobile, email = _nguoiDatVe.Email });
                    if (checkResult != null)
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", "Xuất vé lỗi: !" + checkResult.Message, "Đóng thông báo");
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", "Có lỗi trong quá trình xuất vé!", "Đóng thông báo");
                    }
                    // Returning here keeps caches and Settings untouched, so the entered data
                    // stays on this page.
                    return;
                }
                
                //update cache
                ObservableCollection<ThongTinHanhKhach> listHanhKhachCache = _dataService.getListHanhKhachCache();

                foreach (ThongTinHanhKhach item in _danhSachHK)
                {
                    ThongTinHanhKhach hanhKhach = listHanhKhachCache
                                        .Where(x => x.SoGiayTo == item.SoGiayTo)
                                        .FirstOrDefault();

                    if (hanhKhach == null)
                    {
                        listHanhKhachCache.Add(item);
                    }
                    else
                    {
                        int index = listHanhKhachCache.IndexOf(hanhKhach);
                        hanhKhach.SoGiayTo = item.SoGiayTo;
                        hanhKhach.HoTen = item.HoTen;
                        hanhKhach.DoiTuong = item.DoiTuong;
                        hanhKhach.RaiseObjChange();
                        listHanhKhachCache.Move(index, 0);
                    }
                }

                // The buyer is matched by Id. A buyer without a match gets a new Guid and is
                // appended; a match is updated and moved to index 0.
                var listNguoiDatVe = _dataService.getListNguoiDatVeCache();
                var nguoiDatVe = listNguoiDatVe.Where(x => x.Id == _nguoiDatVe.Id).FirstOrDefault();
                if (nguoiDatVe == null)
                {
                    _nguoiDatVe.Id = Guid.NewGuid().ToString();
                    listNguoiDatVe.Add(_nguoiDatVe);
                }
                else
                {
                    int index = listNguoiDatVe.IndexOf(nguoiDatVe);

                    nguoiDatVe.SoGiayTo = _nguoiDatVe.SoGiayTo;
                    nguoiDatVe.HoTen = _nguoiDatVe.HoTen;
                    nguoiDatVe.Mobile = _nguoiDatVe.Mobile;
                    nguoiDatVe.Email = _nguoiDatVe.Email;
                    nguoiDatVe.RaiseObjChange();
                    listNguoiDatVe.Move(index, 0);
                }


                // The route is matched by the MaGa of Settings.GaDi and Settings.GaDen. A match
                // gets NgayTimKiem set to now and moves to the front; otherwise a new entry is
                // added.
                var cungChangCache = _commonDataServices.getListCungChangCache();
                if (cungChangCache.Count > 0)
                {
                    var cungChang = cungChangCache.Where(x => x.GaDi.MaGa == Settings.GaDi.MaGa && x.GaDen.MaGa == Settings.GaDen.MaGa).FirstOrDefault();
                    if (cungChang == null)
                    {
                        cungChangCache.Add(new CungChangCache()
                        {
                            GaDi = Settings.GaDi,
                            GaDen = Settings.GaDen,
                            NgayTimKiem = DateTime.Now
                        });
                    }
                    else
                    {
                        int index = cungChangCache.IndexOf(cungChang);
                        cungChang.NgayTimKiem = DateTime.Now;
                        cungChang.RaiseObjChange();
                        cungChangCache.Move(index, 0);
                    }
                }
                else
                {
                    cungChangCache.Add(new CungChangCache()
                    {
                        GaDi = Settings.GaDi,
                        GaDen = Settings.GaDen,
                        NgayTimKiem = DateTime.Now
                    });
                }

                // After storing the checkbox state, the booking selections in Settings are
                // cleared, NgayDi is set to now and IsKhuHoi to true. The page then navigates back
                // with "isbackroot".
                _dataService.SaveIsCheckXacThuc(_isCheckedXacThuc);
                Settings.DanhSachHK = null;
                Settings.DanhSachVeXinChieuDi = null;
                Settings.DanhSachVeXinChieuVe = null;
                Settings.DanhSachHK = null;
                Settings.NgayDi = DateTime.Now;
                Settings.NgayVe = null;
                Settings.GaDi = null;
                Settings.GaDen = null;
                Settings.IsKhuHoi = true;

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("isbackroot", true);

                await _navigationService.GoBackAsync(parameters);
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
        /// Applies the promotion result to each ticket and then refreshes the rows and the total.
        /// An error result shows its message only when the message is non-empty.
        /// </summary>
        async void onFinishGetKhuyenMaiOnlyEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                _khuyenMai = (OutputKhuyenMaiOnly)msg.Data;

                if (_khuyenMai != null)
                {
                    foreach (var item in _danhSachHK)
                    {
                        if (item.VeChieuDi != null)
                        {
                            // Each ticket receives only the entries whose TicketID equals its own.
                            // An empty match makes MapKhuyenMaiInfo reset that ticket's promotion.
                            var ks = _khuyenMai.CalcListKhuyenMai.Where(x => x.TicketID == item.VeChieuDi.TicketId).ToList();
                            MapKhuyenMaiInfo(item.VeChieuDi, ks);
                        }
                        if (item.VeChieuVe != null)
                        {
                            var ks = _khuyenMai.CalcListKhuyenMai.Where(x => x.TicketID == item.VeChieuVe.TicketId).ToList();
                            MapKhuyenMaiInfo(item.VeChieuVe, ks);
                        }
                        item.RaiseObjChange();
                    }

                    RaisePropertyChanged(nameof(DanhSachHK));
                    RaisePropertyChanged(nameof(TongTienText));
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

        /// <summary>
        /// Status 0 leads to the same confirmation and SaveBookings call as OkCommand. Any other
        /// status or null data ends here without a dialog. An error result always shows
        /// msg.Message.
        /// </summary>
        async void onFinishCheckAdultTicketEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var resultAdultTicket = (CheckAdultTicketOutput)msg.Data;
                if (resultAdultTicket != null)
                {
                    if (resultAdultTicket.Status == 0)
                    {
                        if (await _pageDialogService.DisplayAlertAsync("Thông báo",
                            "Bạn có chắc chắn đã thu đủ số tiền " + GetTongTienText() + " của khách hàng chưa? Nếu đã thu đủ tiền hệ thống sẽ tạo vé khi nhấn tiếp tục.", "Tiếp tục", "Quay lại"))
                        {
                            SaveBookings();
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }

        #endregion

        #region FUNCTION
        /// <summary>
        /// Applies the best promotion to one ticket. With no entries, it clears the promotion and
        /// computes the price without one.
        /// </summary>
        void MapKhuyenMaiInfo(HanhKhach ve, List<CalcListKhuyenMai> dsKhuyenMai)
        {
            if (dsKhuyenMai != null && dsKhuyenMai.Count > 0)
            {
                // Chooses the entry with the highest GiamGiaTG. For example, with entries of 50
                // and 30, the 50 entry is applied and marked selected.
                var calcKhuyenMai = dsKhuyenMai.OrderByDescending(x => x.CalcKhuyenMai.GiamGiaTG).FirstOrDefault();

                if (calcKhuyenMai != null)
                {
                    calcKhuyenMai.IsSelected = true;
                    ve.KhuyenMaiApDung = calcKhuyenMai;
                    ve.GiamGiaTG = calcKhuyenMai.CalcKhuyenMai.GiamGiaTG;
                    ve.Signature = calcKhuyenMai.CalcKhuyenMai.Signature;
                    ve.TienThu = calcKhuyenMai.CalcKhuyenMai.TienThu;
                    ve.GiamGiaPT = calcKhuyenMai.CalcKhuyenMai.GiamGiaPT;
                    ve.BaoHiem = calcKhuyenMai.CalcKhuyenMai.BaoHiem;
                    ve.ListKhuyenMaiApDung = dsKhuyenMai;
                    // The placeholder "Không sử dụng" is inserted into the same list object that
                    // was passed in, at index 0. It is created without an Id, which sends
                    // UpdateKhuyenMaiInfo into its reset branch when the placeholder is picked.
                    ve.ListKhuyenMaiApDung.Insert(0, new CalcListKhuyenMai()
                    {
                        TenKhuyenMai = "Không sử dụng",
                        IsSelected = false
                    });
                    ve.ListKhuyenMai = new List<HanhKhachKhuyenMai>();

                    // Promotion ids with DetailID 0 are left out of ListKhuyenMai.
                    foreach (var item in ve.KhuyenMaiApDung.ListKhuyenMaiIDApDung)
                    {
                        if (item.DetailID != 0)
                        {
                            ve.ListKhuyenMai.Add(
                                new HanhKhachKhuyenMai()
                                {
                                    MasterID = item.MasterID,
                                    DetailID = item.DetailID,
                                    GiaTriDC = (decimal)item.GiaTriDC,
                                    LoaiDC = item.LoaiDC,
                                    SoTienGiam = item.SoTienGiam
                                }
                            );
                        }
                    }
                }
            }
            else
            {
                // Without promotions, GiamGiaTG and Signature are cleared, GiamGiaPT comes from
                // GetDiscountByPassenger, and TienThu is GiaVe minus GiamGiaPT and GiamGiaTG plus
                // BaoHiem.
                ve.KhuyenMaiApDung = null;
                ve.ListKhuyenMaiApDung = null;
                ve.ListKhuyenMai = new List<HanhKhachKhuyenMai>();
                ve.GiamGiaTG = 0;
                ve.GiamGiaPT = GetDiscountByPassenger(ve);
                ve.Signature = null;
                ve.TienThu = ve.GiaVe - ve.GiamGiaPT - ve.GiamGiaTG + ve.BaoHiem;
            }
            ve.RaiseObjChange();
        }

        /// <summary>
        /// Applies the promotion chosen in KhuyenMaiPopup. A chosen entry with an Id copies its
        /// amounts and signature onto the ticket. An entry without an Id resets the ticket the same
        /// way MapKhuyenMaiInfo does when no promotions exist.
        /// </summary>
        void UpdateKhuyenMaiInfo(HanhKhach ve)
        {
            if (ve.KhuyenMaiApDung != null)
            {
                if (!string.IsNullOrEmpty(ve.KhuyenMaiApDung.Id))
                {
                    ve.GiamGiaTG = ve.KhuyenMaiApDung.CalcKhuyenMai.GiamGiaTG;
                    ve.Signature = ve.KhuyenMaiApDung.CalcKhuyenMai.Signature;
                    ve.TienThu = ve.KhuyenMaiApDung.CalcKhuyenMai.TienThu;
                    ve.GiamGiaPT = ve.KhuyenMaiApDung.CalcKhuyenMai.GiamGiaPT;
                    ve.BaoHiem = ve.KhuyenMaiApDung.CalcKhuyenMai.BaoHiem;

                    if (ve.KhuyenMaiApDung != null)
                    {
                        ve.ListKhuyenMai = new List<HanhKhachKhuyenMai>();

                        foreach (var item in ve.KhuyenMaiApDung.ListKhuyenMaiIDApDung)
                        {
                            if (item.DetailID != 0)
                            {
                                ve.ListKhuyenMai.Add(
                                    new HanhKhachKhuyenMai()
                                    {
                                        MasterID = item.MasterID,
                                        DetailID = item.DetailID,
                                        GiaTriDC = (decimal)item.GiaTriDC,
                                        LoaiDC = item.LoaiDC,
                                        SoTienGiam = item.SoTienGiam
                                    }
                                );
                            }
                        }
                    }
                }
                else
                {
                    // Reached for an entry without an Id, such as the "Không sử dụng" placeholder.
                    ve.ListKhuyenMai = new List<HanhKhachKhuyenMai>();
                    ve.GiamGiaTG = 0;
                    ve.GiamGiaPT = GetDiscountByPassenger(ve);
                    ve.Signature = null;
                    ve.TienThu = ve.GiaVe - ve.GiamGiaPT - ve.GiamGiaTG + ve.BaoHiem;
                }

                ve.RaiseObjChange();
            }

            // Raised even when KhuyenMaiApDung is null, so the total always re-reads the current
            // TienThu values.
            RaisePropertyChanged(nameof(TongTienText));
        }

        /// <summary>
        /// Returns GiaVe scaled by (1 - LoaiKhach.TyLe / 100), rounded after subtracting 0.0001 so
        /// exact halves round down. For example, GiaVe 7 with TyLe 50 gives 3.4999, which rounds to
        /// 3. GiaVe 350 with TyLe 10 gives 315. A null ticket gives 0.
        /// </summary>
        int GetDiscountByPassenger(HanhKhach ve)
        {
            if (ve != null)
            {
                double tylegiam = 1.0 - ve.LoaiKhach.TyLe / 100.0;
                var giaSauGiam = (long)Math.Round(ve.GiaVe * tylegiam - 0.0001);

                return (int)giaSauGiam;
            }

            return 0;
        }

        /// <summary>
        /// Builds a ticket from a held seat. isChieuDi chooses whether train data comes from TauDi
        /// or TauVe. The method always returns a new object.
        /// </summary>
        HanhKhach GetItemHanhKhach(DMLoaiChoVatLy cho, bool isChieuDi)
        {
            HanhKhach hanhKhach = new HanhKhach();
            hanhKhach.TicketId = cho.TicketId;
            hanhKhach.DMChoVLId = cho.Id;
            hanhKhach.DMToaVLId = cho.DMToaXeVatLyId;
            hanhKhach.DMLoaiChoId = cho.DMLoaiChoId;
            hanhKhach.ToaSo = cho.ToaSo;
            // For a seat with IsGhePhu set, the stored seat number is 0 and the display text is
            // "GP".
            hanhKhach.ChoSo = (cho.IsGhePhu == false) ? cho.ChoSo : (short)0;
            hanhKhach.ChoSoText = (cho.IsGhePhu == false) ? cho.ChoSo.ToString() : "GP";
            hanhKhach.GiaVe = cho.GiaVe;
            hanhKhach.LoaiCho = cho.LoaiCho;
            hanhKhach.ToaXe = cho.ToaXe;
            hanhKhach.BaoHiem = cho.BaoHiem;
            hanhKhach.GaDiKM = (isChieuDi == true) ? TauDi.GaDiKM : TauVe.GaDiKM;
            hanhKhach.GaDenKM = (isChieuDi == true) ? TauDi.GaDenKM : TauVe.GaDenKM;
            hanhKhach.Ngay = (isChieuDi == true) ? (byte)TauDi.Ngay : (byte)TauVe.Ngay;
            hanhKhach.DMTauId = (isChieuDi == true) ? TauDi.Id : TauVe.Id;
            hanhKhach.DMTauVLId = (isChieuDi == true) ? TauDi.DMTauVatLyId : TauVe.DMTauVatLyId;
            hanhKhach.NgayDi = (isChieuDi == true) ? TauDi.NgayDi : TauVe.NgayDi;
            hanhKhach.MaGaDi = (isChieuDi == true) ? TauDi.MaGaDi : TauVe.MaGaDi;
            hanhKhach.MaGaDen = (isChieuDi == true) ? TauDi.MaGaDen : TauVe.MaGaDen;
            hanhKhach.TenGaDi = (isChieuDi == true) ? TauDi.TenGaDi : TauVe.TenGaDi;
            hanhKhach.TenGaDen = (isChieuDi == true) ? TauDi.TenGaDen : TauVe.TenGaDen;
            hanhKhach.IsVeChieuVe = !isChieuDi;

            // TienThu starts at the full GiaVe until promotions are mapped. The default LoaiKhach
            // is the customer type with MaPT 1, or an empty PThuc if there is none.
            hanhKhach.TienThu = cho.GiaVe;
            hanhKhach.LoaiKhach = _commonDataServices.getListDoiTuongKH().Where(x => x.MaPT == 1).FirstOrDefault() ?? new AppBanVe.Common.Models.PThuc(); ;

            if (hanhKhach.IsVeChieuVe)
            {
                hanhKhach.ThogTinChuyenDi = "Về " + TauVe.MacTau + "  " + TauVe.GioDi.ToString(@"hh\:mm") + "  " + TauVe.NgayDi.ToString("dd/MM");
            }
            else
            {
                hanhKhach.ThogTinChuyenDi = "Đi " + TauDi.MacTau + "  " + TauDi.GioDi.ToString(@"hh\:mm") + "  " + TauDi.NgayDi.ToString("dd/MM");
            }

            // TenLoaiCho stays unset when the seat's LoaiCho has no match in the common list.
            var loaiCho = _commonDataServices.getListLoaiCho().Where(x => x.MaLoaiCho == hanhKhach.LoaiCho).FirstOrDefault();
            if (loaiCho != null)
            {
                hanhKhach.TenLoaiCho = loaiCho.DienGiai;
            }

            return hanhKhach;
        }

        /// <summary>
        /// Returns the first return-list seat not yet used that runs the reverse of the outbound
        /// ticket, on the same day or later. For example, outbound A→B on day 5 matches return B→A
        /// on day 5 or after. A found seat is linked both ways through RefTicketID and recorded in
        /// listTicketChieuVe.
        /// </summary>
        HanhKhach GetVeChieuVe(HanhKhach veChieuDi)
        {
            HanhKhach hanhKhach = null;
            foreach (var item in Settings.DanhSachVeXinChieuVe)
            {
                // Every candidate is built before the used-seat check, so GetItemHanhKhach reads
                // TauVe for each seat in the list.
                var itemVeChieuVe = GetItemHanhKhach(item, false);
                if (listTicketChieuVe.Count == 0 || listTicketChieuVe.IndexOf(item.TicketId) == -1)
                {
                    if (itemVeChieuVe.MaGaDi == veChieuDi.MaGaDen && itemVeChieuVe.MaGaDen == veChieuDi.MaGaDi && itemVeChieuVe.NgayDi >= veChieuDi.NgayDi)
                    {
                        hanhKhach = itemVeChieuVe;
                        break;
                    }
                }
            }
            if (hanhKhach != null)
            {
                veChieuDi.RefTicketID = hanhKhach.TicketId;
                hanhKhach.RefTicketID = veChieuDi.TicketId;
                listTicketChieuVe.Add(hanhKhach.TicketId);
            }
            return hanhKhach;
        }

        /// <summary>
        /// Builds the save request from the buyer and the rows and starts SaveBookingsAsync. The
        /// outcome arrives in onFinishSaveBookingsEvent. If _task is still running, nothing is
        /// sent.
        /// </summary>
        public void SaveBookings()
        {
            var saveBookingInput = new SaveBookingInput()
            {
                BookingPerson = _nguoiDatVe,
                AppVersion = null,
                CongTT = PhuongThucThanhToanViewModel.MaTraSau,
                DataVersion = null,
                HanhKhachs = new List<HanhKhachDto>()
            };

            // For each row, the outbound ticket is added first and then the return ticket. Each
            // ticket first receives the row's name, document and MaPT.
            foreach (ThongTinHanhKhach item in _danhSachHK)
            {
                if (item.VeChieuDi != null)
                {
                    item.VeChieuDi.HoTen = item.HoTen;
                    item.VeChieuDi.SoGiayTo = item.SoGiayTo;
                    item.VeChieuDi.MaPT = item.DoiTuong.MaPT;
                    // A JSON round trip converts HanhKhach to HanhKhachDto, matching properties by
                    // name.
                    var hk = JsonConvert.DeserializeObject<HanhKhachDto>(JsonConvert.SerializeObject(item.VeChieuDi));
                    saveBookingInput.HanhKhachs.Add(hk);
                }
                if (item.VeChieuVe != null)
                {
                    item.VeChieuVe.HoTen = item.HoTen;
                    item.VeChieuVe.SoGiayTo = item.SoGiayTo;
                    item.VeChieuVe.MaPT = item.DoiTuong.MaPT;
                }
                if (item.VeChieuVe != null)
                {
                    var hk = JsonConvert.DeserializeObject<HanhKhachDto>(JsonConvert.SerializeObject(item.VeChieuVe));
                    saveBookingInput.HanhKhachs.Add(hk);
                }
            }

            if (_task == null || (_task != null && _task.IsCompleted))
            {
                _task = _checkOutServices.SaveBookingsAsync(saveBookingInput);
            }
        }

        /// <summary>
        /// Sums TienThu over both directions of every row and shows the sum times 1000 with group
        /// separators from the current culture. For example, 350 and 280 give "630,000 đ".
        /// </summary>
        string GetTongTienText()
        {
            int total = 0;
            foreach (var item in _danhSachHK)
            {
                if (item.VeChieuDi != null)
                {
                    total = total + item.VeChieuDi.TienThu;
                }
                if (item.VeChieuVe != null)
                {
                    total = total + item.VeChieuVe.TienThu;
                }
            }
            return (total * 1000).ToString("#,###,###") + " đ";
        }

        /// <summary>
        /// The same sum as GetTongTienText without scaling or formatting. It is used as SoTienBan
        /// in the result popup.
        /// </summary>
        int GetTongTien()
        {
            int total = 0;
            foreach (var item in _danhSachHK)
            {
                if (item.VeChieuDi != null)
                {
                    total = total + item.VeChieuDi.TienThu;
                }
                if (item.VeChieuVe != null)
                {
                    total = total + item.VeChieuVe.TienThu;
                }
            }
            return total;
        }

        /// <summary>
        /// Counts one ticket for each non-null VeChieuDi and VeChieuVe across the rows.
        /// </summary>
        int GetSoVe()
        {
            int count = 0;
            foreach (var item in _danhSachHK)
            {
                if (item.VeChieuDi != null)
                {
                    count = count + 1;
                }
                if (item.VeChieuVe != null)
                {
                    count = count + 1;
                }
            }
            return count;
        }

        /// <summary>
        /// Refreshes the countdown label through Device.InvokeOnMainThreadAsync, so the binding
        /// updates on the main thread.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                RaisePropertyChanged(nameof(XacNhanText));
            });
        }

        #endregion
    }
}
