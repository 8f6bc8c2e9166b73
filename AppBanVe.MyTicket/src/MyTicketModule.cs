/*
 * Registers this module's data and ticket services and its two navigable pages with Prism's
 * container when the module loads.
 */
using Prism.Ioc;
using Prism.Modularity;
using Xamarin.Forms;
using AppBanVe.MyTicket.Services;
using AppBanVe.MyTicket.ViewModels;
using AppBanVe.MyTicket.Views;

namespace AppBanVe.MyTicket
{
    public partial class MyTicketModule:IModule
    {
        /// <summary>
        /// Prism calls this once the module loads; no further setup needed here.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singletons, so every resolve gets one shared instance for the container's lifetime.
            containerRegistry.RegisterSingleton<IMyTicketDataService, MyTicketDataService>();
            containerRegistry.RegisterSingleton<IMyTicketService, MyTicketService>();
            containerRegistry.RegisterForNavigation<MyTicketPage, MyTicketPageViewModel>("MyTicketPage");
            // This page's navigation key differs from its class name, so navigation must use
            // "ThongTinHoaDon".
            containerRegistry.RegisterForNavigation<WebViewHoaDon, WebViewHoaDonViewModel>("ThongTinHoaDon");
        }
    }
}
