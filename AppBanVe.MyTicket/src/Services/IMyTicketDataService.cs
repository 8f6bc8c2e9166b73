/*
 * Declares the contract for held data: a loading time, search suggestions and the booking list,
 * plus calls that initialise, save and clear it.
 */
using AppBanVe.Common.Models;
using System;
using System.Collections.ObjectModel;
using Infra.Common.Form.Models;
using System.Threading.Tasks;

namespace AppBanVe.MyTicket.Services
{
    public interface IMyTicketDataService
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
