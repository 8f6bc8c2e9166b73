// Stand-in for the railway's SignalR ticket hub: the three transports of ASP.NET SignalR 2 that the .NET client
// tries in turn (webSockets, serverSentEvents, longPolling). Persistent messages are {"C":cursor,"M":[...]}, the
// first one of a connect also carries "S":1; keep-alives are "{}".
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace AppBanVe.Backend
{
    public static partial class TicketHub
    {
        static readonly TimeSpan KeepAliveInterval = TimeSpan.FromSeconds(KeepAliveTimeout / 2);

        /// <summary>
        /// The "C" cursor here is a plain increasing number, and the frame never carries a "G"
        /// groups token. ASP.NET SignalR 2 sends an opaque encoded cursor instead. It also adds "G"
        /// whenever a connection's groups change, and the client returns it as groupsToken on
        /// reconnect. In this stub the client only echoes "C" back as messageId. Group membership
        /// stays on the server-side TicketHubClient for the connection token, so a reconnect keeps
        /// its groups without any token.
        /// </summary>
        static string Frame(long cursor, string[] messages, bool init) =>
            "{\"C\":\"" + cursor + "\"" + (init ? ",\"S\":1" : "") + ",\"M\":[" + string.Join(",", messages) + "]}";

        static async Task Receive(HttpContext ctx, TicketHubClient client, string transport, string command, long after, CancellationToken ct)
        {
            try
            {
                if (transport == "webSockets")
                {
                    if (!ctx.WebSockets.IsWebSocketRequest)
                        await Reply(ctx, 400, "Not a WebSocket request.");
                    else
                        await WebSockets(ctx, client, command == "connect", after, ct);
                }
                else if (transport == "serverSentEvents")
                {
                    ctx.Features.Get<IHttpResponseBodyFeature>()?.DisableBuffering();
                    ctx.Response.ContentType = "text/event-stream";
                    async Task Send(string text)
                    {
                        await ctx.Response.WriteAsync("data: " + text + "\n\n", ct);
                        await ctx.Response.Body.FlushAsync(ct);
                    }
                    await Send("initialized");
                    await Stream(client, command == "connect", after, Send, Task.Delay(Timeout.Infinite, ct), ct);
                }
                else
                    await LongPoll(ctx, client, command, after, ct);
            }
            catch (Exception e) when (e is OperationCanceledException || e is WebSocketException || e is IOException)
            {
                // The client went away, aborted, or the stand-in is stopping: the connection's transport ends.
            }
        }

        /// <summary>Sends what is pending (with the init flag on a connect), then new messages and keep-alives until the end.</summary>
        static async Task Stream(TicketHubClient client, bool init, long after, Func<string, Task> send, Task end, CancellationToken ct)
        {
            var (messages, cursor, _) = client.Take(after);
            if (init || messages.Length > 0)
                await send(Frame(cursor, messages, init));
            after = cursor;
            while (!ct.IsCancellationRequested && !end.IsCompleted)
            {
                var (next, nextCursor, arrived) = client.Take(after);
                if (next.Length > 0)
                {
                    await send(Frame(nextCursor, next, false));
                    after = nextCursor;
                    continue;
                }
                var keepAlive = Task.Delay(KeepAliveInterval, ct);
                if (await Task.WhenAny(arrived, keepAlive, end) == keepAlive && !ct.IsCancellationRequested)
                    await send("{}");
            }
        }

        static async Task WebSockets(HttpContext ctx, TicketHubClient client, bool init, long after, CancellationToken ct)
        {
            using var socket = await ctx.WebSockets.AcceptWebSocketAsync();
            using var gate = new SemaphoreSlim(1, 1);
            async Task Send(string text)
            {
                await gate.WaitAsync(ct);
                try
                {
                    await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, ct);
                }
                finally
                {
                    gate.Release();
                }
            }
            // Hub calls arrive on the socket; their results go back on it. Receiving stops only when the client closes
            // or goes away, so that an abort closes the socket cleanly.
            async Task Calls()
            {
                var buffer = new byte[4096];
                using var message = new MemoryStream();
                while (socket.State == WebSocketState.Open)
                {
                    var part = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), ctx.RequestAborted);
                    if (part.MessageType == WebSocketMessageType.Close)
                        return;
                    message.Write(buffer, 0, part.Count);
                    if (!part.EndOfMessage)
                        continue;
                    var text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    client.Touch();
                    var result = Invoke(client, text);
                    if (result != null)
                        await Send(result);
                }
            }
            var calls = Calls();
            try
            {
                await Stream(client, init, after, Send, calls, ct);
            }
            finally
            {
                if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
                {
                    using var closing = new CancellationTokenSource(TimeSpan.FromSeconds(2));
                    try
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", closing.Token);
                    }
                    catch (Exception e) when (e is OperationCanceledException || e is WebSocketException || e is IOException)
                    {
                    }
                }
                await Task.WhenAny(calls, Task.Delay(TimeSpan.FromSeconds(2)));
            }
            if (calls.IsFaulted)
                await calls;
        }

        /// <summary>connect answers the init at once, reconnect what is pending; poll waits up to ConnectionTimeout for messages.</summary>
        static async Task LongPoll(HttpContext ctx, TicketHubClient client, string command, long after, CancellationToken ct)
        {
            var deadline = command == "poll" ? Task.Delay(TimeSpan.FromSeconds(ConnectionTimeout), ct) : Task.CompletedTask;
            while (true)
            {
                var (messages, cursor, arrived) = client.Take(after);
                if (messages.Length > 0 || deadline.IsCompleted || ct.IsCancellationRequested)
                {
                    await Reply(ctx, 200, Frame(cursor, messages, command == "connect"), "application/json; charset=UTF-8");
                    return;
                }
                await Task.WhenAny(arrived, deadline);
            }
        }
    }
}
