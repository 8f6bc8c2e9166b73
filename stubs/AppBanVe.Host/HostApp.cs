// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Starting AppBanVe as 005's MainActivity.OnCreate does: screen size in device-independent
// units, the platform's services, then LoadApplication(new App(initializer)).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppBanVe.Host
{
    public static partial class HostRunner
    {
        public static Task StartApp() => Start(() =>
        {
            var app = System.Type.GetType("AppBanVe.App, AppBanVe", true);
            app.GetProperty("ScreenHeight")?.SetValue(null, (int)Screen.Bounds.Height);
            app.GetProperty("ScreenWidth")?.SetValue(null, (int)Screen.Bounds.Width);
            return (Application)Activator.CreateInstance(app, new object[] { new HostInitializer() });
        });
    }
}
