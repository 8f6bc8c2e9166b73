/*
 * Edits the buyer details (name, document number, phone, email) of the BookingPerson passed in
 * under "nguoidatve". Navigation also passes "isupdate", which decides the button label and
 * whether the fields are filled from the booking person, and "dsnguoiditau", a list of passengers.
 * Tapping a passenger copies its name and document number into the form and highlights it. The OK
 * command checks the fields in a fixed order, writes the values back into the booking person and
 * goes back with "isupdate".
 */
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.ViewModels
{
    public class ThongTinNguoiMuaChiTietViewModel : BaseViewModel
    {
        IPageDialogService _pageDialogService;
        private bool _isUpdate;
        private string _hoTen;
        private string _soGiayTo;
        private string _soDienThoai;
        private string _email;
        private BookingPerson _nguoiDatVe;
        private ObservableCollection<AppBanVe.Common.Models.ThongTinHanhKhach> _dsNguoiDiTau;
        public string HoTen
        {
            get => _hoTen;
            set => SetProperty(ref _hoTen, value, () =>
            {
                RaisePropertyChanged(nameof(HoTen));
            });
        }

        public string SoGiayTo
        {
            get => _soGiayTo;
            set => SetProperty(ref _soGiayTo, value, () =>
            {
                RaisePropertyChanged(nameof(SoGiayTo));
            });
        }

        public string SoDienThoai
        {
            get => _soDienThoai;
            set => SetProperty(ref _soDienThoai, value, () =>
            {
                RaisePropertyChanged(nameof(SoDienThoai));
            });
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value, () =>
            {
                RaisePropertyChanged(nameof(Email));
            });
        }

        public BookingPerson NguoiDatVe
        {
            get => _nguoiDatVe;
            set => SetProperty(ref _nguoiDatVe, value, () =>
            {
                RaisePropertyChanged(nameof(NguoiDatVe));
            });
        }

        public ObservableCollection<AppBanVe.Common.Models.ThongTinHanhKhach> DSNguoiDiTau
        {
            get => _dsNguoiDiTau;
            set => SetProperty(ref _dsNguoiDiTau, value, () =>
            {
                RaisePropertyChanged(nameof(DSNguoiDiTau));
            });
        }
        /// <summary>
        /// The label depends on _isUpdate, which is set only in OnNavigatedTo, so it is refreshed
        /// there.
        /// </summary>
        public string XacNhanText
        {
            get
            {
                if (_isUpdate)
                    return "Cập nhật";
                return "Xác nhận";
                 
            }
        }

        /// <summary>
        /// True only when at least one passenger was passed in.
        /// </summary>
        public bool IsShowDanhSachDiTau
        {
            get
            {
                if (_dsNguoiDiTau != null && _dsNguoiDiTau.Count > 0) 
                {
                    return true;
                }
                return false;
            }
        }

        public ThongTinNguoiMuaChiTietViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            TapNguoiDiTauCommand = new DelegateCommand<object>(OnTapNguoiDiTauCommandExecuted);
            _nguoiDatVe = new BookingPerson();
            _isUpdate = false;
            _dsNguoiDiTau = new ObservableCollection<AppBanVe.Common.Models.ThongTinHanhKhach>();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            _nguoiDatVe =
                parameters.GetValue<Common.Models.BookingPerson>("nguoidatve");
            _isUpdate = parameters.GetValue<bool>("isupdate");
            // The next statement works only through its side effects: ToList forces the Select to
            // run, setting IsActive to false and raising BackGroundColor for each active
            // passenger. As a result no passenger shows as selected when the page opens.
            _dsNguoiDiTau =
                 parameters.GetValue<ObservableCollection<Common.Models.ThongTinHanhKhach>>("dsnguoiditau");
            //Bỏ active đi người đi tàu.
            _dsNguoiDiTau.Where(x => x.IsActive == true).Select(c => { c.IsActive = false; c.RaisePropertyChange("BackGroundColor"); return c; }).ToList();

            // The fields are filled from the booking person only in update mode. Otherwise they
            // keep the values the view model already held.
            if (_nguoiDatVe != null && _isUpdate)
            {
                _hoTen = _nguoiDatVe.HoTen;
                _soGiayTo = _nguoiDatVe.SoGiayTo;
                _email = _nguoiDatVe.Email;
                _soDienThoai = _nguoiDatVe.Mobile;

            }

            RaisePropertyChanged("HoTen");
            RaisePropertyChanged("SoGiayTo");
            RaisePropertyChanged("Email");
            RaisePropertyChanged("SoDienThoai");
            RaisePropertyChanged("XacNhanText");
            RaisePropertyChanged("DSNguoiDiTau");
            RaisePropertyChanged("IsShowDanhSachDiTau");
        }

        async void OnBackCommandExecuted()
        {
            await base._navigationService.GoBackAsync();
        }

        public DelegateCommand GoBackCommand { get; }

        public DelegateCommand<object> TapNguoiDiTauCommand { get; }

        /// <summary>
        /// Tapping a passenger that is already active does nothing. Otherwise every other active
        /// passenger is deactivated (again forced by ToList), and only name and document number are
        /// copied, so phone and email stay as entered. The tapped passenger is then marked active
        /// and redrawn.
        /// </summary>
        void OnTapNguoiDiTauCommandExecuted(object obj)
        {
            var nguoiDiTau = obj as AppBanVe.Common.Models.ThongTinHanhKhach;
            if (nguoiDiTau != null)
            {
                if (!nguoiDiTau.IsActive)
                {
                    //Bỏ active đi tất cả người khác.
                    _dsNguoiDiTau.Where(x => x.IsActive == true).Select(c => { c.IsActive = false; c.RaisePropertyChange("BackGroundColor"); return c; }).ToList();
                    _hoTen = nguoiDiTau.HoTen;
                    _soGiayTo = nguoiDiTau.SoGiayTo;

                    nguoiDiTau.IsActive = true;
                    nguoiDiTau.RaisePropertyChange("BackGroundColor");
                    RaisePropertyChanged("HoTen");
                    RaisePropertyChanged("SoGiayTo");
                    RaisePropertyChanged("IsShowDanhSachDiTau");
                }
            }

        }

        /// <summary>
        /// Checks run in this order, and the first failure shows an alert and stops: name not
        /// blank, name of at least two words, document number not blank, phone not blank, email
        /// valid if given, and phone at least 9 characters.
        /// </summary>
        async void OnOkCommandExecuted()
        {

            {
                if (string.IsNullOrEmpty(_hoTen) || (!string.IsNullOrEmpty(_hoTen) && _hoTen.Trim().Length == 0))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn cần điền đầy đủ họ và tên người mua giống với CMTND!", "Đóng thông báo");
                    return;
                }
                // The trimmed name is kept even if a later check fails.
                _hoTen = _hoTen.Trim();
                // Splits on single spaces after trimming. For example "A B" gives 2 parts and
                // passes, while "A" gives 1 and fails.
                if (_hoTen.Split(' ').Count() < 2)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Họ tên phải có 2 từ trở lên. Kiểm tra lại thông tin!", "Đóng thông báo");
                    return;
                }
                if (string.IsNullOrEmpty(_soGiayTo) || (!string.IsNullOrEmpty(_soGiayTo) && _soGiayTo.Trim().Length == 0))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Qúy khách vui lòng nhập thông tin giấy tờ người mua!", "Đóng thông báo");
                    return;
                }
                if (string.IsNullOrEmpty(_soDienThoai) || (!string.IsNullOrEmpty(_soDienThoai) && _soDienThoai.Trim().Length == 0))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Qúy khách vui lòng nhập thông tin số điện thoại người mua!", "Đóng thông báo");
                    return;
                }
                // Email is optional. Any value that is not blank must pass Utils.IsValidEmail.
                if (!string.IsNullOrEmpty(_email) && _email.Trim().Length > 0 && !Utils.IsValidEmail(_email)) 
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Email không đúng định dạng. Kiểm tra lại!", "Đóng thông báo");
                    return;
                }
                //Check length của điện thoại
                if(_soDienThoai.Trim().Count() < 9)
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "SĐT không đúng định dạng. Kiểm tra lại!", "Đóng thông báo");
                    return;
                }

                //Set lại nhật thông tin cho thông tin người mua hàng
                _nguoiDatVe.HoTen = _hoTen.Trim();
                _nguoiDatVe.SoGiayTo = _soGiayTo.Trim();
                // Email is stored untrimmed, while the other fields are stored trimmed.
                _nguoiDatVe.Email = _email;
                _nguoiDatVe.Mobile = _soDienThoai.Trim();
                //Cập nhật giao diện.
                _nguoiDatVe.RaiseObjChange();

                // The mode is passed back so the previous page can tell a new entry from an
                // update.
                var nav = new NavigationParameters {
                {"isupdate", _isUpdate}
                };
                await base._navigationService.GoBackAsync(nav);
            }
        }

        public DelegateCommand OkCommand { get; }
    }
}
