/*
 * Declares operations to read, save and clear settings, read and save a Firebase token, and save a
 * developer configuration.
 */
using AppBanVe.Common.Helpers;
using Infra.Common.Form.Models;

namespace AppBanVe.Initialization.Services
{
    public interface IDataService
    {
        SettingInfo GetSettings();
        void SaveSettings();
        void CleanSettings();
        void ClearAll();
        string GetFirebaseToken();
        void SaveFirebaseToken(string token);
        void SaveDevConfig();

    }
}
