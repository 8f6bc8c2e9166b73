using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AppBanVe.Authentication.ViewModels;
using AppBanVe.Authentication.Views;
using AppBanVe.Common.Events;
using AppBanVe.Host;
using AppBanVe.Initialization.ViewModels;
using AppBanVe.ViewModels;
using AppBanVe.Views;
using Infra.Common.Events;
using Prism.Events;
using Xamarin.Forms;
using Xunit;
using Settings = AppBanVe.Common.Helpers.Settings;

namespace AppBanVe.Tests
{
    /// <summary>
    /// Joining the "app" collection makes every test class share one AppFixture, which means one
    /// backend and one running app. Each test therefore starts from whatever screen and dialogs the
    /// previous test left, which is why the helpers call Reset or LoginOk first.
    /// </summary>
    [Collection("app")]
    public class AccountTests
    {
        readonly AppFixture app;
        public AccountTests(AppFixture app) => this.app = app;

        /// <summary>
        /// This is the aggregator the app stored in its resources, so publishing on it reaches the
        /// app's own subscribers as if app code had raised the event.
        /// </summary>
        static IEventAggregator Events => (IEventAggregator)Application.Current.Resources["eventAggregator"];
        /// <summary>
        /// The casts and First throw unless MainPage is the tab page holding a MenuPage, so call
        /// this only after LoginOk has waited for the tabs.
        /// </summary>
        static Task<MenuPageViewModel> Menu() => AppFixture.Ui(() =>
            (MenuPageViewModel)((MainTabPage)Application.Current.MainPage).Children.OfType<MenuPage>().First().BindingContext);

        async Task<string> LoginMessage()
        {
            // With the "as" cast and "== true", the condition is simply false while another page
            // is on top, so it keeps polling instead of throwing.
            await AppFixture.WaitUntil(() => (Screen.Leaf(Screen.Root()).BindingContext as LoginViewModel)?.IsShowMessage == true);
            return (await AppFixture.ViewModel<LoginViewModel>()).Message;
        }

        [Fact]
        public async Task Login_opens_main_tabs_with_the_staff_name_and_gate()
        {
            await app.LoginOk("nvhanoi");
            Assert.Equal("Nguyễn Văn An", (await Menu()).StaffName);
            Assert.Equal("HNO01", Settings.Current.CuaVe.MaCV);
            // The backend records the device the sign-in came from on the account.
            Assert.Equal("MBanVe", app.State.Account("nvhanoi").ThietBiID);
            // The tab switch is driven only by this event, and the wait below confirms the app
            // handled it.
            await AppFixture.Ui(() => Events.GetEvent<GoToMyTicketTabEvent>().Publish(new BackGrndMsg("x")));
            await AppFixture.WaitUntil(() => ((TabbedPage)Application.Current.MainPage).CurrentPage is AppBanVe.MyTicket.Views.MyTicketPage);
            // The error event shows a dialog whose text is the event's message.
            await AppFixture.Ui(() => Events.GetEvent<ErrorMessageEvent>().Publish(new AppEventData { Action = 99, Message = "Lỗi thử" }));
            Assert.Equal("Lỗi thử", (await AppFixture.Dialog()).Message);

            // a seller with no ticket gate is told so and can sign in again
            var account = app.State.Account("nvhanoi");
            // The real gate code is kept so the finally block can restore it; otherwise later
            // logins of this seller would be refused too.
            var maCV = account.MaCV;
            account.MaCV = "KHONG-CO";
            try
            {
                await app.Login("nvhanoi");
                Assert.Contains("cửa vé", (await AppFixture.Dialog()).Message);
                await AppFixture.Answer("Đóng thông báo");
                // After the dialog is closed, the login form is shown again, so the seller can
                // retry.
                Assert.True((await AppFixture.ViewModel<LoginViewModel>()).IsShowLogin);
            }
            finally { account.MaCV = maCV; }
        }

        /// <summary>
        /// Covers three refusals: a wrong password, a locked account, and an account without access
        /// to this app. Each expects the backend's exact message and that the app stays on Login.
        /// </summary>
        [Theory]
        [InlineData("nvhanoi", "sai-mat-khau", "Tài khoản hoặc mật khẩu không chính xác")]
        [InlineData("nvkhoa", AppFixture.Password, "Tài khoản đã bị khóa")]
        [InlineData("qlhanoi", "QuanLy@2024", "Tài khoản không có quyền truy cập vào ứng dụng này")]
        public async Task Refused_sign_in_shows_the_reason_on_Login(string user, string password, string message)
        {
            // Login only taps the button and does not wait, so LoginMessage does the waiting.
            await app.Login(user, password);
            Assert.Equal(message, await LoginMessage());
            Assert.IsType<Login>(await AppFixture.CurrentPage());
        }

