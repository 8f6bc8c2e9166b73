/*
 * Every back-end base address is built from one root, and that root is read from the environment
 * again on each access, so a change to the variable shows on the next read. Each API property
 * appends its own path prefix to that root. The Dev_ properties reuse the same addresses, so both
 * sets point at one server.
 */
using System;

namespace Infra.Common.Config
{
    /// <summary>
    /// Base addresses of the back-end services. They all come from one setting, the environment
    /// variable APPBANVE_SERVER (default: the backend stand-in on the loopback address), each API
    /// under its own path prefix.
    /// </summary>
    public static class Configuration
    {
        public static string Server
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("APPBANVE_SERVER");
                if (string.IsNullOrEmpty(url))
                    url = "http://127.0.0.1:5080/";
                // Appends a slash only when it is missing, so a root of "x" becomes "x/" and
                // prefixes such as "banve/" join with no missing slash.
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public static bool product_env = true;

        public static string BanVe_api => Server + "banve/";
        public static string BanVeOld_api => Server + "banveold/";
        public static string DanhMuc_api => Server + "danhmuc/";
        public static string Mobile_api => Server + "mobile/";
        public static string KhuyenMai_api => Server + "khuyenmai/";
        public static string CuaVe_api => Server + "cuave/";
        public static string ReportWeb_Url => Server + "reportweb/";
        public static string File_url => Server + "files/";
        public static string Msg_Url => Server + "msg/";
        public static string Website => Server + "web/";
        /// <summary>
        /// Ends in the id query key, so callers append the id directly: with id 42 the result is
        /// the root plus "hoadonhn/?id=42".
        /// </summary>
        public static string HoaDonHN_url => Server + "hoadonhn/?id=";
        public static string HoaDonSG_url => Server + "hoadonsg/?id=";

        /// <summary>
        /// These Dev_ names are aliases of the addresses above, not separate hosts.
        /// </summary>
        public static string Dev_Web_api => BanVe_api;
        public static string Dev_Mobile_api => Mobile_api;
        public static string Dev_DanhMuc_api => DanhMuc_api;
        public static string Dev_File_url => File_url;
        public static string Dev_Socket_url => Msg_Url;
        /// <summary>
        /// The one Dev_ address with no non-Dev counterpart; it is the root plus "auth/".
        /// </summary>
        public static string Dev_KeyCloak_Root => Server + "auth/";

        /// <summary>
        /// Mutable public static fields, not constants, so any code can change them for the whole
        /// process.
        /// </summary>
        public static string MaCV = "CV01";
        public static string Hotline = "1900 0000";
        public static string HotlineHanoi = "024 0000 0000";
        public static string HotlineSaigon = "028 0000 0000";
    }
}
