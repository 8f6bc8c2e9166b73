/*
 * Stores app settings, a push token and a set of endpoint values in a MonkeyCache file barrel.
 * Every value is written under a fixed string key with a 48-hour lifetime. Reads go through
 * TryGetCache, which returns the type's default on any read error and then tries to remove that
 * one key. Writes swallow errors, so a failed save is silent. The constructor sets the barrel's
 * application id, which MonkeyCache needs before Barrel.Current is used.
 */
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Services;
using MonkeyCache.FileStore;
using System;

namespace AppBanVe.Initialization.Services
{
    public class DataService : IDataService
    {
        const string _keysettings = "Settings";
        public DataService()
        {
            Barrel.ApplicationId = Settings.Current.AppName + ".Setting";
        }
        /// <summary>
        /// On a read exception it returns default(T), which is null for the string and SettingInfo
        /// callers here. It also empties just that key, so an entry that cannot be read is dropped
        /// instead of being kept; errors from the removal itself are ignored.
        /// </summary>
        T TryGetCache<T>(string name)
        {
            T val;
            try
            {
                val = Barrel.Current.Get<T>(name);
            }
            catch (Exception)
            {
                val = default(T);
                try
                {
                    Barrel.Current.Empty(new string[] { name });
                }
                catch (Exception)
                {
                }
            }
            return val;
        }
        void TrySetCache<T>(string key, T data, TimeSpan time)
        {
            try
            {
                Barrel.Current.Add(key, data, time);
            }
            catch (Exception)
            {
            }
        }
        public SettingInfo GetSettings()
        {
            return TryGetCache<SettingInfo>(_keysettings);
        }
        public void SaveSettings()
        {
            // Saves the whole in-memory Settings.Current object under "Settings", replacing any
            // earlier copy.
            TrySetCache(_keysettings, Settings.Current, new TimeSpan(48, 0, 0));
        }
        public void ClearAll()
        {
            Barrel.Current.EmptyAll();
        }
        public void CleanSettings()
        {
            // The tokens are cleared in memory first and then saved, so the stored copy loses them
            // as well.
            Settings.Current.AccessToken = null;
            Settings.Current.RefreshToken = null;
            SaveSettings();
        }
        public void SaveFirebaseToken(string token)
        {
            TrySetCache("firebase", token, new TimeSpan(48, 0, 0));
        }
        public string GetFirebaseToken()
        {
            return TryGetCache<string>("firebase");
        }

        /// <summary>
        /// Writes seven separate keys: the environment flag as text and six endpoint strings from
        /// the configuration.
        /// </summary>
        public void SaveDevConfig()
        {
            TrySetCache("product_env", Infra.Common.Config.Configuration.product_env.ToString(), new TimeSpan(48, 0, 0));

            TrySetCache("dev_webapi", Infra.Common.Config.Configuration.Dev_Web_api, new TimeSpan(48, 0, 0));
            TrySetCache("dev_mobapi", Infra.Common.Config.Configuration.Dev_Mobile_api, new TimeSpan(48, 0, 0));
            TrySetCache("dev_dmapi", Infra.Common.Config.Configuration.Dev_DanhMuc_api, new TimeSpan(48, 0, 0));
            TrySetCache("dev_file", Infra.Common.Config.Configuration.Dev_File_url, new TimeSpan(48, 0, 0));
            TrySetCache("dev_sock", Infra.Common.Config.Configuration.Dev_Socket_url, new TimeSpan(48, 0, 0));
            TrySetCache("dev_auth", Infra.Common.Config.Configuration.Dev_KeyCloak_Root, new TimeSpan(48, 0, 0));
        }
    }
}
