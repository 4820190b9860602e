using System;
using System.Threading.Tasks;

using ELBERO.JALBELIO.Services;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.SQLite;
using ELBERO.JALBELIO.Views.JALBELIO;
using ELBERO.JALBELIO.ViewModels;

namespace ELBERO.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private MessageServices msgServices;
        private JALBELIOServices jalbelioServices;

        private static NYFWSQLiteDataBase database;
        private bool isPosting;
        private bool isLoopRunning;

        /// <summary>
        /// Shared by every App instance and created on first access.
        /// </summary>
        public static NYFWSQLiteDataBase Database => database ?? (database = new NYFWSQLiteDataBase());

        public static ResourceDictionary ResourceDictionary => Current.Resources;

        public App()
        {
            InitializeComponent();

            InitializeServices();

            MainPage = new NavigationPage(new StartPage());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ELBERO.JALBELIO.App"/> class.
        /// </summary>
        /// <param name="entityUrl">Entity url.</param>
        /// <param name="msgId">message Id for deeplinking if arrived from push.</param>
        /// <param name="deepLink">Deep link.</param>
        public App(string entityUrl, string msgId, eDeepLink deepLink)
        {
            InitializeComponent();

            InitializeServices();

            CommonFunctions.ValidateAndLogViewsExLocally(entityUrl, msgId, deepLink);

            // The start page is the same as in the plain constructor. Only the deep-link data is
            // logged here.
            MainPage = new NavigationPage(new StartPage());
        }

        /// <summary>
        /// Initializes the services.
        /// </summary>
        private void InitializeServices()
        {
            // Runs before the second constructor validates the deep-link arguments.
            CommonFunctions.ResetDeepLinkDataObjects();

            msgServices = new MessageServices();
            jalbelioServices = new JALBELIOServices();

            // An existing session keeps its id. A new Guid is made only when no session is
            // running.
            if (Helpers.Settings.IsSessionRunning == false)
            {
                Helpers.Settings.ApplicationSessionId = Guid.NewGuid();
            }

            JALBELIOServices.InsertViewLogExLocally(ePage.ApplicationLaunch);

            CrossConnectivity.Current.ConnectivityChanged += OnConnectivityChanged;

            if (Device.RuntimePlatform == Device.iOS)
            {
                msgServices.SubscribePushNotificationLaunch(OnReceivedRemoteNotification);
            }
        }

        /// <summary>
        /// Called when [received remote notification].
        /// </summary>
        /// <param name="options">Options.</param>
        private void OnReceivedRemoteNotification(AppLaunchOptionsViewModel options)
        {
            ValidateAndSetMainpage(options);
        }

        /// <summary>
        /// Validates the and set mainpage.
        /// </summary>
        /// <param name="options">Options.</param>
        private void ValidateAndSetMainpage(AppLaunchOptionsViewModel options)
        {
            CommonFunctions.ValidateAndLogViewsExLocally(options.EntityUrl, options.MessageId, options.DeepLink);

            // The page comes from the stored PageType setting, read after validation.
            SetMainPage(Helpers.Settings.PageType);
        }

        /// <summary>
        /// Sets the main page.
        /// </summary>
        private void SetMainPage(ePage entityType)
        {
            Page mainpage;

            switch (entityType)
            {
                case ePage.Event:
                    Helpers.Settings.SelectedTab = 1;
                    mainpage = new MainTabbedPage();
                    break;
                case ePage.Video:
                    Helpers.Settings.SelectedTab = 2;
                    mainpage = new MainTabbedPage();
                    break;
                // Designer and gallery pages leave SelectedTab at its previous value.
                case ePage.Designer:
                    mainpage = new DesignersPage();
                    break;
                case ePage.PhotoGallery:
                case ePage.Photo:
                    mainpage = new GalleryPage();
                    break;
                default:
                    Helpers.Settings.SelectedTab = 0;
                    mainpage = new MainTabbedPage();
                    break;
            }

            MainPage = new MainPage(mainpage);
        }

        /// <summary>
        /// Clears the navigation and go to page.
        /// </summary>
        public void ClearNavigationAndGoToPage()
        {
            MainPage = new NavigationPage(new StartPage());
        }

        /// <summary>
        /// Ons the connectivity changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            msgServices.BroadcastNetworkStatus();

            // Both the stop action and the upload loop are handed over, so connectivity changes
            // can pause or restart posting.
            await CommonServices.ExecuteNetworkActionsAsync(StopPosting, ConnectWithBaseAndSendViewLogsAsync);
        }

        /// <summary>
        /// Ons the start.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, share-launch handling is subscribed only after this 5 s wait, and
                // posting starts after it. The first upload attempt comes at least 65 s after
                // start (5 + 60).
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(5));

                msgServices.SubscribeiOSShareLaunch(Constants.ShareLaunchKey, OnContinueUserActivity);
            }

            await ConnectWithBaseAndSendViewLogsAsync();
        }

        /// <summary>
        /// Connects the with base and send view logs async.
        /// </summary>
        /// <returns>The with base and send view logs async.</returns>
        private async Task ConnectWithBaseAndSendViewLogsAsync()
        {
            // Upload loop: it waits 60 s before the first attempt and 60 s between attempts. It
            // runs while isPosting is true, but the flag is checked only after each wait, so
            // clearing it ends the loop up to 60 s later; a start while it still runs only keeps
            // it going, so there is never a second loop.
            isPosting = true;
            if (isLoopRunning)
            {
                return;
            }

            isLoopRunning = true;
            await Task.Delay(TimeSpan.FromSeconds(Constants.RefreshInterval));

            do
            {
                if (NetworkConnectivity.IsConnected())
                {
                    if (await ConnectWithBaseAsync())
                    {
                        // Logs are posted and the notification token updated only after
                        // ConnectWithBaseAsync returns true. Without a device key or connection,
                        // the cycle is skipped and the logs stay stored.
                        await jalbelioServices.PostViewLogsAndDeleteAllLocallyAsync();
                        await jalbelioServices.UpdateNotificationTokenAsync();
                    }
                }

                await Task.Delay(TimeSpan.FromSeconds(Constants.RefreshInterval));
            } while (isPosting);

            isLoopRunning = false;
        }

        /// <summary>
        /// Ons the continue user activity.
        /// </summary>
        /// <param name="options">Options.</param>
        private void OnContinueUserActivity(AppLaunchOptionsViewModel options)
        {            
            ValidateAndSetMainpage(options);
        }

        /// <summary>
        /// Ons the sleep.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();

            // Stops the upload loop when the app goes to the background; OnResume starts it again.
            isPosting = false;
        }

        /// <summary>
        /// Ons the resume.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            // On resume the loop restarts only when online. Otherwise it waits for the next
            // connectivity change.
            if (NetworkConnectivity.IsConnected())
            {
                await ConnectWithBaseAndSendViewLogsAsync();
            }
        }

        /// <summary>
        /// Try to connect with base and get token.
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<bool> ConnectWithBaseAsync()
        {
            var deviceKey = Helpers.Settings.DeviceKey;

            // A missing or empty device key returns false without calling the base service.
            if (string.IsNullOrEmpty(deviceKey))
            {
                return false;
            }

            return await CommonServices.ConnectWithBaseAsync(deviceKey, MainPage.Navigation);
        }

        private void StopPosting()
        {
            isPosting = false;
        }
    }
}
