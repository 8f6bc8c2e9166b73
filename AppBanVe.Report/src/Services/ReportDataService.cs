/*
 * Keeps report-module data in a MonkeyCache Barrel file store whose application id comes from
 * settings. It holds two things: a booking-info list and a most-recent-first list of search
 * suggestions. The booking list is loaded from the cache the first time it is asked for. Any
 * change to it sets a flag, and a repeating five-second timer started by InitCacheData writes the
 * list back while that flag is set. Cache reads that throw return default and evict the entry, and
 * cache writes drop their exceptions. The loading time lives only in memory.
 */
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using Infra.Common.Form.Models;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppBanVe.Report.Services
{
    /// <summary>
    /// Class for database Storage
    /// </summary>
    public class ReportDataService : IReportDataService
    {

        const string _keyBookingInfo = "DsBookingInfo";//Data Offline.
        const string _keyDataSettings = "DataSettings";//Data ngoai tuyen.
        const string _keyDateTime = "DateTime";

        /// <summary>
        /// Stays null until getDSBookingInfo loads it, and ClearData sets it back to null so the
        /// next get reloads from the cache.
        /// </summary>
        ObservableCollection<BookingInfo> _listBookingInfo;
        /// <summary>
        /// Starts as DateTime.MinValue and changes only through SetLoadingTime.
        /// </summary>
        DateTime _loadingTime = new DateTime();

        public ReportDataService()
        {
            // Barrel.Current stores its files under ApplicationId, so it has to be set before any
            // cache call. The suffix keeps this module's entries apart from other stores named
            // after the app.
            Barrel.ApplicationId = Settings.Current.AppName + ".BaoCao";
        }
        
        //Private Methods
        T TryGetCache<T>(string name)
        {
            T result;
            try
            {
                result = Barrel.Current.Get<T>(name);
            }
            catch (Exception)
            {
                // A read that fails, for example on data that no longer deserializes as T, gives
                // default. The entry is then removed so later reads do not fail on the same data.
                result = default(T);
                //Nếu có lỗi xảy ra thì xóa mục cache này đi.
                try
                {
                    Barrel.Current.Empty(name);
                }
                catch (Exception) { }
            }
            return result;
        }

        void TrySetCache<T>(string key, T data, TimeSpan time)
        {
            try
            {
                // Exceptions are swallowed, so callers cannot tell whether the data was stored.
                Barrel.Current.Add<T>(key, data, time);
            }
            catch (Exception) { }
        }

        public void InitCacheData(bool ClearCacheData)
        {
            // With no user profile, the method returns before any cache is cleared or the timer is
            // started.
            if (Settings.Current.UserProfile == null)
            {
                return;
            }

            if (ClearCacheData)
            {
                ClearCache();
            }
            
            // Returning true keeps this timer firing every five seconds. A new SaveCache is
            // started only when none exists or the last one has completed, so writes never
            // overlap.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                //Auto SaveCache after 5s.
                if (SaveCacheTask == null)
                {
                    SaveCacheTask = SaveCache();
                }
                else if (SaveCacheTask.IsCompleted)
                {
                    SaveCacheTask = SaveCache();
                }
                return true;
            });
            
        }

        Task SaveCacheTask { get; set; }
        /// <summary>
        /// Set by the CollectionChanged handler attached in getDSBookingInfo and cleared after each
        /// timed write, so unchanged lists are not rewritten.
        /// </summary>
        bool BookingInforUpdate = false;
        public Task SaveCache()
        {
            return Task.Run(() =>
            {
                if (Settings.Current.UserProfile != null)
                {
                    //Cache BookingTicket if needed.
                    if (BookingInforUpdate)
                    {
                        // The entry expires after ten days.
                        TrySetCache(_keyBookingInfo, _listBookingInfo, new TimeSpan(10, 0, 0, 0));
                        BookingInforUpdate = false;
                    }
                }
            });
        }
        //End Private Methods


        /// <summary>
        /// Thời gian mà dataservice tải phiên trước.
        /// </summary>
        public void SetLoadingTime(DateTime _time)
        {
            _loadingTime = _time;
        }
        /// <summary>
        /// Thời gian mà dataservice tải phiên trước.
        /// </summary>
        public DateTime GetLoadingTime()
        {
            return _loadingTime;
        }


        //Clear data
        public void ClearCache()
        {
            // Removes every key in this barrel, search suggestions included. The lists already in
            // memory are kept.
            Barrel.Current.EmptyAll();
        }
        public void ClearData()
        {
            _listBookingInfo?.Clear();
            _listBookingInfo = null;
        }

        //Search Recomment.
        ObservableCollection<SearchRecomment> _RecommentList;
        public ObservableCollection<SearchRecomment> GetSearchRecomment()
        {
            // Each call rereads the cache and replaces the in-memory list that SaveSearchRecomment
            // edits.
            _RecommentList = TryGetCache<ObservableCollection<SearchRecomment>>("search_recomment");
            if (_RecommentList == null)
            {
                _RecommentList = new ObservableCollection<SearchRecomment>();
            }
            return _RecommentList;
        }
        public void SaveSearchRecomment(SearchRecomment data)
        {
            // Nothing is saved until GetSearchRecomment has created the list.
            if (_RecommentList != null)
            {
                foreach (var item in _RecommentList)
                {
                    if (item.SearchText == data.SearchText)
                    {
                        // The break is required because removing from the collection inside
                        // foreach would make the next iteration throw.
                        _RecommentList.Remove(item);
                        break;
                    }
                }
                // The newest search goes first and at most one earlier copy of the same text is
                // dropped. For example, [b, a] plus a becomes [a, b].
                _RecommentList.Insert(0, data);
                // 360 hours is fifteen days.
                TrySetCache("search_recomment", _RecommentList, new TimeSpan(360, 0, 0));
            }
        }

        //Booking Info
        public ObservableCollection<BookingInfo> getDSBookingInfo()
        {
            if (_listBookingInfo == null)
            {
                _listBookingInfo = TryGetCache<ObservableCollection<BookingInfo>>(_keyBookingInfo);
                if (_listBookingInfo == null)
                {
                    _listBookingInfo = new ObservableCollection<BookingInfo>();
                }
                // The handler is attached once per load and is what lets the timer notice adds,
                // removes and clears.
                _listBookingInfo.CollectionChanged += (s, e) =>
                {
                    BookingInforUpdate = true;
                };
            }
            return _listBookingInfo;
        }
        public void SaveListBookings()
        {
            // Writes at once whether or not the flag is set, and leaves the flag as it is.
            TrySetCache(_keyBookingInfo, _listBookingInfo, new TimeSpan(10, 0, 0, 0));
        }
    }
}
