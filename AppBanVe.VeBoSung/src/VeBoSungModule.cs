/*
 * Registers this module's types with the Prism container: one shared service and three page and
 * view-model pairs that navigation can reach by name.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.VeBoSung
{
    public partial class VeBoSungModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, every resolver of IVeBoSungService gets the same instance, so state
            // it holds is shared across pages.
            containerRegistry.RegisterSingleton<Services.IVeBoSungService, Services.VeBoSungService>();
            // Navigation requests must use exactly these string keys to reach each page.
            containerRegistry.RegisterForNavigation<Views.VeBoSungPage, ViewModels.VeBoSungPageViewModel>("VeBoSungPage");
            containerRegistry.RegisterForNavigation<Views.ThongTinHoaDonPage, ViewModels.ThongTinHoaDonPageViewModel>("ThongTinHoaDonPage");
            containerRegistry.RegisterForNavigation<Views.BaoCaoThuChiPage, ViewModels.BaoCaoThuChiPageViewModel>("BaoCaoThuChiPage");
        }

        /// <summary>
        /// Prism calls this after the module loads; no start-up work runs here.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
