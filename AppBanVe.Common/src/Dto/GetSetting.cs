using System;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/HeThong/GetSetting (sent as "param").
    /// </summary>
    public class SettingInput
    {
        public DateTime ClientTime { get; set; }
        public string CurrentAppVersion { get; set; }
        public string CurrentDataVersion { get; set; }
        public string Platform { get; set; }
    }

    /// <summary>
    /// System settings; a new DataVersion means the catalog must be fetched again.
    /// </summary>
    public class SettingOutput
    {
        public string DataVersion { get; set; }
        /// <summary>
        /// Insurance price per ticket, in dong.
        /// </summary>
        public decimal GiaBaoHiem { get; set; }
        /// <summary>
        /// Hours an unpaid (pay later) booking waits for payment.
        /// </summary>
        public int ThoiGianGiuVeTraSau { get; set; }
        /// <summary>
        /// Minutes an online-paid booking waits for payment.
        /// </summary>
        public int ThoiGianGiuVeOnline { get; set; }
    }
}
