// Stand-in for the app's content API (the CMS at Constants.ApiUrlBase): every route of 001's Repository/JALBELIORepository.cs, computed from data.json and the request.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CmsServer
{
    /// <summary>
    /// A device that registered: the DeviceInfo it sent, its last notification token and the view logs it posted.
    /// </summary>
    public class Device
    {
        public string Key { get; set; }
        public JsonNode Info { get; set; }
        public string NotificationToken { get; set; }
        public List<JsonNode> ViewLogs { get; } = new List<JsonNode>();
    }

    /// <summary>
    /// The devices this server handed a key to, by key; they live as long as the server.
    /// </summary>
    public class Devices : ConcurrentDictionary<string, Device> { }

    public static class Program
    {
        /// <summary>
        /// stubs/CmsServer/data.json in the source tree (setting DataFile overrides it).
        /// </summary>
        public static readonly string DefaultDataFile = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataFile").Value;

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Builds the server; settings (command line or environment): urls (default http://127.0.0.1:5080),
        /// ApiUser, ApiPassword (defaults: the app's Constants values), DataFile. What it keeps: the Devices service.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Services.AddSingleton<Devices>();
            var app = builder.Build();

            var devices = app.Services.GetRequiredService<Devices>();
            var dataFile = app.Configuration["DataFile"] ?? DefaultDataFile;
            var user = app.Configuration["ApiUser"] ?? "apiuser";
            var password = app.Configuration["ApiPassword"] ?? "YOUR_API_PASSWORD";
            var credentials = "Basic " + Convert.ToBase64String(Encoding.Latin1.GetBytes(user + ":" + password));

            // Checks the Basic credentials, then prints one line: method, path and query, device key, status, what was answered or kept.
            app.Use(async (context, next) =>
            {
                if (context.Request.Headers.Authorization != credentials)
                {
                    context.Response.StatusCode = 401;
                    context.Response.Headers.WWWAuthenticate = "Basic realm=\"cms\"";
                    context.Items["note"] = "wrong or no Basic credentials";
                }
                else
                {
                    await next();
                }
                Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} key={KeyOf(context) ?? "-"} {context.Response.StatusCode} {context.Items["note"]}");
            });

            JsonNode Load() => Prepare(JsonNode.Parse(File.ReadAllText(dataFile)));
            Device Known(HttpContext context) => KeyOf(context) is string key && devices.TryGetValue(key, out var device) ? device : null;

            #region Device

            app.MapPost("/api/register", async (HttpContext context) =>
            {
                var device = new Device { Key = Guid.NewGuid().ToString("N"), Info = JsonNode.Parse(await BodyOf(context)) };
                devices[device.Key] = device;
                return Reply(context, device.Key, $"registered device {device.Key}: {device.Info?.ToJsonString()}");
            });

            app.MapGet("/api/connectwithbase", (HttpContext context, string app_version) =>
            {
                var data = Load();
                var version = VersionOf(app_version);
                var reply = new JsonObject
                {
                    ["dtok"] = Known(context) != null,
                    ["verok"] = version != null && version >= VersionOf((string)data["minversion"]),
                    ["logtopelrivan"] = data["logtopelrivan"]?.DeepClone(),
                    ["syncintsec"] = data["syncintsec"]?.DeepClone(),
                    ["cc"] = data["cleanupcode"]?.DeepClone()
                };
                return Reply(context, reply, reply.ToJsonString());
            });

            // The app posts the request URL itself as the body; the token is the query value.
            app.MapPost("/api/updatenotificationtoken", (HttpContext context, string notification_token) =>
            {
                var device = Known(context);
                if (device == null) return Reply(context, null, "unknown device", "Unknown device key.");
                device.NotificationToken = notification_token;
                return Reply(context, null, $"kept notification token '{notification_token}'");
            });

            app.MapPost("/api/logviewsex", async (HttpContext context) =>
            {
                var device = Known(context);
                if (device == null) return Reply(context, null, "unknown device", "Unknown device key.");
                var views = JsonNode.Parse(await BodyOf(context)).AsArray().Select(v => v.DeepClone()).ToList();
                lock (device.ViewLogs) device.ViewLogs.AddRange(views);
                return Reply(context, null, $"kept {views.Count} view logs: {string.Join(", ", views.Select(v => $"{v["etp"]}/{v["ecd"] ?? v["eid"]}"))}");
            });

            #endregion

            #region Schedule and venues

            app.MapGet("/api/venues", (HttpContext context) =>
            {
                var venues = Load()["venues"];
                return Reply(context, venues, $"{venues.AsArray().Count} venues");
            });

            // pivot is the day of the last sync: events whose "updated" day is on or after it (active:false ones tell the app to delete).
            app.MapGet("/api/schedule", (HttpContext context, string pivot) =>
            {
                var since = DateTime.TryParse(pivot, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day.Date : DateTime.MinValue;
                var events = Items(Load(), "events").Where(e => (DateTime)e["updated"] >= since).Select(e => e.DeepClone().AsObject()).ToList();
                events.ForEach(e => e.Remove("updated"));
                return Reply(context, new JsonArray(events.ToArray()), $"{events.Count} events changed since {since:yyyy-MM-dd}: {string.Join(" ", events.Select(e => (string)e["code"] + ((bool)e["active"] ? "" : "(inactive)")))}");
            });

            #endregion

            #region News and articles

            app.MapGet("/api/newsfeeds", (HttpContext context, int page_idx, int page_size) =>
                Page(context, News(Load()), page_idx, page_size));

            app.MapGet("/api/newsfeedsv2", (HttpContext context, int page_idx, int page_size, bool is_social) =>
                Page(context, News(Load()).Where(n => ((int)n["articletype"] == 4) == is_social), page_idx, page_size));

            app.MapGet("/api/newsfeedbycode", (HttpContext context, string code) =>
                ByCode(context, News(Load()), code, "news item"));

            app.MapGet("/api/socialposts", (HttpContext context, int page_idx, int page_size) =>
                Page(context, News(Load()).Select(n => n["socialpost"]?.AsObject()).Where(p => p != null).OrderByDescending(p => (DateTime)p["createdtime"]), page_idx, page_size));

            app.MapGet("/api/articles", (HttpContext context, int page_idx, int page_size) =>
                Page(context, Articles(Load()), page_idx, page_size));

            // The older article shape: each article as a Text item, its links under "text".
            app.MapGet("/api/articlesv2", (HttpContext context, int page_idx, int page_size) =>
                Page(context, Articles(Load()).Select(a => new JsonObject
                {
                    ["id"] = a["id"]?.DeepClone(), ["code"] = a["code"]?.DeepClone(), ["title"] = a["title"]?.DeepClone(), ["articletype"] = 1,
                    ["desc"] = a["desc"]?.DeepClone(), ["inorm"] = a["inorm"]?.DeepClone(), ["createdon"] = a["createdon"]?.DeepClone(),
                    ["text"] = new JsonObject(new[] { "link1url", "link1txt", "link2url", "link2txt", "link3url", "link3txt", "srcurl" }
                        .Select(k => KeyValuePair.Create(k, a[k]?.DeepClone())))
                }), page_idx, page_size));

            app.MapGet("/api/articlebycode", (HttpContext context, string code) =>
                ByCode(context, Articles(Load()), code, "article"));

            #endregion

            #region Videos and photos

            app.MapGet("/api/videos", (HttpContext context) =>
            {
                var data = Load();
                var reply = new JsonObject { ["lfurl"] = data["lfurl"]?.DeepClone(), ["lfvis"] = data["lfvis"]?.DeepClone(), ["vgalleries"] = data["videogalleries"]?.DeepClone() };
                return Reply(context, reply, $"live feed {reply["lfurl"]} (visible {reply["lfvis"]}), {reply["vgalleries"]?.AsArray().Count} video galleries");
            });

            app.MapGet("/api/videobycode", (HttpContext context, string code) =>
            {
                var data = Load();
                return ByCode(context, Items(data, "events").Concat(Items(data, "videogalleries")).SelectMany(o => Items(o, "videos")), code, "video");
            });

            // The current galleries of the active events, newest first, without their photos (pcnt tells how many).
            app.MapGet("/api/photogalleries", (HttpContext context) =>
            {
                var galleries = Items(Load(), "events").Where(e => (bool)e["active"]).SelectMany(e => Items(e, "pgalleries"))
                    .Where(g => !(bool)g["past"]).OrderByDescending(g => (DateTime)g["date"]).Select(g => g.DeepClone().AsObject()).ToList();
                galleries.ForEach(g => g.Remove("photos"));
                return Reply(context, new JsonArray(galleries.ToArray()), $"{galleries.Count} galleries: {string.Join(" ", galleries.Select(g => g["code"]))}");
            });

            app.MapGet("/api/photogallerybycode", (HttpContext context, string code) =>
                ByCode(context, Items(Load(), "events").SelectMany(e => Items(e, "pgalleries")), code, "gallery"));

            app.MapGet("/api/photobycode", (HttpContext context, string code) =>
                ByCode(context, Items(Load(), "events").SelectMany(e => Items(e, "pgalleries")).SelectMany(g => Items(g, "photos")), code, "photo"));

            #endregion

            return app;
        }

        /// <summary>
        /// Fills in what data.json leaves to the server: ids made from codes, each event's designer and venue
        /// fields, each gallery's photo count and each photo's parent.
        /// </summary>
        static JsonNode Prepare(JsonNode data)
        {
            AddIds(data);
            foreach (var e in Items(data, "events"))
            {
                var designer = Items(data, "designers").FirstOrDefault(d => (string)d["code"] == (string)e["desgc"]);
                var venue = Items(data, "venues").FirstOrDefault(v => (string)v["id"] == (string)e["venueid"]);
                e["desgid"] = designer?["id"]?.DeepClone();
                e["desg"] = designer?["name"]?.DeepClone();
                foreach (var link in new[] { "web", "fb", "tw", "pint", "tmbl", "ig", "yt" })
                {
                    if (designer?[link] != null) e[link] = designer[link].DeepClone();
                }
                e["venuename"] = venue?["name"]?.DeepClone();
                e["venueln1"] = venue?["line1"]?.DeepClone();
                e["venueln2"] = venue?["line2"]?.DeepClone();
                e["pgalleries"] ??= new JsonArray();
                e["videos"] ??= new JsonArray();
                foreach (var g in Items(e, "pgalleries"))
                {
                    g["pcnt"] = Items(g, "photos").Count();
                    foreach (var p in Items(g, "photos"))
                    {
                        p["pid"] = g["id"].DeepClone();
                        p["pcd"] = g["code"].DeepClone();
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Gives each object that has a code (or a social post id) and no id a stable id made from it.
        /// </summary>
        static void AddIds(JsonNode node)
        {
            if (node is JsonArray array)
            {
                foreach (var item in array) AddIds(item);
            }
            if (node is not JsonObject obj) return;
            var source = (string)obj["code"] ?? (string)obj["postid"];
            if (source != null && obj["id"] == null) obj["id"] = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(source))).ToString();
            foreach (var property in obj.ToList()) AddIds(property.Value);
        }

        static IEnumerable<JsonObject> Items(JsonNode node, string name) =>
            node[name]?.AsArray().Select(n => n.AsObject()) ?? Enumerable.Empty<JsonObject>();

        static IEnumerable<JsonObject> News(JsonNode data) => Items(data, "news").OrderByDescending(n => (DateTime)n["createdon"]);

        static IEnumerable<JsonObject> Articles(JsonNode data) => Items(data, "articles").OrderByDescending(a => (DateTime)a["createdon"]);

        static string KeyOf(HttpContext context) => context.Request.Headers["X-DeviceKey"].FirstOrDefault();

        static async Task<string> BodyOf(HttpContext context) => await new StreamReader(context.Request.Body).ReadToEndAsync();

        /// <summary>
        /// A version with missing parts read as 0 ("1.2" = "1.2.0.0"); null when it isn't one.
        /// </summary>
        static Version VersionOf(string text) =>
            Version.TryParse(text != null && !text.Contains('.') ? text + ".0" : text, out var v) ? new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0)) : null;

        /// <summary>
        /// Page page_idx (from 1) of page_size items; a page past the end is empty. The asset images come only
        /// with an item by code.
        /// </summary>
        static IResult Page(HttpContext context, IEnumerable<JsonObject> items, int page_idx, int page_size)
        {
            var page = items.Skip((page_idx - 1) * page_size).Take(page_size).Select(i => i.DeepClone().AsObject()).ToArray();
            foreach (var item in page)
            {
                item.Remove("a1iurl");
                item.Remove("a2iurl");
                item.Remove("a3iurl");
            }
            return Reply(context, new JsonArray(page), $"page {page_idx}: {page.Length} items {string.Join(" ", page.Select(i => i["code"] ?? i["postid"]))}");
        }

        static IResult ByCode(HttpContext context, IEnumerable<JsonObject> items, string code, string what)
        {
            var item = items.FirstOrDefault(i => (string)i["code"] == code);
            return item == null
                ? Reply(context, null, $"no {what} {code}", $"No {what} with code {code}.")
                : Reply(context, item, $"{what} {code}: {item["name"] ?? item["title"]}");
        }

        /// <summary>
        /// The RequestResult envelope the app reads: {"Entity": ..., "ErrorMessages": [...]}, status 200.
        /// </summary>
        static IResult Reply(HttpContext context, JsonNode entity, string note, string error = null)
        {
            context.Items["note"] = error == null ? note : $"{note} -> error";
            var body = new JsonObject { ["Entity"] = entity?.DeepClone(), ["ErrorMessages"] = error == null ? new JsonArray() : new JsonArray(error) };
            return Results.Text(body.ToJsonString(JsonOptions), "application/json");
        }
    }
}
