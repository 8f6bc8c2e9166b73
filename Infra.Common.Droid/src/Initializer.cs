/*
 * Prepares Android services for a Xamarin.Forms app. InitService keeps the given activity,
 * initializes Xamarin.Essentials and the current-activity plugin with it, then registers Android
 * implementations with DependencyService.
 */
using Android.App;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.CurrentActivity;
using Infra.Common.Droid.Services;
using Android.OS;

namespace Infra.Common.Droid
{
    public static class Initializer
    {
        /// <summary>
        /// Holds the activity last passed to InitService and stays null until it runs.
        /// </summary>
        public static Activity CurrentContext { get; private set; }

        public static void InitService(Activity activity, Bundle bundle)
        {
            CurrentContext = activity;
            Platform.Init(activity, bundle);
            CrossCurrentActivity.Current.Init(activity, bundle);
            // These registrations must happen before shared code resolves the services through
            // DependencyService.
            DependencyService.Register<AssemblyInfoService>();
            DependencyService.Register<AndroidDownloader>();
            DependencyService.Register<PreviewDocumentsService>();
            DependencyService.Register<ScreenshotService>();
            DependencyService.Register<AndroidForceKeyboardDismissalService>();
            DependencyService.Register<KeyboardService>();
            DependencyService.Register<ClipboardService>();
            DependencyService.Register<LoggerService>();
        }

        /// <summary>
        /// Registers nothing with the Prism container.
        /// </summary>
        public static void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {

        }
    }
}
