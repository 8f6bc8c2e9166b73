using Android.App;
using Android.OS;
using Infra.Common.Droid;
using Infra.PhotoCamera.Droid;
using Infra.PhotoCamera.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace AppBanVe.Droid
{
    /// <summary>
    /// The platform's part of the app's start: the Android services through DependencyService
    /// (012's Initializer, the image resizing and HEIC reading that 014's MediaFile looks up) and
    /// the gallery into the container (MediaService needs it).
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public AndroidInitializer(Activity activity, Bundle bundle)
        {
            Initializer.InitService(activity, bundle);
            DependencyService.Register<ImageService>();
            DependencyService.Register<HEIC2JPEGConverter>();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            Initializer.RegisterTypes(containerRegistry);
            containerRegistry.RegisterSingleton<IMediaPickerService, MediaPickerService>();
        }
    }
}
