/*
 * Pushes pages that no tap reaches onto the side menu's current navigation page and reads the
 * resulting screen. OnUi queues an action on the phone's UI queue and reads the screen afterwards,
 * and Push builds the page inside that action. FourMore edits the data so a list runs past one
 * page. The list tests use this to check paging, reloading on reconnect, and a refresh that
 * overlaps loading more. Other tests check what a page shows from stored data, the device
 * registration or the view log.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ELBERO.JALBELIO;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Views.JALBELIO;
using ELBERO.JALBELIO.Views.JALBELIO.Templates;
using Xamarin.Forms;
using Xunit;

namespace JALBELIO.Tests
{
    /// <summary>The pages nothing in the app opens (job 19), pushed on the side menu's page as the app pushes its pages.</summary>
    public class OrphanPageTests
    {
        /// <summary>
        /// The action goes on the phone's UI queue rather than running on the test's thread; the
        /// screen command then reads what it produced.
        /// </summary>
        static string OnUi(TestPhone phone, Action action)
        {
            phone.Phone.Queue.Enqueue(action);
            return phone.Run("screen");
        }

        /// <summary>
        /// Because the page is built inside the queued action, its constructor also runs on the UI
        /// queue; the last modal is cast to the flyout page the app shows.
        /// </summary>
        static string Push(TestPhone phone, Func<Page> page) =>
            OnUi(phone, () => ((FlyoutPage)Application.Current.NavigationProxy.ModalStack.Last()).Detail.Navigation.PushAsync(page()));

        /// <summary>The network goes and comes back; the screen after it.</summary>
        static string Reconnect(TestPhone phone) => phone.Run("offline", "online");

        /// <summary>The screen's rows end at row last.</summary>
        static void RowsEndAt(string screen, int last)
        {
            // The leading spaces and the dot keep row 1 from matching inside row 11.
            Assert.Contains($"  {last}. ", screen);
            Assert.DoesNotContain($"  {last + 1}. ", screen);
        }

        /// <summary>Four more copies of the list's last item that matches, so the list runs past one page of six.</summary>
        static Action<JsonNode> FourMore(string list, Func<JsonNode, bool> match) => data =>
        {
            var items = data[list].AsArray();
            // Last picks the final matching item, and the copies go to the end of the list, so it
            // grows by four: a list of n items becomes n + 4.
            var item = items.Last(match);
            for (int i = 0; i < 4; i++)
                items.Add(item.DeepClone());
        };

        [Fact]
        public async Task SocialPage_shows_the_posts_loads_more_reloads_on_reconnect_and_opens_a_post()
        {
            // Copies of the last social post push the list past six rows, so a second page exists.
            await using var phone = await TestPhone.StartAsync(editData: FourMore("news", n => n["socialpost"] != null));

            SocialPage page = null;
            // The page is captured here so the test can reach its view model later.
            var screen = Push(phone, () => page = new SocialPage());
            Assert.Contains("== SOCIAL (SocialPage)", screen);
            Assert.Contains("  1. [image https://img.example.com/social/avatars/okoyestudio.jpg] | Okoye Studio | [image https://img.example.com/social/C1x7Qk2LmNa.jpg]", screen);
            RowsEndAt(screen, 6);
            Assert.Contains("  7. [image https://img.example.com/social/avatars/hanamori.jpg] | Hana Mori", phone.Run("more"));
            // A reconnect reloads the list back to its first page of six.
            screen = Reconnect(phone);
            RowsEndAt(screen, 6);
            // The list's end showing while the first page still loads asks for no second page.
            var social = (NewSocialVM)page.BindingContext;
            RowsEndAt(phone.RefreshWhileLoadingMore(social.RefreshPageCommand, social.LoadDetailsCommand), 6);

            // Row 1's post leaves the app while the list stays, but row 2 opens a details page
            // with the post's URL in a web view.
            Assert.StartsWith("-> open https://www.instagram.com/p/C1x7Qk2LmNa/\n== SOCIAL (SocialPage)", phone.Run("row 1"));
            screen = phone.Run("row 2");
            Assert.Contains("== SOCIAL (SocialDetailsPage)", screen);
            Assert.Contains("[web: https://twitter.com/runwayweek/status/1867412345678901234]", screen);
        }

        [Fact]
        public async Task ArticlesPage_shows_the_articles_loads_more_reloads_on_reconnect_and_opens_an_article()
        {
            await using var phone = await TestPhone.StartAsync(editData: FourMore("articles", a => true));

            ArticlesPage page = null;
            var screen = Push(phone, () => page = new ArticlesPage());
            Assert.Contains("  1. [image https://img.example.com/articles/03A00001.jpg] | How a runway show is made | From casting to the final walk. | 11-Dec-2026", screen);
            RowsEndAt(screen, 6);
            Assert.Contains("  7. [image https://img.example.com/articles/03A00003.jpg]", phone.Run("more"));
            screen = Reconnect(phone);
            RowsEndAt(screen, 6);
            // The list's end showing while the first page still loads asks for no second page.
            var articles = (ArticlesPageViewModel)page.BindingContext;
            RowsEndAt(phone.RefreshWhileLoadingMore(articles.RefreshPageCommand, articles.LoadDetailsCommand), 6);

            // Opening an article leaves the app and still logs a view with its code.
            Assert.StartsWith("-> open https://www.runway-app.example/articles/03A00002\n", phone.Run("row 2"));
            Assert.Contains(App.Database.GetLocalViewLogs(), v => v.EntityCode == "03A00002");
        }

        [Fact]
        public async Task ArticleSocialPage_lists_the_stored_shows_a_page_at_a_time()
        {
            await using var phone = await TestPhone.StartAsync();

            Push(phone, () => new ArticleSocialPage());
            // wait 1 lets the page load before the screen is read. It lists the stored shows six
            // at a time, and more then brings the total to eleven.
            var screen = phone.Run("wait 1");
            Assert.Contains("  1. Mara Velasquez Fall/Winter 2027 | Sculpted wool and hand-dyed silk in a palette of rust and slate.", screen);
            RowsEndAt(screen, 6);
            screen = phone.Run("more", "wait 1");
            RowsEndAt(screen, 11);
        }

        [Fact]
        public async Task ArticleSocialTwitterList_lists_the_stored_shows()
        {
            await using var phone = await TestPhone.StartAsync();

            Push(phone, () => new ArticleSocialTwitterList());
            var screen = phone.Run("wait 1");
            Assert.Contains("JALBELIO: THE SHOWS", screen);
            // A pattern is used because the third field is matched loosely, with any text allowed.
            Assert.Matches(@"  1\. \[image today.png\] \| Mara Velasquez Fall/Winter 2027 \| .+ \| Sculpted wool", screen);
        }

        [Fact]
        public async Task SettingsPage_shows_its_texts()
        {
            await using var phone = await TestPhone.StartAsync();

            var screen = Push(phone, () => new SettingsPage());
            Assert.Contains("== SETTINGS (SettingsPage)\n[toolbar] menu.png\nMY PROFILE\nEdit My Profile\nCONNECTIONS\nFacebook\nLEARN MORE\nTerms Of Use\nPrivacy Policy\n", screen);
            // The no-network text must not show while the test network is up.
            Assert.DoesNotContain("Network connection not available.", screen);
        }

        [Fact]
        public async Task GetNotificationIdPage_shows_the_id_the_device_registered_with()
        {
            await using var phone = await TestPhone.StartAsync();

            // The entry shows the notification id stored for the single device registered with the
            // test server.
            Assert.Contains("[entry] " + (string)phone.Devices.Values.Single().Info["nt"], Push(phone, () => new GetNotificationIdPage()));
        }

        [Fact]
        public async Task UnexpectedErrorDetailsPage_shows_its_message()
        {
            await using var phone = await TestPhone.StartAsync();

            // UnexpectedErrorDetailsPage is assigned as a ContentPage's content, so it is wrapped
            // in one to be pushed as a page.
            var screen = Push(phone, () => new ContentPage { Content = new UnexpectedErrorDetailsPage() });
            Assert.Contains("[image info.png]\nWe're sorry, but something went wrong.\nPlease go to\nHome Page\n", screen);
        }
    }
}
