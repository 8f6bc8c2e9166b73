// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// What Infra.Common.Droid's Initializer.InitService registers through DependencyService on Android, with this
// machine's counterparts, plus the photo services that Infra.PhotoCamera looks up there.
using Xamarin.Forms;

namespace AppBanVe.Host.Services
{
    public static class HostServices
    {
        public static void Register()
        {
            DependencyService.Register<AssemblyInfoService>();
            DependencyService.Register<Downloader>();
            DependencyService.Register<PreviewDocumentsService>();
            DependencyService.Register<ScreenshotService>();
            DependencyService.Register<ForceKeyboardDismissalService>();
            DependencyService.Register<KeyboardService>();
            DependencyService.Register<ClipboardService>();
            DependencyService.Register<LoggerService>();
            DependencyService.Register<ImageService>();
            DependencyService.Register<HEIC2JPEGConverter>();
            Screen.OnTop = HostCamera.OnTop;
        }
    }
}
