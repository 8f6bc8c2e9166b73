/*
 * Wraps Flurl so that every API call ends as a ResponseDetail<T>, never an exception for HTTP or
 * JSON failures. MakeRequest1 sends the call, retries once after RenewToken on 401 and publishes
 * connection events on 5xx or transport failure. It then deserializes the body. The lastFailed
 * flag links a network failure to the next good answer, which publishes ServerConnected.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Flurl.Http;
using Infra.Common.DTO;
using Infra.Common.Events;
using Newtonsoft.Json;
using Prism.Events;

namespace Infra.Common.Adapter
{
    /// <summary>
    /// Sends every API request of the app. Bodies and answers are JSON; an answer is a
    /// ResponseDetail envelope (StatusCode 0 = success). An expired token (HTTP 401) starts one
    /// session renewal: RenewTokenTask is created, RenewTockenEvent is published, and the request
    /// is sent again once with the token that the renewed login hands to RenewTokenTask.
    /// </summary>
    public static class DBApiAdapterBase
    {
        /// <summary>
        /// While null, Publish and the error and renewal events send nothing.
        /// </summary>
        public static IEventAggregator eventAggregator;
        /// <summary>
        /// Once set, later 401s reuse this task until it is set back to null.
        /// </summary>
        public static TaskCompletionSource<string> RenewTokenTask;
        private static readonly object renewLock = new object();
        /// <summary>
        /// Set by a transport failure and cleared by the next answer below 500.
        /// </summary>
        private static bool lastFailed;

        public static Task<ResponseDetail<T>> MakeRequest<T>(ResfulApiMethod method, string baseUrl, string path, object body, string access_token, string requestId)
        {
            return MakeRequest1<T>(method, baseUrl, path, body, access_token, null, requestId);
        }

        public static Task<ResponseDetail<T>> MakeRequest<T>(ResfulApiMethod method, string baseUrl, string path, object body, string access_token, string userName, string requestId)
        {
            return MakeRequest1<T>(method, baseUrl, path, body, access_token, userName, requestId);
        }

        public static async Task<ResponseDetail<T>> MakeRequest1<T>(ResfulApiMethod method, string baseUrl, string path, object body, string access_token, string userName, string requestId)
        {
            try
            {
                var response = await Send(method, baseUrl + path, body, access_token, userName, requestId);
                // Only one retry: a second 401 falls through and its body is deserialized like any
                // other answer.
                if (response.StatusCode == (int)HttpStatusCode.Unauthorized)
                {
                    var token = await RenewToken();
                    response = await Send(method, baseUrl + path, body, token, userName, requestId);
                }
                // AllowAnyHttpStatus makes error statuses come back as responses instead of
                // throwing, which is why the status is checked here.
                var text = await response.GetStringAsync();
                // For 503, ServerDisconnected and SystemError (with the server's Message) are
                // published, and the caller gets StatusCode 503. lastFailed is left unchanged.
                if (response.StatusCode >= 500)
                {
                    Publish(AppEvent.ServerDisconnected, "Không kết nối được máy chủ");
                    eventAggregator?.GetEvent<ErrorMessageEvent>().Publish(new AppEventData { Action = AppEvent.SystemError, Message = JsonConvert.DeserializeObject<ResponseDetail<object>>(text)?.Message });
                    return new ResponseDetail<T> { StatusCode = response.StatusCode, Message = "Lỗi máy chủ" };
                }
                // After a NetworkDown, the first answer below 500, even a 404, publishes
                // ServerConnected once.
                if (lastFailed)
                {
                    lastFailed = false;
                    Publish(AppEvent.ServerConnected, "");
                }
                var result = JsonConvert.DeserializeObject<ResponseDetail<T>>(text);
                // A body that deserializes to null, such as the JSON literal null, yields the raw
                // text as Message.
                return result ?? new ResponseDetail<T> { StatusCode = response.StatusCode, Message = text };
            }
            catch (FlurlHttpException ex)
            {
                lastFailed = true;
                Publish(AppEvent.NetworkDown, "Không có kết nối mạng");
                // StatusCode -1 marks a failure on the client side, never a server status.
                return new ResponseDetail<T> { StatusCode = -1, Message = ex.Message };
            }
            catch (JsonException ex)
            {
                // Also catches unparsable text from the 5xx branch, after ServerDisconnected was
                // already published. lastFailed is not touched.
                return new ResponseDetail<T> { StatusCode = -1, Message = ex.Message };
            }
        }

        private static Task<IFlurlResponse> Send(ResfulApiMethod method, string url, object body, string access_token, string userName, string requestId)
        {
            // RequestId is sent on every call. The bearer token and UserName are added only when
            // non-empty.
            var request = url.AllowAnyHttpStatus().WithHeader("RequestId", requestId);
            if (!string.IsNullOrEmpty(access_token))
                request = request.WithOAuthBearerToken(access_token);
            if (!string.IsNullOrEmpty(userName))
                request = request.WithHeader("UserName", userName);
            switch (method)
            {
                case ResfulApiMethod.GET:
                case ResfulApiMethod.APIGET:
                case ResfulApiMethod.GetAsync:
                    // GET-style calls turn the body's properties into query parameters.
                    if (body != null)
                        request = request.SetQueryParams(body);
                    return request.GetAsync();
                case ResfulApiMethod.URLEnclosePost:
                    // Form-encodes the body. A null body posts an empty form.
                    return request.PostUrlEncodedAsync(body ?? new object());
                default:
                    // Every other method posts the body as JSON.
                    return request.PostJsonAsync(body);
            }
        }

        /// <summary>
        /// The first expired request creates RenewTokenTask and publishes RenewTockenEvent; later
        /// ones wait on the same task.
        /// </summary>
        private static Task<string> RenewToken()
        {
            TaskCompletionSource<string> task;
            bool created = false;
            // Concurrent 401s get the same task. Only the caller that created it publishes,
            // outside the lock.
            lock (renewLock)
            {
                if (RenewTokenTask == null)
                {
                    RenewTokenTask = new TaskCompletionSource<string>();
                    created = true;
                }
                task = RenewTokenTask;
            }
            if (created)
                eventAggregator?.GetEvent<RenewTockenEvent>().Publish(RenewTockenEvent.RenewTocken);
            return task.Task;
        }

        private static void Publish(int action, string message)
        {
            // Action takes the AppEvent constants passed by MakeRequest1.
            eventAggregator?.GetEvent<AppEvent>().Publish(new AppEventData { Action = action, Message = message });
        }
    }
}
