namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// The server's record of a device: Status 0 active, 1 locked, 2 not registered, 3 waiting for approval.
    /// </summary>
    public class DeviceInfoNew
    {
        public string DeviceKey { get; set; }
        public string DeviceName { get; set; }
        public int Status { get; set; }
    }
}