        [Fact]
        public async Task Unregistered_device_goes_to_FirstTimeVerify_and_is_reported()
        {
            // This is the record for the device id the fixture sets in APPBANVE_DEVICE_ID. Status
            // 2 sends the app to FirstTimeVerify, and the finally block sets it back to 0 so other
            // tests can sign in.
            var device = app.State.Device("APPBANVE-HOST-01");
            device.Status = 2;
            try
            {
                await app.Login("nvhanoi");
                await AppFixture.WaitUntil(() => Screen.Leaf(Screen.Root()) is FirstTimeVerify);
                var vm = await AppFixture.ViewModel<FirstTimeVerifyViewModel>();
                // The verify view model carries the backend's status, description and device name
                // unchanged.
                Assert.Equal(2, vm.Status);
                Assert.Contains("đăng ký thiết bị", vm.MoTa);
                Assert.Equal("Máy bán vé Hà Nội 01", vm.DeviceName);
            }
            finally { device.Status = 0; }
        }

        [Fact]
        public async Task Expired_token_opens_Login_and_the_call_is_retried_with_the_new_token()
        {
            await app.LoginOk("nvhanoi");
            // Clearing the backend's tokens under its Sync lock invalidates the saved access
            // token, so the next authorised call is refused as expired.
            lock (app.State.Sync) app.State.Tokens.Clear();
            // The call runs on the thread pool because it does not finish until the user signs in
            // again; awaiting it here would block the test.
            var call = Task.Run(() => Modules.Authentication.Adapter.DatabaseApiAdapter.GetNhanVienByUserNameAsync("nvhanoi", Settings.Current.AccessToken));
            Assert.Contains("Phiên đăng nhập đã hết hạn", (await AppFixture.Dialog()).Message);
            await AppFixture.Answer("Đóng thông báo");
            // The call is still pending after the dialog closes, which shows the adapter holds the
            // request through re-login rather than failing it.
            Assert.False(call.IsCompleted);
            await HostRunner.Type("Mật khẩu ...", AppFixture.Password);
            await HostRunner.Tap("ĐĂNG NHẬP");
            // The 20-second bound makes a retry that never ends fail the test instead of hanging
            // it. StatusCode 0 and the staff name show the retry used the new token.
            var rs = await call.WaitAsync(TimeSpan.FromSeconds(20));
            Assert.Equal(0, rs.StatusCode);
            Assert.Equal("Nguyễn Văn An", rs.Data.TenNV);
            await AppFixture.WaitUntil(() => !(Screen.Leaf(Screen.Root()) is Login));
        }

        // The app started as a program of its own on a data folder (the app may end its own process): exit code and screens.
        static async Task<(int, string)> Run(string data, string commands)
        {
            // Redirected, UTF-8 standard output lets the Vietnamese screen text be compared
            // exactly. The host reads its commands from standard input.
            var start = new ProcessStartInfo("dotnet", "AppBanVe.Host.dll") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            // Only the data folder is overridden. The other APPBANVE_* variables set by the
            // fixture are copied into the child's environment, so it talks to the same in-process
            // backend.
            start.Environment["APPBANVE_DATA"] = data;
            using var host = Process.Start(start);
            // Closing input after all commands gives the host end of input once the last command
            // is read.
            await host.StandardInput.WriteAsync(commands);
            host.StandardInput.Close();
            // Output is read before waiting for exit, so a full pipe cannot stall the child while
            // the test waits.
            var screen = host.StandardOutput.ReadToEndAsync();
            // After 60 seconds the whole process tree is killed, so the test does not hang.
            if (!host.WaitForExit(60000)) host.Kill(true);
            return (host.ExitCode, await screen);
        }

