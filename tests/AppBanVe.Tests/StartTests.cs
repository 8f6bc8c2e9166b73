/*
 * Covers two starting pieces. One test opens the login page in the running app and checks its
 * validation message for an empty password. The other calls the API adapter against a throwaway
 * local web server and checks the status codes and events it produces for success, a server error
 * and a refused connection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppBanVe.Authentication.ViewModels;
using AppBanVe.Authentication.Views;
using AppBanVe.Host;
using Infra.Common.Adapter;
using Infra.Common.Events;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Prism.Events;
using Xunit;

namespace AppBanVe.Tests
{
    /// <summary>
    /// Joins the shared "app" collection, so these tests run with the same AppFixture as the other
    /// app tests.
    /// </summary>
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture app;
        public StartTests(AppFixture app) => this.app = app;

        [Fact]
        public async Task Login_page_with_its_view_model_and_empty_field_message()
        {
            await app.Reset();
            await AppFixture.Navigate("/Login");
            var page = await AppFixture.CurrentPage();
            Assert.IsType<Login>(page);
            Assert.IsType<LoginViewModel>(page.BindingContext);
            await HostRunner.Type("Tài khoản ...", "nvhanoi");
            await HostRunner.Type("Mật khẩu ...", "");
            await HostRunner.Tap("ĐĂNG NHẬP");
            Assert.Contains("Chưa nhập mật khẩu đăng nhập", await HostRunner.Show());
            // Only the password is empty, so the account message must stay empty.
            Assert.Equal("", (await AppFixture.ViewModel<LoginViewModel>()).TaiKhoanMsg);
        }

        [Fact]
        public async Task Adapter_reads_the_envelope_and_reports_server_and_network_faults()
        {
            // Port 0 lets the OS pick a free port; the real address is read from Urls after start.
            var web = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // The envelope carries StatusCode 0 and Data 7, which the adapter must surface as (0,
            // 7).
            web.MapPost("/ok", (HttpContext c) => Results.Text("{\"StatusCode\":0,\"Message\":\"\",\"Data\":7}", "application/json"));
            web.MapPost("/boom", () => Results.StatusCode(500));
            await web.StartAsync();
            var url = web.Urls.GetEnumerator();
            url.MoveNext();
            // eventAggregator is static and shared, so it is swapped for a fresh one and restored
            // in finally.
            var saved = DBApiAdapterBase.eventAggregator;
            var events = new List<int>();
            DBApiAdapterBase.eventAggregator = new EventAggregator();
            // The true argument keeps the lambda subscribers strongly referenced so they are not
            // dropped during the test.
            DBApiAdapterBase.eventAggregator.GetEvent<AppEvent>().Subscribe(e => events.Add(e.Action), true);
            DBApiAdapterBase.eventAggregator.GetEvent<ErrorMessageEvent>().Subscribe(e => events.Add(e.Action), true);
            try
            {
                var ok = await DBApiAdapterBase.MakeRequest1<int>(ResfulApiMethod.POST, url.Current + "/", "ok", new { }, "t", "u", "1");
                Assert.Equal((0, 7), (ok.StatusCode, ok.Data));
                var boom = await DBApiAdapterBase.MakeRequest1<int>(ResfulApiMethod.POST, url.Current + "/", "boom", new { }, "t", "u", "2");
                Assert.Equal(500, boom.StatusCode);
                // With the server stopped, the same URL refuses connections, which the adapter
                // reports as status -1.
                await web.StopAsync();
                var down = await DBApiAdapterBase.MakeRequest1<int>(ResfulApiMethod.POST, url.Current + "/", "ok", new { }, "t", "u", "3");
                Assert.Equal(-1, down.StatusCode);
                // Exactly these three actions, in this order, must have been published across the
                // three calls.
                Assert.Equal(new[] { AppEvent.ServerDisconnected, AppEvent.SystemError, AppEvent.NetworkDown }, events);
            }
            finally
            {
                DBApiAdapterBase.eventAggregator = saved;
            }
        }

    }
}
