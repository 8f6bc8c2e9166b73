/*
 * Prism module wiring: RegisterTypes adds the account-detail navigation target and singleton
 * services, then Prism calls OnInitialized, which builds the init service eagerly.
 */
using AppBanVe.Initialization.Services;
using AppBanVe.Initialization.ViewModels;
using AppBanVe.Initialization.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.Initialization
{
    public class InitAppModule :IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The result is discarded; resolving creates the singleton now, so its constructor
            // runs at module startup rather than on first use.
            containerProvider.Resolve<IInitAppService>();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Navigating by the string "AccountDetail" creates this view paired with its view
            // model.
            containerRegistry.RegisterForNavigation<AccountDetail, AccountDetailViewModel>("AccountDetail");
            containerRegistry.RegisterSingleton<IDataService, DataService>();
            containerRegistry.RegisterSingleton<IStaffProfileService, StaffProfileService>();
            // LoginViewModel takes InitAppService itself: one instance for both names.
            containerRegistry.RegisterSingleton<InitAppService>();
            containerRegistry.RegisterSingleton<IInitAppService, InitAppService>();
        }
    }
}
