// Stand-in for the Plugin.DeviceInfo library: our own small replacement, written from the app's use.
// This machine stands in for the Android device. Id comes from APPBANVE_DEVICE_ID, else it is the
// machine name.
using System;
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
            public string Id => Environment.GetEnvironmentVariable("APPBANVE_DEVICE_ID") ?? Environment.MachineName;
            public string Manufacturer => "Linux";
            public string Model => Environment.MachineName;
            public Platform Platform => Platform.Android;
            public string Version => Environment.OSVersion.Version.ToString();
        }
    }
}
