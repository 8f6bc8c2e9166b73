// Host stand-in for the platform half of Xamarin.Essentials. The app's libraries compile against
// the served package, whose portable build only throws; on a phone the Android build of the
// package does the work. On this machine the host loads this assembly in its place, with only
// the members the app calls: Share (text and file) and Connectivity.NetworkAccess.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; set; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    /// <summary>
    /// The share sheet: each request is kept (newest last) and written to the console, where
    /// the person using the host sees what would be shared.
    /// </summary>
    public static class Share
    {
        public static readonly List<string> Shared = new List<string>();

        public static Task RequestAsync(string text, string title)
        {
            return Record($"{title}: {text}");
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            return Record($"{request.Title}: {request.File?.FullPath}");
        }

        static Task Record(string entry)
        {
            lock (Shared)
                Shared.Add(entry);
            Console.WriteLine("[share] " + entry);
            return Task.CompletedTask;
        }
    }
}
