using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CmsServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JALBELIO.Tests
{
    public class CmsServerTests
    {
        [Fact]
        public async Task Feeds_end_on_an_empty_page_and_lookups_need_known_codes()
        {
            var app = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await app.StartAsync();
            try
            {
                using var http = new HttpClient { BaseAddress = new Uri(app.Urls.First()) };
                Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync("/api/venues/?")).StatusCode);
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.Latin1.GetBytes("apiuser:YOUR_API_PASSWORD")));

                async Task<JsonNode> GetAsync(string url) => JsonNode.Parse(await http.GetStringAsync(url));
                async Task<List<JsonArray>> PagesAsync(string url)
                {
                    var pages = new List<JsonArray>();
                    for (var i = 1; i < 10; i++)
                    {
                        var page = (await GetAsync($"{url}page_idx={i}&page_size=6"))["Entity"].AsArray();
                        if (page.Count == 0) return pages;
                        pages.Add(page);
                    }
                    throw new Exception("the feed never ended");
                }

                var news = await PagesAsync("/api/newsfeedsv2/?is_social=False&");
                var social = (await PagesAsync("/api/newsfeedsv2/?is_social=True&")).SelectMany(p => p).ToList();
                var all = (await PagesAsync("/api/newsfeeds/?")).SelectMany(p => p).Select(n => (string)n["code"]);
                Assert.Equal(6, news[0].Count);
                Assert.All(news.SelectMany(p => p), n => Assert.NotEqual(4, (int)n["articletype"]));
                Assert.All(social, n => Assert.Equal(4, (int)n["articletype"]));
                Assert.Equal(all.OrderBy(c => c), news.SelectMany(p => p).Concat(social).Select(n => (string)n["code"]).OrderBy(c => c));

                var code = (string)news[0][0]["code"];
                Assert.Equal(code, (string)(await GetAsync("/api/newsfeedbycode/?code=" + code))["Entity"]["code"]);
                var unknown = await GetAsync("/api/newsfeedbycode/?code=99XXXXXX");
                Assert.Null(unknown["Entity"]);
                Assert.NotEmpty(unknown["ErrorMessages"].AsArray());
            }
            finally
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task Handshake_answers_from_the_version_and_the_registered_key()
        {
            var app = Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--ApiPassword", "secret" });
            await app.StartAsync();
            try
            {
                using var http = new HttpClient { BaseAddress = new Uri(app.Urls.First()) };
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.Latin1.GetBytes("apiuser:secret")));
                var minimum = (string)JsonNode.Parse(System.IO.File.ReadAllText(Program.DefaultDataFile))["minversion"];

                var registered = await http.PostAsync("/api/register/", new StringContent("{\"ver\":\"" + minimum + "\",\"ost\":2}"));
                var key = (string)JsonNode.Parse(await registered.Content.ReadAsStringAsync())["Entity"];
                Assert.Equal(HttpStatusCode.OK, registered.StatusCode);
                Assert.Equal(2, (int)app.Services.GetRequiredService<Devices>()[key].Info["ost"]);

                async Task<JsonNode> HandshakeAsync(string deviceKey, string version)
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, "/api/connectwithbase/?app_version=" + version);
                    request.Headers.Add("X-DeviceKey", deviceKey);
                    return JsonNode.Parse(await (await http.SendAsync(request)).Content.ReadAsStringAsync())["Entity"];
                }
                var known = await HandshakeAsync(key, minimum);
                var old = await HandshakeAsync(key, "0.0.1");
                var unknown = await HandshakeAsync("not-registered", minimum);
                Assert.True((bool)known["dtok"]);
                Assert.True((bool)known["verok"]);
                Assert.False((bool)old["verok"]);
                Assert.False((bool)unknown["dtok"]);
                Assert.NotNull((string)known["cc"]);
            }
            finally
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }
    }
}
