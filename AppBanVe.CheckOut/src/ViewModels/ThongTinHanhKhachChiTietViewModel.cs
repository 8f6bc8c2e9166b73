/*
 * Edits the name, document number and PThuc type of one ThongTinHanhKhach passed in by navigation,
 * and offers a cached list of passengers to copy from. When the page is first navigated to,
 * OnNavigatedTo copies the passenger's values into the editable backing fields `_hoTen`,
 * `_soGiayTo` and `_doiTuong`. MessagingCenter messages from DoiTuongPopup and taps on cached
 * passengers overwrite those fields, and nothing is written to the passenger until OkCommand runs.
 * OkCommand validates the fields and writes them back. If the type changed, it also updates the
 * tickets and matching promotion details, awaits GetKhuyenMaiOnlyAsync, and only then goes back.
 */
using AppBanVe.CheckOut.Controls.Popups;
using AppBanVe.CheckOut.Services;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using Infra.Common.Form;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Common;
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
    /// The view model mostly sets backing fields directly and raises each change by name, so any
    /// new code that changes a field must also raise every property derived from it.
    /// </summary>
    public class ThongTinHanhKhachChiTietViewModel : BaseViewModel
    {
        private ICheckOutDataService _dataService;
        private ICheckOutService _checkOutServices;
        private ICommonDataService _commonDataServices;
        private IPageDialogService _pageDialogService;
        private IEventAggregator _eventAggregator { get; }
        /// <summary>
        /// The constructor seeds non-null defaults so that bindings, and getters such as
        /// IsEnabledSoGiayTo that read `_doiTuong.MaPT`, work before OnNavigatedTo runs.
        /// </summary>
        public ThongTinHanhKhachChiTietViewModel( 
            INavigationService navigationService,
            ICheckOutService checkOutServices,
            IPageDialogService pageDialogService,
            IEventAggregator eventAggregator,
            ICommonDataService commonDataServices,
            ICheckOutDataService dataService) : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _pageDialogService = pageDialogService;
            _checkOutServices = checkOutServices;
            _commonDataServices = commonDataServices;
            _dataService = dataService;
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            ItemSelectedCommand = new DelegateCommand <object>(OnItemSelectedCommandExecuted);
            TapDoiTuongCommand = new DelegateCommand<object>(OnTapDoiTuongCommandExecuted);
            TapXoaHanhKhachCommand = new DelegateCommand<object>(OnTapXoaHanhKhachCommandExecuted);
            TapChonXoaHKCommand = new DelegateCommand<object>(OnTapChonXoaHKCommandExecuted);
            _hanhKhach = new ThongTinHanhKhach();
            _nguoiDatVe = new BookingPerson();
            _inputKhuyenMai = new InputKhuyenMaiOnly();
            _doiTuong = new PThuc();
            _danhSachHK = new ObservableCollection<ThongTinHanhKhach>();
            _isChonXoa = false;
            // A type with the same MaPT as the current one is ignored. Otherwise the popup's
            // instance replaces `_doiTuong`: for example, a current MaPT of 2 and an incoming 5
            // makes IsEnabledSoGiayTo go from false to true.
            MessagingCenter.Subscribe<DoiTuongPopup, PThuc>(this, "UpdateDoiTuong", (sender, doiTuong) =>
            {
                if (doiTuong != null)
                {
                    if (doiTuong.MaPT != _doiTuong.MaPT)
                    {
                        _doiTuong = doiTuong;
                        _doiTuong.IsSelected = true;
                        RaisePropertyChanged("DoiTuong");
                        RaisePropertyChanged("IsEnabledSoGiayTo");
                    }
                }
            });
            // A null document number is ignored, but an empty string is stored and is rejected
            // later by OnOkCommandExecuted.
            MessagingCenter.Subscribe<DoiTuongPopup, string>(this, "UpdateSoGiayTo", (sender, sogiayto) =>
            {
                if (sogiayto != null)
                {
                    _soGiayTo = sogiayto;
                    RaisePropertyChanged("SoGiayTo");
                    RaisePropertyChanged("IsEnabledSoGiayTo");
                }
            });
        }
        /// <summary>
        /// Values are loaded only for NavigationMode.New, so returning to this page from another
        /// page keeps the user's unsaved edits.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _nguoiDatVe = parameters.GetValue<BookingPerson>("nguoidatve");
                _hanhKhach = parameters.GetValue<ThongTinHanhKhach>("hanhkhach");
                _inputKhuyenMai = parameters.GetValue<InputKhuyenMaiOnly>("inputkhuyenmai");
                // This step requires the "hanhkhach" parameter and its DoiTuong to be present,
                // because their members are read directly.
                _hoTen = _hanhKhach.HoTen;
                _soGiayTo = _hanhKhach.SoGiayTo;
                // The type is matched by MaPT against getListDoiTuongKH, so `_doiTuong` is the
                // list's instance rather than the passenger's. Only a positive MaPT is marked
                // selected.
                _doiTuong = _commonDataServices.getListDoiTuongKH().Where(x => x.MaPT == _hanhKhach.DoiTuong.MaPT).FirstOrDefault() ?? new PThuc();
                if (_doiTuong.MaPT > 0)
                {
                    _doiTuong.IsSelected = true;
                }
                try
                {
                    // If loading the cache throws, the catch block swallows the error and
                    // `_danhSachHK` keeps the empty collection set in the constructor.
                    _danhSachHK = _dataService.getListHanhKhachCache();
                    // ToList forces the lazy Select to run, and that projection is used only to
                    // clear every item's active and selected flags.
                    var dataHanhKhach = _danhSachHK.Select(c =>
                    {
                        c.IsActive = false;
                        c.DoiTuong.IsSelected = false;
                        c.RaisePropertyChange("BackGroundColor");
                        return c;
                    }).ToList();

                }
                catch (Exception)
                {

                }
                // The backing fields were set without SetProperty, so every dependent binding is
                // refreshed here by name.
                RaisePropertyChanged("DoiTuong");
                RaisePropertyChanged("HoTen");
                RaisePropertyChanged("SoGiayTo");
                RaisePropertyChanged("IsEnabledSoGiayTo");
                RaisePropertyChanged("DanhSachHK");
                RaisePropertyChanged("IsShowDanhSachHK");
            }
        }
        /// <summary>
        /// `_task` holds the last popup push and is used to block a second push while one is still
        /// running.
        /// </summary>
        private Task _task { get; set; }
        private BookingPerson _nguoiDatVe;
        public BookingPerson NguoiDatVe
        {
            get { return _nguoiDatVe; }
            set { SetProperty(ref _nguoiDatVe, value, () => RaisePropertyChanged("NguoiDatVe"), nameof(NguoiDatVe)); }
        }
        private PThuc _doiTuong;
        public PThuc DoiTuong
        {
            get { return _doiTuong; }
            set { SetProperty(ref _doiTuong, value, () => RaisePropertyChanged("DoiTuong"), nameof(DoiTuong)); }
        }
        private string _hoTen;
        public string HoTen
        {
            get { return _hoTen; }
            set { SetProperty(ref _hoTen, value, () => RaisePropertyChanged("HoTen"), nameof(HoTen)); }
        }
        private string _soGiayTo;
        public string SoGiayTo
        {
            get { return _soGiayTo; }
            set { SetProperty(ref _soGiayTo, value, () => RaisePropertyChanged("SoGiayTo"), nameof(SoGiayTo)); }
        }
        private ObservableCollection<ThongTinHanhKhach> _danhSachHK;
        public ObservableCollection<ThongTinHanhKhach> DanhSachHK
        {
            get { return _danhSachHK; }
            set { SetProperty(ref _danhSachHK, value, () => RaisePropertyChanged("DanhSachHK"), nameof(DanhSachHK)); }
        }
        private ThongTinHanhKhach _hanhKhach;
        public ThongTinHanhKhach HanhKhach
        {
            get { return _hanhKhach; }
            set { SetProperty(ref _hanhKhach, value, () => RaisePropertyChanged("HanhKhach"), nameof(HanhKhach)); }
        }
        private InputKhuyenMaiOnly _inputKhuyenMai;
        public InputKhuyenMaiOnly InputKhuyenMai
        {
            get => _inputKhuyenMai;
            set => SetProperty(ref _inputKhuyenMai, value, () => RaisePropertyChanged("InputKhuyenMai"), nameof(InputKhuyenMai));
        }



        /// <summary>
        /// This getter is computed from `_doiTuong`, so every place that replaces `_doiTuong` also
        /// raises IsEnabledSoGiayTo.
        /// </summary>
        public bool IsEnabledSoGiayTo
        {
            get
            {
                if (_doiTuong.MaPT == 2 || _doiTuong.MaPT == 13) // không cho phép sửa nếu chọn vào loại đối tượng CMTND hoặc Người nước ngoài
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// OnTapChonXoaHKCommandExecuted flips this flag, which selects the TextXoaHK label.
        /// </summary>
        private bool _isChonXoa { get; set; }
        public string TextXoaHK
        {
            get
            {
                if (_isChonXoa)
                {
                    return "Bỏ xóa";
                }
                else
                {
                    return "Xóa";
                }
            }
        }

        /// <summary>
        /// This returns true only when the list is non-null and has at least one passenger.
        /// </summary>
        public bool IsShowDanhSachHK
        {
            get
            {
                if (_danhSachHK != null)
                {
                    if (_danhSachHK.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        public DelegateCommand GoBackCommand { get; }

        private async void OnBackCommandExecuted()
        {
            await _navigationService.GoBackAsync();
        }
        public DelegateCommand<object> TapDoiTuongCommand { get; }
        /// <summary>
        /// Sự kiện tap vào nút chọn loại đối tượng
        /// </summary>
        [Obsolete]
        private void OnTapDoiTuongCommandExecuted(object item)
        {
            // A double tap while the popup is still animating in finds `_task` incomplete and
            // pushes nothing.
            if (_task == null || (_task != null && _task.IsCompleted == true))
            {
                // The popup receives the current `_doiTuong` and reports changes back through the
                // "UpdateDoiTuong" and "UpdateSoGiayTo" messages.
                _task = PopupNavigation.PushAsync(new DoiTuongPopup(_doiTuong, _pageDialogService, _commonDataServices), true);
            }
        }
        public DelegateCommand<object> ItemSelectedCommand { get; }
        /// <summary>
        /// This method expects a ThongTinHanhKhach item, and tapping the passenger that is already
        /// active does nothing.
        /// </summary>
        public void OnItemSelectedCommandExecuted(object item)
        {
            var hk = item as ThongTinHanhKhach;
            if (!hk.IsActive)
            {
                // The previously active passengers are deactivated, and ToList makes the deferred
                // Select actually execute.
                var dataHanhKhach1 = _danhSachHK.Where(x => x.IsActive == true).Select(c =>
                {
                    c.IsActive = false;
                    c.RaisePropertyChange("BackGroundColor");
                    return c;
                }).ToList();
                hk.IsActive = true;
                hk.DoiTuong.IsSelected = true;
                // The old type is unmarked and refreshed before `_doiTuong` is replaced below,
                // otherwise its icon would stay selected.
                _doiTuong.IsSelected = false;
                _doiTuong.RaisePropertyChange("IsSelected");
                _doiTuong.RaisePropertyChange("Icon");
                hk.DoiTuong.RaisePropertyChange("IsSelected");
                hk.DoiTuong.RaisePropertyChange("Icon");
                hk.RaisePropertyChange("BackGroundColor");
                // Only the editable fields are copied, and `_hanhKhach` stays the navigated
                // passenger, so OK writes the copied values into that passenger.
                _hoTen = hk.HoTen;
                _soGiayTo = hk.SoGiayTo;
                _doiTuong = _commonDataServices.getListDoiTuongKH().Where(x => x.MaPT == hk.DoiTuong.MaPT).FirstOrDefault() ?? new PThuc();
                RaisePropertyChanged("HanhKhach");
                RaisePropertyChanged("DoiTuong");
                RaisePropertyChanged("HoTen");
                RaisePropertyChanged("SoGiayTo");
                RaisePropertyChanged("IsEnabledSoGiayTo");
            }

        }

        #region Xóa hành khách
        public DelegateCommand<object> TapXoaHanhKhachCommand { get; }
        /// <summary>
        /// This command removes the tapped passenger from `_danhSachHK`, and only when the user
        /// picks the "Có" choice in the action sheet.
        /// </summary>
        public async void OnTapXoaHanhKhachCommandExecuted(object item)
        {
            var res = await _pageDialogService.DisplayActionSheetAsync("Bạn có chắc chắn muốn xóa thông tin hành khách này?", "Có", "Không");
            if (res == "Có")
            {
                var hk = item as ThongTinHanhKhach;
                _danhSachHK.Remove(hk);

                RaisePropertyChanged("DanhSachHK");
                RaisePropertyChanged("IsShowDanhSachHK");
            }
        }
        #endregion
        public DelegateCommand<object> TapChonXoaHKCommand { get; }
        public void OnTapChonXoaHKCommandExecuted(object item)
        {
            // Each toggle sets IsShowIconXoa on every passenger to the new flag value and
            // refreshes the label.
            _isChonXoa = !_isChonXoa;
            if (_isChonXoa)
            {
                var dataHanhKhach = _danhSachHK.Select(c =>
                {
                    c.IsShowIconXoa = true;
                    c.RaisePropertyChange("IsShowIconXoa");
                    return c;
                }).ToList();
            }
            else
            {
                var dataHanhKhach = _danhSachHK.Select(c =>
                {
                    c.IsShowIconXoa = false;
                    c.RaisePropertyChange("IsShowIconXoa");
                    return c;
                }).ToList();
            }
            RaisePropertyChanged("TextXoaHK");
            RaisePropertyChanged("DanhSachHK");
        }

        public DelegateCommand OkCommand { get; }
        private async void OnOkCommandExecuted()
        {
            // A null, empty or whitespace-only name is rejected.
            if (string.IsNullOrEmpty(_hoTen) || (!string.IsNullOrEmpty(_hoTen) && _hoTen.Trim().Length == 0))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần điền đầy đủ họ và tên giống với CMTND!", "Đóng thông báo");
                return;
            }
            else
            {
                _hoTen = _hoTen.Trim();
                // The name is split on single spaces: "An" gives 1 part and is rejected, while "Le
                // An" gives 2 parts and passes.
                string[] hotens = _hoTen.Split(' ');
                if (hotens.Count() < 2)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Họ tên phải có 2 từ trở lên. Kiểm tra lại thông tin!", "Đóng thông báo");
                    return;
                }
            }
            // A null, empty or whitespace-only document number is rejected.
            if (string.IsNullOrEmpty(_soGiayTo) || (!string.IsNullOrEmpty(_soGiayTo) && _soGiayTo.Trim().Length == 0))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Số giấy tờ hành khách đi tàu không được để trống. Kiểm tra lại!", "Đóng thông báo");
                return;
            }
            // The passenger is written only after every check passes, so a rejected input leaves
            // it unchanged.
            _hanhKhach.HoTen = _hoTen.Trim();
            _hanhKhach.SoGiayTo = _soGiayTo.Trim();
            // The extra work runs only when MaPT differs. For example, with outbound TicketId 10
            // and detail TicketIDs 10 and 11 without a return ticket, only detail 10 gets the new
            // MaPT.
            if (_hanhKhach.DoiTuong.MaPT != _doiTuong.MaPT)
            {

                _hanhKhach.DoiTuong = _doiTuong;
                if (_hanhKhach.VeChieuDi != null)
                {
                    _hanhKhach.VeChieuDi.LoaiKhach = _doiTuong;

                }
                if (_hanhKhach.VeChieuVe != null)
                {
                    _hanhKhach.VeChieuVe.LoaiKhach = _doiTuong;

                }
                // This loop requires `_inputKhuyenMai` and its ListInputKhuyenMaiVeDetail to be
                // non-null.
                foreach (var item in _inputKhuyenMai.ListInputKhuyenMaiVeDetail)
                {
                    if ((_hanhKhach.VeChieuDi != null && _hanhKhach.VeChieuDi.TicketId == item.TicketID) || (_hanhKhach.VeChieuVe != null && _hanhKhach.VeChieuVe.TicketId == item.TicketID))
                    {
                        item.MaPT = _doiTuong.MaPT;
                    }
                }
                 // The call is awaited, so navigating back happens only after it completes.
                 await _checkOutServices.GetKhuyenMaiOnlyAsync(_inputKhuyenMai);
            }
            // The passenger instance came from the previous page, so raising its changes refreshes
            // that page's bindings.
            _hanhKhach.DoiTuong.RaiseObjChange();
            _hanhKhach.RaiseObjChange();
            HidenKeyboard();
            // The previous page receives "frompage" set to "hanhkhachchitiet" in its navigation
            // parameters.
            NavigationParameters parameters = new NavigationParameters
            {
                { "frompage", "hanhkhachchitiet" }
            };
            await _navigationService.GoBackAsync(parameters);
        }

    }
}
