/*
 * Backs a form that records a supplementary collection or payment, optionally tied to an already
 * sold ticket, and sends it for saving. OnNavigatedTo loads the type list on first entry and
 * copies buyer details back in when returning from ThongTinHoaDonPage. The ticket lookup fills
 * train code and departure date and checks the original invoice before navigating there. OkCommand
 * validates and confirms before starting the insert, and two event handlers then show the outcome
 * and open a receipt popup. The shared `task` field blocks most commands while a navigation or
 * request is still running.
 */
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using AppBanVe.VeBoSung.Controls.Popups;
using AppBanVe.VeBoSung.Dto;
using AppBanVe.VeBoSung.Events;
using AppBanVe.VeBoSung.Models;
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
using Xamarin.Forms;

namespace AppBanVe.VeBoSung.ViewModels
{
    public class VeBoSungPageViewModel : ChildBaseViewModel
    {
        private IVeBoSungService _veBoSungServices;
        private ICommonDataService _commondataService;
        /// <summary>
        /// Original invoice ID. It is copied from the returned invoice's MasterIdGoc in
        /// OnNavigatedTo, sent with the insert, and reset to 0 after a successful save.
        /// </summary>
        private long _invoiceMasterIDGoc;
        private VeBoSungItem _veBoSung;
        /// <summary>
        /// Selected type. Until IndexLoaiVeBoSung picks an entry, this is a fresh LoaiVeBoSung,
        /// which the MaLoai &gt; 0 and MaLoai == 0 checks treat as no selection.
        /// </summary>
        private LoaiVeBoSung _loaiVeBoSung;
        /// <summary>
        /// -1 means nothing is selected in the type picker yet.
        /// </summary>
        private int _indexLoaiVeBoSung;
        /// <summary>
        /// Turned on and off by CheckMacTauCommand, and forced on after a successful ticket lookup.
        /// When it is off, OkCommand blanks the train code and date before saving.
        /// </summary>
        private bool _isCheckedMacTau;
        /// <summary>
        /// Sent unchanged as HinhThucThanhToan in the insert request.
        /// </summary>
        private short _indexHinhThucThanhToan;
        private ObservableCollection<LoaiVeBoSung> _dsLoaiVeBoSung;
        /// <summary>
        /// Last navigation or service task. Commands that check it run only when it is null or
        /// completed, which stops double taps from starting a second request.
        /// </summary>
        private Task task { get; set; }
        /// <summary>
        /// Becomes true only after the ticket lookup finds a sold ticket. OkCommand refuses an
        /// entered TicketID while this is false, and a successful save resets it.
        /// </summary>
        private bool _isValidTicketID { get; set; }

        public VeBoSungItem VeBoSung
        {
            get { return _veBoSung; }
            set { SetProperty(ref _veBoSung, value, () => RaisePropertyChanged("VeBoSung"), nameof(VeBoSung)); }
        }

        public int IndexLoaiVeBoSung
        {
            get { return _indexLoaiVeBoSung; }
            // A non-negative value must be a valid index into DSLoaiVeBoSung. A negative value,
            // such as the picker being cleared, keeps the previous _loaiVeBoSung.
            set
            {
                SetProperty(ref _indexLoaiVeBoSung, value, () => RaisePropertyChanged("IndexLoaiVeBoSung"), nameof(IndexLoaiVeBoSung));
                if (value >= 0)
                {
                    _loaiVeBoSung = DSLoaiVeBoSung[value];
                }
            }
        }

        /// <summary>
        /// Computed from _isCheckedMacTau and has no notification of its own, so every place that
        /// changes the checkbox also raises IsDisabledMacTau.
        /// </summary>
        public bool IsDisabledMacTau
        {
            get
            {
                return !_isCheckedMacTau;
            }
        }

        public string NhanVien
        {
            get
            {
                return Settings.Current.UserName;
            }
        }

        public string CuaVe
        {
            get
            {
                return Settings.Current.CuaVe?.MaCV;
            }
        }

