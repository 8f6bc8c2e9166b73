using System.Threading.Tasks;
using AppBanVe.Authentication.ViewModels;
using AppBanVe.Authentication.Views;
using AppBanVe.Host;
using Xunit;

namespace AppBanVe.Tests
{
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
            Assert.Equal("", (await AppFixture.ViewModel<LoginViewModel>()).TaiKhoanMsg);
        }
    }
}
