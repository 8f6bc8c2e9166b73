/*
 * Keeps checkout lists in memory and stores them in a MonkeyCache file barrel whose application id
 * is the app name plus ".CheckOut". The passenger and booking-person lists are loaded from the
 * barrel on first request, and their CollectionChanged handlers set dirty flags. Once
 * InitCacheData has started its 5-second timer, SaveCache writes each flagged list back with a
 * 10-day expiry and clears that flag. Search suggestions, single deletions and the verification
 * flag are written at once instead. All barrel reads and writes go through TryGetCache and
 * TrySetCache, which catch exceptions so callers never see a cache failure.
 */
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using Infra.Common.Form.Models;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace AppBanVe.CheckOut.Services
{
    public class CheckOutDataService : ICheckOutDataService
    {
        ObservableCollection<BookingInfo> _listBookingInfo;

        ObservableCollection<ThongTinHanhKhach> _listHanhKhachCache;

        ObservableCollection<BookingPerson> _listNguoiDatVeCache;

        DateTime _loadingTime;

        const string _keyHanhKhachCache = "DsHanhKhachCache";

        const string _keyNguoiDatVeCache = "DsNguoiDatVeCache";

        const string _keyIsCheckXacThuc = "IsCheckXacThuc";

        bool _isCheckXacThuc = false;

        public CheckOutDataService()
        {
            // The id sets the barrel's own store, so EmptyAll in ClearCache only affects keys
            // written by this service.
            Barrel.ApplicationId = Settings.Current.AppName + ".CheckOut";
        }

        /// <summary>
        /// Returns the stored value, or default(T) when the read throws (for example when stored
        /// JSON cannot be turned into T). In that case it also tries to delete the key so later
        /// reads do not fail the same way. For bool the default is false; for collections it is
        /// null.
        /// </summary>
        T TryGetCache<T>(string name)
        {
            T result;
            try
            {
                result = Barrel.Current.Get<T>(name);

            }
            catch (Exception ex)
            {
                result = default(T);
                try
                {
                    MonkeyCache.FileStore.Barrel.Current.Empty(name);
                }
                catch (Exception exx)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Adds or replaces the entry with the given expiry. Exceptions are caught, so the caller
        /// is not told when a write fails.
        /// </summary>
        void TrySetCache<T>(string key, T data, TimeSpan time)
        {
            try
            {
                Barrel.Current.Add(key, data, time);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Passing true empties the whole barrel, including search suggestions and the verification
        /// flag, before the timer starts. The callback returns true, so the timer repeats every 5
        /// seconds for as long as the app runs. A new SaveCache starts only after the previous task
        /// has completed. Each call starts another timer.
        /// </summary>
        public void InitCacheData(bool ClearCacheData)
        {
            //Xóa dữ liệu nếu có
            if(ClearCacheData)
                ClearCache();

            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (SaveCacheTask == null)
                {
                    SaveCacheTask = SaveCache();
                }
                else
                {
                    //Nếu task cũ thực hiện xong thì mới gọi task mới tiếp theo
                    if (SaveCacheTask.IsCompleted)
                        SaveCacheTask = SaveCache();
                }
                return true;
            });
        }

        /// <summary>
        /// Set by the CollectionChanged handlers attached in the getters and cleared by SaveCache
        /// after its write.
        /// </summary>
        bool HanhKhachUpdate = false;

        bool NguoiDatVeUpdate = false;

        Task SaveCacheTask;

        /// <summary>
        /// Runs on the thread pool and writes only the lists whose flag is set. The flag is cleared
        /// after the write attempt whether or not it succeeded. Callers can also await this
        /// directly to flush pending changes.
        /// </summary>
        public Task SaveCache()
        {
            return Task.Run(() =>
            {
                if (HanhKhachUpdate)
                {
                    TrySetCache(_keyHanhKhachCache, _listHanhKhachCache, TimeSpan.FromDays(10));
                    HanhKhachUpdate = false;
                }

                if (NguoiDatVeUpdate)
                {
                    TrySetCache(_keyNguoiDatVeCache, _listNguoiDatVeCache, TimeSpan.FromDays(10));
                    NguoiDatVeUpdate = false;
                }
            });
        }

        /// <summary>
        /// Held only in memory and never written to the barrel.
        /// </summary>
        public void SetLoadingTime(DateTime _time)
        {
            _loadingTime = _time;
        }

        public DateTime GetLoadingTime()
        {
            return _loadingTime;
        }

        /// <summary>
        /// Removes every key in this barrel but leaves the in-memory lists and dirty flags as they
        /// are.
        /// </summary>
        public void ClearCache()
        {
            Barrel.Current.EmptyAll();
        }

        /// <summary>
        /// Nulling the fields makes the getters reload from the barrel and attach new handlers the
        /// next time they are used.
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

        ObservableCollection<SearchRecomment> _RecommentList;
        /// <summary>
        /// Re-reads the barrel on every call and replaces the held list. A missing or unreadable
        /// entry gives an empty list.
        /// </summary>
        public ObservableCollection<SearchRecomment> GetSearchRecomment()
        {
            _RecommentList = TryGetCache<ObservableCollection<SearchRecomment>>("search_recomment");

            if (_RecommentList == null)
            {
                _RecommentList = new ObservableCollection<SearchRecomment> ();
            }

            return _RecommentList;
        }

        /// <summary>
        /// Does nothing until GetSearchRecomment has loaded the list. Otherwise it removes the
        /// first entry with the same SearchText and puts the new one at the front, so the newest
        /// entry is first and no text repeats. For example, saving b into [a, b, c] gives [b, a,
        /// c]. The list is stored for 360 hours (15 days).
        /// </summary>
        public void SaveSearchRecomment(SearchRecomment data)
        {
            if(_RecommentList != null)
            {
                foreach(var recomment in _RecommentList)
                {
                    if(recomment.SearchText == data.SearchText)
                    {
                        // The break is needed because changing the collection and then continuing
                        // the foreach would throw.
                        _RecommentList.Remove(recomment);
                        break;
                    }
                }
                _RecommentList.Insert(0, data);
                TrySetCache("search_recomment", _RecommentList, TimeSpan.FromHours(360));
            }
        }

        //Lấy danh sách hành khách save cache
        public ObservableCollection<ThongTinHanhKhach> getListHanhKhachCache()
        {
            if (_listHanhKhachCache == null)
            {
                // The ?? means the field is never null after this line, even when the barrel read
                // fails.
                _listHanhKhachCache = TryGetCache<ObservableCollection<ThongTinHanhKhach>>(_keyHanhKhachCache) ?? new ObservableCollection<ThongTinHanhKhach>();
                if (_listHanhKhachCache != null)
                {
                    // Only adding, removing, moving or resetting items raises CollectionChanged;
                    // changing a property of an item does not set the flag.
                    _listHanhKhachCache.CollectionChanged += (s, e) =>
                    {
                        HanhKhachUpdate = true;
                    };
                }
            }
            return _listHanhKhachCache;

        }

        //Lấy danh sách người đặt vé save cache
        public ObservableCollection<BookingPerson> getListNguoiDatVeCache()
        {
            if (_listNguoiDatVeCache == null)
            {
                // Same loading as the passenger list: an empty list when nothing can be read, and
                // a handler that marks the list for the next timed save.
                _listNguoiDatVeCache = TryGetCache<ObservableCollection<BookingPerson>>(_keyNguoiDatVeCache) ?? new ObservableCollection<BookingPerson>();
                if (_listNguoiDatVeCache != null)
                {
                    _listNguoiDatVeCache.CollectionChanged += (s, e) =>
                    {
                        NguoiDatVeUpdate = true;
                    };
                }
            }
           return _listNguoiDatVeCache;

        }

        public void DeleteNguoiDatVeCacheByKey(string key)
        {
            // Uses the held list, loading it with its change handler if needed; the removal is
            // saved at once.
            getListNguoiDatVeCache();
            if (_listNguoiDatVeCache != null)
            {
                // Only the first entry with a matching Id is removed.
                var nguoidatve = _listNguoiDatVeCache.Where(x => x.Id == key).FirstOrDefault();
                if (nguoidatve != null)
                {
                    _listNguoiDatVeCache.Remove(nguoidatve);
                    TrySetCache(_keyNguoiDatVeCache, _listNguoiDatVeCache, TimeSpan.FromDays(10));
                }
            }
        }

        //Lấy cờ check xác thực
        public bool getIsCheckXacThucCache()
        {
            // A missing or unreadable entry reads as false.
            return TryGetCache<bool>(_keyIsCheckXacThuc);
        }
        //Save cờ check xác thực
        public void SaveIsCheckXacThuc(bool isCheckXacThuc)
        {
            TrySetCache(_keyIsCheckXacThuc, isCheckXacThuc, TimeSpan.FromDays(10));
        }
    }
}
