// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// The platform initializer handed to App (Android's AndroidInitializer): the platform's services
// through DependencyService, and the gallery into the container (CommonModule registers MediaService on it).
using AppBanVe.Host.Services;
using Infra.PhotoCamera.Services;
using Prism;
using Prism.Ioc;

namespace AppBanVe.Host
{
    public class HostInitializer : IPlatformInitializer
    {
        public HostInitializer()
        {
            HostPlatform.Init();
            HostServices.Register();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IMediaPickerService, MediaPickerService>();
        }
    }
}