        // A fresh start (every module starts) goes to Login, one with a saved session to the tabs.
        [Fact]
        public async Task Start_with_a_newer_store_version_shows_the_expiry_on_Login_and_UpdateVersion_after_the_tabs()
        {
            // Signing in first leaves a saved session in the in-process app's cache folder.
            await app.LoginOk();
            var (data, saved) = (Path.Combine(app.DataDir, "cache"), Path.Combine(app.DataDir, "saved"));
            // Each cached file is copied to the same relative path under "saved", giving a second
            // data folder that starts with a session. The "new" folder does not exist yet, so a
            // run on it starts fresh.
            foreach (var f in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
                File.Copy(f, Directory.CreateDirectory(Path.GetDirectoryName(saved + f.Substring(data.Length))).FullName + f.Substring(f.LastIndexOf('/')));
            var shipped = app.State.StoreVersion;
            // A store version above the app's 1.0.0 triggers the expiry check. The finally block
            // restores the shipped version for other tests.
            app.State.StoreVersion = "2.0";
            try
            {
                // A fresh start reaches Login, which shows the expiry. "wait" holds the host until
                // that text appears.
                Assert.Contains("Phiên bản ứng dụng hiện tại 1.0.0 đã hết hạn sử dụng", (await Run(Path.Combine(app.DataDir, "new"), "wait hết hạn\nquit\n")).Item2);
                // A start with the saved session reaches the tabs and then UpdateVersion, which
                // shows the store's version.
                Assert.Contains("Phiên bản trên kho ứng dụng: 2.0", (await Run(saved, "wait kho ứng dụng\nquit\n")).Item2);
            }
            finally { app.State.StoreVersion = shipped; }
        }

        [Fact]
        public async Task Change_password_checks_then_changes_it_on_the_server()
        {
            await app.LoginOk("nvsaigon");
            await AppFixture.Navigate("ChangePassword");
            var vm = await AppFixture.ViewModel<ChangePasswordViewModel>();
            // Sets the three fields and runs OkCommand on the UI thread, then returns the dialog's
            // message. For a dialog without a message, it returns its buttons joined by "|", so
            // the confirmation step can be recognised by its "Tiếp tục" button.
            async Task<string> Ok(string old, string pw, string confirm)
            {
                await AppFixture.Ui(() => { vm.Password = old; vm.NewPassword = pw; vm.ConfirmPassword = confirm; vm.OkCommand.Execute(); });
                var d = await AppFixture.Dialog();
                return d.Message ?? string.Join("|", d.Buttons);
            }
            // A confirmation that differs from the new password is refused before any server call.
            Assert.Contains("Xác nhận mật khẩu chưa chính xác", await Ok(AppFixture.Password, "MoiMoi1", "MoiMoi2"));
            await AppFixture.Answer("Đồng ý");
            // A three-character password fails the 6-character rule.
            Assert.Contains("6 ký tự", await Ok(AppFixture.Password, "abc", "abc"));
            await AppFixture.Answer("Đồng ý");
            Assert.Contains("Tiếp tục", await Ok(AppFixture.Password, "MoiMoi1", "MoiMoi1"));
            // Dismissing the confirmation without a button leaves the server's password unchanged,
            // as the next assertion shows.
            await AppFixture.Answer(null);
            Assert.Equal(AppFixture.Password, app.State.Account("nvsaigon").Password);
            Assert.Contains("Tiếp tục", await Ok(AppFixture.Password, "MoiMoi1", "MoiMoi1"));
            await AppFixture.Answer("Tiếp tục");
            Assert.Equal("Thay đổi mât khẩu thành công", (await AppFixture.Dialog()).Message);
            Assert.Equal("MoiMoi1", app.State.Account("nvsaigon").Password);
            // The password is put back directly in the backend state, so every later login with
            // AppFixture.Password still works.
            app.State.Account("nvsaigon").Password = AppFixture.Password;
            await AppFixture.Answer("Đóng thông báo");
            await AppFixture.WaitUntil(() => !(Screen.Leaf(Screen.Root()) is ChangePassword));
        }

        [Fact]
        public async Task Profile_save_checks_the_phone_and_updates_the_server()
        {
            await app.LoginOk("nvhanoi");
            await AppFixture.Navigate("AccountDetail");
            var vm = await AppFixture.ViewModel<AccountDetailViewModel>();
            // An empty phone is not refused: saving goes straight to the confirmation question,
            // which is declined with "Thoát".
            await AppFixture.Ui(() => { vm.UserProfile.DienThoai = null; vm.SaveCommand.Execute(); });
            Assert.Contains("Bạn có chắc chắn muốn cập nhật", (await AppFixture.Dialog()).Message);
            await AppFixture.Answer("Thoát");
            // A malformed phone is refused before the confirmation question appears.
            await AppFixture.Ui(() => { vm.UserProfile.DienThoai = "09ab"; vm.SaveCommand.Execute(); });
            Assert.Contains("số điện thoại chưa đúng định dạng", (await AppFixture.Dialog()).Message);
            await AppFixture.Answer("Đồng ý");
            // A valid phone first shows the confirmation, which is accepted, and then the success
            // message.
            await AppFixture.Ui(() => { vm.UserProfile.DienThoai = "0911222333"; vm.SaveCommand.Execute(); });
            await AppFixture.Dialog();
            await AppFixture.Answer("Đồng ý");
            Assert.Equal("Cập nhật thông tin tài khoản thành công.", (await AppFixture.Dialog()).Message);
            Assert.Equal("0911222333", app.State.Account("nvhanoi").DienThoai);
            // Reset closes the leftover dialog. The new phone number stays in the backend.
            await app.Reset();
        }

        [Fact]
        public async Task Avatar_from_the_gallery_is_uploaded_and_its_link_shown()
        {
            using (var img = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(64, 48))
                await SixLabors.ImageSharp.ImageExtensions.SaveAsPngAsync(img, Path.Combine(app.Gallery, "avatar.png"));
            await app.LoginOk("nvhanoi");
            await AppFixture.Navigate("AccountDetail");
            var vm = await AppFixture.ViewModel<AccountDetailViewModel>();
            // The backend's file count is taken before the pick, so the upload shows up as exactly
            // one more file.
            int files = app.State.Files.Count;
            await AppFixture.Ui(() => vm.PickPhotoCommand.Execute());
            await AppFixture.Dialog();
            // The photo source dialog is answered with the gallery option.
            await AppFixture.Answer("Thư viện");
            await AppFixture.WaitUntil(() => !string.IsNullOrEmpty(vm.UserProfile.Avarta));
            // The profile's stored value is checked for being set, while the view model's Avartar
            // must be a full link under the backend's files/ path.
            Assert.StartsWith(app.Server + "files/", vm.Avartar);
            Assert.Equal(files + 1, app.State.Files.Count);
            // The uploaded file must be downloadable from that link.
            using (var http = new HttpClient())
                Assert.True((await http.GetAsync(vm.Avartar)).IsSuccessStatusCode);
        }

        [Fact]
        public async Task Menu_gates_receipts_by_role_G10()
        {
            await app.LoginOk("nvsaigon");
            var menu = await Menu();
            // The seller nvsaigon lacks the needed role, so choosing "Thu chi khác" shows a
            // refusal. The same choice by nvhanoi opens VeBoSungPage.
            await AppFixture.Ui(() => menu.NavigateCommand.Execute(menu.MenuItems.First(i => i.Title == "Thu chi khác")));
            Assert.Contains("không có quyền", (await AppFixture.Dialog()).Message);
            await app.LoginOk("nvhanoi");
            menu = await Menu();
            await AppFixture.Ui(() => menu.NavigateCommand.Execute(menu.MenuItems.First(i => i.Title == "Thu chi khác")));
            await AppFixture.WaitUntil(() => Screen.Leaf(Screen.Root()) is AppBanVe.VeBoSung.Views.VeBoSungPage);
        }

        [Fact]
        public async Task Logout_asks_then_drops_the_session_and_ends_the_app()
        {
            // The test runs in its own process and data folder because confirming logout ends the
            // app.
            var logout = Path.Combine(app.DataDir, "logout");
            // The script signs in, opens the menu, cancels one logout with Hủy, then confirms a
            // second.
            var (code, output) = await Run(logout, "type \"Tài khoản ...\" nvhanoi\ntype \"Mật khẩu ...\" " + AppFixture.Password
                + "\ntap ĐĂNG NHẬP\ntap Menu\ntap ic_logout\ntap Hủy\ntap ic_logout\ntap Đồng ý\n");
            // The transcript echoes each command, so this shows the confirming tap was reached.
            Assert.Contains("> tap Đồng ý", output);
            Assert.NotEqual(0, code);
            // A second run on the same folder, with no commands, lands on Login, so the saved
            // session was dropped.
            Assert.Contains("== Login", (await Run(logout, "")).Item2);
        }
    }
}
