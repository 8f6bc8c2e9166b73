// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Linux counterpart of Infra.Common.Droid's AssemblyInfoService: the app's version is its assembly's; the published
// version comes from the backend stand-in's store entry GET {APPBANVE_SERVER}store/version, compared as
// the Android service compares the Play Store's, and answered once the app's first page is shown (as the
// store lookup over the network answers on a phone).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Infra.Common.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace AppBanVe.Host.Services
{
    public class AssemblyInfoService : IAssemblyInfoService
    {
        static Assembly AppAssembly => Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();

        public string GetAssemblyVersion()
        {
            var v = AppAssembly?.GetName().Version;
            return v == null ? "1.0" : v.Major + "." + v.Minor + "." + Math.Max(v.Build, 0);
        }

        public string GetAppName() => AppAssembly?.GetName().Name ?? "AppBanVe";

        public string GetAssemblyBuild() => Math.Max(AppAssembly?.GetName().Version?.Revision ?? 0, 0).ToString();

        public bool isApplicationInTheBackground() => false;

        public void OpenAppStore(string url) => Device.OpenUri(new Uri(url));

        /// <summary>Set by the host once the app's first page is shown.</summary>
        public static readonly TaskCompletionSource<bool> FirstPageShown = new TaskCompletionSource<bool>();

        /// <summary>
        /// True only when the published version is ahead in major.minor; the update URL is set when it
        /// is ahead in the first three parts. Any network or answer failure gives false.
        /// </summary>
        public bool IsLatestVersion()
        {
            try
            {
                FirstPageShown.Task.Wait();
                JToken published;
                using (var client = new HttpClient())
                    published = JObject.Parse(client.GetStringAsync(HostStorage.Server + "store/version").GetAwaiter().GetResult())["Data"];
                if (published?["Version"] != null) Infra.Common.Helpers.Settings.AppStoreVersion = (string)published["Version"];
                Infra.Common.Helpers.Settings.CurrentVersion = GetAssemblyVersion();
                var store = Infra.Common.Helpers.Settings.AppStoreVersion;
                var current = Infra.Common.Helpers.Settings.CurrentVersion;
                if (store != null && string.CompareOrdinal(Standardize(store, 3), Standardize(current, 3)) > 0)
                    Infra.Common.Helpers.Settings.UpdateVersionURL = (string)published?["UpdateUrl"];
                return store != null && string.CompareOrdinal(Standardize(store, 2), Standardize(current, 2)) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Each dot part padded to three digits (its last three kept), missing parts "000": "2.10" gives "002010000".</summary>
        static string Standardize(string version, int parts)
        {
            var p = version.Split('.');
            return string.Concat(Enumerable.Range(0, parts).Select(i =>
            {
                if (i >= p.Length) return "000";
                var s = p[i].PadLeft(3, '0');
                return s.Substring(s.Length - 3, 3);
            }));
        }

        public string GetDeviceID() => Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;

        public void OpenAppSettings() => HostPlatform.Output?.Invoke("[host] open the app's settings");

        public string GetOsVersion() => Plugin.DeviceInfo.CrossDeviceInfo.Current.Version;

        // This device has granted storage and camera (as Plugin.Permissions' stand-in answers).
        public Task<bool> CheckAndRequestStoragePermission() => Task.FromResult(true);

        public Task<bool> CheckAndRequestCameraPermission() => Task.FromResult(true);

        /// <summary>IMG_&lt;index&gt;&lt;unix ms&gt;.&lt;ext&gt; under the storage folder (index left out when 0, jpg by default).</summary>
        public string GetOutputPath(string path, string ext, long index = 0)
        {
            path = Path.Combine(HostStorage.Root, path);
            Directory.CreateDirectory(path);
            var stamp = (index == 0 ? "" : index.ToString()) + Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            return GetUniquePath(path, "IMG_" + stamp + "." + (string.IsNullOrWhiteSpace(ext) ? "jpg" : ext));
        }

        /// <summary>Appends _1, _2 ... until no such file exists; a name without extension gets .jpg.</summary>
        public string GetUniquePath(string path, string name)
        {
            var ext = Path.GetExtension(name);
            if (ext == "") ext = ".jpg";
            name = Path.GetFileNameWithoutExtension(name);
            var candidate = name + ext;
            for (int i = 1; File.Exists(Path.Combine(path, candidate)); i++) candidate = name + "_" + i + ext;
            return Path.Combine(path, candidate);
        }
    }
}
