// Backend stand-in for the app store entry that IAssemblyInfoService.IsLatestVersion reads: the published version
// comes from the data file; only a test's own POST publishes a newer one.
using Microsoft.AspNetCore.Builder;

namespace AppBanVe.Backend;

public static class StoreRoutes
{
    public class VersionInput { public string Version; }

    public static void Map(WebApplication app, State s)
    {
        app.Route<VersionInput>(s, "GET", "/store/version", Auth.None, c => Api.Ok(new { Version = s.StoreVersion, UpdateUrl = c.BaseUrl + "store/app" }));

        // Test-only: publishes a newer version of the app in the store.
        app.Route<VersionInput>(s, "POST", "/store/version", Auth.None, c =>
        {
            if (string.IsNullOrWhiteSpace(c.In.Version) || !System.Text.RegularExpressions.Regex.IsMatch(c.In.Version.Trim(), @"^\d+(\.\d+){0,3}$"))
                return Api.Err("Phiên bản không hợp lệ");
            s.StoreVersion = c.In.Version.Trim();
            return Api.Ok(new { Version = s.StoreVersion, UpdateUrl = c.BaseUrl + "store/app" }, "Đã phát hành phiên bản mới");
        });

        app.MapGet("/store/app", () => { lock (s.Sync) return Api.Page("AppBanVe", $"<p>Phiên bản trên chợ ứng dụng: {Api.Html(s.StoreVersion)}</p>"); });
    }
}
