// Stand-in for the railway's SignalR ticket hub ("TicketHub" at Configuration.Msg_Url + "wss"): our own server side
// of the ASP.NET SignalR 2 protocol (negotiate, connect/reconnect/poll, start, send, abort), enough for the served
// Microsoft.AspNet.SignalR.Client 2.4.2 that ChiTietTauPageViewModel uses.
//
// Groups: the app calls TicketHub.JoinGroupTauCount(string) and LeaveGroup(string) with ONE string argument,
// toaXe.DMTauVatLyId + toaXe.Id.ToString(), i.e. the physical train id followed directly by the coach id, no
// separator (train "SE1" coach 3 -> "SE13"; train 12 coach 34 -> "1234"). Use TicketHub.GroupOf(trainId, coachId)
// and call Push(TicketHub.GroupOf(...), status) when a seat of that coach is held or released; status is what the
// client reads as ClientTicketStatus: { DMTauVLId, DMToaVLId, DMChoVLId, TicketId, Status, Duration }.
// The client URL "<base>msg/wss" becomes "<base>msg/wss/signalr/<command>"; MapTicketHub serves both forms and calls
// app.UseWebSockets() itself (once), so the backend's Program should not call it again.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppBanVe.Backend
{
    public static partial class TicketHub
    {
        const string HubName = "TicketHub";
        const double KeepAliveTimeout = 20, DisconnectTimeout = 30, ConnectionTimeout = 110, TransportConnectTimeout = 5;
        static readonly Version MaxProtocol = new Version(2, 1), MinProtocol = new Version(1, 4);
        static readonly string[] Transports = { "webSockets", "serverSentEvents", "longPolling" };
        static readonly ConcurrentDictionary<string, TicketHubClient> Clients = new ConcurrentDictionary<string, TicketHubClient>();

        /// <summary>Serves the hub under path (the client appends "/signalr" unless told not to; both are served).</summary>
        public static void MapTicketHub(this WebApplication app, string path = "/msg/wss")
        {
            var props = ((IApplicationBuilder)app).Properties;
            if (!props.ContainsKey(nameof(TicketHub)))
            {
                props[nameof(TicketHub)] = true;
                app.UseWebSockets();
            }
            path = "/" + path.Trim('/');
            app.Map(path + "/{**command}", (RequestDelegate)(ctx => Handle(ctx, path, ctx.Request.RouteValues["command"] as string)));
        }

        /// <summary>The group name the app joins for a coach: train id then coach id, as the app concatenates them.</summary>
        public static string GroupOf(object trainId, object coachId) =>
            Convert.ToString(trainId, CultureInfo.InvariantCulture) + Convert.ToString(coachId, CultureInfo.InvariantCulture);

        /// <summary>Sends UpdateStatusFromServer(args) to every connection in the group.</summary>
        public static void Push(string group, params object[] args)
        {
            var message = new JObject
            {
                ["H"] = HubName,
                ["M"] = "UpdateStatusFromServer",
                ["A"] = args == null ? new JArray() : JArray.FromObject(args)
            }.ToString(Formatting.None);
            Sweep();
            foreach (var client in Clients.Values)
                if (client.InGroup(group))
                    client.Add(message);
        }

        static async Task Handle(HttpContext ctx, string path, string command)
        {
            command = (command ?? "").Trim('/');
            if (command.StartsWith("signalr", StringComparison.OrdinalIgnoreCase))
                command = command.Substring(7).Trim('/');
            var query = ctx.Request.Query;
            if (command == "negotiate")
            {
                await Negotiate(ctx, path);
                return;
            }
            string token = query["connectionToken"], transport = query["transport"];
            if (string.IsNullOrEmpty(token) || !Transports.Contains(transport))
            {
                await Reply(ctx, 400, "Protocol error: missing or unknown connection token or transport.");
                return;
            }
            if (command == "abort")
            {
                if (Clients.TryRemove(token, out var gone))
                    gone.Aborted.Cancel();
                return;
            }
            var client = Clients.GetOrAdd(token, t => new TicketHubClient(t));
            client.Touch();
            long.TryParse(query["messageId"], NumberStyles.None, CultureInfo.InvariantCulture, out var after);
            var stopping = ctx.RequestServices.GetService<IHostApplicationLifetime>()?.ApplicationStopping ?? CancellationToken.None;
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, client.Aborted.Token, stopping);
            switch (command)
            {
                case "connect":
                case "reconnect":
                case "poll":
                    Interlocked.Increment(ref client.Active);
                    try
                    {
                        await Receive(ctx, client, transport, command, after, cts.Token);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref client.Active);
                        client.Touch();
                    }
                    break;
                case "start":
                    await Reply(ctx, 200, "{\"Response\":\"started\"}", "application/json; charset=UTF-8");
                    break;
                case "send":
                    using (var reader = new StreamReader(ctx.Request.Body))
                    {
                        var form = QueryHelpers.ParseQuery(await reader.ReadToEndAsync());
                        await Reply(ctx, 200, Invoke(client, form.TryGetValue("data", out var data) ? data.ToString() : null) ?? "",
                            "application/json; charset=UTF-8");
                    }
                    break;
                default:
                    await Reply(ctx, 404, "Unknown SignalR command '" + command + "'.");
                    break;
            }
        }

        static async Task Negotiate(HttpContext ctx, string path)
        {
            var query = ctx.Request.Query;
            string hubs = query["connectionData"];
            if (!string.IsNullOrEmpty(hubs))
            {
                string unknown;
                try
                {
                    unknown = JArray.Parse(hubs).Select(h => (string)h["Name"] ?? (string)h["name"])
                        .FirstOrDefault(n => !string.Equals(n, HubName, StringComparison.OrdinalIgnoreCase));
                }
                catch (JsonException)
                {
                    unknown = hubs;
                }
                if (unknown != null)
                {
                    await Reply(ctx, 500, "'" + unknown + "' Hub could not be resolved.");
                    return;
                }
            }
            // Answer the client's protocol when it is one we speak, else the nearest one.
            if (!Version.TryParse(query["clientProtocol"], out var protocol) || protocol > MaxProtocol)
                protocol = MaxProtocol;
            if (protocol < MinProtocol)
                protocol = MinProtocol;
            Sweep();
            var client = new TicketHubClient(Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));
            Clients[client.Token] = client;
            var answer = new JObject
            {
                ["Url"] = path,
                ["ConnectionToken"] = client.Token,
                ["ConnectionId"] = client.Id,
                ["KeepAliveTimeout"] = KeepAliveTimeout,
                ["DisconnectTimeout"] = DisconnectTimeout,
                ["ConnectionTimeout"] = ConnectionTimeout,
                ["TryWebSockets"] = true,
                ["ProtocolVersion"] = protocol.ToString(),
                ["TransportConnectTimeout"] = TransportConnectTimeout,
                ["LongPollDelay"] = 0.0
            };
            await Reply(ctx, 200, answer.ToString(Formatting.None), "application/json; charset=UTF-8");
        }

        /// <summary>Runs one hub call {"H","M","A","I"} and returns the result {"I"} or {"I","E"}.</summary>
        static string Invoke(TicketHubClient client, string json)
        {
            JObject call;
            try
            {
                call = JObject.Parse(json ?? "");
            }
            catch (JsonException)
            {
                return null;
            }
            string hub = (string)call["H"], method = (string)call["M"], error = null;
            var args = call["A"] as JArray ?? new JArray();
            bool join = string.Equals(method, "JoinGroupTauCount", StringComparison.OrdinalIgnoreCase);
            if (!string.Equals(hub, HubName, StringComparison.OrdinalIgnoreCase))
                error = "'" + hub + "' Hub could not be resolved.";
            else if (!join && !string.Equals(method, "LeaveGroup", StringComparison.OrdinalIgnoreCase))
                error = "'" + method + "' method could not be resolved.";
            else if (args.Count != 1)
                error = "'" + method + "' method takes one argument, the group name; got " + args.Count + ".";
            else
            {
                var arg = args[0];
                var group = arg is JValue value ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : arg.ToString(Formatting.None);
                client.SetGroup(group, join);
            }
            if (call["I"] == null || call["I"].Type == JTokenType.Null)
                return null;
            var result = new JObject { ["I"] = call["I"] };
            if (error != null)
                result["E"] = error;
            return result.ToString(Formatting.None);
        }

        /// <summary>Forgets connections that have had no transport for longer than the disconnect timeout.</summary>
        static void Sweep()
        {
            var limit = DateTime.UtcNow - TimeSpan.FromSeconds(DisconnectTimeout + KeepAliveTimeout);
            foreach (var pair in Clients)
                if (pair.Value.Active == 0 && pair.Value.LastSeen < limit && Clients.TryRemove(pair.Key, out var gone))
                    gone.Aborted.Cancel();
        }

        static Task Reply(HttpContext ctx, int status, string body, string contentType = "text/plain; charset=UTF-8")
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            return ctx.Response.WriteAsync(body);
        }
    }
}
