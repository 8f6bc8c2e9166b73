/*
 * Prism module that registers CommonDataService as a container singleton, so every resolve of
 * ICommonDataService shares one cache and one set of in-memory lists.
 */
using Prism.Ioc;
using Prism.Modularity;
using AppBanVe.Common.Services;
using Xamarin.Forms;
using Prism;
using MonkeyCache.FileStore;

namespace AppBanVe.Common
{
    public class CommonModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ICommonDataService, CommonDataService>();
        }
    }
}
