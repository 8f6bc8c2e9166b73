using AppBanVe.Initialization.Services;
using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.Initialization
{
    public class InitAppModule :IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Resolving the service for its startup side effects; result is discarded.
            containerProvider.Resolve<IInitAppService>();
        }
    }
}
