/*
 * Prism module that registers one shared notification service with the container and then resolves
 * it during module initialization, so the instance is built at startup.
 */
using AppBanVe.Notification.Views;
using Prism.Ioc;
using Prism.Modularity;
using Xamarin.Forms;
using AppBanVe.Notification.Services;
using Prism.Mvvm;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Notification
{
    public partial class NotificationModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<INotificationService, NotificationService>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The result is discarded; this only forces construction now, and later resolutions
            // return the same singleton.
            containerProvider.Resolve<INotificationService>();
        }
    }
}
