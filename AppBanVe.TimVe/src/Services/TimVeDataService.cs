/*
 * Keeps a booking list, a passenger list and a booker list in memory, along with a list of search
 * suggestions, and backs them with a MonkeyCache file barrel. Each list getter loads its
 * collection from the barrel on the first call, falls back to an empty collection, and hooks
 * CollectionChanged to raise a dirty flag. InitCacheData starts a five-second timer that runs
 * SaveCache, which writes only the dirty lists and then lowers their flags. Search suggestions
 * skip the timer and are written on every save call. The constructor sets Barrel.ApplicationId,
 * which has to be set before Barrel.Current is used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using MonkeyCache.FileStore;
using Infra.Common.Form.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Services
{
    public class TimVeDataService : ITimVeDataService
    {
        const string _keyBookingInfo = "DsBookingInfo";
        const string _keyHanhKhachCache = "DsHanhKhachCache";
        const string _keyNguoiDatVeCache = "DsNguoiDatVeCache";
        #region #parameter

        private ObservableCollection<BookingInfo> _listBookingInfo = null;

        private ObservableCollection<ThongTinHanhKhach> _listHanhKhachCache = null;

        private ObservableCollection<BookingPerson> _listNguoiDatVeCache = null;

        private const string _keyDataSettings = "DataSettings";
        private const string _keyDateTime = "DateTime";
        private DateTime _loadingTime;

        #endregion #parameter
        #region - Cache -
        /// <summary>
        /// Any exception while reading returns default(T) and removes the entry, so a bad entry
        /// looks like a cache miss and is not read again; an exception from that removal is
        /// swallowed.
        /// </summary>
        private T TryGetCache<T>(string name)
        {
            T ret;
            try
            {
                ret = Barrel.Current.Get<T>(name);
            }
            catch (Exception e)
            {
                ret = default(T);
                try { Barrel.Current.Empty(name); }
                catch (Exception eee) { }
            }
            return ret;
        }
        /// <summary>
        /// Exceptions from the write are swallowed, so the caller gets no signal that nothing was
        /// stored.
        /// </summary>
        private void TrySetCache<T>(string key, T data, TimeSpan time)
        {
            try
            {
                Barrel.Current.Add(key: key, data: data, expireIn: time);
            }
            catch (Exception e) { }
        }
        #endregion

        #region - InitCacheData -
        /// <summary>
        /// Does nothing if no user profile is present.
        /// </summary>
        public void InitCacheData(bool ClearCacheData)
        {
            if (AppBanVe.Common.Helpers.Settings.Current.UserProfile == null)
                return;
            if (ClearCacheData)
                ClearCache();
            // The callback returns true, so the timer repeats every five seconds; a new save
            // starts only when none exists or the last one has completed, so saves never run side
            // by side.
            Device.StartTimer(TimeSpan.FromSeconds(5),
                              () =>
                          {
                              if (SaveCacheTask == null)
                                  SaveCacheTask = SaveCache();
                              else if (SaveCacheTask.IsCompleted)
                                  SaveCacheTask = SaveCache();
                              return true;
                          }
                          );
        }
        private Task SaveCacheTask;
        /// <summary>
        /// Runs on the thread pool and writes a list only if its getter hooked it and it has
        /// changed since the last write.
        /// </summary>
        public Task SaveCache()
        {
            return Task.Run(
            () =>
            {
                if (Common.Helpers.Settings.Current.UserProfile != null)
                {
                    if (BookingInforUpdate)
                    {
                        // TimeSpan(10, 0, 0, 0) is days, hours, minutes and seconds, so the entry
                        // expires after ten days.
                        TrySetCache(_keyBookingInfo, _listBookingInfo, new TimeSpan(10, 0, 0, 0));
                        BookingInforUpdate = false;
                    }
                    if (HanhKhachUpdate)
                    {
                        TrySetCache(_keyHanhKhachCache, _listHanhKhachCache, new TimeSpan(10, 0, 0, 0));
                        HanhKhachUpdate = false;
                    }
                    if (NguoiDatVeUpdate)
                    {
                        TrySetCache(_keyNguoiDatVeCache, _listNguoiDatVeCache, new TimeSpan(10, 0, 0, 0));
                        NguoiDatVeUpdate = false;
                    }
                }
            }
            );
        }

        /// <summary>
        /// Set by the CollectionChanged handlers in the getters and cleared by SaveCache; only
        /// adding, removing or replacing items raises them, while editing a property of an item
        /// already in a list does not.
        /// </summary>
        private bool BookingInforUpdate = false;
        private bool HanhKhachUpdate = false;
        private bool NguoiDatVeUpdate = false;
        #endregion
        public void SetLoadingTime(DateTime _time)
        {
            _loadingTime = _time;
        }

        public DateTime GetLoadingTime()
        {
            return _loadingTime;
        }

        public void ClearCache()
        {
            Barrel.Current.Empty();
        }
        /// <summary>
        /// Only the in-memory lists are dropped and the barrel is left untouched, so the next
        /// getter call reloads the stored data.
        /// </summary>
        public void ClearData()
        {
            _listBookingInfo?.Clear();
            _listHanhKhachCache?.Clear();
            _listNguoiDatVeCache?.Clear();
            _listBookingInfo = null;
            _listHanhKhachCache = null;
            _listNguoiDatVeCache = null;
        }
        #region - Search recomment -
        public ObservableCollection<SearchRecomment> _RecommentList = null;
        const string _key_search_recomment = "search_recomment";
        /// <summary>
        /// Reloads from the barrel on every call and replaces the field; SaveSearchRecomment does
        /// nothing until this has run at least once.
        /// </summary>
        public ObservableCollection<SearchRecomment> GetSearchRecomment()
        {
            _RecommentList = TryGetCache<ObservableCollection<SearchRecomment>>(_key_search_recomment);
            if (_RecommentList == null)
                _RecommentList = new ObservableCollection<SearchRecomment>();
            return _RecommentList;
        }

        /// <summary>
        /// Moves a repeated search to the front: for [a, b, c], saving b removes the first match
        /// and inserts b at index 0, giving [b, a, c]. The break is needed because changing the
        /// collection during foreach would throw on the next step.
        /// </summary>
        public void SaveSearchRecomment(SearchRecomment data)
        {
            if (_RecommentList != null)
            {
                foreach (var item in _RecommentList)
                {
                    if (item.SearchText == data.SearchText)
                    {
                        _RecommentList.Remove(item);
                        break;
                    }
                }
                _RecommentList.Insert(0, data);
                // The whole list is stored for 360 hours, which is fifteen days.
                TrySetCache(_key_search_recomment, _RecommentList, new TimeSpan(360, 0, 0));
            }
        }
        #endregion
        /// <summary>
        /// Later calls return the same instance, so every caller shares and changes one collection.
        /// </summary>
        public ObservableCollection<BookingInfo> getDSBookingInfo ()
        {
            if (_listBookingInfo == null)
            {
                _listBookingInfo = TryGetCache<ObservableCollection<BookingInfo>>(_keyBookingInfo);
                if (_listBookingInfo == null)
                    _listBookingInfo = new ObservableCollection<BookingInfo>();
                if (_listBookingInfo != null)
                    _listBookingInfo.CollectionChanged += (s, e) => { BookingInforUpdate = true; };
            }
            return _listBookingInfo;
        }

        public ObservableCollection<ThongTinHanhKhach> getListHanhKhachCache()
        {
            if (_listHanhKhachCache == null)
            {
                _listHanhKhachCache = TryGetCache<ObservableCollection<ThongTinHanhKhach>>(_keyHanhKhachCache);
                if (_listHanhKhachCache == null)
                    _listHanhKhachCache = new ObservableCollection<ThongTinHanhKhach>();
                if (_listHanhKhachCache != null)
                    _listHanhKhachCache.CollectionChanged += (s, e) => { HanhKhachUpdate = true; };
            }
            return _listHanhKhachCache;
        }

        public ObservableCollection<BookingPerson> getListNguoiDatVeCache ()
        {
            if (_listNguoiDatVeCache == null)
            {
                _listNguoiDatVeCache = TryGetCache<ObservableCollection<BookingPerson>>(_keyNguoiDatVeCache);
                if (_listNguoiDatVeCache == null)
                    _listNguoiDatVeCache = new ObservableCollection<BookingPerson>();
                if (_listNguoiDatVeCache != null)
                    _listNguoiDatVeCache.CollectionChanged += (s, e) => { NguoiDatVeUpdate = true; };
            }
            return _listNguoiDatVeCache;
        }

        /// <summary>
        /// ApplicationId decides where the barrel is stored, so adding ".TimVe" keeps this cache
        /// apart from others built on the same AppName.
        /// </summary>
        public TimVeDataService()
        {
            Barrel.ApplicationId = Common.Helpers.Settings.Current.AppName + ".TimVe";
        }

    }
}
