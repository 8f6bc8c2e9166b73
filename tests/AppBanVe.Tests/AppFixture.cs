// Shared test fixture: the backend stand-in in-process on a free loopback port and the app started once on the
// host stand-in, with helpers that act as the user does (UI thread, current page, waiting, login, navigation, dialogs).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Threading.Tasks;
using AppBanVe.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppBanVe.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }

    public class AppFixture : IAsyncLifetime
    {
        public const string Password = "BanVe@2024";
        public const string Mobile = "0912000111";
        public WebApplication Backend { get; private set; }
        /// <summary>The backend stand-in's state (accounts, devices, tokens, files...).</summary>
        public AppBanVe.Backend.State State => Backend.Services.GetRequiredService<AppBanVe.Backend.State>();
        public string Server { get; private set; }
        public string DataDir { get; private set; }
        /// <summary>The gallery stand-in's folder (env APPBANVE_GALLERY).</summary>
        public string Gallery => Path.Combine(DataDir, "gallery");

        public async Task InitializeAsync()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = $"http://127.0.0.1:{port}/";
            DataDir = Directory.CreateTempSubdirectory("appbanve-tests-").FullName;
            Directory.CreateDirectory(Gallery);
            Environment.SetEnvironmentVariable("APPBANVE_SERVER", Server);
            Environment.SetEnvironmentVariable("APPBANVE_DATA", Path.Combine(DataDir, "cache"));
            Environment.SetEnvironmentVariable("APPBANVE_STORAGE", Path.Combine(DataDir, "storage"));
            Environment.SetEnvironmentVariable("APPBANVE_GALLERY", Gallery);
            Environment.SetEnvironmentVariable("APPBANVE_DEVICE_ID", "APPBANVE-HOST-01");
            Backend = AppBanVe.Backend.BackendServer.Build(new[] { "--urls", Server.TrimEnd('/') }, Path.Combine(AppContext.BaseDirectory, "data.json"));
            await Backend.StartAsync();
            HostPlatform.Output = _ => { };
            await HostRunner.StartApp();
        }

        public async Task DisposeAsync()
        {
            await Backend.StopAsync();
        }

        public static Task<T> Ui<T>(Func<T> f) => HostPlatform.Run(f);
        public static Task Ui(Action a) => HostPlatform.Run(a);
        public static Task Ui(Func<Task> f) => HostPlatform.Run(f);

        /// <summary>The page the user sees: the top popup, else the leaf of the top modal page or MainPage.</summary>
        public static async Task<Page> CurrentPage()
        {
            await HostRunner.Settle();
            return await Ui(() => PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Screen.Leaf(Screen.Root()));
        }

        public static async Task<T> ViewModel<T>() where T : class => (await CurrentPage()).BindingContext as T
            ?? throw new InvalidOperationException("the current page's view model is not " + typeof(T).Name + ":\n" + await HostRunner.Show());

        /// <summary>Waits until the condition (checked on the UI thread) holds; fails with the screen.</summary>
        public static async Task WaitUntil(Func<bool> condition, double seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!await Ui(condition))
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("condition not met; screen:\n" + await HostRunner.Show()
                    + string.Concat(HostPlatform.Errors.Select(e => "\nfault: " + e)));
                await Task.Delay(50);
            }
        }

        /// <summary>The open dialog on top (waits for one).</summary>
        public static async Task<HostDialog> Dialog(double seconds = 20)
        {
            await WaitUntil(() => HostPlatform.Dialogs.Count > 0, seconds);
            return HostPlatform.Dialogs.Last();
        }

        public static Task Answer(string button) => HostRunner.Answer(button);

        /// <summary>Navigates from the page the user sees ("/Name" replaces the main page).</summary>
        public static async Task Navigate(string name, INavigationParameters parameters = null)
        {
            await HostRunner.Settle();
            var result = await HostPlatform.Run(() => Infra.Common.Helpers.Settings.NavigationService.NavigateAsync(name, parameters ?? new NavigationParameters()));
            if (!result.Success) throw result.Exception;
            await HostRunner.Settle();
        }

        /// <summary>Closes dialogs and popups and forgets earlier UI-thread faults.</summary>
        public async Task Reset()
        {
            foreach (var d in HostPlatform.Dialogs.Reverse()) await Ui(() => d.Answer(null));
            while (await Ui(() => PopupNavigation.Instance.PopupStack.Count) > 0) await Ui(() => PopupNavigation.Instance.PopAsync());
            HostPlatform.ClearErrors();
            await HostRunner.Settle();
        }

        /// <summary>Opens Login, types the account and taps the login button.</summary>
        public async Task Login(string user, string password = Password)
        {
            await Reset();
            await Navigate("/Login");
            await HostRunner.Type("Tài khoản ...", user);
            await HostRunner.Type("Mật khẩu ...", password);
            await HostRunner.Tap("ĐĂNG NHẬP");
        }

        /// <summary>Signs in and waits for the main tabs.</summary>
        public async Task LoginOk(string user = "nvhanoi")
        {
            await Login(user);
            await WaitUntil(() => Application.Current.MainPage is AppBanVe.Views.MainTabPage && Common.Helpers.Settings.Current.UserProfile?.TenNV != null);
        }

        /// <summary>A sale of n seats by the signed-in user at the backend (hold, save, issue when paid); its booking code.</summary>
        public async Task<string> Sell(int n, bool pay)
        {
            var http = new HttpClient { BaseAddress = new Uri(Server) };
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + Common.Helpers.Settings.Current.AccessToken);
            async Task<JToken> Post(string path, object body)
            {
                var j = JObject.Parse(await (await http.PostAsJsonAsync(path, body)).Content.ReadAsStringAsync());
                return (int)j["StatusCode"] == 0 ? j["Data"] : throw new Exception(path + ": " + j);
            }
            var tk = await Post("banve/api/MuaVe/TimKiemTau", new { MaGaDi = "HNO", MaGaDen = "DNA", NgayDi = DateTime.Today.AddDays(6) });
            string code = (string)tk["BookingCode"];
            int tau = (int)tk["ListTau"][0]["Id"];
            var cho = await Post("banve/api/MuaVe/TimKiemChoByToaXe", new { BookingCode = code, DMTauId = tau, DMToaVLId = 2 });
            var seats = cho["ChoChinhs"].Where(x => (int)x["Status"]["Status"] == 3).Take(n).ToList();
            foreach (var x in seats)
                await Post("banve/api/MuaVe/XinVe", new { TicketId = (long)x["TicketId"], BookingCode = code, DMTauId = tau, DMToaVLId = 2, DMChoVLId = (int)x["Id"] });
            await Post("banve/api/MuaVe/SaveBookings", new
            {
                BookingPerson = new { BookingCode = code, HoTen = "Tran Van Binh", SoGiayTo = "012345678", Mobile },
                HanhKhachs = seats.Select(x => new { TicketId = (long)x["TicketId"], DMTauId = tau, MaPT = 1, HoTen = "Le Thi Hoa", SoGiayTo = "0123" }),
            });
            if (pay) await Post("banveold/api/BanVe/XuatVeWeb", new { BookingCode = code, HinhThucThanhToan = 1 });
            return code;
        }
    }
}
