using Infra.Common.Form.ViewModels;
using Infra.Common.Form.Views;
using Infra.Common.ViewModels;
using Infra.Common.Views;
using Infra.PhotoCamera.Services;
using Infra.PhotoCamera.ViewModels;
using Infra.PhotoCamera.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace Infra.Common.Form
{
    /// <summary>
    /// Registers the shared screens (update notice, image viewer, photo selection, camera) and
    /// the photo service. It lives in the photo assembly because it names the photo screens.
    /// </summary>
    public class CommonModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<UpdateVersion, UpdateVersionViewModel>("UpdateVersion");
            containerRegistry.RegisterForNavigation<DetailImage, DetailImageViewModel>("DetailImage");
            containerRegistry.RegisterForNavigation<SelectMediaFile, SelectMediaFileViewModel>("SelectMediaFile");
            containerRegistry.RegisterForNavigation<CameraPage>("CameraPage");
            containerRegistry.Register<IMediaService, MediaService>();
        }
    }
}
