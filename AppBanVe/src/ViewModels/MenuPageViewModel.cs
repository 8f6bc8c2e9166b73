/*
 * Backs the side menu page with a fixed list of five items built in the constructor. The commands
 * route taps on those items. "app" items navigate by path, and the "Thu chi khác" entry is gated
 * on role G10. The "version" item counts taps and, on every fifth tap, shows the device ID with
 * the stored device log. After construction, an unawaited task waits for
 * Settings.FinishInitAppTask, then refreshes the avatar and staff-name bindings and re-enables
 * every item. Logout asks for confirmation, publishes DoLogout, and kills the process once the
 * logout cleanup task reports true.
 */
using AppBanVe.Common.Events;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Services;
using AppBanVe.Model;
using AppBanVe.VeBoSung.Services;
using Infra.Common.Services;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AppBanVe.ViewModels
{
    public class MenuPageViewModel: ChildBaseViewModel
    {
        private ICommonDataService _commonDataService;

        private string _userName;
        private List<Model.MenuItem> _menuItems;
        /// <summary>
        /// Counts taps on the version item. It is shared across taps and reset only after the log
        /// dialog has been shown.
        /// </summary>
        int counter = 0;
        

        public MenuPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IEventAggregator eventAggregator
            , ICommonDataService commonDataService, IVeBoSungService veBoSungServices):base(navigationService, eventAggregator, pageDialogService)
        {
            _pageDialogService = pageDialogService;
            _eventAggregator = eventAggregator;
            _commonDataService = commonDataService;
            _menuItems = new List<Model.MenuItem>();
            // This fallback text stays in the version title when no IAssemblyInfoService is
            // registered on the platform.
            string version = "không xác định";
            IAssemblyInfoService assemblyInfoService = Xamarin.Forms.DependencyService.Get<IAssemblyInfoService>();
            if (assemblyInfoService != null)
            {
                version = assemblyInfoService.GetAssemblyVersion();
            }
            MenuItems.Add(new Model.MenuItem()
                          {
                              ModuleName = "Authentication",
                              Enabled = true,
                              Code = "ChangePassword",
                              Title = "Đổi mật khẩu",
                              IconSource= "\uF13E",
                              NavigationPath= "ChangePassword",
                              Type="app"
                }    
            );


            // OnNavigateCommandExecuted recognises this entry by its exact Title, not its Code.
            // Changing the title therefore silently removes the role check.
            MenuItems.Add(new Model.MenuItem()
            {
                ModuleName = "Module",
                Title = "Thu chi khác",
                IconSource = "\uF53D",
                NavigationPath = "VeBoSungPage",
                Type = "app",
                Enabled=true
            }
            );

            MenuItems.Add(new Model.MenuItem()
            {
                ModuleName = "Module",
                Title = "Báo cáo thu chi khác",
                IconSource = "\uF200",
                NavigationPath = "BaoCaoThuChiPage",
                Type = "app",
                Enabled=true
            }
            );


            // Type "version" routes taps to the tap counter instead of navigation, so the empty
            // NavigationPath is never used.
            MenuItems.Add(new Model.MenuItem()
            {
                ModuleName = "Module",
                Title = "Phiên bản hiện tại: "+version,
                IconSource = "\uF126",
                NavigationPath = "",
                Type = "version",
                Enabled = true
            }
            );

            // Type "app" with an empty NavigationPath means tapping this item passes the
            // empty-path check and does nothing.
            MenuItems.Add(new Model.MenuItem()
            {
                ModuleName = "Module",
                Title = "Mã thiết bị: " + Settings.Current.DeviceID,
                IconSource = "\uF084",
                NavigationPath = "",
                Type = "app",
                Enabled = true
            }
            );

            NavigateCommand = new DelegateCommand<Model.MenuItem>(OnNavigateCommandExecuted);
            NavigateCommandProfile = new DelegateCommand(OnNavigateCommandProfile);
            LogoutCommand = new DelegateCommand(OnLogoutCommandExecuted);
            // The call is async void and not awaited, so the constructor returns before
            // initialisation finishes. Any later refresh happens whenever FinishInitAppTask
            // completes.
            onStartLoadFormEvent(false);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            HidenKeyboard();
        }

        public override void Destroy()
        {
        }

        async void onStartLoadFormEvent(bool msg)
        {
            // If the init task yields false, the method returns before raising any change
            // notifications.
            bool resultTask = await Settings.FinishInitAppTask.Task;
            if (!resultTask)
            {
                return;
            }
            // Avatar and StaffName compute their values from Settings on every get. Raising these
            // names makes bound views read them again once the profile is available.
            RaisePropertyChanged("Avatar");
            RaisePropertyChanged("StaffName");
            // Each item's Enabled change is announced explicitly so that bound menu rows refresh.
            foreach (Model.MenuItem item in MenuItems)
            {
                item.Enabled = true;
                item.RaisePropertyChange("Enabled");
            }
        }
        public DelegateCommand LogoutCommand { get; }

        public async void OnLogoutCommandExecuted()
        {
            // The action sheet returns the text of the tapped button, so the comparison below must
            // use exactly the destruction button's text.
            var result = await _pageDialogService.DisplayActionSheetAsync("Bạn có thực sự muốn đăng xuất và thoát khỏi ứng dụng?", "Đồng ý", "Hủy");
            if (result == "Đồng ý")
            {
                _eventAggregator.GetEvent<DoLogout>().Publish(true);
                // The process is killed only after subscribers to DoLogout finish clearing
                // resources and the shared task reports true. If it reports false, the app stays
                // open.
                if (await Settings.FinishClearResourceForLogoutTask.Task)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
        }

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        /// <summary>
        /// Only replacing the whole list raises PropertyChanged. Adding to or changing the List
        /// itself does not notify bindings.
        /// </summary>
        public List<Model.MenuItem> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }

        public DelegateCommand<Model.MenuItem> NavigateCommand { get; }
        public DelegateCommand NavigateCommandProfile { get; }

        private async void OnNavigateCommandExecuted(Model.MenuItem item)
        {
            if (item != null && item.Enabled)
            {
                if (item.Type == "app")
                {
                    if (item.Title == "Thu chi khác")
                    {
                        // Roles is a comma-separated string matched exactly, with no trimming. For
                        // example, "G01,G10" grants access, but "G01, G10" does not. A null or
                        // empty Roles value also gets the refusal alert.
                        if (!string.IsNullOrEmpty(Settings.Current.Roles))
                        {
                            string[] roles = Settings.Current.Roles.Split(',');
                            if (!roles.Contains("G10"))
                            {
                                await _pageDialogService.DisplayAlertAsync("Thông báo", "Tài khoản của bạn không có quyền vào chức năng thu chi khác. Xin cảm ơn", "Đồng ý");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.NavigationPath))
                                {
                                    await NavigateAsync(item.NavigationPath);
                                }
                            }
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo", "Tài khoản của bạn không có quyền vào chức năng thu chi khác. Xin cảm ơn", "Đồng ý");
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(item.NavigationPath))
                        {
                            await NavigateAsync(item.NavigationPath);
                        }
                    }
                }
                else if (item.Type == "version")
                {
                    // Counter starts at 0 and is checked before incrementing. Taps one to four
                    // raise it from 0 to 4, and the fifth tap sees 4 > 3, shows the log, and
                    // resets it to 0.
                    if (counter > 3)
                    {
                        string Message = Settings.Current.DeviceID;
                        List<LogData> lsLog = DeviceLog.GetLogData();
                        // A null log list makes this comparison false, so the null case falls
                        // through to the "not found" dialog, the same as an empty list.
                        if (lsLog?.Count > 0)
                        {
                            foreach (LogData log in lsLog)
                            {
                                Message += $"\n===================";
                                Message += "\n" + log.LogTime.ToString("dd/MM/yyyy HH:mm");
                                Message += $"\n" + log.LogMsg;
                            }
                            await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", Message, "Đóng thông báo");
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", Settings.Current.DeviceID + $"\n===================\nKhông tìm thấy lỗi nào", "Đóng thông báo");
                        }
                        counter = 0;
                    } else
                    {
                        counter++;
                    }
                    // IsBusy is cleared on every version tap, whether or not a dialog was shown.
                    IsBusy = false;
                }
            }
        }

        private void OnNavigateCommandProfile()
        {
            // Navigation is started but not awaited, so any failure is not observed here.
            NavigateAsync("AccountDetail");
        }
        public string Avatar
        {
            get
            {
                // A missing UserProfile passes null as the link, leaving MediaHelper to pick the
                // result using the "ic_anonimous" argument.
                return MediaHelper.GetImagePreviewLink(Settings.Current.UserProfile?.Avarta, "ic_anonimous");
            }
        }
        public string StaffName
        {
            get
            {
                // This returns null when no profile has been loaded yet.
                return Settings.Current.UserProfile?.TenNV;
            }
        }
    }
}
