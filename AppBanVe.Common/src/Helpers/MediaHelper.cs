/*
 * Builds preview and download links from file-share URLs and uploads a photo to the file server,
 * retrying transient HTTP failures. UploadImageAsyncNewV2 checks the server status, resizes the
 * image and sends it through DoRequestResilientlyForUpload. All of this runs under one static
 * lock, so only one upload proceeds at a time. The link helpers only work on strings and fall back
 * when the input is null or empty.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Infra.Common.Config;
using Infra.Files;
using Infra.Files.Types;
using Infra.PhotoCamera.Models;
using Polly;

namespace AppBanVe.Common.Helpers
{
    public static class MediaHelper
    {
        /// <summary>
        /// These are the delays before each retry, so a request gets one first attempt plus up to
        /// three retries.
        /// </summary>
        static readonly TimeSpan[] retryTimes = new[]
        {
            TimeSpan.FromSeconds(1),
            TimeSpan.FromSeconds(2),
            TimeSpan.FromSeconds(3)
        };
        static object o_lock = new object();
        /// <summary>
        /// Polly retries on HttpRequestException or TaskCanceledException, waiting 1, 2 and then 3
        /// seconds. Other exceptions, or a fourth failure, surface through the returned task.
        /// </summary>
        static Task<PublicShare> DoRequestResilientlyForUpload(Func<Task<PublicShare>> action)
        {
            try
            {
                return Policy
                  .Handle<HttpRequestException>()
                  .Or<TaskCanceledException>()
                  .WaitAndRetryAsync(retryTimes, (result, timeSpan, retryCount, context) => {
                      Console.WriteLine($"Request failed with {result}. Waiting {timeSpan} before next retry. Retry attempt {retryCount}");
                  })
               .ExecuteAsync(() => action.Invoke());
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// For example, "x" becomes "x/preview", "x/preview" is returned unchanged, and null or
        /// empty input yields defaultUrl.
        /// </summary>
        public static string GetImagePreviewLink(string shareUrl, string defaultUrl = "ic_no_image")
        {
            if (!string.IsNullOrEmpty(shareUrl))
            {
                if (!shareUrl.EndsWith("/preview", StringComparison.Ordinal))
                {
                    return $"{shareUrl}/preview";
                }
                else
                {
                    return shareUrl;
                }
            }
            else
            {
                return defaultUrl;
            }
        }

        public static string GetImageDownloadLink(string shareUrl)
        {
            if (string.IsNullOrEmpty(shareUrl))
            {
                return string.Empty;
            }
            else
            {
                return shareUrl.EndsWith("/download", StringComparison.Ordinal) ? shareUrl : $"{shareUrl}/download";
            }
        }

        /// <summary>
        /// Every "/preview" occurrence is removed, not only a trailing one.
        /// </summary>
        public static string GetImageNotPreviewLink(string shareUrl)
        {
            if (!string.IsNullOrEmpty(shareUrl))
            {
                return shareUrl.Replace("/preview", "");
            }
            else
            {
                return shareUrl;
            }
        }

        #region Methods
        public static async Task<string> UploadImageAsyncNewV2(string mact, string apiKey, MediaFile file)
        {
            if (file == null) return null;

            string result = null;

            // Await is not allowed inside a lock, so each async call below is blocked on with
            // GetAwaiter().GetResult().
            lock (o_lock)
            {
                // The lower-cased code names the client and is also the upload folder "/{mact}".
                mact = mact.ToLower();
                var client = new LogisticFiles(mact, apiKey, Configuration.File_url);
                var status = client.GetServerStatus().GetAwaiter().GetResult();
                // If the server is missing, not installed or in maintenance, the method returns
                // null before the file is read.
                if (status == null || !status.Installed || status.Maintenance)
                {
                    return null;
                }

                status = null;

                System.IO.Stream stream = null;
                try
                {
                    stream = file.ResizeForUpload();

                    if (stream != null)
                    {
                        // Only an uppercase ".HEIC" in the path is renamed to ".jpg".
                        var sharePreview = DoRequestResilientlyForUpload(() => client.UploadFile($"/{mact}", file.Path.Replace(".HEIC", ".jpg"), stream)).GetAwaiter().GetResult();

                        if (sharePreview != null && !string.IsNullOrEmpty(sharePreview.Url))
                        {
                            result = sharePreview.Url;

                        }
                        sharePreview = null;

                    }
                    return result;

                }
                catch (Exception ex)
                {
                    // On any exception the method returns the URL gathered so far, which is
                    // normally still null.
                    return result;
                }
                finally
                {
                    stream?.Close();
                    stream?.Dispose();
                    stream = null;
                    file = null;
                    client = null;
                }
            }

            return result;
        }
        #endregion
    }
}
