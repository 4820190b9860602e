/*
 * Drives a test phone through the schedule, designers, designer page and my-shows screens and
 * asserts on the rendered screen text, then calls the view models and JALBELIOServices directly
 * against the store the phone synced. Each test starts its own phone. EditData changes the
 * server's data so that a later Refresh drops a deactivated show, and ServerLines returns the
 * requests the server saw. Settings, App.Database and the network switch are static, so direct
 * calls see what the phone did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ELBERO.JALBELIO;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace JALBELIO.Tests
{
    /// <summary>Jobs 10-13 (SCHEDULE, DESIGNERS, DesignerPage, MY SHOWS), then the rules they rest on.</summary>
    public class ScheduleTests
    {
        /// <summary>The shows listed on a screen, by the codes in their thumbnails, in order.</summary>
        static string Shows(string screen) => string.Join(" ", Regex.Matches(screen, @"events/(\w+)-thumb").Select(m => m.Groups[1].Value));

        /// <summary>
        /// Joins the codes in the order given, so one equality checks both which events came back
        /// and their order.
        /// </summary>
        static string Codes(IEnumerable<EventItem> events) => string.Join(" ", events.Select(e => e.Code));

        [Fact]
        public async Task Schedule_lists_a_day_by_time_searches_by_designer_opens_a_show_and_refresh_syncs()
        {
            await using var phone = await TestPhone.StartAsync();

            // Menu then SCHEDULE opens the DATE view, and tapping Thu selects the second of the
            // three schedule days.
            var day = phone.Run("menu", "tap SCHEDULE", "tap Thu");
            // Each day that has shows gets a header row with its weekday and day number.
            Assert.Contains("DATE\n[image down.png]\n  1. Wed | 10\n  2. Thu | 11\n  3. Fri | 12\n", day);
            // Only Thursday's shows are listed, in start-time order.
            Assert.Equal("02A00005 02A00006 02A00008", Shows(day));
            Assert.Contains("[chooser PLEASE SELECT] DATE | DESIGNER", phone.Run("tap DATE"));
            // In DESIGNER mode the typed text filters shows by designer name, giving two shows
            // here, and row 2 opens the second one.
            Assert.Equal("02A00002 02A00012", Shows(phone.Run("pick DESIGNER", "type okoye")));
            Assert.Contains("== DESIGNER (DesignerPage)", phone.Run("row 2"));

            phone.Run("back");
            // Deactivating a show and stamping today as its updated date makes the next sync treat
            // it as changed and remove it locally.
            phone.EditData(data =>
            {
                var show = data["events"].AsArray().First(e => (string)e["code"] == "02A00012");
                show["active"] = false;
                show["updated"] = DateTime.UtcNow.ToString("yyyy-MM-dd");
            });
            // Refresh clears the designer search, so the list falls back to every active show, now
            // ten because 02A00012 was dropped.
            var refreshed = phone.Run("tap Refresh");
            Assert.Contains("[search] \n", refreshed);
            Assert.Equal("02A00001 02A00002 02A00003 02A00004 02A00005 02A00006 02A00008 02A00009 02A00010 02A00011", Shows(refreshed));
        }

        [Fact]
        public async Task Designers_lists_every_show_filters_by_designer_and_opens_one()
        {
            await using var phone = await TestPhone.StartAsync();

            // DESIGNERS lists all eleven active shows before any filter is typed.
            Assert.Equal(11, Shows(phone.Run("menu", "tap DESIGNERS")).Split(' ').Length);
            Assert.Equal("02A00004", Shows(phone.Run("type MORI")));
            Assert.Contains("== DESIGNER (DesignerPage)", phone.Run("row 1"));

            // Back within the minute: one sync a minute still, not one for each time the page showed.
            phone.Run("back");
            // ServerLines returns the server log for the 62-second wait, and the regex counts the
            // schedule requests in it.
            Assert.Single(Regex.Matches(phone.ServerLines("wait 62"), "GET /api/schedule/"));
        }

        [Fact]
        public async Task Designer_page_shows_the_show_keeps_my_show_and_opens_photos_collections_videos_and_links()
        {
            await using var phone = await TestPhone.StartAsync();
            // This services instance reads the same local store the phone writes, so IsMyShow
            // changes made through the UI are visible here.
            var services = new JALBELIOServices();

            // The page shows image, title, venue and two address lines, date and time range, the
            // add button, then one tab for each section this show has.
            Assert.Contains("[image https://img.example.com/events/02A00001.jpg]\nMARA VELASQUEZ FALL/WINTER 2027\nThe Skylight Hall\n550 Harbour Street\nPier 40, Level 2\n10-Feb-2027 at\n10:00 AM - 10:45 AM\n[button]    + ADD TO MY SHOWS   \nGALLERY\nABOUT \nVIDEO \n",
                phone.Run("menu", "tap DESIGNERS", "row 1"));
            Assert.Contains("- REMOVE FROM MY SHOWS", phone.Run("tap ADD TO"));
            Assert.True(services.GetLocalEvent("02A00001").IsMyShow);
            Assert.Contains("+ ADD TO MY SHOWS", phone.Run("tap REMOVE"));
            Assert.False(services.GetLocalEvent("02A00001").IsMyShow);

            // Row 2 of the gallery opens the second of its three photos.
            Assert.Contains("[image https://img.example.com/photos/05A00002.jpg]\n2 of 3", phone.Run("row 2"));
            // PAST COLLECTIONS lists the designer's earlier season; its row 2 opens the second of
            // that collection's two photos.
            var past = phone.Run("back", "tap PAST COLLECTIONS");
            Assert.Contains("== PAST COLLECTIONS (PastCollectionsPage)", past);
            Assert.Contains("MARA VELASQUEZ FALL/WINTER 2026", past);
            Assert.Contains("[image https://img.example.com/photos/05A00005.jpg]\n2 of 2", phone.Run("row 2"));
            // Two backs return from the photo and the collection list to the designer page before
            // the second video opens.
            Assert.Contains("== VIDEO (VideoPage)", phone.Run("back", "back", "tap VIDEO", "row 2"));
            // ABOUT row 1 is the designer's link, which is opened outside the app.
            Assert.Contains("-> open https://www.facebook.com/maravelasquez", phone.Run("back", "tap ABOUT", "row 1"));

            // A show with neither gallery nor video has the ABOUT tab alone.
            Assert.Contains("+ ADD TO MY SHOWS   \nABOUT \nNordic knitwear", phone.Run("back", "row 3"));

            // A refresh that drops the open show from the schedule keeps its page.
            phone.EditData(d =>
            {
                var show = d["events"].AsArray().First(e => (string)e["code"] == "02A00003");
                show["active"] = false;
                show["updated"] = DateTime.UtcNow.ToString("yyyy-MM-dd");
            });
            // The open page keeps rendering from the event it already holds, although the sync
            // deletes that event from the store, as the next assert shows.
            Assert.Contains("+ ADD TO MY SHOWS   \nABOUT \nNordic knitwear", phone.Run("tap Refresh"));
            Assert.Null(services.GetLocalEvent("02A00003"));
        }

        [Fact]
        public async Task My_shows_lists_the_added_shows_by_day_drops_a_removed_one_and_shows_them_offline()
        {
            await using var phone = await TestPhone.StartAsync();
            // Adds the shows in rows 5, 2 and 1 of the DESIGNERS list, going back to the list
            // between each.
            phone.Run("menu", "tap DESIGNERS", "row 5", "tap ADD TO", "back", "row 2", "tap ADD TO", "back", "row 1", "tap ADD TO");

            var shows = phone.Run("menu", "tap MY SHOWS");
            // MY SHOWS puts one heading per day in date order, so Wednesday's two shows come
            // before Thursday's one.
            Assert.Matches(@"-- Wednesday, February 10\n.*02A00001.*\n.*02A00002.*\n  -- Thursday, February 11\n.*02A00005", shows);
            // Removing the second row's show and going back drops it from the list at once.
            Assert.Equal("02A00001 02A00005", Shows(phone.Run("row 2", "tap REMOVE", "back")));

            // Offline, both lists still render from the local store and show an offline notice.
            var offline = phone.Run("offline", "menu", "tap DESIGNERS", "menu", "tap MY SHOWS");
            var opened = phone.Run("row 1");
            phone.Run("online"); // the network state is static: the next phone starts online
            Assert.Equal("02A00001 02A00005", Shows(offline));
            Assert.Contains("offline mode.", offline);
            Assert.Contains("MARA VELASQUEZ FALL/WINTER 2027", opened);

            // Today's show is the one on the phone's date, also where that is not UTC's date.
            var zone = Environment.GetEnvironmentVariable("TZ");
            // Both zones put the local date on another day than UTC's: at 09:00 UTC the UTC-12
            // zone reads 21:00 the day before, and at 15:00 UTC the UTC+14 zone reads 05:00 the
            // next day.
            Environment.SetEnvironmentVariable("TZ", DateTime.UtcNow.Hour < 12 ? "Etc/GMT+12" : "Etc/GMT-14");
            // Clears the cached local zone so that DateTime.Today and local conversions use the
            // new TZ.
            TimeZoneInfo.ClearCachedData();
            try
            {
                var show = App.Database.GetLocalEvent("02A00005");
                var item = show.EventItemJson.ToDeserializeObject<EventItem>();
                // Moves the show to 10:00 on the phone's today and writes it back into the JSON
                // that the view model reads.
                item.TimeStart = DateTime.Today.AddHours(10);
                show.EventItemJson = item.ToSerializeObject();
                App.Database.UpdateLocalEvent(show);
                // TodayShow finds this show only if it compares against the local date and not
                // UTC's.
                Assert.Equal("02A00005", new MyShowsPageViewModel(null).TodayShow?.ScheduleItemLocal.Code);
            }
            finally
            {
                // Restores TZ and clears the cache again so that later tests run in the machine's
                // own zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public async Task Rows_and_headers_by_date_venue_and_designer_search_over_the_synced_store()
        {
            await using var phone = await TestPhone.StartAsync();
            var services = new JALBELIOServices();
            var model = new SchedulePageViewModel(null);
            // Unselected headers use this grey, and the selected one is black.
            var grey = Color.FromHex("#CFCFCF");

            // The earliest synced schedule day is returned as the default date here.
            Assert.Equal(new DateTime(2027, 2, 10), services.GetTodayOrFirstScheduleDate());
            // The selected date is kept in Settings, and SetIndexDetailsByOptions reads it to pick
            // Thursday's shows.
            Settings.SelectedScheduleDate = new DateTime(2027, 2, 11);
            model.SetIndexDetailsByOptions("DATE");
            Assert.Equal("02A00005 02A00006 02A00008", Codes(model.IndexDetails.Select(i => i.ScheduleItemLocal)));
            Assert.Equal(new[] { "Wed 10", "Thu 11", "Fri 12" }, model.DateHeaders.Select(h => h.Text + " " + h.Subtext));
            // Only the header of the selected day, Thursday, is black.
            Assert.Equal(new[] { grey, Color.Black, grey }, model.DateHeaders.Select(h => h.SelectedFontColor));
            // Times are shown as a 12-hour start and end range, here for the second Thursday row.
            Assert.Equal("01:00 PM - 01:45 PM", model.IndexDetails[1].EventTime);

            // With no venue chosen, the first show's venue is chosen and kept.
            Settings.SelectedVenueId = "";
            model.SetIndexDetailsByOptions("VENUE");
            Assert.Equal(new[] { "The Skylight Hall", "Gallery Nine", "Varick Studios" }, model.VenueHeaders.Select(h => h.Text));
            Assert.Equal(new[] { Color.Black, grey, grey }, model.VenueHeaders.Select(h => h.SelectedFontColor));
            // The chosen venue's id is written back to Settings as text, so later calls keep that
            // venue.
            Assert.Equal(model.VenueHeaders[0].Id.ToString(), Settings.SelectedVenueId);
            // The first venue's shows are listed across all days in date order, including
            // 02A00012, because this phone's data is fresh.
            Assert.Equal("02A00001 02A00003 02A00005 02A00008 02A00011 02A00012", Codes(model.IndexDetails.Select(i => i.ScheduleItemLocal)));

            model.SetIndexDetailsByOptions("DESIGNER");
            Assert.True(model.IsDesignerSearchBarVisible);
            // DESIGNER mode lists all eleven shows before any search is typed.
            Assert.Equal(11, model.IndexDetails.Count);
            // The designer's name is searched (Mara Velasquez, Theo Marchetti), not the show's.
            Assert.Equal("02A00001 02A00009 02A00010", Codes(services.GetEvents("mar")));
            Assert.Empty(services.GetEvents("closing"));
            // GetDesignerEvents takes a designer code and returns that designer's shows in order.
            Assert.Equal("02A00001 02A00010", Codes(services.GetDesignerEvents("01A00001")));
        }
    }
}
