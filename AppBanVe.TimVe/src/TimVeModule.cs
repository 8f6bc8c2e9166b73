/*
 * Prism module that registers two services as container-wide singletons and six pages, each paired
 * with its view model, for navigation by string key; Prism runs this registration before
 * OnInitialized, which does no work here.
 */
using AppBanVe.TimVe.Services;
using AppBanVe.TimVe.ViewModels;
using AppBanVe.TimVe.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.TimVe
{
    public partial class TimVeModule : IModule
    {
        /// <summary>
        /// Prism calls this after RegisterTypes; it is empty, so the module neither resolves
        /// services nor opens a page when it loads.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
        public TimVeModule()
        {
        }

        /// <summary>
        /// Pages under the names their callers navigate to; the data service keeps the search
        /// cache, so both services are single instances.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ITimVeDataService, TimVeDataService>();
            containerRegistry.RegisterSingleton<ITimVeService, TimVeService>();
            containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>("HomePage");
            containerRegistry.RegisterForNavigation<DanhSachGa, DanhSachGaPageViewModel>("DanhSachGa");
            containerRegistry.RegisterForNavigation<ThongTinNgay, ThongTinNgayViewModel>("ThongTinNgay");
            containerRegistry.RegisterForNavigation<DanhSachTau, DanhSachTauPageViewModel>("DanhSachTau");
            containerRegistry.RegisterForNavigation<ChiTietTau, ChiTietTauPageViewModel>("ChiTietTau");
            // The key WebViewDanhMuc differs from the view's type name, so callers must navigate
            // with this key, not with WebViewMenuDanhMuc.
            containerRegistry.RegisterForNavigation<WebViewMenuDanhMuc, WebViewMenuDanhMucViewModel>("WebViewDanhMuc");
        }
    }
}
