/*
 * Drives the app through a TestPhone that runs it against a local CMS: text commands go to Run or
 * Start, and the rendered screen comes back as text. Tests then check that text, the local
 * App.Database, Settings and the devices the CMS recorded. App.Database, Settings,
 * PelriVanHandler.Credentials and CommonServices' static state belong to the whole process, so
 * each test sets what it relies on. Tests that check error reports also start ErrorReportServer
 * and match reports by ReportKey. Handshake queues the app's CMS handshake onto the phone and
 * reads its result after a Run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ELBERO.JALBELIO;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Services;
using ErrorReportServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace JALBELIO.Tests
{
    /// <summary>Jobs 2-6 through the PhoneHost, then the rules they rest on (job 1: PhoneHostTests).</summary>
    public class AppJobsTests
    {
        /// <summary>
        /// Passed as the push notification's id; the first test expects a PushNotification view log
        /// whose EntityId is this GUID.
        /// </summary>
        const string PushId = "8c6f1f7e-3f55-4a43-9b7a-0a1b2c3d4e5f";
        /// <summary>The access key of this class's error reports (other runs may report to the same port).</summary>
        const string ReportKey = "app-jobs";

        [Fact]
        public async Task A_push_with_a_share_link_opens_the_item_and_logs_both_views()
        {
            // The phone starts as if opened from a push carrying a share link for code 92A00001.
            await using var phone = await TestPhone.StartAsync(CommonFunctions.GetDeepLinkUrl("92A00001"), PushId);

            Assert.Contains("== JALBELIO (WebViewPage)\n[toolbar] menu.png\n[web: <html><body><h1>The week at a glance", phone.Screen);
            var logs = App.Database.GetLocalViewLogs();
            Assert.Contains(logs, l => l.EntityType == ePage.NewsFeed && l.EntityCode == "92A00001");
            Assert.Contains(logs, l => l.EntityType == ePage.PushNotification && l.EntityId == Guid.Parse(PushId));
        }

        [Fact]
        public async Task Each_share_link_opens_its_page_and_only_codes_log_a_view()
        {
            await using var phone = await TestPhone.StartAsync();
            // Each entry is a link, the text expected on the last page shown, and the view-log
            // type expected. NotSet means no view may be logged, as for the named tabs and for
            // "01A", which lands on the NEWS tab.
            var links = new[]
            {
                ("91A00001", "(ArticleDetailsPage)", ePage.NewsFeed), ("93A00001", "(WebViewPage)", ePage.NewsFeed),
                ("01A00001", "(DesignerPage)", ePage.Designer), ("06A00101", "(VideoPage)", ePage.Video),
                ("04A00001", "(GalleryDetailsPage)", ePage.PhotoGallery), ("05A00001", "(DesignerImagesPage)", ePage.Photo),
                ("news", "[tabs] *NEWS*", ePage.NotSet), ("schedule", "*SCHEDULE*", ePage.NotSet), ("videos", "*VIDEOS*", ePage.NotSet),
                ("social", "| *SOCIAL*", ePage.NotSet), ("designers", "(DesignersPage)", ePage.NotSet),
                ("photogalleries", "(GalleryPage)", ePage.NotSet), ("01A", "[tabs] *NEWS*", ePage.NotSet)
            };
            foreach (var (code, page, type) in links)
            {
                // Log ids taken before the restart, so that only logs written by this launch count
                // in the check below.
                var before = App.Database.GetLocalViewLogs().Select(l => l.Id).ToList();
                var synced = App.Database.GetDataSyncDetails().LastUpdateDateTime;
                // A second Phone on the same data folder and CMS acts as a restart of the app
                // opened through the link; Start returns the screen text.
                var restart = new Phone();
                var screen = restart.Start(new PhoneOptions { Api = phone.Cms.Urls.First(), Data = Path.Combine(phone.Data, "phone"), Link = CommonFunctions.GetDeepLinkUrl(code) });
                restart.Stop();
                // ApplicationLaunch logs are written on every start, so they are left out of this
                // check.
                var logged = App.Database.GetLocalViewLogs().Where(l => !before.Contains(l.Id) && l.EntityType != ePage.ApplicationLaunch).ToList();

                // Only the last page heading, marked "== ", is checked, because earlier pages may
                // appear in the same screen output.
                Assert.Contains(page, screen.Substring(screen.LastIndexOf("== ")));
                // DESIGNERS, covered by the show's page at once, does not sync behind it.
                if (type == ePage.Designer)
                    Assert.Equal(synced, App.Database.GetDataSyncDetails().LastUpdateDateTime);
                if (type == ePage.NotSet)
                    Assert.Empty(logged);
                else
                    Assert.Contains(logged, l => l.EntityType == type && l.EntityCode == code);
            }
        }

        [Fact]
        public async Task The_loop_posts_the_views_deletes_them_and_sends_the_token()
        {
            await using var phone = await TestPhone.StartAsync(CommonFunctions.GetDeepLinkUrl("01A00001"));
            // Ids of the view logs already stored before the sync loop has run.
            var logged = App.Database.GetLocalViewLogs().Select(l => l.Id.ToString()).ToList();

            // Asleep and back within the minute: still one loop.
            Assert.Single(Regex.Matches(phone.ServerLines("sleep", "resume", "wait 61"), "GET /api/connectwithbase/"));

            // Devices is keyed by device key, and Single requires that exactly one device
            // registered.
            var device = phone.Devices.Values.Single();
            // xUnit's Subset checks that the second set lies within the first, so every id logged
            // locally must have reached the CMS.
            Assert.Subset(device.ViewLogs.Select(v => (string)v["id"]).ToHashSet(), logged.ToHashSet());
            Assert.Contains(device.ViewLogs, v => (int)v["etp"] == (int)ePage.Designer && (string)v["ecd"] == "01A00001");
            // Once posted, those logs must be gone from the local database.
            Assert.DoesNotContain(App.Database.GetLocalViewLogs(), l => logged.Contains(l.Id.ToString()));
            Assert.Equal(DeviceInfoService.NotificationsId, device.NotificationToken);
        }

        [Fact]
        public async Task The_handshake_resets_the_schedules_the_key_or_asks_for_an_update()
        {
            await using var reports = await StartReportsAsync();
            // The CMS data sets logtopelrivan to false, which the handshake copies into
            // Settings.LogErrorsToPelriVan.
            await using var phone = await TestPhone.StartAsync(editData: d => d["logtopelrivan"] = false);
            // The access key comes before the bar; reports are matched on it below.
            PelriVanHandler.Credentials = ReportKey + "|secret";
            var key = Settings.DeviceKey;

            Assert.True(Handshake(phone));
            Assert.Equal("CC-2026-12-01", Settings.CleanUpCode);
            Assert.False(Settings.LogErrorsToPelriVan);

            // The CMS forgets the device: its view logs stay until a new key is registered; the
            // handshake's flag (false) keeps the reset from being reported.
            phone.Devices.Clear();
            // With the device forgotten, the post cannot succeed; Run("screen") lets the queued
            // work finish before the asserts.
            phone.Phone.Queue.Enqueue(async () => await new JALBELIOServices().PostViewLogsAndDeleteAllLocallyAsync());
            phone.Run("screen");
            Assert.NotEmpty(App.Database.GetLocalViewLogs());
            // This handshake registers a new key and returns false, while the events synced
            // earlier stay.
            Assert.False(Handshake(phone));
            Assert.NotEqual(key, Settings.DeviceKey);
            Assert.Equal(Settings.DeviceKey, phone.Devices.Keys.Single());
            Assert.NotEmpty(App.Database.GetLocalEvents());
            Assert.DoesNotContain(reports.Services.GetRequiredService<Reports>(), r => r.AccessKey == ReportKey);

            key = Settings.DeviceKey;
            // A changed cleanup code makes the next handshake clear the local events and the sync
            // record but keep the device key.
            phone.EditData(d => d["cleanupcode"] = "CC-2027-01-01");
            Assert.False(Handshake(phone));
            Assert.Empty(App.Database.GetLocalEvents());
            Assert.Null(App.Database.GetDataSyncDetails());
            Assert.Equal(key, Settings.DeviceKey);
            // Offline before the next sync, the footer has no time to show.
            Assert.Contains("offline mode.   last sync: \n", phone.Run("offline", "menu", "tap DESIGNERS"));
            phone.Run("online");

            // A minimum version above the app's sends the handshake to the update page and clears
            // the device key.
            phone.EditData(d => d["minversion"] = "9.0");
            Assert.False(Handshake(phone));
            Assert.Contains("== (VersionUpdatePage)\nUpdate available", phone.Run("screen"));
            Assert.Equal("", Settings.DeviceKey);
        }

        [Fact]
        public async Task The_schedule_sync_fetches_what_changed_since_the_last_one_and_keeps_my_shows()
        {
            await using var phone = await TestPhone.StartAsync();
            // Marking this show as one of mine lets the test check that the sync keeps the flag
            // after the CMS renames the event.
            var show = App.Database.GetLocalEvent("02A00003");
            show.IsMyShow = true;
            App.Database.UpdateLocalEvent(show);
            // Computed before the culture switch below, so it is a Gregorian yyyy-MM-dd date.
            var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            phone.EditData(d =>
            {
                JsonNode Event(string code) => d["events"].AsArray().Single(e => (string)e["code"] == code);
                Event("02A00003")["name"] = "Lindqvist & Roe Resort";
                Event("02A00003")["updated"] = today;
                // This rename carries no new updated date, so a sync since the last one must not
                // fetch it; the old name must still show.
                Event("02A00004")["name"] = "Hana Mori Resort";
            });

            var screen = phone.Run("menu", "tap DESIGNERS", "tap Refresh");

            Assert.Contains("LINDQVIST & ROE RESORT", screen);
            Assert.Contains("HANA MORI FALL/WINTER 2027", screen);
            Assert.True(App.Database.GetLocalEvent("02A00003").IsMyShow);

            // A phone whose calendar is not the Gregorian one asks for the same day.
            phone.EditData(d => d["events"].AsArray().Single(e => (string)e["code"] == "02A00004")["updated"] = today);
            var culture = CultureInfo.CurrentCulture;
            // The default calendar of th-TH is the Thai Buddhist one, whose years run 543 ahead,
            // so 2025 would format as 2568.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                screen = phone.Run("tap Refresh");
            }
            finally
            {
                // Restored in finally so that later tests in the process do not run under the Thai
                // culture.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("HANA MORI RESORT", screen);
        }

        [Fact]
        public async Task Offline_shows_the_footer_the_page_allows_and_online_reloads()
        {
            await using var phone = await TestPhone.StartAsync();

            // Run returns the screen after its commands: first the NEWS tab offline, then
            // SCHEDULE, then NEWS again after going back online.
            var news = phone.Run("offline");
            var schedule = phone.Run("tap SCHEDULE");
            phone.Run("tap NEWS");
            var online = phone.Run("online");

            Assert.Contains("JALBELIO: THE SHOWS\n[image info]\nNetwork connection not available.\nPlease check back later.", news);
            Assert.DoesNotContain("Runway Week", news);
            Assert.Contains("offline mode.   last sync: ", schedule);
            Assert.DoesNotContain("Network connection", schedule);
            Assert.DoesNotContain("Network connection", online);
            Assert.Contains("Runway Week returns to the waterfront", online);
        }

        [Fact]
        public async Task A_load_with_the_cms_stopped_ends_on_the_error_page_and_is_reported()
        {
            await using var reports = await StartReportsAsync();
            await using var phone = await TestPhone.StartAsync();
            PelriVanHandler.Credentials = ReportKey + "|secret";
            // The handshake runs while the CMS is still up, so the report settings come from it
            // before the CMS is stopped.
            Assert.True(Handshake(phone));
            await phone.Cms.StopAsync();

            Assert.Contains("== (ErrorPage)\n[image error.png]\nWe're sorry, but something went wrong.", phone.Run("tap Refresh"));
            // The report is matched by access key and by the failed request path in its subject.
            Assert.Contains(reports.Services.GetRequiredService<Reports>(), r => r.AccessKey == ReportKey && ((string)r.Body["Subject"]).Contains("/api/newsfeedsv2/"));
        }

        [Fact]
        public async Task Back_on_a_root_page_asks_and_Yes_closes_the_app()
        {
            await using var phone = await TestPhone.StartAsync();
            try
            {
                // Back on the root NEWS page must ask before closing.
                Assert.Contains("!! ALERT Confirm: Do you really want to exit? [Yes/No]", phone.Run("back"));
                // Back on the open alert dismisses it as No does, and opens no second one.
                var stayed = phone.Run("back");
                Assert.StartsWith("== NEWS (NewsFeedPage)", stayed);
                Assert.DoesNotContain("ALERT", stayed);

                // DESIGNERS, opened from the menu, is also a root page, so back asks there too.
                Assert.Contains("ALERT Confirm", phone.Run("menu", "tap DESIGNERS", "back"));
                Assert.Equal("-> app closed\n", phone.Run("answer Yes"));
                Assert.True(phone.Phone.Closed);
            }
            finally
            {
                // A new process starts with the dialog on; later tests start "new" phones in this one.
                typeof(CommonServices).GetField("canClose", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            }
        }

        /// <summary>Runs the loop's handshake (App.ConnectWithBaseAsync's call) on the phone's UI thread.</summary>
        static bool Handshake(TestPhone phone)
        {
            // ok is set inside the queued work and read only after Run("screen"); if the work has
            // not finished by then, false is returned.
            var ok = false;
            phone.Phone.Queue.Enqueue(async () => ok = await CommonServices.ConnectWithBaseAsync(Settings.DeviceKey, Application.Current.MainPage.Navigation));
            phone.Run("screen");
            return ok;
        }

        /// <summary>ErrorReportServer on 002's fixed local port.</summary>
        static async Task<WebApplication> StartReportsAsync()
        {
            // The port is fixed, so tests that start this server must not run at the same time;
            // xUnit runs the tests of one class one after another by default.
            var reports = ErrorReportServer.Program.Build(new[] { "--urls", "http://127.0.0.1:54000" });
            await reports.StartAsync();
            return reports;
        }
    }
}
