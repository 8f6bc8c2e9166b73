/*
 * Registers the checkout module's data and checkout services and its navigation pages with the
 * Prism container. The module does nothing when it is initialized, so these registrations are all
 * it adds, and the pages can only be resolved once RegisterTypes has run.
 */
using Prism.Ioc;
using Prism.Modularity;
using AppBanVe.CheckOut.Services;
using AppBanVe.CheckOut.ViewModels;
using AppBanVe.CheckOut.Views;

namespace AppBanVe.CheckOut {
    public partial class CheckOutModule : IModule {
        /// <summary>
        /// Empty because this module needs no startup work; registrations live elsewhere.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider) {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry) {
            // Singleton registration means every resolve of the interface returns one shared
            // instance, so any state it holds is shared by all consumers.
            containerRegistry.RegisterSingleton<ICheckOutDataService, CheckOutDataService>();
            containerRegistry.RegisterSingleton<ICheckOutService, CheckOutService>();
            // The string key is what navigation requests name, so renaming it breaks any
            // navigation using the old key.
            containerRegistry.RegisterForNavigation<ThongTinHanhKhach, ThongTinHanhKhachViewModel>("ThongTinHanhKhach");
            containerRegistry.RegisterForNavigation<ThongTinHanhKhachChiTiet, ThongTinHanhKhachChiTietViewModel>("ThongTinHanhKhachChiTiet");
            containerRegistry.RegisterForNavigation<DanhSachThongTinNguoiMua, DanhSachThongTinNguoiMuaViewModel>("DanhSachThongTinNguoiMua");
            containerRegistry.RegisterForNavigation<ThongTinNguoiMuaChiTiet, ThongTinNguoiMuaChiTietViewModel>("ThongTinNguoiMuaChiTiet");
            containerRegistry.RegisterForNavigation<ThongTinHoaDonChiTiet, ThongTinHoaDonChiTietViewModel>("ThongTinHoaDonChiTiet");
            containerRegistry.RegisterForNavigation<PhuongThucThanhToan, PhuongThucThanhToanViewModel>("PhuongThucThanhToan");
        }
    }
}
