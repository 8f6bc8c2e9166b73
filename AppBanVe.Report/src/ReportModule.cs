/*
 * Plugs the report feature into a Prism app: RegisterTypes adds two report services as container
 * singletons and three pages reachable by navigation key, while OnInitialized does nothing.
 */
using Prism.Ioc;

namespace AppBanVe.Report
{
    public partial class ReportModule : Prism.Modularity.IModule
    {
        /// <summary>
        /// Empty: Prism calls this once after registration; nothing needs resolving here.
        /// </summary>
        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As singletons, every resolve of either interface returns the same instance for the
            // container's lifetime.
            containerRegistry.RegisterSingleton<Services.IReportDataService, Services.ReportDataService>();
            containerRegistry.RegisterSingleton<Services.IReportService, Services.ReportService>();
            // Navigation requests find each page by this string key, so renaming a view class
            // leaves the key unchanged.
            containerRegistry.RegisterForNavigation<Views.BaoCaoNhanhPage, ViewModels.BaoCaoNhanhPageViewModel>("BaoCaoNhanhPage");
            containerRegistry.RegisterForNavigation<Views.DanhSachVeBanKhachHangPage, ViewModels.DanhSachVeBanKhachHangPageViewModel>("DanhSachVeBanKhachHangPage");
            containerRegistry.RegisterForNavigation<Views.DanhSachVeBanChiTietPage, ViewModels.DanhSachVeBanChiTietPageViewModel>("DanhSachVeBanChiTietPage");
        }
    }
}
