/*
 * Prism module that registers the authentication screens under navigation names and one shared
 * authentication service, then resolves that service once the module is initialized.
 */
using AppBanVe.Authentication.Services;
using AppBanVe.Authentication.ViewModels;
using AppBanVe.Authentication.Views;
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

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Navigation requests must use these exact string keys.
            containerRegistry.RegisterForNavigation<Login, LoginViewModel>("Login");
            containerRegistry.RegisterForNavigation<FirstTimeVerify, FirstTimeVerifyViewModel>("FirstTimeVerify");
            containerRegistry.RegisterForNavigation<ChangePassword, ChangePasswordViewModel>("ChangePassword");
            // Singleton, so the instance built in OnInitialized is the one every later resolve
            // receives.
            containerRegistry.RegisterSingleton<IAuthenticationService, AuthenticationService>();
        }
    }
}
