/*
 * Drives the sign-in screen. LoginCommandExecuted validates the fields and starts LoginOld, with
 * LoginTask as a guard against overlapping attempts. On a normal sign-in it checks device
 * registration and ticket-gate data, saves settings, reinitializes the app and waits on
 * Settings.FinishInitAppTask before opening /MainTabPage. When the view was opened with
 * IsRenewSession, it instead completes DBApiAdapterBase.RenewTokenTask with the new access token
 * and goes back. Login errors arrive through LoginErrorEvent and may redirect to FirstTimeVerify.
 * Update notices come through UpdateAppVersionEvent and can end the process. IsLoading feeds
 * several derived properties, so its setter raises their names.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Infra.Common.Services;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using DependencyService = Xamarin.Forms.DependencyService;
using AppBanVe.Authentication.Services;
using AppBanVe.Common.Helpers;
using Infra.Common.ViewModels;
using AppBanVe.Common.Events;
using AppBanVe.Common.Models;
using AppBanVe.Initialization.Services;
using Modules.Initialize.Events;
using AppBanVe.Common.Services;
using Infra.Common.Adapter;
using Infra.Common.Config;
using AppBanVe.Common.Dto;
using Infra.Common.Form.Helpers;
using Infra.Common.Form.Models;
using Infra.Common.Events;

namespace AppBanVe.Authentication.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        #region Khởi tạo biến & client
        private InitAppService _initAppService { get; }
        /// <summary>
        /// The running login request. Another starts only when this is null or completed.
        /// </summary>
        private Task<bool> LoginTask;
        private IDataService _dataService;
        /// <summary>
        /// Read from the "IsRenewSession" navigation parameter. It selects the token-renewal branch
        /// after a successful login instead of device checks and navigation.
        /// </summary>
        private bool IsRenewSession;
        #endregion

        #region Khai báo các service
        private IAuthenticationService _authenticationService { get; }
        private ICommonDataService _commonDataService { get; }
        private IPageDialogService _pageDialogService { get; }
        private IEventAggregator _eventAggregator { get; }
        #endregion

        #region Khai báo các proprties
        private bool _isPassword;
        public bool IsPassword
        {
            get { return _isPassword; }
            set { SetProperty(ref _isPassword, value); }
        }

        /// <summary>
        /// Derived from _isPassword with no setter of its own, so ShowHideTapCommand raises its
        /// change notification.
        /// </summary>
        public bool IsNotPassword
        {
            get { return !_isPassword; }
        }

        public string ShowHideIcon
        {
            get
            {
                if (_isPassword)
                {
                    return "ic_show_eye.png";
                }
                else
                    return "ic_hide_eye.png";
            }
        }

        /// <summary>
        /// True only for a non-empty password. The Password setter raises it so the eye icon
        /// appears as soon as typing starts.
        /// </summary>
        public bool IsShowHideIcon
        {
            get
            {
                if (!string.IsNullOrEmpty(_Password))
                    return true;
                else
                    return false;
            }
        }

        public ICommand ShowHideTapCommand { get; }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            // SetProperty already notifies Message; IsShowMessage is raised because it depends on
            // _Message.
            set { SetProperty(ref _Message, value); RaisePropertyChanged("Message"); RaisePropertyChanged("IsShowMessage"); }
        }

        /// <summary>
        /// The message stays hidden while loading, even when text is present.
        /// </summary>
        public bool IsShowMessage
        {
            get
            {
                if (!_IsLoading && !string.IsNullOrEmpty(_Message))
                    return true;
                else
                    return false;
            }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { SetProperty(ref _UserName, value); }
        }

        private bool _IsCheckedNVTau;
        public bool IsCheckedNVTau
        {
            get { return _IsCheckedNVTau; }
            set { SetProperty(ref _IsCheckedNVTau, value); }
        }

        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { SetProperty(ref _Password, value); OnPropertyChanged("IsShowHideIcon"); }
        }

        private bool _IsLoading;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                // LoginColor, IsShowMessage and IsShowLogin all read _IsLoading, so each must be
                // raised whenever it changes.
                SetProperty(ref _IsLoading, value);
                RaisePropertyChanged("IsLoading");
                RaisePropertyChanged("LoginColor");
                RaisePropertyChanged("IsShowMessage");
                RaisePropertyChanged("IsShowLogin");
            }
        }

        public string Hotline
        {
            get
            {
                return Configuration.Hotline;
            }
        }
        #endregion

        #region Constructor

        public LoginViewModel
            (
                INavigationService navigationService,
                IAuthenticationService authenticationService,
                IDataService dataService,
                IEventAggregator eventAggregator,
                IPageDialogService pageDialogService,
                ICommonDataService commonDataService,
                InitAppService initAppService
            ) : base(navigationService)
        {
            this._eventAggregator = eventAggregator;
            this._authenticationService = authenticationService;
            this._commonDataService = commonDataService;
            this._pageDialogService = pageDialogService;
            this._dataService = dataService;
            this._initAppService = initAppService;

            // New instances start with the NVTau box checked and the password masked.
            _IsCheckedNVTau = true;

            _isPassword = true;

            //Gán sự kiện cho button
            LoginCommand = new DelegateCommand(LoginCommandExecuted);
            LuuTKCommand = new DelegateCommand(OnLuuTKCommandExecuted);

            //Đăng ký Login Event để xử lý khi login có lỗi
            this._eventAggregator.GetEvent<LoginErrorEvent>().Subscribe(onLoginErrorEvent, ThreadOption.UIThread);
            //Đăng ký event show thông báo bắt buộc cập nhật ứng dụng
            this._eventAggregator.GetEvent<UpdateAppVersionEvent>().Subscribe(OnUpdateVersion, ThreadOption.UIThread);

            if (Settings.Current != null)
            {
                UserName = Settings.Current.UserName;
            }

            // Flips the field without its setter, then raises the three properties that depend on
            // it.
            ShowHideTapCommand = new Command(() =>
            {
                _isPassword = !_isPassword;
                RaisePropertyChanged("IsPassword");
                RaisePropertyChanged("IsNotPassword");
                RaisePropertyChanged("ShowHideIcon");

            });
        }
        #endregion

        #region OnNavigatedTo
        /// <summary>
        /// IsLoading stays true while the expired-session alert is open, so the login button stays
        /// hidden until it is dismissed.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            IsLoading = true;
            base.OnNavigatedTo(parameters);

            // If the parameter is absent, TryGetValue leaves IsRenewSession false, giving the
            // normal sign-in path.
            parameters.TryGetValue<bool>("IsRenewSession", out IsRenewSession);
            // The device ID is refreshed from the platform service every time this view is shown,
            // before any login uses it.
            Settings.Current.DeviceID = DependencyService.Get<IAssemblyInfoService>().GetDeviceID();

            if (IsRenewSession)
            {
                await this._pageDialogService.DisplayAlertAsync("Thông báo", "Phiên đăng nhập đã hết hạn. Vui lòng đăng nhập lại", "Đóng thông báo");
            }

            IsLoading = false;
        }
        #endregion

        #region Khai báo các proprties Command

        public string LoginColor
        {
            get
            {
                if (IsLoading)
                    return "#5c5c5d";
                else return "white";
            }

        }

        public bool IsShowLogin
        {
            get
            {
                return !_IsLoading;
            }
        }

        public bool LuuTK { get; set; }
        #endregion

        #region Thực thi LuuTKCommand
        public DelegateCommand LuuTKCommand { get; }

        private void OnLuuTKCommandExecuted()
        {
            LuuTK = !LuuTK;
            RaisePropertyChanged("LuuTK");
        }
        #endregion

        #region Thực thi Logincommand
        public DelegateCommand LoginCommand { get; }


        /// <summary>
        /// Both fields are checked before returning, so both error texts can appear at once. Any
        /// old Message is then cleared.
        /// </summary>
        private async void LoginCommandExecuted()
        {
            //Ẩn keyboard
            HidenKeyboard();
            var isOk = true;

            if (string.IsNullOrEmpty(_UserName))
            {
                _TaiKhoanMsg = "Chưa nhập tài khoản đăng nhập";
                RaisePropertyChanged("TaiKhoanMsg");
                isOk = false;
            }
            else
            {
                _TaiKhoanMsg = "";
                RaisePropertyChanged("TaiKhoanMsg");
            }

            if (string.IsNullOrEmpty(_Password))
            {
                _MatKhauMsg = "Chưa nhập mật khẩu đăng nhập";
                RaisePropertyChanged("MatKhauMsg");
                isOk = false;
            }
            else
            {
                _MatKhauMsg = "";
                RaisePropertyChanged("MatKhauMsg");
            }

            _Message = "";
            RaisePropertyChanged("IsShowMessage");
            RaisePropertyChanged("Message");

            //Nếu thông tintin đăng nhập có lỗi thì không cho login
            if (!isOk) return;

            //validate thành công thì Ẩn keyboard
            HidenKeyboard();

            // Kiểm tra trường hợp đăng nhập dành cho scheck map với môi trường prod
            // Nếu là môi trường prod (nhà ga), scheck yêu cầu đăng nhập với tài khoản demo
            if (_UserName.ToLower() == "hnodemo" && _Password.ToLower() == "<demo-password>")
            {
                // For the one account checked above, compared case-insensitively, production mode
                // is switched off and a fixed device ID replaces the real one before the login
                // request reads it.
                if(Configuration.product_env == true)
                {
                    Configuration.product_env = false;
                }
                Settings.Current.DeviceID = "<demo-device-id>";
            }

            IsLoading = true;
            // If a login is still running, this tap returns and leaves IsLoading true; the running
            // attempt is responsible for clearing it.
            if (LoginTask == null || (LoginTask != null && LoginTask.IsCompleted))
            {
                LoginTask = _authenticationService.LoginOld(_UserName, _Password, Settings.Current.DeviceID);
            }
            else return;

            var isLoginSuccess = await LoginTask;

            // A failed login only ends loading here; no message is set by this method.
            if (!isLoginSuccess)
            {
                IsLoading = false;
            }

            // Nếu đăng nhập lại thì không cần kiểm tra device và navigate
            else if(!IsRenewSession)
            {
                //Kiểm tra xem có cho đăng nhập vào k
                var CheckDevice = await _authenticationService.CheckDeviceAsync(new CheckDeviceInput() { DeviceKey = Settings.Current.DeviceID, ClientID = "MBanVe" });
                // StatusCode 0 with data is required. A non-zero device Status sends the user to
                // FirstTimeVerify with that status. Status 0 goes on to fetch ticket-gate data,
                // and any other outcome shows an alert and clears settings.
                if (CheckDevice.StatusCode == 0)
                {
                    if (CheckDevice.Data != null)
                    {
                        if (CheckDevice.Data.Status != 0)
                        {
                            NavigationParameters param = new NavigationParameters();
                            param.Add("status", CheckDevice.Data.Status);

                            IsLoading = false;
                            await _navigationService.NavigateAsync("FirstTimeVerify", param);
                            // Settings are cleaned after leaving, so a device that is not cleared
                            // does not keep the session just created.
                            _dataService.CleanSettings();
                            return;
                        }
                        else
                        {
                            // The gate data is needed later. Without StatusCode 0 and data,
                            // sign-in stops and settings are cleaned.
                            var gateInfo = await _authenticationService.GetTicketGateInfoAsync(new CheckDeviceInput { DeviceKey = Settings.Current.DeviceID });

                            if (gateInfo.StatusCode == 0 && gateInfo.Data != null)
                            {
                                Settings.Current.CuaVe = gateInfo.Data;
                            }
                            else
                            {
                                IsLoading = false;
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Có lỗi khi lấy thông tin cửa vé. Vui lòng kiểm tra lại đường truyền", "Đóng thông báo");
                                _dataService.CleanSettings();
                                return;
                            }
                        }
                    }
                    else
                    {
                        IsLoading = false;
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Có lỗi khi kiểm tra thông tin thiết bị đăng ký. Vui lòng kiểm tra lại.", "Đóng thông báo");
                        _dataService.CleanSettings();
                        return;
                    }
                }
                else
                {
                    IsLoading = false;
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Có lỗi khi kiểm tra thông tin thiết bị đăng ký. Vui lòng kiểm tra lại đường truyền.", "Đóng thông báo");
                    _dataService.CleanSettings();
                    return;
                }

                // If the saved profile's user differs from the one now signed in, cached common
                // data is cleared and a fresh profile is built. A missing saved profile compares
                // as null, so it counts as different unless UserName is null.
                if (Settings.Current.UserName != _dataService.GetSettings()?.UserProfile?.UserName)
                {
                    _commonDataService.ClearData();
                    Settings.Current.UserProfile = new NhanVienModel() { UserName = Settings.Current.UserName, TenNV = Settings.Current.UserFullName };
                }

                _dataService.SaveSettings();

                // This text stays as the version when no assembly info service is registered.
                string assemblyVersion = "không xác định";

                var assemblyInfoService = DependencyService.Get<IAssemblyInfoService>(DependencyFetchTarget.GlobalInstance);

                if (assemblyInfoService != null)
                {
                    assemblyVersion = assemblyInfoService.GetAssemblyVersion();
                }
                Settings.Current.CurrentVersion = assemblyVersion;

                // ReInitApp is started without awaiting it. Completion is signalled through
                // FinishInitAppTask, which is awaited next.
                _initAppService.ReInitApp();

                //Chờ cho đến khi init xong
                var isInitSuccess = await Settings.FinishInitAppTask.Task;
                if (isInitSuccess)
                {
                    if (Infra.Common.Helpers.Settings.NavigationService != null)
                    {
                        // The absolute path replaces the navigation stack with the main tabs. The
                        // booking-cache event is then published for listeners.
                        await Infra.Common.Helpers.Settings.NavigationService.NavigateAsync("/MainTabPage");
                        _eventAggregator.GetEvent<FinishGetBookingCacheEvent>().Publish(new BackGrndMsg("Finish_GetBookingCache", "lấy các booking từ cache", null));
                    }
                }
                else
                {
                    IsLoading = false;
                    // A completed TaskCompletionSource would return the same failed result at
                    // once, so a fresh one lets the next attempt wait for a new initialization.
                    Settings.FinishInitAppTask = new TaskCompletionSource<bool>();
                }
            }
            else
            {
                // Renewal path: waiting requests receive the new access token, and the field is
                // cleared so the next expiry creates a new renewal.
                DBApiAdapterBase.RenewTokenTask.SetResult(Settings.Current.AccessToken);
                DBApiAdapterBase.RenewTokenTask = null;
                _dataService.SaveSettings();
                if (Infra.Common.Helpers.Settings.NavigationService != null)
                {
                    await Infra.Common.Helpers.Settings.NavigationService.GoBackAsync();
                }
            }

        }
        #endregion

        #region onLoginErrorEvent
        /// <summary>
        /// Only messages containing the device-error text trigger a device check, and that check
        /// uses the stored ClientID. Whether or not it navigates, the message is shown and loading
        /// ends.
        /// </summary>
        private async void onLoginErrorEvent(string msg)
        {
            if (!string.IsNullOrEmpty(msg) && msg.Contains("Thông tin thiết bị không chính xác"))
            {
                var CheckDevice = await _authenticationService.CheckDeviceAsync(new CheckDeviceInput() { DeviceKey = Settings.Current.DeviceID, ClientID = Settings.Current.ClientID });
                if (CheckDevice.StatusCode == 0 && CheckDevice.Data != null && CheckDevice.Data.Status != 0)
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("status", CheckDevice.Data.Status);

                    await _navigationService.NavigateAsync("FirstTimeVerify", param);
                }
            }

            Message = msg;
            IsLoading = false;
        }
        #endregion

        #region Propterties cho login
        private string _TaiKhoanMsg;
        /// <summary>
        /// Read-only. LoginCommandExecuted writes the backing field and raises the notification
        /// itself.
        /// </summary>
        public string TaiKhoanMsg
        {
            get { return _TaiKhoanMsg; }
        }

        private string _MatKhauMsg;
        public string MatKhauMsg
        {
            get { return _MatKhauMsg; }
        }

        #endregion

        #region OnDestroy

        /// <summary>
        /// Drops the login-error handler. The update-version subscription made in the constructor
        /// is left in place.
        /// </summary>
        public override void Destroy()
        {
            this._eventAggregator.GetEvent<LoginErrorEvent>().Unsubscribe(onLoginErrorEvent);
            // A renewal closed without signing in (back key) hands back no token, so the waiting
            // requests end and the next expired one offers Login again.
            DBApiAdapterBase.RenewTokenTask?.TrySetResult(null);
            DBApiAdapterBase.RenewTokenTask = null;

        }

        /// <summary>
        /// Built fresh from the assembly info service on each read.
        /// </summary>
        public string version
        {
            get
            {
                var env = Configuration.product_env;
                return "Phiên bản " + DependencyService.Get<IAssemblyInfoService>().GetAssemblyVersion();
            }
        }

        /// <summary>
        /// With a required update, the single-button alert is followed by opening the store (when a
        /// URL exists) and then ending the process in every case. With an optional update, only the
        /// "Tải phiên bản mới" choice opens the store and ends the process; "Để sau" keeps the app
        /// running.
        /// </summary>
        private async void OnUpdateVersion(bool RequireUpdate)
        {
            if (RequireUpdate)
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo cập nhật ứng dụng", "Phiên bản ứng dụng hiện tại " + Infra.Common.Helpers.Settings.CurrentVersion + " đã hết hạn sử dụng.\nVui lòng tải phiên bản mới " + Infra.Common.Helpers.Settings.AppStoreVersion + " từ chợ ứng dụng.\nXin cảm ơn!", "Tải phiên bản mới");
                if (!string.IsNullOrEmpty(Infra.Common.Helpers.Settings.UpdateVersionURL))
                {
                    DependencyService.Get<IAssemblyInfoService>(DependencyFetchTarget.GlobalInstance).OpenAppStore(Infra.Common.Helpers.Settings.UpdateVersionURL);
                }
                Process.GetCurrentProcess().Kill();

            }
            else
            {
                var isDownload = await _pageDialogService.DisplayAlertAsync("Thông báo cập nhật ứng dụng", "Đã có phiên bản " + Infra.Common.Helpers.Settings.AppStoreVersion + " trên chợ ứng dụng (phiên bản hiện tại đang sử dụng: " + Infra.Common.Helpers.Settings.CurrentVersion + ") Vui lòng tải phiên bản mới để tránh gặp lỗi trong quá trình sử dụng.", "Tải phiên bản mới", "Để sau");
                if (isDownload)
                {
                    if (!string.IsNullOrEmpty(Infra.Common.Helpers.Settings.UpdateVersionURL))
                    {
                        DependencyService.Get<IAssemblyInfoService>(DependencyFetchTarget.GlobalInstance).OpenAppStore(Infra.Common.Helpers.Settings.UpdateVersionURL);
                    }
                    Process.GetCurrentProcess().Kill();
                }
            }
        }
        #endregion
    }
}
