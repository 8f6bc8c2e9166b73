/*
 * Contract for the cached ticket-search data: a loading timestamp, set-up, saving and clearing of
 * the cache, saved search suggestions, and the cached bookings, passenger list and list of people
 * booking.
 */
using AppBanVe.Common.Models;
using Infra.Common.Form.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace AppBanVe.TimVe.Services
{
    public interface ITimVeDataService
    {
        DateTime GetLoadingTime();
        void SetLoadingTime(DateTime _time);
        /// <summary>
        /// The flag passed to InitCacheData tells it whether to empty the cached data during
        /// set-up.
        /// </summary>
        void InitCacheData(bool ClearCacheData);
        Task SaveCache();
        void ClearCache();
        void ClearData();
        void SaveSearchRecomment(SearchRecomment data);
        ObservableCollection<SearchRecomment> GetSearchRecomment();
        ObservableCollection<BookingInfo> getDSBookingInfo();
        ObservableCollection<ThongTinHanhKhach> getListHanhKhachCache();
        ObservableCollection<BookingPerson> getListNguoiDatVeCache();
    }
}
