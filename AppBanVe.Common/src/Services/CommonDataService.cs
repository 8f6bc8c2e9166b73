/*
 * Keeps reference lists (stations, seat types, seat groups, customer types, payment methods,
 * supplementary ticket types) and settings in a MonkeyCache file barrel named after the app. Each
 * getter loads its list lazily from disk into a field and returns that same instance afterward.
 * The Save methods write to disk only and leave the field alone. The CungChang list instead marks
 * itself dirty on collection changes, and a repeating timer started by InitCacheData flushes it
 * through SaveCache. ClearData drops the in-memory lists; ClearCache wipes the disk store.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using MonkeyCache.FileStore;
using Xamarin.Forms;

namespace AppBanVe.Common.Services
{
    public class CommonDataService : ICommonDataService
    {

        #region khai bao bien

        /// <summary>
        /// These strings are the barrel keys; renaming one leaves data stored under the old key
        /// unreachable.
        /// </summary>
        private const string _keyDSGa = "DsGaBacNam";
        private const string _keyLoaiCho = "DsLoaiCho";
        private const string _keyNhomCho = "DsNhomCho";
        private const string _keyDoiTuongKH = "DsDoiTuongKH";
        private const string _keyPhuongThucTT = "DsPhuongThucTT";
        private const string _keyDataSettings = "DataSettings";
        private const string _keyCungChangCache = "DsCungChangCache";
        private const string _keyIsProductionCache = "IsProduction";
        private const string _keyDSLoaiVeBoSung = "DsLoaiVeBoSung";

        private ObservableCollection<DMGa> _listGaBacNam;
        private ObservableCollection<LoaiCho> _listLoaiCho;
        private ObservableCollection<NhomCho> _listNhomCho;
        private ObservableCollection<PThuc> _listDoiTuongKH;
        private ObservableCollection<PThucThanhToan> _listPhuongThucTT;
        private ObservableCollection<CungChangCache> _listCungChangCache;
        private ObservableCollection<LoaiVeBoSung> _listLoaiVeBoSung;
        /// <summary>
        /// Dirty flag for _listCungChangCache, set by its CollectionChanged handler and reset by
        /// SaveCache after a write.
        /// </summary>
        private bool CungChangUpdate = false;
        /// <summary>
        /// Last save started by the timer; lets the timer skip a tick while the previous save is
        /// still running.
        /// </summary>
        private Task SaveCacheTask;

        #endregion

        #region logic

        public CommonDataService()
        {
            // Barrel.ApplicationId picks the storage folder and must be set before Barrel.Current
            // is first used, so this runs in the constructor.
            Barrel.ApplicationId = $"{Settings.Current.AppName}.Common";
        }

        /// <summary>
        /// Any read failure, such as data that no longer deserializes into T, returns default(T)
        /// and empties that key so the next read does not fail the same way. The result is null for
        /// reference types, which is why callers apply ??, and false for bool.
        /// </summary>
        private T TryGetCache<T>(string name)
        {
            T response;

            try
            {
                response = Barrel.Current.Get<T>(key: name);
            }

            catch
            {
                response = default(T);

                try
                {
                    Barrel.Current.Empty(name);
                }

                catch { }
            }

            return response;
        }

        /// <summary>
        /// Write failures are swallowed, so callers get no sign that nothing was persisted.
        /// </summary>
        private void TrySetCache<T>(string key, T data, TimeSpan time)
        {
            try
            {
                Barrel.Current.Add(key, data: data, expireIn: time);
            }

            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns false and starts no timer when no user is logged in. The timer callback always
        /// returns true, so it repeats every 15 seconds for the app's lifetime, and each call here
        /// starts another timer.
        /// </summary>
        public bool InitCacheData(bool ClearCacheData)
        {
            if (Settings.Current.UserProfile == null)
            {
                return false;
            }

            if (ClearCacheData)
            {
                ClearCache();
            }

            Device.StartTimer(TimeSpan.FromSeconds(15), () =>
            {
                // A new save starts only when none exists or the previous one has completed, so a
                // single timer never runs two saves at once.
                if (SaveCacheTask == null)
                {
                    SaveCacheTask = SaveCache();
                }
                else
                {
                    if (SaveCacheTask.IsCompleted)
                    {
                        SaveCacheTask = SaveCache();
                    }
                }
                return true;
            });
            return true;
        }

        /// <summary>
        /// Runs on the thread pool. It writes only when a profile exists and the dirty flag is set,
        /// uses a 10-day expiry, and then clears the flag.
        /// </summary>
        public Task SaveCache()
        {
            return Task.Run(() =>
            {
                if (Settings.Current.UserProfile != null && CungChangUpdate)
                {
                    TrySetCache(_keyCungChangCache, _listCungChangCache, new TimeSpan(10, 0, 0, 0));
                    CungChangUpdate = false;
                }
            });
        }

        public void ClearCache()
        {
            // Empties every key in this barrel, including settings and the production flag, not
            // just the lists.
            Barrel.Current.EmptyAll();
        }
        #endregion

        #region clean data logout

        public void ClearData()
        {
            // Lists are cleared before being dropped, so views still bound to the old instances
            // see them empty. Clearing _listCungChangCache also fires its handler and sets
            // CungChangUpdate.
            if (_listDoiTuongKH != null)
                _listDoiTuongKH.Clear();

            if (_listLoaiCho != null)
                _listLoaiCho.Clear();

            if (_listNhomCho != null)
                _listNhomCho.Clear();

            if (_listPhuongThucTT != null)
                _listPhuongThucTT.Clear();

            if (_listGaBacNam != null)
                _listGaBacNam.Clear();

            if (_listCungChangCache != null)
                _listCungChangCache.Clear();

            if (_listLoaiVeBoSung != null)
                _listLoaiVeBoSung.Clear();

            // Nulling the fields makes the next getter reload from disk instead of reusing an
            // emptied instance.
            _listDoiTuongKH = null;
            _listLoaiCho = null;
            _listNhomCho = null;
            _listPhuongThucTT = null;
            _listGaBacNam = null;
            _listCungChangCache = null;
            _listLoaiVeBoSung = null;
        }
        #endregion

        #region setting

        public SettingOutput GetSettings()
        {
            // Never returns null; a missing or unreadable entry yields a fresh SettingOutput.
            return TryGetCache<SettingOutput>(_keyDataSettings) ?? new SettingOutput();
        }

        public bool GetFlagIsProduction()
        {
            // A missing or unreadable entry reads as false.
            return TryGetCache<bool>(_keyIsProductionCache);
        }

        public void SaveFlagIsProduction(bool isProduction)
        {
            TrySetCache(_keyIsProductionCache, data: isProduction, time: new TimeSpan(360, 0, 0, 0));
        }

        public void SaveSettings(SettingOutput settings)
        {
            TrySetCache(_keyDataSettings, data: settings, time: new TimeSpan(360, 0, 0, 0));
        }

        public void CleanSettings()
        {
            // Removes only the settings key and, unlike the other writes, is not wrapped in a try.
            Barrel.Current.Empty(_keyDataSettings);
        }
        #endregion

        #region Danh Muc

        public ObservableCollection<DMGa> getListGaBacNam()
        {
            // On a cache miss an empty collection is created and kept in the field. Because later
            // SaveListGaBacNamCache calls do not replace the field, new data only appears after
            // ClearData. The other getters below behave the same way.
            if(_listGaBacNam == null)
                _listGaBacNam = TryGetCache<ObservableCollection<DMGa>>(_keyDSGa) ?? new ObservableCollection<DMGa>();
            return _listGaBacNam;
        }

        public ObservableCollection<LoaiCho> getListLoaiCho()
        {
            if(_listLoaiCho == null)
                _listLoaiCho = TryGetCache<ObservableCollection<LoaiCho>>(_keyLoaiCho) ?? new ObservableCollection<LoaiCho>();
            return _listLoaiCho;
        }

        public ObservableCollection<NhomCho> getListNhomCho()
        {
            if(_listNhomCho==null)
                _listNhomCho = TryGetCache<ObservableCollection<NhomCho>>(_keyNhomCho) ?? new ObservableCollection<NhomCho>();
            return _listNhomCho;
        }

        public ObservableCollection<PThuc> getListDoiTuongKH()
        {
            if(_listDoiTuongKH==null)
                _listDoiTuongKH = TryGetCache<ObservableCollection<PThuc>>(_keyDoiTuongKH) ?? new ObservableCollection<PThuc>();
            return _listDoiTuongKH;
        }

        public ObservableCollection<PThucThanhToan> getDSPhuongThucTT()
        {
            if(_listPhuongThucTT == null)
                _listPhuongThucTT = TryGetCache<ObservableCollection<PThucThanhToan>>(_keyPhuongThucTT) ?? new ObservableCollection<PThucThanhToan>();
            return _listPhuongThucTT;
        }

        public ObservableCollection<LoaiVeBoSung> getListLoaiVeBoSung()
        {
            if(_listLoaiVeBoSung == null)
                _listLoaiVeBoSung = TryGetCache<ObservableCollection<LoaiVeBoSung>>(_keyDSLoaiVeBoSung) ?? new ObservableCollection<LoaiVeBoSung>();
            return _listLoaiVeBoSung;
        }

        //Save Cache
        public void SaveListGaBacNamCache(ObservableCollection<DMGa> listGaBacNam)
        {
            TrySetCache(_keyDSGa, data: listGaBacNam, time: new TimeSpan(360, 0, 0, 0));
        }

        public void SaveListLoaiChoCache(ObservableCollection<LoaiCho> listLoaiCho)
        {
            TrySetCache(_keyLoaiCho, data: listLoaiCho, time: new TimeSpan(360, 0, 0, 0));
        }

        public void SaveListNhomChoCache(ObservableCollection<NhomCho> listNhomCho)
        {
            TrySetCache(_keyNhomCho, data: listNhomCho, time: new TimeSpan(360, 0, 0, 0));
        }

        public void SaveListPhuongThucCache(ObservableCollection<PThuc> listPT)
        {
            // Stores the PThuc list under _keyDoiTuongKH, the key getListDoiTuongKH reads.
            TrySetCache(_keyDoiTuongKH, data: listPT, time: new TimeSpan(360, 0, 0, 0));
        }

        public void SaveListPTTTCache(ObservableCollection<PThucThanhToan> listPTTT)
        {
            TrySetCache(_keyPhuongThucTT, data: listPTTT, time: new TimeSpan(360, 0, 0, 0));
        }

        public void SaveListLoaiVeBoSungCache(ObservableCollection<LoaiVeBoSung> listLoaiVeBoSung)
        {
            TrySetCache(_keyDSLoaiVeBoSung, data: listLoaiVeBoSung, time: new TimeSpan(360, 0, 0, 0));
        }
        #endregion

        public ObservableCollection<CungChangCache> getListCungChangCache()
        {
            if(_listCungChangCache == null)
            {
                // The handler is attached once per load, on the collection instance kept in the
                // field.
                _listCungChangCache = TryGetCache<ObservableCollection<CungChangCache>>(_keyCungChangCache) ?? new ObservableCollection<CungChangCache>();
                if (_listCungChangCache != null)
                {
                    // Adds, removes, replaces and clears set the flag. Edits to properties of an
                    // existing item raise no CollectionChanged, so they are not flushed by the
                    // timer.
                    _listCungChangCache.CollectionChanged += (s, e) =>
                    {
                        CungChangUpdate = true;
                    };
                }
            }
            return _listCungChangCache;
        }   
    }
}
