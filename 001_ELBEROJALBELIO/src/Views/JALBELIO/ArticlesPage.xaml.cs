using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.ViewModels;
using eVisibility = ELBERO.JALBELIO.ViewModels.eVisibility;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticlesPage : BaseContentPage
    {
        #region - INTERNAL SERVICES -
        /// <summary>
        /// Created in the constructor. Note that the view log below goes through a static member of
        /// this type, not through this field.
        /// </summary>
        JALBELIOServices jalbelioServices;
        /// <summary>
        /// Holds the network and rotation subscriptions made in the constructor.
        /// </summary>
        MessageServices messageServices;
        #endregion

        #region - CONSTRUCTORS -
        /// <summary>
        /// Sets up the view model, the loader, and the message subscriptions. The order matters
        /// because the subscriptions read BindingContext.
        /// </summary>
        public ArticlesPage()
		{
			// Must run first, since Loader and ArticlesListView are created here and used below.
			InitializeComponent();

            //***** INTERNAL SERVICES INITIALIZATION *****
            this.messageServices = new MessageServices();
            // Each page creates its own service instances rather than sharing them.
            this.jalbelioServices = new JALBELIOServices();

            // The page's Navigation is passed in so the view model can push pages itself.
            ArticlesPageViewModel articlesPageViewModel = new ArticlesPageViewModel(this.Navigation);
            // XAML bindings such as IsBusy, ArticleVideoItems and LoadDetailsCommand resolve
            // against this view model.
            BindingContext = articlesPageViewModel;

            // The loader WebView shown while IsBusy is true gets its source from a shared helper,
            // not from the XAML.
            Loader.Source = CommonFunctions.GetArticlePageLoaderSource();

            // Called only after BindingContext is assigned above, because the subscription
            // captures the view model at the moment it is made.
            SubscribeNetworkConnectivityChanges();

            // Device.RuntimePlatform is compared against the platform string constants, so only
            // Android takes this branch.
            if(Device.RuntimePlatform == Device.Android)
            {
                // On Android only, rotation messages are routed to the view model so it can resize
                // video items. Other platforms never subscribe.
                messageServices.SubscribeVideoRotationChanges(articlesPageViewModel.SetVideoHeight);
            }
        }
        #endregion

        /// <summary>
        /// async void, as an event-style override cannot be awaited by its caller.
        /// </summary>
        protected async override void OnAppearing()
        {
            // The base handler is called before the deep-link check and the view model updates.
            base.OnAppearing();

            // A pending article deep link is acted on only when both the page type is Article and
            // a page code has been set.
            if (Settings.PageType == ePage.Article && Settings.IsPageCodeSet)
            {
                // The code is copied into a local before the deep-link data is reset, so the page
                // pushed below gets the value as it was, whatever the reset does to Settings.
                string articleCode = Settings.PageCode;
                
                // The deep-link data is reset before the push is awaited. Had it stayed set, a
                // later OnAppearing, such as on returning from the details page, would find the
                // same link and open the article again.
                CommonFunctions.ResetDeepLinkDataObjects();
                // This is awaited inside an async void override, so the rest of OnAppearing runs
                // only after the push completes. An exception here has no caller to catch it.
                await Navigation.PushAsync(new ArticleDetailsPage(articleCode));                
            }

            // The tab reset below applies to iOS only.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS only, the selected tab index is reset to the first tab each time this
                // page appears.
                Settings.SelectedTab = 0;
            }

            // This is an online page, so the offline flag is cleared on every appearance.
            Settings.IsOfflinePage = false;

            // The view model is cast from BindingContext. It is the instance assigned in the
            // constructor unless BindingContext is replaced.
            ArticlesPageViewModel viewModel = BindingContext as ArticlesPageViewModel;

            // Footer visibility is recomputed from the view model state every time the page
            // appears.
            CommonFunctions.ShowOrHideFooter(viewModel);

            // Video items are notified that the page is visible. The matching Disappearing call is
            // in OnDisappearing, so the two calls pair across appear and disappear cycles.
            viewModel.SetVideoItem(eVisibility.Appearing);
        }

        /// <summary>
        /// Mirrors OnAppearing for video items.
        /// </summary>
        protected override void OnDisappearing()
        {
            // The base handler runs first, then the view model is told the page is hidden so video
            // items can react.
            base.OnDisappearing();

            (BindingContext as ArticlesPageViewModel).SetVideoItem(eVisibility.Disappearing);
        }

        #region - EVENTS -
        /// <summary>
        /// Subscribes to connectivity messages tied to the view model type, so the list reloads
        /// when the network comes back.
        /// </summary>
        void SubscribeNetworkConnectivityChanges()
        {
            // The view model is read once here and captured by the callback below, so this method
            // must run after BindingContext is set in the constructor. Called earlier, the cast
            // would yield null and every reconnect callback would fail.
            ArticlesPageViewModel viewModel = BindingContext as ArticlesPageViewModel;

            // Each time connectivity changes, the list is reloaded through the view model's
            // refresh wrapper. The load is handed in as a delegate, so the wrapper decides when it
            // runs.
            this.messageServices.SubscribeNetworkConnectivityChanges<ArticlesPageViewModel>(async () => 
            {
                // The refresh wrapper is given the reload work as a delegate.
                await viewModel.RefreshPageContentAsync(async () => 
                {
                    // Reloads at the view model's current PageIndex rather than the first page, so
                    // the list resumes at the page endless scrolling had reached.
                    await viewModel.GetArticlesAsync(viewModel.PageIndex);
                });
            });
        }

        /// <summary>
        /// async void event handler. It navigates to a web page for article items only.
        /// </summary>
        async void OnItemSelected (object sender, SelectedItemChangedEventArgs e)
        {
            // Items that are not ArticleVideoViewModel produce null here and are ignored.
            ArticleVideoViewModel item = e.SelectedItem as ArticleVideoViewModel;
            // A null item comes from clearing the selection, not from a tap, and is ignored.
            if (item != null)
            {
                // The list is disabled while a selection is handled, so further taps cannot start
                // a second navigation while the push below is awaited. It is enabled again only
                // after the push returns.
                ArticlesListView.IsEnabled = false;
                // Video items are not opened as a page and return here without navigating.
                if (item.Category == eArticleVideoCategory.Video)
                {
                    // Returns without clearing the selection.
                    return;
                }

                // The code is read before SelectedItem is cleared. Clearing the selection raises
                // ItemSelected again with a null item, which the null check above ignores.
                string articleCode = item.ArticleItem.Code;

                (sender as ListView).SelectedItem = null;

                // The view is logged locally against the article code, before the web page is
                // shown.
                JALBELIOServices.InsertViewLogExLocally(ePage.Article, articleCode);

                // HTML markup with inline styles, images and an embedded video frame, handed to
                // WebViewPage as the Media content.
                var s = "<!DOCTYPE html> " +
                " <html> " +
                " <head> " +
                " </head> " +
                " <body> " +
                " <h1 class=\"article-content--title\" style=\"box-sizing: border-box; margin: 0px; border: 0px; padding: 0px 0px 30px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-weight: 400; font-stretch: inherit; line-height: 50px; font-family: Savoy, Georgia, serif; font-size: 50px; -webkit-font-smoothing: antialiased; text-rendering: optimizeLegibility; color: #333333; text-align: center;\" data-reactid=\"76\">How Yaeji&rsquo;s Singular Sound and Style Capture the Asian-American Experience</h1> " +
                " <h1 class=\"article-content--title\" style=\"box-sizing: border-box; margin: 0px; border: 0px; padding: 0px 0px 30px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-weight: 400; font-stretch: inherit; line-height: 50px; font-family: Savoy, Georgia, serif; font-size: 50px; -webkit-font-smoothing: antialiased; text-rendering: optimizeLegibility; color: #333333; text-align: center;\" data-reactid=\"76\"><img src=\"https://assets.vogue.com/photos/5a5d18f114259a05297824c6/master/w_660,c_limit/00-story-yaeji.jpg\" alt=\"\" width=\"100%\" height=\"350\" /></h1> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"150\">On a cold and cloudy morning in downtown Brooklyn,&nbsp;<a style=\"box-sizing: border-box; margin: 0px; border-width: 0px 0px 1px; border-image: initial; padding: 0px; vertical-align: baseline; font-style: inherit; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit; text-decoration-line: none; transition: color 0.2s; color: #000000; border-color: initial initial #333333 initial; border-style: initial initial solid initial;\" href=\"https://www.instagram.com/kraejiyaeji/?hl=en\" data-reactid=\"152\">Yaeji</a>&nbsp;is perched on a folding metal chair the color of a robin&rsquo;s egg and wrapped in a fabulous Sacai furred coat. &ldquo;It&rsquo;s like a bear!&rdquo; she says, taking a sip of strawberry milkshake as the photographer slowly reloads his film. As soon as a sliver of sun appears, she slips out of the garment, revealing a funky version of the tailored suit that has become her signature. In it, she looks at home: relaxed, confident, smiling.</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"155\">This power suit is one piece of the artistic puzzle that Yaeji (born Kathy Yaeji Lee) has been putting together since she emerged last year from New York&rsquo;s underground electronic music scene and became a multi-hyphenate (singer-rapper-DJ-producer) sensation. In part, Yaeji has found success by embracing her Asian-American heritage, especially when it comes to fashion. The boxy blazer she wore in &ldquo;Drink I&rsquo;m Sippin On,&rdquo; her&nbsp;<a style=\"box-sizing: border-box; margin: 0px; border-width: 0px 0px 1px; border-image: initial; padding: 0px; vertical-align: baseline; font-style: inherit; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit; text-decoration-line: none; transition: color 0.2s; color: #000000; border-color: initial initial #333333 initial; border-style: initial initial solid initial;\" href=\"https://www.vogue.com/article/yaeji-producer-drink-im-sippin-on-music-video-blazer\" data-reactid=\"157\">breakout music video</a>&nbsp;from this fall, was inspired by old photographs of her mom in the strong-shouldered suit coat that was a staple in every Korean woman&rsquo;s &rsquo;80s wardrobe. &ldquo;I do dress like my mom a lot,&rdquo; she says, over a lunch of smoked ham crepes and tea. &ldquo;Totally Korean mom style.&rdquo;</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"160\">To fully understand Yaeji requires a closer look at her roots: Born in the U.S., she spent the first decade of her life as a shy kid in New York and then Atlanta, where Asians were few in number. &ldquo;I went through a lot of hardships, being the only one who looked like me,&rdquo; she says. &ldquo;They didn&rsquo;t even know where Korea&nbsp;<em style=\"box-sizing: border-box; margin: 0px; border: 0px; padding: 0px; vertical-align: baseline; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit;\" data-reactid=\"162\">was</em>.&rdquo; Her family&rsquo;s return to Seoul in the early aughts also posed a challenge. &ldquo;Going home was important for me, but at the same time, I felt like a foreigner there,&rdquo; she says. &ldquo;I remember my friends and I would chat in English walking around, and people would give us a look, or say, &lsquo;Why aren&rsquo;t you speaking your native language?&rsquo; I was kind of confused&mdash;&lsquo;I don&rsquo;t really belong here or there, I thought.&rsquo; &rdquo; A moment passes, and she puts a finer point on it: &ldquo;Everywhere I went, I was kind of the outsider.&rdquo;</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"165\">Things changed, however, when she returned to the States to study fine arts at Carnegie Mellon and joined the college radio station. There, she unearthed a passion for more obscure electronic music (Blue Hawaii, Flight Facilities) and found a community of &ldquo;incredible weirdos&rdquo; who helped her embrace her outsider status and find the beauty in it. &ldquo;Up until that point, I&rsquo;d never felt comfortable being myself, which is why I dressed really neutrally,&rdquo; she says. &ldquo;Like, white T-shirt and jeans. I just tried to blend in as much as possible and be plain. In college, I remember being excited about finding my style&mdash;what I wear, what I listen to&mdash;and being proud of how different I am.&rdquo;</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"165\"><img src=\"https://assets.vogue.com/photos/5a5d190b45b9987449c6b671/master/w_660,c_limit/03-Yaeji.jpg\" alt=\"\" width=\"660\" height=\"977\" /></p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"187\">She moved to Brooklyn and fell headfirst into the city&rsquo;s underground music scene. Every week, she would traipse out alone to Queens or far Bushwick to see four or five shows by the eclectic DJs she had followed from her dorm room in Pittsburgh. &ldquo;What happens when you go alone, depending on your personality, it pushes you to get out there,&rdquo; she says. After each set, she would eagerly approach the booth. With her natural warmth and talent, she quickly made connections and was eventually welcomed by&nbsp;<a style=\"box-sizing: border-box; margin: 0px; border-width: 0px 0px 1px; border-image: initial; padding: 0px; vertical-align: baseline; font-style: inherit; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit; text-decoration-line: none; transition: color 0.2s; color: #000000; border-color: initial initial #333333 initial; border-style: initial initial solid initial;\" href=\"http://www.discwoman.com/\" data-reactid=\"189\">Discwoman</a>, the collective and agency working solely with female-identifying artists (largely POC and LGBTQIA) to promote inclusivity and gender equality in nightlife communities around the world. It&rsquo;s with their support, she explains, that she grew into the sort of performer who&rsquo;s not afraid to blur, or even break through, cultural and artistic categories. Looking back, her success has been particularly &ldquo;cathartic,&rdquo; she calls it. &ldquo;It&rsquo;s totally cathartic, it&rsquo;s like saying a big &lsquo;fuck you&rsquo; to all the people who screwed with me and thought I was an Asian nobody,&rdquo; she says.</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"192\">Yaeji approaches her music the same way a painter might consider a blank canvas. Textures take the forefront&mdash;&ldquo;soft textures, but I also like when it&rsquo;s thumpy, for lack of a better word&rdquo;&mdash; and she layers them with knife-like precision. Her singular voice&mdash;soft and dreamlike, just slightly husky&mdash;floats in and out of focus, switching fluidly between English and Korean. But Yaeji wants her work to be something more than pretty sounds. &ldquo;What I&rsquo;m most excited about, more than what music I&rsquo;m trying to make, is how I can create a more unique experience,&rdquo; she says. &ldquo;Can my music be considered fine art, and how can I present it in that way? But people are still down to listen to it.&rdquo;</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"194\">It&rsquo;s one reason why she should be labeled a true multimedia artist. Look at &ldquo;Drink I&rsquo;m Sippin On.&rdquo; Inspired by her mother&rsquo;s history of commissioning self-designed, tailor-made pieces in Korea (&ldquo;She would make matching blazers for her and me in matching fabrics.&rdquo;), she headed straight to Unique Thrift Store in downtown Brooklyn this fall, a favorite spot of hers. &ldquo;I always go to Unique, usually alone on a Sunday, and spend hours thrifting,&rdquo; she says. That day, she emerged with a heap of blazers, which she then modified with 3M reflective tape, laser-cut into Korean letters that said&nbsp;<em style=\"box-sizing: border-box; margin: 0px; border: 0px; padding: 0px; vertical-align: baseline; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit;\" data-reactid=\"196\">Yaeji</em>&nbsp;and&nbsp;<em style=\"box-sizing: border-box; margin: 0px; border: 0px; padding: 0px; vertical-align: baseline; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit;\" data-reactid=\"199\">Drink</em>. For her follow-up &ldquo;Raingurl,&rdquo; she ordered semi-sheer white raincoats on Amazon, then added fluorescent tube lighting, programmed to change color via Wi-Fi. &ldquo;I wanted the outfits to bleed into the color,&rdquo; she says.</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"194\"><iframe src=\"https://www.youtube.com/embed/_3T8KznhThQ\" width=\"100%\" height=\"200px\" allowfullscreen=\"allowfullscreen\"></iframe></p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"205\">Her style oozes the same personal charm. Back at her apartment, where she kindly offers heaps of chocolate and cups of filter coffee, Yaeji walks us through her closet, pointing out stacks of structured denim, black track pants, and simple tees. &ldquo;To this day, I have a tendency to dress somewhat minimally, from that long period of wearing basics,&rdquo; she says. &ldquo;A lot of plain colors, no patterns, I still like that a lot.&rdquo; She also gravitates toward Asian designers&mdash;favorites include Chitose Abe and Issey Miyake&rsquo;s pleated pants&mdash;as well as experimental Brooklyn-based labels like Eckhaus Latta. Her space is crammed with independent names, picked up at Korean concept shops like A Land (&ldquo;my favorite&rdquo;). She also counts herself a fan of&nbsp;<a style=\"box-sizing: border-box; margin: 0px; border-width: 0px 0px 1px; border-image: initial; padding: 0px; vertical-align: baseline; font-style: inherit; font-variant: inherit; font-weight: inherit; font-stretch: inherit; line-height: inherit; font-family: inherit; text-decoration-line: none; transition: color 0.2s; color: #000000; border-color: initial initial #333333 initial; border-style: initial initial solid initial;\" href=\"https://www.vogue.com/article/ader-error-korean-fashion-collective-jeans-socks\" data-reactid=\"207\">Ader Error</a>&nbsp;and Gentle Monster, two Korean brands known for their experiential methods and crossover appeal.</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"210\">These clothes embody Yaeji&mdash;the way she, as an Asian-American artist, captures the unique sensation of being caught between two worlds. Back in Seoul, where she&rsquo;s quickly gaining fans, she speaks to those Koreans searching for authenticity. Across the U.S., the Korean words drifting through her songs&mdash;which began as a tool to conceal her lyrics&mdash;have become symbolic. &ldquo;I noticed that for a lot of Asian girls, it&rsquo;s a huge change to see someone that&rsquo;s doing that,&rdquo; she says. &ldquo;I didn&rsquo;t realize that would be a positive side effect of doing music, but now, it&rsquo;s so important for me to push in that direction and be proud of my heritage.&rdquo;</p> " +
                " <p style=\"box-sizing: border-box; margin: 0px 0px 20px; border: 0px; padding: 0px; vertical-align: baseline; font-variant-numeric: inherit; font-variant-east-asian: inherit; font-stretch: inherit; line-height: inherit; font-family: Savoy, Georgia, serif; font-size: 20px; color: #333333;\" data-reactid=\"212\">&ldquo;There&rsquo;s nothing better,&rdquo; she goes on, &ldquo;than hearing a girl after my show say, &lsquo;I love that there&rsquo;s someone who looks like me doing this.&rsquo; &rdquo;</p> " +
                " </body> " +
                " </html>";

                // The list is enabled again only after this await returns.
                await Navigation.PushAsync(new WebViewPage(eArticleType.Media, s));

                // Runs after the pushed page is on the stack.
                ArticlesListView.IsEnabled = true;
            }
        }
        #endregion
    }
}
