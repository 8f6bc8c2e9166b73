/*
 * Keeps the user's booking list and recent search suggestions in a MonkeyCache file store scoped
 * to the app name. The booking list is loaded from the cache on first request by getDSBookingInfo.
 * Adding or removing its entries marks it dirty, and a five-second timer started by InitCacheData
 * then writes it back through SaveCache. Search suggestions are read into a field by
 * GetSearchRecomment and edited by SaveSearchRecomment, which writes the whole list straight back.
 * Cache reads and writes swallow errors, so a damaged entry reads as empty.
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

namespace AppBanVe.MyTicket.Services
{
    public class MyTicketDataService : IMyTicketDataService
    {
        const string _keyBookingInfo = "DsBookingInfo";
        const string _keyDataSettings = "DataSettings";
        const string _keyDateTime = "DateTime";

        /// <summary>
        /// Null until getDSBookingInfo first runs, then held in memory and shared with callers.
        /// </summary>
        ObservableCollection<BookingInfo> _listBookingInfo;
        DateTime _loadingTime;

        Task SaveCacheTask;
        /// <summary>
        /// Dirty flag set by the list's CollectionChanged handler and cleared after SaveCache
        /// writes the list.
        /// </summary>
        bool BookingInforUpdate = false;

        ObservableCollection<SearchRecomment> _RecommentList;

        public MyTicketDataService()
        {
            // Barrel.ApplicationId picks the cache folder and must be set before Barrel.Current is
            // first used; it is static, so every instance shares one store.
            Barrel.ApplicationId = Settings.Current.AppName + ".VeCuaToi";
        }


        #region Bookings
        /// <summary>
        /// Returns the cached value, or default(T) when the key is missing or reading fails; a
        /// failed read also deletes that key so later reads don't hit the same broken entry.
        /// </summary>
        T TryGetCache<T>(string name)
        {
            T value;
            try
            {
                value = Barrel.Current.Get<T>(key: name);
            }
            catch (Exception)
            {
                value = default(T);
                try
                {
                    Barrel.Current.Empty(new string[] { name }); //xóa cache bị lỗi
                }
                catch (Exception ex)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Writes with an expiry; any exception is dropped, so callers get no sign that saving
        /// failed.
        /// </summary>
        void TrySetCache<T>(string key, T data, TimeSpan time)
        {
            try
            {
                Barrel.Current.Add<T>(key, data, time);
            }
            catch (Exception)
            {
            }
        }
        #endregion



        public void InitCacheData(bool ClearCacheData)
        {
            // Without a user profile nothing is cleared and no save timer starts.
            if (Settings.Current.UserProfile == null)
                return;
            if (ClearCacheData)
            {
                ClearCache();
            }


            // Returning true keeps the timer repeating every five seconds; a new save starts only
            // when none exists or the last one has completed, so saves started here never overlap.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (SaveCacheTask == null)
                {
                    SaveCacheTask = SaveCache();
                }
                else
                    if (SaveCacheTask.IsCompleted)
                {
                    SaveCacheTask = SaveCache();
                }
                return true;
            });
        }

        public Task SaveCache()
        {
            // Runs on the thread pool and writes only when a profile exists and the list is dirty,
            // keeping the entry for ten days.
            return Task.Run(() =>
            {
                if (Settings.Current.UserProfile != null)
                {
                    if (BookingInforUpdate)
                    {
                        TrySetCache(_keyBookingInfo, _listBookingInfo, TimeSpan.FromDays(10));
                        BookingInforUpdate = false;
                    }
                }
            });
        }

        public void SetLoadingTime(DateTime _time)
        {
            _loadingTime = _time;
        }

        public DateTime GetLoadingTime()
        {
            return _loadingTime;
        }

        /// <summary>
        /// xóa hết thông tin cache
        /// </summary>
        public void ClearCache()
        {
            // Empties every key in this app's store, search suggestions included.
            Barrel.Current.Empty();
        }

        public void ClearData()
        {
            _listBookingInfo.Clear();   
            _listBookingInfo = null;
        }

        public ObservableCollection<SearchRecomment> GetSearchRecomment()
        {
            // Each call reloads from the cache, replacing the in-memory list that
            // SaveSearchRecomment edits.
            _RecommentList = TryGetCache<ObservableCollection<SearchRecomment>>("search_recomment");
            if (_RecommentList == null)
            {
                _RecommentList = new ObservableCollection<SearchRecomment>();
            }
            return _RecommentList;
        }

        public void SaveSearchRecomment(SearchRecomment data)
        {
            // Does nothing until GetSearchRecomment has filled the field.
            if (_RecommentList != null)
            {
                // An entry with the same SearchText is removed so it moves to the front rather
                // than appearing twice; the break is needed because changing the collection inside
                // foreach would throw on the next step.
                foreach (var item in _RecommentList)
                {
                    if (item.SearchText == data.SearchText)
                    {
                        _RecommentList.Remove(item);
                        break;
                    }
                }
                _RecommentList.Insert(0, data);
                // 360 hours is 15 days.
                TrySetCache("search_recomment", _RecommentList, TimeSpan.FromHours(360));
            }

        }

        public ObservableCollection<BookingInfo> getDSBookingInfo()
        {
            if (_listBookingInfo == null)
            {
                _listBookingInfo = TryGetCache<ObservableCollection<BookingInfo>>(_keyBookingInfo);
                if(_listBookingInfo == null)
                {
                    _listBookingInfo = new ObservableCollection<BookingInfo>();
                }
                // Only changes to the collection itself set the flag; edits to a BookingInfo's own
                // properties do not.
                _listBookingInfo.CollectionChanged += (s, e) => BookingInforUpdate = true;
            }
            return _listBookingInfo;
        }


        public void SaveListBookings()
        {
            // Writes immediately, whatever the dirty flag, and leaves the flag as it was.
            TrySetCache(_keyBookingInfo, _listBookingInfo, TimeSpan.FromDays(10));
        }
    }
}