        public string NgayXuatVe
        {
            get
            {
                // Evaluated on every read, so it shows the current day in dd/MM/yyyy form.
                return System.DateTime.Now.ToString("dd/MM/yyyy");
            }
        }

        public bool IsCheckedMacTau
        {
            get
            {
                return _isCheckedMacTau;
            }
            set
            {
                SetProperty(ref _isCheckedMacTau, value, () => RaisePropertyChanged("IsCheckedMacTau"), nameof(IsCheckedMacTau));
            }
        }

        public short IndexHinhThucThanhToan
        {
            get { return _indexHinhThucThanhToan; }
            set
            {
                SetProperty(ref _indexHinhThucThanhToan, value, () => RaisePropertyChanged("IndexHinhThucThanhToan"), nameof(IndexHinhThucThanhToan));
            }
        }

        public ObservableCollection<LoaiVeBoSung> DSLoaiVeBoSung
        {
            get { return _dsLoaiVeBoSung; }
            set
            {
                SetProperty(ref _dsLoaiVeBoSung, value, () => RaisePropertyChanged("DSLoaiVeBoSung"), nameof(DSLoaiVeBoSung));
            }
        }




        #region Commands
        public DelegateCommand GoBackCommand { get; }
        public DelegateCommand UnfocusedMaVeCommand { get; }
        public DelegateCommand UnfocusedMacTauCommand { get; }
        public DelegateCommand OkCommand { get; }
        public DelegateCommand CheckMacTauCommand { get; }
        public DelegateCommand InLaiBienNhanCommand { get; }

        /// <summary>
        /// Sets the starting state (no type selected, ticket not validated, no original invoice),
        /// wires the commands, and subscribes both result handlers on the UI thread so they can
        /// update bound properties and show dialogs.
        /// </summary>
        [Obsolete]
        public VeBoSungPageViewModel(INavigationService navigationService,
            IVeBoSungService veBoSungService,
            IEventAggregator eventAggregator,
            IPageDialogService pageDialogService,
            ICommonDataService commondataService) : base(navigationService, eventAggregator, pageDialogService)
        {
            this._eventAggregator = eventAggregator;
            this._veBoSungServices = veBoSungService;
            _pageDialogService = pageDialogService;
            _commondataService = commondataService;
            _dsLoaiVeBoSung = new ObservableCollection<LoaiVeBoSung>();

            // NgayXP starts at the current time so the date field has a value before any lookup.
            _veBoSung = new VeBoSungItem() { NgayXP = System.DateTime.Now };
            _loaiVeBoSung = new LoaiVeBoSung();

            _isCheckedMacTau = false;
            _indexLoaiVeBoSung = -1;
            _isValidTicketID = false;
            _invoiceMasterIDGoc = 0;
            _indexHinhThucThanhToan = 0;
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            UnfocusedMaVeCommand = new DelegateCommand(OnUnfocusedMaVeCommandExecuted);
            UnfocusedMacTauCommand = new DelegateCommand(OnUnfocusedMacTauCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            CheckMacTauCommand = new DelegateCommand(OnCheckMacTauCommandExecuted);
            InLaiBienNhanCommand = new DelegateCommand(OnInLaiBienNhanCommandExecuted);

            _eventAggregator.GetEvent<FinishInsertVeBoSungEvent>().Subscribe(onFinishGetThemVeBoSungEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FinishGetVeBoSungByIDEvent>().Subscribe(onFinishGetVeBoSungByIDEvent, ThreadOption.UIThread);
        }

        /// <summary>
        /// Removes the same two handler delegates subscribed in the constructor, so a destroyed
        /// page stops reacting to later results.
        /// </summary>
        [Obsolete]
        public override void Destroy()
        {
            _eventAggregator.GetEvent<FinishInsertVeBoSungEvent>().Unsubscribe(onFinishGetThemVeBoSungEvent);
            _eventAggregator.GetEvent<FinishGetVeBoSungByIDEvent>().Unsubscribe(onFinishGetVeBoSungByIDEvent);
        }
        /// <summary>
        /// On fresh navigation, the service call is awaited before reading the list from the common
        /// data service. The list is assigned to the backing field, so it is raised by hand. On
        /// return navigation with "isok" true, buyer fields are copied from the "hoadon"
        /// InvoiceMasterInfo into the current item.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                await _veBoSungServices.GetLoaiVeBoSungListAsync();
                _dsLoaiVeBoSung = _commondataService.getListLoaiVeBoSung();
                RaisePropertyChanged("DSLoaiVeBoSung");
                RaisePropertyChanged("IsDisabledMacTau");
            }
            else if (parameters.GetValue<bool>("isok"))
            {
                InvoiceMasterInfo hoaDon = parameters.GetValue<InvoiceMasterInfo>("hoadon");
                if (hoaDon != null)
                {
                    _veBoSung.NguoiMua = hoaDon.NguoiMua;
                    _veBoSung.GiayTo = hoaDon.SoGiayTo;
                    _veBoSung.CongTy = hoaDon.CongTy;
                    _veBoSung.DiaChi = hoaDon.DiaChi;
                    _veBoSung.MST = hoaDon.MST;
                    // A missing MasterIdGoc keeps the previously stored original invoice ID.
                    if (hoaDon.MasterIdGoc.HasValue)
                    {
                        _invoiceMasterIDGoc = hoaDon.MasterIdGoc.Value;
                    }
                    // The fields were set on the existing item rather than replacing it, so the
                    // whole VeBoSung property is raised to refresh the bindings.
                    RaisePropertyChanged("VeBoSung");
                }
            }
        }

