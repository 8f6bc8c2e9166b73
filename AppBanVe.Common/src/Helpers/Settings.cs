/*
 * Holds process-wide static state shared between pages: the signed-in user's SettingInfo,
 * completion signals for app start-up and logout cleanup, and the values a ticket booking carries
 * from seat selection to checkout.
 */
using AppBanVe.Common.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;

namespace AppBanVe.Common.Helpers
{
    public class Settings
    {
        public static SettingInfo Current = new SettingInfo();
        /// <summary>
        /// A TaskCompletionSource can be completed only once, so signalling again needs a new
        /// instance.
        /// </summary>
        public static TaskCompletionSource<bool> FinishInitAppTask = new TaskCompletionSource<bool>();
        public static TaskCompletionSource<bool> FinishClearResourceForLogoutTask = new TaskCompletionSource<bool>();

        /// <summary>
        /// Clears only the identity, tokens, device and profile on Current. Booking fields and the
        /// two completion tasks keep their values.
        /// </summary>
        public static void Reset()
        {
            Current.UserName = string.Empty;
            Current.UserFullName = string.Empty;
            Current.AccessToken = string.Empty;
            Current.RefreshToken = string.Empty;
            Current.IDToken = string.Empty;
            Current.DeviceID = null;
            Current.UserProfile = null;
        }


        #region Var For ChonChoNgoi - DatVe
        public static string BookingCode { get; set; }

        public static System.Collections.ObjectModel.ObservableCollection<DMLoaiChoVatLy> DanhSachVeXinChieuDi { get; set; }
        public static System.Collections.ObjectModel.ObservableCollection<DMLoaiChoVatLy> DanhSachVeXinChieuVe { get; set; }

        public static System.Collections.ObjectModel.ObservableCollection<ThongTinHanhKhach> DanhSachHK { get; set; }

        public static DMTau TauDi { get; set; }

        public static DMTau TauVe { get; set; }

        public static System.DateTime NgayDi { get; set; }

        public static System.DateTime? NgayVe { get; set; }

        public static DMGa GaDi { get; set; }

        public static DMGa GaDen { get; set; }

        public static bool IsKhuHoi { get; set; }
        public static int Duration { get; set; }

        public static DateTime ThoiHanGiuVe { get; set; }
        public static int ThoiGianGiuVeTraSau { get; set; }
        public static int ThoiGianGiuVeOnline { get; set; }
        /// <summary>
        /// These timers are only stored here; this class never starts, stops or disposes them.
        /// </summary>
        public static System.Timers.Timer TimerDuration { get; set; }
        public static System.Timers.Timer TimerUpdateGUIBooking { get; set; }
        #endregion
    }
}
