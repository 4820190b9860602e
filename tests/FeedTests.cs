/*
 * Drives the app through TestPhone, a scripted phone whose Run takes text commands such as menu,
 * tap, row, more and back and returns the resulting screen as text. The phone runs against test
 * data that a test can edit before start. The tests cover the side menu's pages, paging and
 * refreshing the news list, and opening each kind of news item, along with the views that get
 * logged. They also cover the social list and promotion links. Each test starts its own phone and
 * disposes it with await using.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ELBERO.JALBELIO;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace JALBELIO.Tests
{
    public class FeedTests
    {
        [Fact]
        public async Task Each_menu_entry_opens_its_page()
        {
            await using var phone = await TestPhone.StartAsync();

            // The menu is listed as numbered entries. The loop then opens each entry from a fresh
            // menu and matches either a page type in parentheses or a selected tab marked with
            // asterisks.
            Assert.Contains("#JALBELIO\n  1. NEWS\n  2. SCHEDULE\n  3. LIVE STREAM\n  4. DESIGNERS\n  5. VIDEOS\n  6. GALLERY\n  7. SOCIAL\n  8. VENUES\n  9. MY SHOWS\n  10. ABOUT\n", phone.Run("menu"));
            // LIVE STREAM lands on the VIDEOS tab, while the VIDEOS entry opens LiveVideoPage, so
            // entries and pages do not pair up by name.
            foreach (var (entry, page) in new[] { ("NEWS", "(NewsFeedPage)"), ("SCHEDULE", "*SCHEDULE*"), ("LIVE STREAM", "*VIDEOS*"), ("DESIGNERS", "(DesignersPage)"), ("VIDEOS", "(LiveVideoPage)"),
                ("GALLERY", "(GalleryPage)"), ("SOCIAL", "*SOCIAL*"), ("VENUES", "(VenueListPage)"), ("MY SHOWS", "(MyShowsPage)"), ("ABOUT", "(AboutPage)") })
                Assert.Contains(page, phone.Run("menu", "tap " + entry));
            // After the other pages have been visited, tapping NEWS still leaves the NEWS tab
            // selected in the tab bar.
            Assert.Contains("[tabs] *NEWS*", phone.Run("menu", "tap NEWS"));
        }

        [Fact]
        public async Task News_pages_to_the_end_refreshes_and_opens_each_kind_of_item()
        {
            await using var phone = await TestPhone.StartAsync();

            // The first page shows six rows. One more reaches row 8, a second more adds nothing,
            // and Refresh goes back to the first page alone.
            Assert.Contains("  6. [image https://img.example.com/news/95A00001.jpg] | Tickets on sale", phone.Screen);
            Assert.Contains("  8. [image https://img.example.com/news/93A00002.jpg] | Building the Skylight runway", phone.Run("more"));
            Assert.DoesNotContain("  9. ", phone.Run("more"));
            Assert.DoesNotContain("  7. ", phone.Run("tap Refresh"));
            // The list's end showing while the first page still loads asks for no second page.
            var feed = (NewsFeedPageViewModel)((TabbedPage)((NavigationPage)((FlyoutPage)Application.Current.NavigationProxy.ModalStack.Last()).Detail).CurrentPage).CurrentPage.BindingContext;
            Assert.DoesNotContain("  7. ", phone.RefreshWhileLoadingMore(feed.RefreshPageCommand, feed.LoadDetailsCommand));
            // A plain more afterwards still loads the second page, so the overlapping call leaves
            // paging working.
            Assert.Contains("  8. ", phone.Run("more"));

            // Row 1 is a full article: image, title, date, author line, body, asset images and its
            // link buttons.
            Assert.Contains("== NEWS (ArticleDetailsPage)\n[toolbar] menu.png\n[image https://img.example.com/news/91A00001.jpg]\nRunway Week returns to the waterfront\n13-Dec-2026\nJo Whitaker\nRunway Week returns to the Skylight Hall"
                + " on Pier 40 with twelve shows over three days. Gallery Nine and Varick Studios host the smaller shows and presentations.\n"
                + "[image https://img.example.com/news/91A00001-asset1.jpg]\n[image https://img.example.com/news/91A00001-asset2.jpg]\nFull schedule\nTickets", phone.Run("row 1"));
            // A link button leaves the app, shown as an -> open line ahead of the screen.
            Assert.StartsWith("-> open https://tickets.example.com/runway-week-2027\n", phone.Run("tap Tickets"));
            // Each row is reached with back first. Rows 2, 3 and 6 cover the other kinds: web
            // content, a video embed that turns the screen to landscape, and a promotion that
            // opens an outside link while the list stays.
            Assert.Contains("(WebViewPage)\n[toolbar] menu.png\n[web: <html><body><h1>The week at a glance</h1>", phone.Run("back", "row 2"));
            Assert.StartsWith("-> orientation Landscape\n== JALBELIO (WebViewPage)\n[toolbar] menu.png\n[web: <html><body style='margin: 0; padding: 0; background-color: black'><iframe", phone.Run("back", "row 3"));
            Assert.StartsWith("-> open https://tickets.example.com/runway-week-2027\n== NEWS (NewsFeedPage)", phone.Run("back", "row 6"));
            // Row 7 exists only on the second page, so more comes first; it opens an event's
            // designer page.
            Assert.Contains("== DESIGNER (DesignerPage)\n[toolbar] menu.png\n[toolbar] Refresh\n[image https://img.example.com/events/02A00001.jpg]\nMARA VELASQUEZ FALL/WINTER 2027", phone.Run("more", "row 7"));

            // The launch entry is dropped. What remains must be exactly the items opened, in
            // order: three news items and one event. The row 6 promotion and the tickets link add
            // no view.
            var views = App.Database.GetLocalViewLogs().Where(v => v.EntityType != ePage.ApplicationLaunch).Select(v => $"{v.EntityType} {v.EntityCode}");
            Assert.Equal(new[] { "NewsFeed 91A00001", "NewsFeed 92A00001", "NewsFeed 93A00001", "Event 02A00001" }, views);
        }

        [Fact]
        public async Task Social_shows_posts_of_both_kinds_and_opens_them_in_the_social_app()
        {
            await using var phone = await TestPhone.StartAsync();

            // Each social row shows author, text and image. Tapping a row hands the post's URL to
            // the social app instead of opening a page in the app.
            var screen = phone.Run("tap SOCIAL");
            Assert.Contains("  1. Okoye Studio | Fittings are under way. See you on the 10th! #RunwayWeek | [image https://img.example.com/social/C1x7Qk2LmNa.jpg]\n", screen);
            Assert.Contains("  2. Runway Week | Twelve shows, three venues, three days. The schedule is out now. #RunwayWeek | [image https://img.example.com/social/1867412345678901234.jpg]\n", screen);
            Assert.StartsWith("-> social app https://www.instagram.com/p/C1x7Qk2LmNa/\n", phone.Run("row 1"));
            Assert.StartsWith("-> social app https://twitter.com/runwayweek/status/1867412345678901234\n", phone.Run("row 2"));
        }

        [Fact]
        public async Task A_promotion_link_not_under_the_apps_share_url_leaves_the_app_and_one_that_is_no_url_ends_on_the_error_page()
        {
            // The data is edited before start. One promotion's link moves to an outside address
            // under a share path, and another item becomes article type 5 with a relative
            // promotion link.
            await using var phone = await TestPhone.StartAsync(editData: data =>
            {
                var news = data["news"].AsArray();
                news.First(n => (string)n["code"] == "95A00001")["promotion"]["linkurl"] = "https://tickets.example.com/share/02A00001";
                var text = news.First(n => (string)n["code"] == "91A00002");
                text["articletype"] = 5;
                text["promotion"] = new JsonObject { ["linkurl"] = "share/02A00001" };
            });
            Settings.LogErrorsToPelriVan = false; // no error report: port 54000 is not this test's

            // Row 6 now leaves the app and the list stays on screen, while row 4 ends on the error
            // page.
            Assert.StartsWith("-> open https://tickets.example.com/share/02A00001\n== NEWS (NewsFeedPage)", phone.Run("row 6"));
            Assert.Contains("(ErrorPage)", phone.Run("row 4"));
        }
    }
}
