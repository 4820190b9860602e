/*
 * Exercises the media and info pages through TestPhone's text commands and checks the view logs
 * the app writes to its local database. Logged reads the logs of one page type in creation order,
 * for comparison with the items opened. The tests cover the gallery and its photo viewer, opening
 * a photo from a share link, videos and the live banner, and venues with their map. They also
 * cover the about and legal pages, the error page while the content server is down and after it
 * returns, and the update page.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ELBERO.JALBELIO;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Views.Common;
using Xamarin.Forms;
using Xunit;

namespace JALBELIO.Tests
{
    /// <summary>Jobs 14-18: gallery, videos and live stream, venues, about, error and version-update pages.</summary>
    public class MediaTests
    {
        /// <summary>
        /// Ordered by CreatedOn so repeat views of one photo stay in the order they were opened; a
        /// code may appear more than once.
        /// </summary>
        static string[] Logged(ePage type) => App.Database.GetLocalViewLogs().Where(l => l.EntityType == type).OrderBy(l => l.CreatedOn).Select(l => l.EntityCode).ToArray();

        [Fact]
        public async Task Gallery_opens_a_gallery_and_its_photos_in_the_viewer()
        {
            await using var phone = await TestPhone.StartAsync();
            // A tap whose action failed leaves later taps working.
            await Assert.ThrowsAsync<InvalidOperationException>(() => CommonServices.ExecuteTapGestureAsync(() => throw new InvalidOperationException()));
            Assert.Contains("  1. [image https://img.example.com/galleries/04A00008.jpg] | Priya Raman Fall/Winter 2027\n  2.", phone.Run("menu", "tap GALLERY"));

            // Row 1 opens the first gallery's thumbnails, and row 2 opens the viewer on photo 2 of
            // 3 with both arrows showing.
            Assert.Contains("(GalleryDetailsPage)\n[toolbar] menu.png\n  1. [image https://img.example.com/photos/05A00016-thumb.jpg]\n  2.", phone.Run("row 1"));
            Assert.Contains("== Look 2 (DesignerImagesPage)\n[toolbar] menu.png\n[image https://img.example.com/photos/05A00017.jpg]\n2 of 3\n[image arrow_back_white.png]\n[image arrow_forward", phone.Run("row 2"));
            // Photo 1 shows only the forward arrow and photo 3 only the back arrow, so the viewer
            // does not wrap around.
            Assert.Contains("1 of 3\n[image arrow_forward_white.png]\n[image infoWhite.png]", phone.Run("tap arrow_back"));
            Assert.Contains("3 of 3\n[image arrow_back_white.png]\n[image infoWhite.png]", phone.Run("tap arrow_forward", "tap arrow_forward"));
            // The info button raises an alert that has to be answered before share can be tapped.
            Assert.Contains("!! ALERT Look 3: Priya Raman Fall/Winter 2027, look 3. [OK]", phone.Run("tap infoWhite"));
            Assert.StartsWith("-> share Look 3 https://cms.runway-app.example/share/05A00018\n", phone.Run("answer OK", "tap shareWhite"));

            Assert.Equal(new[] { "04A00008" }, Logged(ePage.PhotoGallery));
            // Every photo shown is logged, including a return to one already seen: 2, then 1, then
            // 2 and 3 again. The gallery is logged once.
            Assert.Equal(new[] { "05A00017", "05A00016", "05A00017", "05A00018" }, Logged(ePage.Photo));
        }

        [Fact]
        public async Task A_photo_link_opens_the_viewer_once_and_a_reconnect_reloads_only_its_gallery()
        {
            // The phone starts from a photo's share link, so the viewer is the first screen.
            await using var phone = await TestPhone.StartAsync(link: "https://cms.runway-app.example/share/05A00017");
            Assert.Contains("== Look 2 (DesignerImagesPage)", phone.Screen);
            // Back from the viewer lands on that photo's gallery, and after the network drops and
            // returns the gallery is still what shows.
            Assert.StartsWith("== Priya Raman Fall/Winter 2027 (GalleryDetailsPage)", phone.Run("back", "offline", "online"));
        }

        [Fact]
        public async Task Videos_shows_the_live_banner_and_a_video_that_shares_and_plays()
        {
            await using var phone = await TestPhone.StartAsync();
            // The live banner image heads the list, with each video gallery's title below it.
            Assert.Contains("n-livestreamimage.png]\n  -- Day 1 Highlights\n", phone.Run("menu", "tap LIVE STREAM"));

            // The banner opens the live stream's embed and turns the screen to landscape.
            var live = phone.Run("tap livestreamimage");
            Assert.StartsWith("-> orientation Landscape\n== JALBELIO (WebViewPage)", live);
            Assert.Contains("src='https://video.example.com/live/runway-week-2027'", live);

            // Row 1 opens a video page. Share sends the video's share link, and tapping the image
            // then plays that video's own embed instead of the live one.
            Assert.Contains("(VideoPage)\n[toolbar] menu.png\n[image https://media.example/public/n-livestreamimage.png]\nDay 1 in three minutes\n[image share.png]\nThe best of the first day.\n", phone.Run("back", "row 1"));
            Assert.StartsWith("-> share Day 1 in three minutes https://cms.runway-app.example/share/06A00101\n", phone.Run("tap share.png"));
            var video = phone.Run("tap livestreamimage");
            Assert.Contains("== JALBELIO (WebViewPage)", video);
            Assert.Contains("src='https://video.example.com/embed/06A00101'", video);
            // One Video log, from the video page; the live stream and the embed add none.
            Assert.Equal(new[] { "06A00101" }, Logged(ePage.Video));
        }

        [Fact]
        public async Task Venues_lists_several_opens_one_and_its_map_and_a_single_venue_opens_at_once()
        {
            await using var phone = await TestPhone.StartAsync();
            // With several venues a list shows. Row 2 opens that venue, and Map builds a page
            // whose script holds its coordinates and name.
            Assert.Contains("(VenueListPage)\n[toolbar] menu.png\n[toolbar] Refresh\n  1. [image https://img.example.com/venues/venue1-thumb.jpg] | THE SKYLIGHT HALL | 550 Harbour Street | Pier 40, Level 2\n  2.", phone.Run("menu", "tap VENUES"));
            Assert.Contains("(VenuePage)\n[toolbar] menu.png\n[toolbar] Refresh\n[image https://img.example.com/venues/venue2.jpg]\nGALLERY NINE\n9 Mercer Lane\n", phone.Run("row 2"));
            var map = phone.Run("tap Map");
            Assert.StartsWith("== MAP (MapPageAndroid)", map);
            Assert.Contains("var latLng = new google.maps.LatLng(40.7229, -73.9988);", map);
            Assert.Contains("content: \"Gallery Nine\"", map);
            Assert.StartsWith("== VENUE (VenuePage)", phone.Run("back"));
            Assert.StartsWith("== VENUES (VenueListPage)", phone.Run("back"));
            // Back from the list at the root asks to exit; answering No keeps the list.
            Assert.StartsWith("== VENUES (VenueListPage)\n[toolbar] menu.png\n[toolbar] Refresh\n  1.", phone.Run("back", "answer No"));

            // The data is cut to one venue, a copy of the first, whose name holds angle brackets
            // for the map check below.
            phone.EditData(d =>
            {
                d["venues"] = new JsonArray(d["venues"][0].DeepClone());
                d["venues"][0]["name"] = "The Skylight Hall <North>";
            });
            // With a single venue, VENUES opens that venue's page straight away instead of a list.
            Assert.Contains("(VenuePage)\n[toolbar] menu.png\n[toolbar] Refresh\n[image https://img.example.com/venues/venue1.jpg]\nTHE SKYLIGHT HALL <NORTH>\n", phone.Run("menu", "tap VENUES"));
            // The name is text in the map's info window, not markup.
            Assert.Contains("content: \"The Skylight Hall &lt;North&gt;\"", phone.Run("tap Map"));
            // Map, then venue, then the exit prompt: with one venue, back skips the list.
            Assert.Contains("!! ALERT Confirm: Do you really want to exit? [Yes/No]", phone.Run("back", "back"));
        }

        [Fact]
        public async Task About_shows_the_version_and_the_legal_pages_open_their_links()
        {
            await using var phone = await TestPhone.StartAsync();
            Assert.Contains("APP VERSION\n1.0.0\n", phone.Run("menu", "tap ABOUT"));

            Assert.StartsWith("== TERMS OF USE (TermsOfUsePage)", phone.Run("tap TERMS OF USE"));
            // Links inside the legal texts open outside the app.
            Assert.StartsWith("-> open mailto:copyrightagent@mail.example\n", phone.Run("tap copyrightagent"));
            Assert.StartsWith("== PRIVACY POLICY (PrivacyPolicyPage)", phone.Run("back", "tap PRIVACY POLICY"));
            Assert.StartsWith("-> open http://www.aboutads.info/\n", phone.Run("tap aboutads"));
        }

        [Fact]
        public async Task Error_page_home_returns_to_the_start_and_the_update_page_opens_the_store()
        {
            await using var phone = await TestPhone.StartAsync();
            // The content server's URL is kept so a new server can take it over; with the server
            // stopped, Refresh ends on the error page.
            var url = phone.Cms.Urls.First();
            await phone.Cms.StopAsync();
            Assert.StartsWith("== (ErrorPage)", phone.Run("tap Refresh"));

            // A new server on the same URL and data file brings the content back, and Home Page
            // then returns to the news list with its items.
            await using var cms = CmsServer.Program.Build(new[] { "--urls", url, "--DataFile", phone.DataFile });
            await cms.StartAsync();
            var screen = phone.Run("tap Home Page");
            Assert.StartsWith("== NEWS (NewsFeedPage)", screen);
            Assert.Contains("91A00001.jpg] | Runway Week returns to the waterfront\n", screen);

            // The update page is pushed modally on the phone's UI queue, and the screen command
            // then reads it.
            phone.Phone.Queue.Enqueue(() => Application.Current.MainPage.Navigation.PushModalAsync(new VersionUpdatePage()));
            Assert.Contains("Please go to\nGoogle Play Store\n", phone.Run("screen"));
            Assert.StartsWith("-> open https://play.google.com/store/apps/details?id=APP_PACKAGE_ID\n", phone.Run("tap Google Play"));
        }

        [Fact]
        public async Task Videos_keep_galleries_of_two_videos_or_more_and_the_banner_only_when_visible()
        {
            // Hiding the live banner and leaving the first gallery with one video means the VIDEOS
            // tab shows only the other gallery and no banner.
            await using var phone = await TestPhone.StartAsync(editData: d =>
            {
                d["lfvis"] = false;
                d["videogalleries"][0]["videos"].AsArray().RemoveAt(1);
            });
            var screen = phone.Run("menu", "tap VIDEOS");

            Assert.Contains("[tabs] NEWS | SCHEDULE | *VIDEOS* | SOCIAL\n  -- Backstage\n", screen);
            Assert.DoesNotContain("Day 1", screen);
        }
    }
}
