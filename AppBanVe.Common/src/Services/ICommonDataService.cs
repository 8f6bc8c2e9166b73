/*
 * Declares the shared catalog and settings contract. Six catalogs each have a getter returning an
 * ObservableCollection and a Save…Cache method taking that same collection type. Settings and the
 * production flag each have a get and a save. CungChangCache has a getter only.
 */
using System.Collections.ObjectModel;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Services
{
    /// <summary>
    /// Catalogs and settings shared by every module, kept in memory and in the file cache.
    /// </summary>
    public interface ICommonDataService
    {
        bool InitCacheData(bool ClearCacheData);
        /// <summary>
        /// The only member that returns a Task, so saving the cache can be awaited. Every other
        /// member completes synchronously from the caller's view.
        /// </summary>
        System.Threading.Tasks.Task SaveCache();
        void ClearCache();
        void ClearData();
        SettingOutput GetSettings();
        bool GetFlagIsProduction();
        void SaveFlagIsProduction(bool isProduction);
        void SaveSettings(SettingOutput settings);
        void CleanSettings();
        ObservableCollection<DMGa> getListGaBacNam();
        ObservableCollection<LoaiCho> getListLoaiCho();
        ObservableCollection<NhomCho> getListNhomCho();
        ObservableCollection<PThuc> getListDoiTuongKH();
        ObservableCollection<PThucThanhToan> getDSPhuongThucTT();
        ObservableCollection<LoaiVeBoSung> getListLoaiVeBoSung();
        void SaveListGaBacNamCache(ObservableCollection<DMGa> listGaBacNam);
        void SaveListLoaiChoCache(ObservableCollection<LoaiCho> listLoaiCho);
        void SaveListNhomChoCache(ObservableCollection<NhomCho> listNhomCho);
        void SaveListPhuongThucCache(ObservableCollection<PThuc> listPT);
        void SaveListPTTTCache(ObservableCollection<PThucThanhToan> listPTTT);
        void SaveListLoaiVeBoSungCache(ObservableCollection<LoaiVeBoSung> listLoaiVeBoSung);
        /// <summary>
        /// No matching Save…Cache method exists in this interface for this list.
        /// </summary>
        ObservableCollection<CungChangCache> getListCungChangCache();
    }
}
