using AppBanVe.Authentication.Services;
using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.Authentication
{
    public class AuthenticationModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Result discarded; resolving forces the service to be constructed at startup.
            containerProvider.Resolve<IAuthenticationService>();
        }
    }
}