        private void OnBackCommandExecuted()
        {
            // Ignores the tap while an earlier navigation or request is still running.
            if (task == null || (task != null && task.IsCompleted))
            {
                task = _navigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// Toggles the train code checkbox. Turning it off also clears LyDo, because
        /// OnUnfocusedMacTauCommandExecuted built that text from the train code.
        /// </summary>
        private void OnCheckMacTauCommandExecuted()
        {
            _isCheckedMacTau = !_isCheckedMacTau;
            if (!_isCheckedMacTau)
            {
                HidenKeyboard();
                _veBoSung.LyDo = "";

                _veBoSung.RaisePropertyChange("LyDo");
            }
            RaisePropertyChanged("IsCheckedMacTau");
            RaisePropertyChanged("IsDisabledMacTau");
        }

        /// <summary>
        /// Runs only when a type is chosen and the ticket ID has at least 8 digits; for example
        /// 12345678 passes and 1234567 does nothing. It looks up the sold ticket, fills the train
        /// code and date, rebuilds the reason, then checks the original invoice and opens
        /// ThongTinHoaDonPage with it.
        /// </summary>
        private async void OnUnfocusedMaVeCommandExecuted()
        {
            if (_loaiVeBoSung.MaLoai > 0)
            {

                if (_veBoSung.TicketID.HasValue)
                {
                    if (_veBoSung.TicketID.ToString().Trim().Length >= 8)
                    {
                        HidenKeyboard();

                        if (task == null || (task != null && task.IsCompleted))
                        {
                            var veban = await _veBoSungServices.GetVeBanByTicketIdAsync(new GetVeBanByTicketIdInput() { TicketID = _veBoSung.TicketID.Value });
                            if (veban == null)
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Không có vé nhập bổ sung điều chỉnh này trên hệ thống", "Đóng thông báo");
                                _isValidTicketID = false;
                                return;
                            }
                            VeBoSung.MacTau = veban.MacTau;
                            VeBoSung.NgayXP = veban.NgayXP;

                            VeBoSung.RaisePropertyChange("MacTau");
                            VeBoSung.RaisePropertyChange("NgayXP");

                            // The property setter is used here so IsCheckedMacTau notifies, and
                            // OnUnfocusedMacTauCommandExecuted's IsCheckedMacTau condition now
                            // holds.
                            IsCheckedMacTau = true;
                            RaisePropertyChanged("IsDisabledMacTau");
                            OnUnfocusedMacTauCommandExecuted();
                            // Set before the invoice checks, so the ticket counts as valid even
                            // when a later check stops this method. OkCommand repeats those
                            // checks.
                            _isValidTicketID = true;

                            var hoadonoutput = await _veBoSungServices.GetInvoiceMasterByIDAsync(new GetInvoiceMasterByIDInput() { InvoiceMasterID = veban.InvoiceMasterId });
                            if (hoadonoutput == null)
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Không có số hóa đơn này của vé nhập bổ sung điều chỉnh", "Đóng thông báo");
                                return;
                            }
                            if (hoadonoutput.InvoiceMaster == null || hoadonoutput.InvoiceMaster.Id <= 0)
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Không có số hóa đơn này của vé nhập bổ sung điều chỉnh", "Đóng thông báo");
                                return;
                            }
                            // Stops only when the invoice has no SoHoaDon and its MaCT equals
                            // "KHN". Other empty invoice numbers pass.
                            if (string.IsNullOrEmpty(hoadonoutput.InvoiceMaster.SoHoaDon) && !string.IsNullOrEmpty(hoadonoutput.InvoiceMaster.MaCT) && hoadonoutput.InvoiceMaster.MaCT == "KHN")
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Hóa đơn cho mã vé nhập bổ sung chưa được xuất (chưa có số hóa đơn)", "Đóng thông báo");
                                return;
                            }

                            // TienThu is kept in thousands while TongTienThu is compared after
                            // dividing by 1000. For example, TongTienThu 500000 becomes 500, so a
                            // TienThu of 600 is rejected.
                            if (_veBoSung.TienThu > (hoadonoutput.InvoiceMaster.TongTienThu / 1000))
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Tiền điều chỉnh lớn hơn hóa đơn gốc", "Đóng thông báo");
                                return;
                            }
                            HidenKeyboard();

                            var p = new NavigationParameters
                            {
                                {"hoadon", hoadonoutput.InvoiceMaster}
                            };
                            // The "hoadon" parameter reaches the target page. The isok branch of
                            // OnNavigatedTo handles the values it returns.
                            task = _navigationService.NavigateAsync("ThongTinHoaDonPage", p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds LyDo from the type name, train code and departure date in dd/MM/yyyy form. This
        /// happens only when the code has at least two characters, the checkbox is on and a type is
        /// chosen; otherwise LyDo is left as it is.
        /// </summary>
        private void OnUnfocusedMacTauCommandExecuted()
        {
            if (!string.IsNullOrEmpty(_veBoSung.MacTau) && _veBoSung.MacTau.Length >= 2 && IsCheckedMacTau && _loaiVeBoSung.MaLoai > 0)
            {
                _veBoSung.LyDo = _loaiVeBoSung.TenLoai + " , mác tàu: " + _veBoSung.MacTau + " , ngày xuất phát: " + _veBoSung.NgayXP.ToString("dd/MM/yyyy");
                _veBoSung.RaisePropertyChange("LyDo");
            }
        }

        /// <summary>
        /// Asks for a receipt ID on the topmost modal page and starts the lookup.
        /// onFinishGetVeBoSungByIDEvent shows the result.
        /// </summary>
        [Obsolete]
        private async void OnInLaiBienNhanCommandExecuted()
        {
            if (task == null || (task != null && task.IsCompleted))
            {

                // With no modal page open there is nowhere to show the prompt, so nothing happens.
                if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                {
                    var num = Application.Current.MainPage.Navigation.ModalStack.Count - 1;
                    var mallPage = Application.Current.MainPage.Navigation.ModalStack[num];
                    if (mallPage != null)
                    {
                        string text = await mallPage.DisplayPromptAsync("Xem lại biên nhận", "Mã biên nhận", "Xem biên nhận", "Đóng", "Nhập mã biên nhận...", -1, Keyboard.Telephone);
                        // A null result means the prompt was closed with the cancel button.
                        if (text != null)
                        {
                            long maBN;
                            // Only whole numbers that fit in a long are accepted; any other text
                            // shows a format warning.
                            if (long.TryParse(text, out maBN))
                            {
                                task = _veBoSungServices.GetVeBSByIDAsync(new GetVeBSByIDInput { ID = maBN });
                            }
                            else
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Mã biên nhận không đúng định dạng. Vui lòng nhập lại mã biên nhận cần xem lại.", "Đóng thông báo");
                            }
                        }
                    }
                }

            }
        }

#pragma warning disable S2932 // if/else if and switch-case statements that test for exclusive conditions should be refactored into a switch statement
        /// <summary>
        /// For a non-"ERROR" code, the result is shown as a receipt popup, or a not-found alert if
        /// it is empty. For "ERROR", the message is shown only when it is non-empty.
        /// </summary>
        [Obsolete]
        private async void onFinishGetVeBoSungByIDEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var output = (GetVeBSByIDOutput)msg.Data;
                if (output != null && output.VeBoSung != null)
                {
                    if (output.VeBoSung.TienThu.HasValue)
                    {
                        // Multiplied by 1000 because TienThu is in thousands; for example, 250
                        // becomes the words for 250000.
                        output.VeBoSung.TienThuDienGiai = Utils.So2Chu(output.VeBoSung.TienThu.Value * 1000);
                    }
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new BienBanThuTien(output.VeBoSung));
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Không tìm thấy biên bản thu tiền nào phù hợp. Vui lòng kiểm tra lại.", "Đóng thông báo");
                }
            }
            else if (!string.IsNullOrEmpty(msg.Message))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }
#pragma warning restore S2932 // if/else if and switch-case statements that test for exclusive conditions should be refactored into a switch statement

