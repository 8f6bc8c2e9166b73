// Backend stand-in for the app store entry that IAssemblyInfoService.IsLatestVersion reads: the published version
// comes from the data file only.
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace AppBanVe.Backend;

public static class StoreRoutes
{
    public static void Map(WebApplication app, State s)
    {
        app.Route<JObject>(s, "GET", "/store/version", Auth.None, c => Api.Ok(new { Version = s.StoreVersion, UpdateUrl = c.BaseUrl + "store/app" }));
        app.MapGet("/store/app", () => { lock (s.Sync) return Api.Page("AppBanVe", $"<p>Phiên bản trên chợ ứng dụng: {Api.Html(s.StoreVersion)}</p>"); });
    }
}
