// Backend stand-in for the railway's servers (booking, sign-in, file server, invoice site): builds the one
// loopback program, with the JSON envelope, bearer-token check and route helpers every area uses.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppBanVe.Backend;

public static partial class BackendServer
{
    public const int DefaultPort = 5080;

    /// <summary>Builds the program. Address from --urls, else env APPBANVE_PORT (default 5080), always 127.0.0.1.
    /// dataFile defaults to --data (or env APPBANVE_BACKEND_DATA), else data.json beside the program.</summary>
    public static WebApplication Build(string[] args, string dataFile = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args ?? Array.Empty<string>(), ContentRootPath = AppContext.BaseDirectory });
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
        {
            var port = int.TryParse(Environment.GetEnvironmentVariable("APPBANVE_PORT"), out var p) ? p : DefaultPort;
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        }
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        dataFile ??= builder.Configuration["data"] ?? Environment.GetEnvironmentVariable("APPBANVE_BACKEND_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data.json");
        var state = new State(Store.Load(dataFile));
        builder.Services.AddSingleton(state);
        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            try { await next(); }
            catch (Exception ex) when (!ctx.Response.HasStarted)
            {
                ctx.Response.StatusCode = 500;
                await ctx.Response.WriteAsync(Api.Json(new { StatusCode = 500, Message = "Lỗi máy chủ: " + ex.Message, Data = (object)null }));
            }
        });
        AccountRoutes.Map(app, state);
        TimVeRoutes.Map(app, state);
        CheckOutRoutes.Map(app, state);
        MyTicketRoutes.Map(app, state);
        ReportRoutes.Map(app, state);
        VeBoSungRoutes.Map(app, state);
        FilesRoutes.Map(app, state);
        StoreRoutes.Map(app, state);
        WebRoutes.Map(app, state);
        MapHub(app, state);
        app.Lifetime.ApplicationStarted.Register(state.StartClock);
        app.Lifetime.ApplicationStopping.Register(state.StopClock);
        return app;
    }

    /// <summary>The ticket hub under /msg/ (Hub/HubHook.cs) implements this in its own file of this partial class;
    /// it listens to SeatEvents.SeatChanged. Without an implementation the call compiles away.</summary>
    static partial void MapHub(WebApplication app, State state);
}

public enum Auth { None, Optional, Required }

/// <summary>One call: the decoded input, the signed-in account (null when anonymous) and the request.</summary>
public sealed class Call<T>
{
    public T In;
    public Account User;
    public HttpContext Http;
    public State S;
    public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}/";
}

public static class Api
{
    public static readonly JsonSerializerSettings Settings = new()
    {
        DateTimeZoneHandling = DateTimeZoneHandling.Local,
        NullValueHandling = NullValueHandling.Include,
    };
    static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

    public static string Json(object o) => JsonConvert.SerializeObject(o, Settings);

    public static IResult Ok(object data, string message = "Thành công") => Envelope(0, message, data, 200);
    public static IResult Err(string message, int code = 1, object data = null) => Envelope(code, message, data, 200);
    public static IResult Unauthorized() => Envelope(401, "Phiên đăng nhập đã hết hạn hoặc không hợp lệ", null, 401);

    static IResult Envelope(int code, string message, object data, int http) =>
        Results.Content(Json(new { StatusCode = code, Message = message, Data = data }), "application/json; charset=utf-8", null, http);

    /// <summary>JSON body for POST (case-insensitive names), query string for GET.</summary>
    static async Task<T> Input<T>(HttpRequest r) where T : class, new()
    {
        JToken tok;
        if (HttpMethods.IsGet(r.Method))
        {
            var o = new JObject();
            foreach (var q in r.Query) o[q.Key] = q.Value.ToString();
            tok = o;
        }
        else
        {
            using var rd = new StreamReader(r.Body);
            var text = await rd.ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(text)) return new T();
            using var jr = new JsonTextReader(new StringReader(text)) { DateTimeZoneHandling = DateTimeZoneHandling.Local };
            tok = JToken.ReadFrom(jr);
        }
        if (typeof(T) == typeof(JObject)) return tok as T ?? new T();
        return tok.Type == JTokenType.Object ? tok.ToObject<T>(Serializer) ?? new T() : new T();
    }

    /// <summary>Maps one JSON route: decodes the input, checks the bearer token, runs the handler under the state lock.</summary>
    public static RouteHandlerBuilder Route<T>(this IEndpointRouteBuilder app, State s, string method, string path, Auth auth, Func<Call<T>, IResult> handler)
        where T : class, new()
    {
        return app.MapMethods(path, new[] { method }, async (HttpContext http) =>
        {
            var token = BearerToken(http.Request);
            Account user = null;
            if (token != null)
            {
                lock (s.Sync) user = s.UserOfToken(token);
                if (user == null && auth != Auth.None) return Unauthorized();
            }
            else if (auth == Auth.Required) return Unauthorized();
            T input;
            try { input = await Input<T>(http.Request); }
            catch (JsonException ex) { return Err("Dữ liệu gửi lên không hợp lệ: " + ex.Message); }
            lock (s.Sync) return handler(new Call<T> { In = input, User = user, Http = http, S = s });
        });
    }

    public static string BearerToken(HttpRequest r)
    {
        string h = r.Headers.Authorization;
        if (string.IsNullOrWhiteSpace(h)) return null;
        var t = h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h.Substring(7).Trim() : h.Trim();
        return t.Length == 0 || t.Equals("null", StringComparison.OrdinalIgnoreCase) ? null : t;
    }

    public static string Html(string s) => (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
    public static IResult Page(string title, string body) => Results.Content(
        $"<!DOCTYPE html><html lang=\"vi\"><head><meta charset=\"utf-8\"><title>{Html(title)}</title></head><body><h1>{Html(title)}</h1>{body}</body></html>",
        "text/html; charset=utf-8");
}
