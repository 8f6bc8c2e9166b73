// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// The phone's shared storage as folders on this machine.
using System;
using System.IO;

namespace AppBanVe.Host.Services
{
    public static class HostStorage
    {
        static string Dir(string env, string fallback)
        {
            var dir = Environment.GetEnvironmentVariable(env);
            if (string.IsNullOrWhiteSpace(dir)) dir = fallback;
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>External storage root (env APPBANVE_STORAGE, default under the temp folder).</summary>
        public static string Root => Dir("APPBANVE_STORAGE", Path.Combine(Path.GetTempPath(), "appbanve-storage"));
        /// <summary>The Download folder (env APPBANVE_DOWNLOADS, default Root/Download).</summary>
        public static string Downloads => Dir("APPBANVE_DOWNLOADS", Path.Combine(Root, "Download"));
        public static string Dcim => Dir("APPBANVE_DCIM", Path.Combine(Root, "DCIM"));
        public static string Pictures => Dir("APPBANVE_PICTURES", Path.Combine(Root, "Pictures"));
        /// <summary>Photos the gallery offers (env APPBANVE_GALLERY) and the camera takes (env APPBANVE_CAMERA).</summary>
        public static string Gallery => Environment.GetEnvironmentVariable("APPBANVE_GALLERY");
        public static string Camera => Environment.GetEnvironmentVariable("APPBANVE_CAMERA");
        /// <summary>The backend stand-in's base address (env APPBANVE_SERVER).</summary>
        public static string Server
        {
            get
            {
                var s = Environment.GetEnvironmentVariable("APPBANVE_SERVER");
                if (string.IsNullOrWhiteSpace(s)) s = "http://127.0.0.1:5080/";
                return s.EndsWith("/") ? s : s + "/";
            }
        }
    }
}