        /// <summary>
        /// Checks the form in a fixed order and stops at the first failure: type, ticket and
        /// invoice if a ticket ID is entered, ticket number, amount, large-amount confirmation, tax
        /// code, buyer name, train code, upper limit and reason. It then fills server-side fields,
        /// asks the cashier to confirm the money was handled, and starts the insert.
        /// </summary>
        private async void OnOkCommandExecuted()
        {
            if (_veBoSung != null)
            {
                if (task == null || (task != null && task.IsCompleted))
                {

                    if (_loaiVeBoSung == null || (_loaiVeBoSung != null && _loaiVeBoSung.MaLoai == 0))
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng chọn nội dung điều chỉnh, hoặc danh sách nội dung điều chỉnh đang không có.", "Đóng thông báo");
                        return;
                    }

                    if (_veBoSung.TicketID.HasValue)
                    {
                        // The ticket and invoice are fetched again instead of trusting the earlier
                        // lookup, so changes since the field lost focus are caught.
                        if (_isValidTicketID)
                        {
                            var veban = await _veBoSungServices.GetVeBanByTicketIdAsync(new GetVeBanByTicketIdInput() { TicketID = _veBoSung.TicketID.Value });
                            if (veban == null)
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Không có vé nhập bổ sung điều chỉnh này trên hệ thống.", "Đóng thông báo");
                                return;
                            }

                            var hoadonoutput = await _veBoSungServices.GetInvoiceMasterByIDAsync(new GetInvoiceMasterByIDInput() { InvoiceMasterID = veban.InvoiceMasterId });
                            if (hoadonoutput == null)
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Không có số hóa đơn này của vé nhập bổ sung điều chỉnh.", "Đóng thông báo");
                                return;
                            }

                            if (hoadonoutput.InvoiceMaster == null || (hoadonoutput.InvoiceMaster != null && hoadonoutput.InvoiceMaster.Id <= 0))
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Không có số hóa đơn này của vé nhập bổ sung điều chỉnh.", "Đóng thông báo");
                                return;
                            }
                            if (string.IsNullOrEmpty(hoadonoutput.InvoiceMaster.SoHoaDon) && !string.IsNullOrEmpty(hoadonoutput.InvoiceMaster.MaCT) && hoadonoutput.InvoiceMaster.MaCT == "KHN")
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Hóa đơn cho mã vé nhập bổ sung chưa được xuất (chưa có số hóa đơn).", "Đóng thông báo");
                                return;
                            }

