/*
 * Contract for report-side local data: a loading timestamp with getter and setter, cache setup,
 * saving and clearing, stored SearchRecomment entries, and a BookingInfo collection with a save
 * method.
 */
using System;
using System.Collections.ObjectModel;
using Infra.Common.Form.Models;
using AppBanVe.Common.Models;
using System.Threading.Tasks;

namespace AppBanVe.Report.Services
{
    public interface IReportDataService
    {
        DateTime GetLoadingTime();
        void SetLoadingTime(DateTime _time);

        void InitCacheData(bool ClearCacheData);

        Task SaveCache();

        void ClearCache();


        void ClearData();

        void SaveSearchRecomment(SearchRecomment data);
        ObservableCollection<SearchRecomment> GetSearchRecomment();
        ObservableCollection<BookingInfo> getDSBookingInfo();
        void SaveListBookings();
    }
}
