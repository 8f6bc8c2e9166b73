// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Linux counterpart of Infra.Common.Droid's AndroidDownloader: downloads over HTTP into the storage folders
// (Download = env APPBANVE_DOWNLOADS) and reports progress, then exactly one completion, on the
// caller's thread (as WebClient's events do).
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Infra.Common.Form.Services;

namespace AppBanVe.Host.Services
{
    public class Downloader : IDownloader
    {
        static readonly HttpClient http = new HttpClient();

        public event EventHandler<FileDownloadEventArgs> OnFileDownloaded;
        public event EventHandler<FileDownloadProgressEventArgs> OnFileDownloadedProgress;

        public void DownloadFile(string url, string folder, string fileName)
        {
            var dir = Path.Combine(HostStorage.Root, folder);
            Directory.CreateDirectory(dir);
            Start(url, Path.Combine(dir, fileName), fileName, fileName, null, false);
        }

        public void DownloadImageToAlbum(string url)
        {
            var dir = Path.Combine(HostStorage.Dcim, "uFleet");
            Directory.CreateDirectory(dir);
            var name = "img_" + DateTime.Now.ToString("ddMMyyyhhmmss") + ".jpg";
            Start(url, Path.Combine(dir, name), name, name, null, false);
        }

        /// <summary>True when Download/&lt;name&gt;.pdf exists and is not empty.</summary>
        public bool CheckExistsFilePDF(string fileName)
        {
            try
            {
                var file = new FileInfo(Path.Combine(HostStorage.Downloads, fileName + ".pdf"));
                return file.Exists && file.Length > 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: " + e.Message + e.StackTrace);
                return false;
            }
        }

        /// <summary>Saves Download/&lt;ticketId&gt;.pdf; a failure passes the error message in the path slot.</summary>
        public void DownloadFileToAlbum(string url, string ticketId)
        {
            var name = ticketId + ".pdf";
            Start(url, Path.Combine(HostStorage.Downloads, name), name, ticketId, "Mozilla/5.0 (Windows; U; MSIE 9.0; Windows NT 9.0; en-US)", true);
        }

        void Start(string url, string path, string fileName, string doneName, string userAgent, bool errorInPath)
        {
            var context = SynchronizationContext.Current;
            void Raise(Action a)
            {
                if (context != null) context.Post(_ => a(), null);
                else a();
            }
            Uri uri;
            try { uri = new Uri(url); }
            catch (Exception)
            {
                OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, null, null));
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, uri);
                    if (userAgent != null) request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
                    using (var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        long total = response.Content.Headers.ContentLength ?? -1, received = 0;
                        using (var input = await response.Content.ReadAsStreamAsync())
                        using (var output = File.Create(path))
                        {
                            var buffer = new byte[81920];
                            int n;
                            while ((n = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await output.WriteAsync(buffer, 0, n);
                                received += n;
                                long r = received;
                                Raise(() => OnFileDownloadedProgress?.Invoke(this, new FileDownloadProgressEventArgs(fileName, total > 0 ? (int)(r * 100 / total) : 0, r, total)));
                            }
                        }
                    }
                    Raise(() => OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(true, path, doneName)));
                }
                catch (Exception e)
                {
                    Raise(() => OnFileDownloaded?.Invoke(this, new FileDownloadEventArgs(false, errorInPath ? e.Message : null, null)));
                }
            });
        }
    }
}