                            if (_veBoSung.TienThu > (hoadonoutput.InvoiceMaster.TongTienThu / 1000))
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Tiền điều chỉnh lớn hơn hóa đơn gốc.", "Đóng thông báo");
                                return;
                            }
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập mã vé hợp lệ.", "Đóng thông báo");
                            return;
                        }
                    }

                    if (!_veBoSung.SoVe.HasValue)
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập số vé.", "Đóng thông báo");
                        return;
                    }

                    if (!_veBoSung.TienThu.HasValue)
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập tiền thu.", "Đóng thông báo");
                        return;
                    }
                    // Converts thousands to the full amount; for example, 1250 becomes 1,250,000,
                    // shown with N0 grouping.
                    long tien = _veBoSung.TienThu.Value * 1000L;// so tien thu/chi

                    // Values above 999 (over 999,000 in full) need an extra yes/no confirmation,
                    // and "Không" cancels the save.
                    if (_veBoSung.TienThu.Value > 999)
                    {
                        if (!await _pageDialogService.DisplayAlertAsync("Thông báo", "Số tiền lớn hơn 1 triệu đồng bạn có chắn chắn thu số tiền (" + tien.ToString("N0") + ") không?", "Có", "Không"))
                        {
                            return;
                        }
                    }

                    // An empty tax code is allowed. Only a filled-in one has to pass
                    // Utils.MSTValidator.
                    if (!string.IsNullOrEmpty(_veBoSung.MST))
                    {
                        if (!Utils.MSTValidator(_veBoSung.MST))
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập mã số thuế.", "Đóng thông báo");
                            return;
                        }
                    }


                    if (string.IsNullOrEmpty(_veBoSung.NguoiMua) || (!string.IsNullOrEmpty(_veBoSung.NguoiMua) && _veBoSung.NguoiMua.Trim().Length == 0))
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập họ tên người mua.", "Đóng thông báo");
                        return;
                    }
                    if (_isCheckedMacTau)
                    {
                        if (string.IsNullOrEmpty(_veBoSung.MacTau) || (!string.IsNullOrEmpty(_veBoSung.MacTau) && _veBoSung.MacTau.Trim().Length == 0))
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập mác tàu và ngày xuất phát.", "Đóng thông báo");
                            return;
                        }
                    }

                    // Caps TienThu at 2,100,000 thousands; for example, 2,100,001 (2,100,001,000
                    // in full) is rejected.
                    if (_veBoSung.TienThu > 2100000)
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Số tiền thu/chi vượt quá giá trị 2 tỷ 1", "Đóng thông báo");
                        return;
                    }

                    if (string.IsNullOrEmpty(_veBoSung.LyDo))
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Vui lòng nhập lý do.", "Đóng thông báo");
                        return;
                    }

                    // With the checkbox off, the train code is blanked and the date is set to
                    // 1900-01-01 before sending.
                    _veBoSung.MacTau = _isCheckedMacTau ? _veBoSung.MacTau : "";
                    _veBoSung.NgayXP = _isCheckedMacTau ? _veBoSung.NgayXP : new DateTime(1900, 1, 1);
                    _veBoSung.MaCT = Settings.Current.CuaVe?.MaCT;
                    _veBoSung.MaCV = Settings.Current.CuaVe?.MaCV;
                    _veBoSung.MaNV = Settings.Current.UserName;
                    _veBoSung.MaLoai = _loaiVeBoSung.MaLoai;
                    _veBoSung.TenLoai = _loaiVeBoSung.TenLoai;

                    // Recomputed because the earlier value is only used inside the large-amount
                    // prompt.
                    tien = _veBoSung.TienThu.Value * 1000L;// so tien thu/chi
                    if (!await _pageDialogService.DisplayAlertAsync("Xác nhận khách hàng đã thanh toán", "Hệ thống bán vé điện tử sẽ tạo chứng từ thu chi khác nếu tiếp tục. Bạn có chắc chắn đã thu/chi đủ tiền của khách hàng chưa? " +
                        " (" + tien.ToString("N0") + ")", "Đã thu/chi đủ tiền", "Quay lại"))
                    {
                        return;
                    }
                    _veBoSung.LoaiThuChi = _loaiVeBoSung.Loai;
                    _veBoSung.TenNV = Settings.Current.UserFullName;
                    _veBoSung.NgayTH = System.DateTime.Now;
                    // Both timestamps use the same DateTime.Now reading, so they match exactly.
                    _veBoSung.NgayXV = _veBoSung.NgayTH;

                    // Assigned to `task` so further OK, back and ticket-lookup actions wait until
                    // the insert completes. onFinishGetThemVeBoSungEvent handles the outcome.
                    task = _veBoSungServices.InsertVeBoSungAsync(new InsertVeBoSungInput
                    {
                        VeBoSung = _veBoSung,
                        LoaiVeBoSung = _loaiVeBoSung,
                        HinhThucThanhToan = IndexHinhThucThanhToan,
                        TicketID = _veBoSung.TicketID.HasValue ? _veBoSung.TicketID.Value : 0,
                        InvoiceMasterIDGoc = _invoiceMasterIDGoc,
                        IsTaoHoaDon = true
                    });
                }
            }
        }


        /// <summary>
        /// Success needs a non-"ERROR" code, a positive VeBoSungID and a TienThu value. It
        /// announces the saved amount and ID, resets the form and fetches the saved record, whose
        /// reply opens the receipt popup. Any other non-null result shows res.Message, and a null
        /// result with no error code shows nothing.
        /// </summary>
        private async void onFinishGetThemVeBoSungEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var res = (InsertVeBoSungOutput)msg.Data;
                if (res != null)
                {
                    if (res.VeBoSungID > 0)
                    {
                        if (_veBoSung.TienThu.HasValue)
                        {
                            // The "##,###,###" format groups digits; for example, TienThu 1500
                            // prints as 1,500,000.
                            string tien = (_veBoSung.TienThu.Value * 1000L).ToString("##,###,###");
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Hệ thống đã tạo thành công 1 chứng từ thu chi khác với số tiền là " + tien + " đồng và ghi nhận vào báo cáo thu tiền của ca bán vé (ID thu/chi khác: " + res.VeBoSungID.ToString() + ")", "Tiếp tục");

                            // A new item replaces the saved one, so the next entry starts empty.
                            // The ticket validation and original invoice ID are cleared with it.
                            _veBoSung = new VeBoSungItem() { NgayXP = System.DateTime.Now };
                            _isValidTicketID = false;
                            _invoiceMasterIDGoc = 0;
                            // Keeps the chosen type and prefills LoaiThuChi, TenLoai and LyDo from
                            // it, so repeated entries of the same type need less typing.
                            if (_loaiVeBoSung != null)
                            {
                                _veBoSung.LoaiThuChi = _loaiVeBoSung.MaLoai;
                                _veBoSung.TenLoai = _loaiVeBoSung.TenLoai;
                                _veBoSung.LyDo = _loaiVeBoSung.TenLoai;
                            }
                            RaisePropertyChanged("VeBoSung");

                            // Awaited directly rather than stored in `task`, so the buttons are
                            // not held back while the receipt loads.
                            await _veBoSungServices.GetVeBSByIDAsync(new GetVeBSByIDInput { ID = res.VeBoSungID });
                            return;
                        }
                    }

                    await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", res.Message, "Đóng thông báo");
                    return;
                }
            }

            else if (!string.IsNullOrEmpty(msg.Message))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }
        #endregion
    }
}
