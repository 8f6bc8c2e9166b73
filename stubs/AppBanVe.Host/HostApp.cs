// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Starting AppBanVe as AppBanVe.Droid's MainActivity does (screen size in device-independent units,
// LoadApplication(new App(initializer)), soft input resize), and its back key handling.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;
using AppBanVe.Views;

namespace AppBanVe.Host
{
    public static partial class HostRunner
    {
        public static Task StartApp() => Start(() =>
        {
            App.ScreenHeight = (int)Screen.Bounds.Height;
            App.ScreenWidth = (int)Screen.Bounds.Width;
            ActivityBack = OnBackPressed;
            var app = new App(new HostInitializer());
            app.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            return app;
        });

        static long lastPress;

        /// <summary>
        /// MainActivity.OnBackPressed: nothing unless MainPage is the MainTabPage; without modal pages a
        /// first press only shows a toast and a second within 5 s goes on; ChiTietTau and DanhSachTau
        /// close through their GoBackCommand.
        /// </summary>
        static void OnBackPressed()
        {
            if (!(Application.Current.MainPage is MainTabPage tabPage)) return;
            var modals = tabPage.CurrentPage.Navigation.ModalStack;
            if (modals.Count == 0)
            {
                long now = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                if (now - lastPress > 5000)
                {
                    HostPlatform.Output?.Invoke("[host] toast: Ấn lần nữa để thoát");
                    lastPress = now;
                }
                else BaseBack();
                return;
            }
            try
            {
                var page = modals[modals.Count - 1];
                if (page is AppBanVe.TimVe.Views.ChiTietTau)
                    (page.BindingContext as AppBanVe.TimVe.ViewModels.ChiTietTauPageViewModel).GoBackCommand.Execute();
                else if (page is AppBanVe.TimVe.Views.DanhSachTau)
                    (page.BindingContext as AppBanVe.TimVe.ViewModels.DanhSachTauPageViewModel).GoBackCommand.Execute();
                else BaseBack();
            }
            catch (Exception)
            {
                BaseBack();
            }
        }
    }
}
