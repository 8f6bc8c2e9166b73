// Stand-in for the Plugin.DeviceInfo library: our own small replacement, written from the app's use.
// This machine stands in for the Android device. Id comes from APPBANVE_DEVICE_ID, else it is derived
// from /etc/machine-id (or the machine name), so it stays the same on one machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android
    }

    public interface IDeviceInfo
    {
        string Id { get; }
        string Manufacturer { get; }
        string Model { get; }
        Platform Platform { get; }
        string Version { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new HostDeviceInfo();

        sealed class HostDeviceInfo : IDeviceInfo
        {
            readonly Lazy<string> id = new Lazy<string>(ReadId);

            public string Id => id.Value;
            public string Manufacturer => "Linux";
            public string Model => Environment.MachineName;
            public Platform Platform => Platform.Android;
            public string Version => Environment.OSVersion.Version.ToString();

            static string ReadId()
            {
                var set = Environment.GetEnvironmentVariable("APPBANVE_DEVICE_ID");
                if (!string.IsNullOrWhiteSpace(set)) return set.Trim();
                string seed = null;
                try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
                if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName;
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("AppBanVe device " + seed));
                    var text = new StringBuilder();
                    for (int i = 0; i < 8; i++) text.Append(hash[i].ToString("x2"));
                    return text.ToString();
                }
            }
        }
    }
}
