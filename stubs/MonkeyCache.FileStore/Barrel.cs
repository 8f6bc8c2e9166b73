// Stand-in for MonkeyCache.FileStore (Barrel): our own small replacement, written from the app's use.
// A real file store: one JSON file per key, {"Key":..., "ExpiresUtc":..., "Data":...}, in the folder
// <APPBANVE_DATA or the temp folder>/<Barrel.ApplicationId>.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MonkeyCache.FileStore
{
    public class Barrel
    {
        static readonly object gate = new object();
        static Barrel current;

        readonly string folder;
        readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        });

        Barrel(string folder)
        {
            this.folder = folder;
        }

        /// <summary>Names the store's folder; it must be set before Current is first used, which fixes the folder.</summary>
        public static string ApplicationId { get; set; } = string.Empty;

        public static Barrel Current
        {
            get
            {
                lock (gate)
                {
                    if (current == null)
                    {
                        if (string.IsNullOrWhiteSpace(ApplicationId))
                            throw new InvalidOperationException("Barrel.ApplicationId must be set before Barrel.Current is used.");
                        var root = Environment.GetEnvironmentVariable("APPBANVE_DATA");
                        if (string.IsNullOrWhiteSpace(root)) root = Path.GetTempPath();
                        current = new Barrel(Path.Combine(root, ApplicationId));
                    }
                    return current;
                }
            }
        }

        /// <summary>Stores data under key until now + expireIn, replacing what the key held.</summary>
        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var now = DateTime.UtcNow;
            var expires = expireIn >= DateTime.MaxValue - now ? DateTime.MaxValue : now + expireIn;
            var entry = new JObject
            {
                ["Key"] = key,
                ["ExpiresUtc"] = expires,
                ["Data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data, serializer)
            };
            var path = PathOf(key);
            lock (gate)
            {
                Directory.CreateDirectory(folder);
                var temp = path + ".tmp";
                File.WriteAllText(temp, entry.ToString(Formatting.None), Encoding.UTF8);
                if (File.Exists(path)) File.Delete(path);
                File.Move(temp, path);
            }
        }

        /// <summary>The data stored under key; default(T) when the key is missing or has expired. An unreadable entry throws.</summary>
        public T Get<T>(string key)
        {
            var path = PathOf(key);
            string text;
            lock (gate)
            {
                if (!File.Exists(path)) return default(T);
                text = File.ReadAllText(path, Encoding.UTF8);
            }
            var entry = JObject.Parse(text);
            if (entry.Value<DateTime>("ExpiresUtc") <= DateTime.UtcNow) return default(T);
            var data = entry["Data"];
            return data == null || data.Type == JTokenType.Null ? default(T) : data.ToObject<T>(serializer);
        }

        /// <summary>Removes the entries of the given keys.</summary>
        public void Empty(params string[] key)
        {
            lock (gate)
                foreach (var k in key ?? new string[0])
                    if (File.Exists(PathOf(k))) File.Delete(PathOf(k));
        }

        /// <summary>Removes every entry of this store.</summary>
        public void EmptyAll()
        {
            lock (gate)
                if (Directory.Exists(folder))
                    foreach (var file in Directory.GetFiles(folder, "*.json")) File.Delete(file);
        }

        string PathOf(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException("A key is required.", nameof(key));
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                var name = new StringBuilder();
                for (int i = 0; i < 16; i++) name.Append(hash[i].ToString("x2"));
                return Path.Combine(folder, name + ".json");
            }
        }
    }
}
