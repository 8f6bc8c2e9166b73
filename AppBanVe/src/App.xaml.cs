/*
 * Prism application entry point that wires startup, module loading and app lifecycle timers. On
 * start it resolves the shared event aggregator and hands it to XAML resources and the API adapter
 * base. It then optionally checks the app version in the background, configures a Flurl client and
 * subscribes session renewal to a Login navigation. Finally it attempts a login and routes either
 * to Login or to MainTabPage, followed by data initialization. OnSleep stops the two booking
 * timers held in Settings, and OnResume recomputes the remaining hold time before restarting them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Unity;
using Prism.Ioc;
using AppBanVe.Report;
using AppBanVe.Initialization;
using Modules.Initialize.Events;
using Infra.Common.Adapter;
using System.Net.Http;
using Infra.Common.Services;
using Infra.Common.Config;
using AppBanVe.Common;
using AppBanVe.TimVe;
using Prism;
using AppBanVe.Notification;
using AppBanVe.Authentication;
using AppBanVe.Authentication.Services;
using Infra.Common.Form;
using AppBanVe.MyTicket;
using AppBanVe.VeBoSung;
using AppBanVe.Initialization.Services;
using Flurl.Http;
using AppBanVe.Views;
using AppBanVe.ViewModels;
using Infra.Common.Events;
using AppBanVe.CheckOut;
using Prism.Navigation;
using Prism.Events;
using Xamarin.Forms;
using DependencyService = Xamarin.Forms.DependencyService;
using AppBanVe.Common.Helpers;
using System.Timers;
using Prism.Services;
using AppBanVe.Common.Models;
using Prism.Modularity;

namespace AppBanVe
{
    public partial class App : PrismApplication
    {
        private Timer _timer { get; set; }
        private IPageDialogService _pageDialogService { get; set; }
        
        /* 
        * The Xamarin Forms XAML Previewer in Visual Studio uses System.Activator.CreateInstance.
        * This imposes a limitation in which the App class must have a default constructor. 
        * App(IPlatformInitializer initializer = null) cannot be handled by the Activator.
        */
        public App() : this(null) { }

        public App(IPlatformInitializer initializer) : base(initializer)
        {
           
        }

        /// <summary>
        /// Uses the as operator, so it yields null rather than throwing when the running
        /// application is not this App type.
        /// </summary>
        public static new App Current => Xamarin.Forms.Application.Current as App;

        //Screen height for Popup box
        public static int ScreenHeight { set; get; }

        //Screen width for Popup box
        public static int ScreenWidth { set; get; }

        protected override async void OnInitialized()
        {
            // Must run first so the XAML resource dictionary exists before the aggregator is added
            // to it below.
            InitializeComponent();

            var _eventAggregator =
                 Container.Resolve<IEventAggregator>();
            // Exposes the aggregator to XAML under the key "eventAggregator".
            Resources.Add("eventAggregator", _eventAggregator);
            // Stored in a static field so adapter code created outside the container can publish
            // events through the same aggregator instance.
            DBApiAdapterBase.eventAggregator = _eventAggregator;

            //check version
            if (Configuration.product_env)
            {
                // Runs on the thread pool so the version check does not hold up startup. The
                // result is published only when an update URL has been set.
                Task.Run(() =>
                {
                    Boolean versionLatest = DependencyService.Get<IAssemblyInfoService>().IsLatestVersion();
                    if (Infra.Common.Helpers.Settings.UpdateVersionURL != null)
                    {
                        // Publishes from a background thread; subscribers registered with
                        // ThreadOption.UIThread, such as the one below, receive it on the UI
                        // thread.
                        _eventAggregator.GetEvent<UpdateAppVersionEvent>()
                        .Publish(versionLatest);
                    }
                });
            }

            //khởi tạo config cho KhuyenMai api
            FlurlHttp.ConfigureClient(Configuration.KhuyenMai_api, cli =>
                cli.Settings.HttpClientFactory = new Flurl.Http.Configuration.DefaultHttpClientFactory());

            //subscript sự kiện renew tocken để login lại
            _eventAggregator.GetEvent<RenewTockenEvent>().Subscribe(async (mes) =>
            {
                // IsRenewSession true tells the Login page that this is a re-login after the
                // session expired, unlike the false value passed at first start.
                var parameters = new NavigationParameters()
                {
                    { "IsRenewSession", true }
                };
                // The navigation service is read from Settings, so nothing happens if no page has
                // stored it yet.
                if (Infra.Common.Helpers.Settings.NavigationService != null)
                {
                    await Infra.Common.Helpers.Settings.NavigationService.NavigateAsync("Login", parameters);
                }    
            }, Prism.Events.ThreadOption.UIThread);

            // The login call is synchronous and returns only a bool. A false result means there is
            // no usable session, so the user is sent to Login.
            bool result = Container.Resolve<IAuthenticationService>().doLogin();
            if (result == false)
            {
                var parameters = new NavigationParameters()
                {
                    { "IsRenewSession", false }
                };
                // The leading slash makes this an absolute navigation, which replaces the whole
                // navigation stack with the Login page.
                await NavigationService.NavigateAsync("/Login", parameters);
            }
            else
            {
                //phiên bản hết hạn: không có trang Login nên mở trang cập nhật
                _eventAggregator.GetEvent<UpdateAppVersionEvent>().Subscribe(async (requireUpdate) =>
                {
                    // Only a true payload navigates; a false payload leaves the current page in
                    // place. This subscription is registered only on the logged-in path.
                    if (requireUpdate)
                    {
                        await NavigationService.NavigateAsync("/UpdateVersion", new NavigationParameters() { { "tracking_url", Infra.Common.Helpers.Settings.UpdateVersionURL } });
                    }
                }, Prism.Events.ThreadOption.UIThread);
                // Absolute navigation resets the stack to the main tab page before the data
                // services start.
                await NavigationService.NavigateAsync("/MainTabPage");

                //Lần lượt thực hiện các service lấy dữ liệu
                Container.Resolve<IInitAppService>().ReInitApp();
            }

        }

        /// <summary>
        /// Only these three pages are registered here; every other page is expected to come from
        /// the modules added in ConfigureModuleCatalog.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)  
        {
            containerRegistry.RegisterForNavigation<Xamarin.Forms.NavigationPage>("Navigation");
            containerRegistry.RegisterForNavigation<MainTabPage, MainTabPageViewModel>("MainTabPage");
            containerRegistry.RegisterForNavigation<MenuPage, MenuPageViewModel>("Menu");
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // WhenAvailable makes Prism initialize each module at startup, so their registrations
            // exist before OnInitialized navigates.
            moduleCatalog.AddModule<Infra.Common.Form.CommonModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<ReportModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<TimVeModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<NotificationModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<AppBanVe.Common.CommonModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<MyTicketModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<CheckOutModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<VeBoSungModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<InitAppModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<AuthenticationModule>(InitializationMode.WhenAvailable);
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            // Each timer is checked for null and for Enabled, so a timer that was never created or
            // is already stopped is skipped.
            if (Settings.TimerDuration != null && Settings.TimerDuration.Enabled)
            {
                Settings.TimerDuration.Enabled = false;
                Settings.TimerDuration.Stop();
            }
            if (Settings.TimerUpdateGUIBooking != null && Settings.TimerUpdateGUIBooking.Enabled)
            {
                Settings.TimerUpdateGUIBooking.Enabled = false;
                Settings.TimerUpdateGUIBooking.Stop();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // The hold-time recomputation runs only when the duration timer exists; missing
                // ticket lists are replaced with empty ones so the Concat below cannot fail on
                // null.
                if (Settings.TimerDuration != null)
                {
                    if (Settings.DanhSachVeXinChieuDi == null)
                    {
                        Settings.DanhSachVeXinChieuDi = new ObservableCollection<DMLoaiChoVatLy>();
                    }
                    if (Settings.DanhSachVeXinChieuVe == null)
                    {
                        Settings.DanhSachVeXinChieuVe = new ObservableCollection<DMLoaiChoVatLy>();
                    }
                    // Merges outbound and return held tickets and takes the one with the smallest
                    // Status.Duration. FirstOrDefault gives null when both lists are empty.
                    var vexin = Settings.DanhSachVeXinChieuDi.Concat(Settings.DanhSachVeXinChieuVe).OrderBy(x => x.Status.Duration)
                        .FirstOrDefault();
                    if (vexin == null)
                    {
                        Settings.Duration = 0;
                    }
                    else
                    {
                        // Remaining seconds until the hold expires, measured from now. For
                        // example, a hold ending 90 seconds from now gives 90, and a hold that has
                        // already passed gives a negative value.
                        Settings.Duration = (int)(vexin.ThoiHanGiuVe - DateTime.Now).TotalSeconds;
                    }
                    Settings.TimerDuration.Enabled = true;
                    Settings.TimerDuration.Start();

                }
                // The GUI booking timer is restarted independently of whether the duration timer
                // exists.
                if (Settings.TimerUpdateGUIBooking != null)
                {
                    Settings.TimerUpdateGUIBooking.Enabled = true;
                    Settings.TimerUpdateGUIBooking.Start();
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
