/*
 * Holds the check-out module's local state: a loading timestamp and a cache that can be
 * initialised, saved asynchronously and cleared. It also holds search suggestions, cached
 * passenger and booker lists, and a boolean flag.
 */
using AppBanVe.Common.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace AppBanVe.CheckOut.Services
{
    public interface ICheckOutDataService
    {
        DateTime GetLoadingTime();
        void SetLoadingTime(DateTime _time);

        /// <summary>
        /// The ClearCacheData argument lets a caller ask for cached data to be cleared as part of
        /// initialisation.
        /// </summary>
        void InitCacheData(bool ClearCacheData);
        Task SaveCache();
        void ClearCache();
        void ClearData();

        void SaveSearchRecomment(Infra.Common.Form.Models.SearchRecomment data);
        ObservableCollection<Infra.Common.Form.Models.SearchRecomment> GetSearchRecomment();

        ObservableCollection<ThongTinHanhKhach> getListHanhKhachCache();
        ObservableCollection<BookingPerson> getListNguoiDatVeCache();

        bool getIsCheckXacThucCache();
        void SaveIsCheckXacThuc(bool isCheckXacThuc);

        void DeleteNguoiDatVeCacheByKey(string key);
    }
}
