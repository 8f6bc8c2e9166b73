/*
 * Edits the invoice details (company, tax code and address) of the BookingPerson passed in under
 * "nguoidatve". OnNavigatedTo copies its values into the backing fields. The OK command checks
 * them, writes them back into that same object, calls RaiseObjChange and goes back. Both back and
 * OK pass "frompage" = "hoadonchitiet", so the previous page gets the same marker either way, but
 * only OK changes the object.
 */
using AppBanVe.Common.Models;
using Infra.Common.ViewModels;
using Prism.Commands;
using System;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms.Xaml;
using AppBanVe.Common.Helpers;

namespace AppBanVe.CheckOut.ViewModels
{
    public class ThongTinHoaDonChiTietViewModel : BaseViewModel
    {
        IPageDialogService _pageDialogService;
        private string _congTy;

        public string CongTy
        {
            get => _congTy;
            set => SetProperty(ref _congTy, value, () =>
            {
                RaisePropertyChanged(nameof(CongTy));
            });
        }

        private string _maSoThue;

        public string MaSoThue
        {
            get => _maSoThue;
            set => SetProperty(ref _maSoThue, value, () =>
            {
                RaisePropertyChanged(nameof(MaSoThue));
            });
        }

        private string _diaChi;

        public string DiaChi
        {
            get => _diaChi;
            set => SetProperty(ref _diaChi, value, () =>
            {
                RaisePropertyChanged(nameof(DiaChi));
            });
        }

        private BookingPerson  _nguoiDatVe;

        public BookingPerson NguoiDatVe
        {
            get => _nguoiDatVe;
            set => SetProperty(ref _nguoiDatVe, value, () =>
            {
                RaisePropertyChanged(nameof(NguoiDatVe));
            });
        }
        
        public ThongTinHoaDonChiTietViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            _nguoiDatVe = new BookingPerson();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The backing fields are set directly and the notifications below refresh the
            // bindings. If no booking person is passed, the fields keep the values they already
            // had.
            _nguoiDatVe =
                parameters.GetValue<Common.Models.BookingPerson>("nguoidatve");
            if (_nguoiDatVe != null)
            {
                _congTy = _nguoiDatVe.CongTy;
                _maSoThue = _nguoiDatVe.MST;
                _diaChi = _nguoiDatVe.DiaChi;
            }

            RaisePropertyChanged("MaSoThue");
            RaisePropertyChanged("DiaChi");
            RaisePropertyChanged("CongTy");
            RaisePropertyChanged("NguoiDatVe");
        }

        async void OnBackCommandExecuted()
        {
            var nav = new NavigationParameters {
                {"frompage", "hoadonchitiet"}
            };
            await base._navigationService.GoBackAsync(nav);
        }

        public DelegateCommand GoBackCommand { get; }


        async void OnOkCommandExecuted()
        {

            {
                // Company and address are required. A value made only of spaces is not empty and
                // passes this check.
                if(string.IsNullOrEmpty(_congTy) || string.IsNullOrEmpty(_diaChi))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Tên công ty, địa chỉ không được để trống. Kiểm tra lại!", "Đóng thông báo");
                    return;
                }

                // The tax code is optional, but any non-empty value must pass
                // Utils.KiemTraMaSoThue.
                if (!string.IsNullOrEmpty(_maSoThue) && !Utils.KiemTraMaSoThue(_maSoThue)) 
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Mã số thuế nhập không đúng định dạng. Kiểm tra lại!", "Đóng thông báo");
                    return;
                }
                //Set lại nhật thông tin cho hóa đơn chi tiết
                _nguoiDatVe.CongTy = _congTy;
                // Values are stored as typed; nothing is trimmed here.
                _nguoiDatVe.MST = _maSoThue;
                _nguoiDatVe.DiaChi = _diaChi;
                //Cập nhật giao diện.
                _nguoiDatVe.RaiseObjChange();

                var nav = new NavigationParameters {
                {"frompage", "hoadonchitiet"}
                };
                // Navigation happens only after every check has passed and the object has been
                // updated.
                await base._navigationService.GoBackAsync(nav);
            }
        }

        public DelegateCommand OkCommand { get; }
    }
}
