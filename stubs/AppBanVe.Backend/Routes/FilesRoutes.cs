// Backend stand-in for the railway's file server (Infra.Files / LogisticFiles): server status, upload with the
// company code and its API key, and the shared link serving the file back (plain, /preview, /download).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace AppBanVe.Backend;

public static class FilesRoutes
{
    const long MaxBytes = 10 * 1024 * 1024;

    public static void Map(WebApplication app, State s)
    {
        app.MapGet("/files/api/files/status", () => Api.Ok(new { Installed = s.Data.FilesInstalled, Maintenance = s.Data.FilesMaintenance }));

        // multipart/form-data, field "file" (optional field "folder"); headers MaCT and ApiKey.
        app.MapPost("/files/api/files/upload", async (HttpRequest r) =>
        {
            string maCT = r.Headers["MaCT"], key = r.Headers["ApiKey"];
            Company co;
            lock (s.Sync) co = s.CompanyOf(maCT);
            if (co == null || string.IsNullOrEmpty(key) || key != co.FileAPIKey) return Api.Err("Mã công ty hoặc khóa API không hợp lệ", 403);
            if (!r.HasFormContentType) return Api.Err("Cần gửi tệp dạng multipart/form-data");
            var form = await r.ReadFormAsync();
            var f = form.Files["file"];
            if (f == null || f.Length == 0) return Api.Err("Không có tệp tải lên");
            if (f.Length > MaxBytes) return Api.Err("Tệp vượt quá 10 MB");
            using var ms = new MemoryStream();
            await f.CopyToAsync(ms);
            var name = Path.GetFileName(f.FileName);
            var file = new StoredFile { Id = State.RandomCode(16).ToLowerInvariant(), MaCT = co.MaCT, Name = name, Bytes = ms.ToArray(), Uploaded = DateTime.Now,
                ContentType = string.IsNullOrEmpty(f.ContentType) || f.ContentType == "application/octet-stream" ? Guess(name) : f.ContentType };
            lock (s.Sync) s.Files[file.Id] = file;
            var url = $"{r.Scheme}://{r.Host}/files/s/{file.Id}";
            return Api.Ok(new { Url = url, file.Id, FileName = name, Path = $"{form["folder"].FirstOrDefault() ?? "/" + co.MaCT.ToLowerInvariant()}/{name}", Size = file.Bytes.Length }, "Tải tệp lên thành công");
        });

        app.MapGet("/files/s/{id}/{mode?}", (string id, string mode) =>
        {
            StoredFile f;
            lock (s.Sync) f = s.Files.GetValueOrDefault(id);
            if (f == null || (mode != null && mode != "preview" && mode != "download")) return Results.NotFound();
            return mode == "download" ? Results.File(f.Bytes, f.ContentType, f.Name) : Results.File(f.Bytes, f.ContentType);
        });
    }

    static string Guess(string name) => Path.GetExtension(name).ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => "image/jpeg", ".png" => "image/png", ".gif" => "image/gif", ".pdf" => "application/pdf", _ => "application/octet-stream",
    };
}
