namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// A device reported to the server for registration (InformNewDevice).
    /// </summary>
    public class DeviceInfoInput
    {
        public string ClientID { get; set; }
        public string DeviceKey { get; set; }
        public string SerialNumber { get; set; }
        public string IMEI { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Platform { get; set; }
        public string PlatformVersion { get; set; }
    }
}
