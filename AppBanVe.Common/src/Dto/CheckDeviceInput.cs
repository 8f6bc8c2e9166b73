namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// The device asked about (device check and ticket gate look-up).
    /// </summary>
    public class CheckDeviceInput
    {
        public string DeviceKey { get; set; }
        public string ClientID { get; set; }
    }
}
