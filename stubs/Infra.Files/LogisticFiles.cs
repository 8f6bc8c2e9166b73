// Stand-in for the maker's Infra.Files library (LogisticFiles, the file server's client): our own small
// replacement, written from the app's use (AppBanVe.Common.Helpers.MediaHelper). A real HTTP client.
//
// Contract with the file server (here the backend stand-in). baseUrl is Configuration.File_url
// (e.g. "http://127.0.0.1:5080/files/"; a missing trailing "/" is added). Every request carries the
// headers "MaCT: <mact>" and "ApiKey: <apiKey>". Answers use the API envelope
// {"StatusCode":0,"Message":"...","Data":{...}} (StatusCode 0 = success).
//
//   GET  {baseUrl}api/files/status
//        -> 200 {"StatusCode":0,"Message":"","Data":{"Installed":true,"Maintenance":false}}
//        GetServerStatus() returns Data; null when the request fails, the answer is not 2xx,
//        StatusCode is not 0 or Data is missing.
//
//   POST {baseUrl}api/files/upload   multipart/form-data with
//        field "folder": text, the folder to store into, e.g. "/abc" (MediaHelper passes "/" + mact)
//        field "file":   the bytes, filename = the file's name without its directories
//                        (Content-Type image/jpeg, image/png or application/octet-stream by extension)
//        -> 200 {"StatusCode":0,"Message":"","Data":{"Url":"<absolute link of the stored file>"}}
//        The server also serves GET {Url}/preview and GET {Url}/download with the stored bytes
//        (MediaHelper appends those suffixes to the link).
//        A failed connection, a timeout or a 5xx answer throws HttpRequestException or
//        TaskCanceledException (MediaHelper retries those); another non-2xx answer (e.g. 401 for an
//        unknown MaCT/ApiKey) or a non-zero StatusCode throws InvalidOperationException.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Infra.Files.Types;
using Newtonsoft.Json;

namespace Infra.Files
{
    public class LogisticFiles
    {
        static readonly HttpClient http = new HttpClient();

        readonly string mact;
        readonly string apiKey;
        readonly string baseUrl;
        Stream readStream;
        byte[] readBytes;

        public LogisticFiles(string mact, string apiKey, string baseUrl)
        {
            this.mact = mact;
            this.apiKey = apiKey;
            this.baseUrl = string.IsNullOrEmpty(baseUrl) || baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        public async Task<ServerStatus> GetServerStatus()
        {
            try
            {
                using (var request = NewRequest(HttpMethod.Get, "api/files/status"))
                using (var response = await http.SendAsync(request).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode) return null;
                    var answer = JsonConvert.DeserializeObject<Answer<ServerStatus>>(
                        await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    return answer != null && answer.StatusCode == 0 ? answer.Data : null;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Uploads the stream's bytes as fileName into folder and returns the stored file's link. The
        /// bytes are read once, so a retry with the same stream sends them again.
        /// </summary>
        public async Task<PublicShare> UploadFile(string folder, string fileName, Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (stream != readStream)
            {
                using (var copy = new MemoryStream())
                {
                    await stream.CopyToAsync(copy).ConfigureAwait(false);
                    readBytes = copy.ToArray();
                }
                readStream = stream;
            }
            var name = Path.GetFileName(fileName ?? "");
            if (name.Length == 0) name = "file";
            var file = new ByteArrayContent(readBytes);
            file.Headers.ContentType = new MediaTypeHeaderValue(ContentTypeOf(name));
            using (var form = new MultipartFormDataContent())
            using (var request = NewRequest(HttpMethod.Post, "api/files/upload"))
            {
                form.Add(new StringContent(folder ?? ""), "folder");
                form.Add(file, "file", name);
                request.Content = form;
                using (var response = await http.SendAsync(request).ConfigureAwait(false))
                {
                    var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if ((int)response.StatusCode >= 500)
                        throw new HttpRequestException($"File server answered {(int)response.StatusCode}.");
                    if (!response.IsSuccessStatusCode)
                        throw new InvalidOperationException($"File server refused the upload ({(int)response.StatusCode}).");
                    var answer = JsonConvert.DeserializeObject<Answer<PublicShare>>(text);
                    if (answer == null || answer.StatusCode != 0)
                        throw new InvalidOperationException(answer?.Message ?? "File server gave no answer.");
                    return answer.Data;
                }
            }
        }

        HttpRequestMessage NewRequest(HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, baseUrl + path);
            request.Headers.TryAddWithoutValidation("MaCT", mact ?? "");
            request.Headers.TryAddWithoutValidation("ApiKey", apiKey ?? "");
            return request;
        }

        static string ContentTypeOf(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                default: return "application/octet-stream";
            }
        }

        class Answer<T>
        {
            public int StatusCode { get; set; }
            public string Message { get; set; }
            public T Data { get; set; }
        }
    }
}
