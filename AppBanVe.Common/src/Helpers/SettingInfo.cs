using AppBanVe.Common.Models;
using Infra.Common.Form.Models;

namespace AppBanVe.Common.Helpers
{
    /// <summary>
    /// The signed-in session and device, kept in Settings.Current and saved between runs.
    /// </summary>
    public class SettingInfo
    {
        /// <summary>
        /// Prefix of the file caches of every module.
        /// </summary>
        public string AppName { get; set; } = "AppBanVe";
        public string UserName { get; set; }
        public string UserFullName { get; set; }
        /// <summary>
        /// Comma-separated role codes of the user, for example "G10".
        /// </summary>
        public string Roles { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IDToken { get; set; }
        public string DeviceID { get; set; }
        public string ClientID { get; set; }
        public string CurrentVersion { get; set; }
        public NhanVienModel UserProfile { get; set; }
        public CuaVe CuaVe { get; set; }
    }
}
