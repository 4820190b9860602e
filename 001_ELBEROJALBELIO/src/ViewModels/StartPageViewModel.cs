/*
 * Decides where the app goes at launch. The constructor creates the services object and starts
 * InitializeAsync without awaiting it. InitializeAsync sets the schedule date to today or the
 * first scheduled date and turns on an error-logging flag. With a stored device key it redirects
 * at once; otherwise it registers the device, stores the returned key on success, syncs schedule
 * items and then redirects. RedirectToIndexPage runs on the main thread and picks the page and tab
 * from Settings.PageType.
 */
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Views.JALBELIO;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Common;

namespace ELBERO.JALBELIO.ViewModels
{
	public class StartPageViewModel : ViewModelBase
	{
        JALBELIOServices jalbelioServices;

        public StartPageViewModel(INavigation navigation) : base(navigation)
        {
            jalbelioServices = new JALBELIOServices();
            // Not awaited, so the constructor returns before registration or redirect finishes,
            // and exceptions from this task are not observed here.
            InitializeAsync();
        }

        public async Task InitializeAsync()
        {
            Settings.SelectedScheduleDate = jalbelioServices.GetTodayOrFirstScheduleDate();
            Settings.LogErrorsToPelriVan = true;

            // Launch only if registered before
            if (!string.IsNullOrEmpty(DeviceKey))
            {
                // The busy flags wrap a call that only queues work on the main thread, so they
                // revert before that navigation has run.
                IsBusy = true;
                IsNotBusyAndConnected = false;
                RedirectToIndexPage();
                IsBusy = false;
                IsNotBusyAndConnected = true;
            }
            else await InitializeLoadDataAsync(RegisterDeviceAndSetIndexPageAsync);
        }

        public async Task RegisterDeviceAndSetIndexPageAsync()
        {
            var rrRegister = await jalbelioServices.RegisterAsync();
            // OnRegisterSuccess is handed over as a callback, and ExecuteRequestResultActions
            // decides whether it runs; the sync and redirect below follow whatever the
            // registration outcome.
            CommonServices.ExecuteRequestResultActions(rrRegister, navigation, () => OnRegisterSuccess(rrRegister.Entity));
            await jalbelioServices.SyncScheduleItemsFromServerAsync(nameof(StartPageViewModel));
            RedirectToIndexPage();
        }

        private static void OnRegisterSuccess(string entity)
        {
            Settings.DeviceKey = entity;
        }

        private Command refreshPageCommand;
        /// <summary>
        /// Retrying re-runs the whole launch sequence, including registration when no device key is
        /// stored.
        /// </summary>
        public Command RefreshPageCommand
        {
            get
            {
                return refreshPageCommand ?? (refreshPageCommand = new Command(async () =>
                {
                    await InitializeAsync();
                }));
            }
        }

        public void RedirectToIndexPage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Cleared while the modal page is pushed and set again after the awaited push
                // completes.
                IsNotBusyAndConnected = false;
                // Tab 2 for video, 1 for events, 3 for social, 0 for news-style pages; designer and gallery
                // pages open outside the tabbed page and leave SelectedTab as it was.
                switch (Settings.PageType)
                {
                    case ePage.Video:
                        Settings.SelectedTab = 2;
                        await this.navigation.PushModalAsync(new MainPage(new MainTabbedPage()), false);
                    break;
                    case ePage.Designer:
                        await this.navigation.PushModalAsync(new MainPage(new DesignersPage()), false);
                        break;
                    case ePage.Event:
                            Settings.SelectedTab = 1;
                            await this.navigation.PushModalAsync(new MainPage(new MainTabbedPage()), false);
                        break;
                    case ePage.Social:
                            Settings.SelectedTab = 3;
                            await this.navigation.PushModalAsync(new MainPage(new MainTabbedPage()), false);
                        break;
                    case ePage.NotSet:
                    case ePage.LiveVideo:
                    case ePage.PushNotification:
                    case ePage.NewsFeed:
                            Settings.SelectedTab = 0;
                            await this.navigation.PushModalAsync(new MainPage(new MainTabbedPage()), false);
                        break;
                    // Both photo page types open the gallery outside the tabbed page.
                    case ePage.Photo:
                    case ePage.PhotoGallery:
                        await this.navigation.PushModalAsync(new MainPage(new GalleryPage()), false);
                       
                        break;
                    // Any other page type gets the same tab-0 news-style landing as NotSet.
                    default:
                            Settings.SelectedTab = 0;
                            await this.navigation.PushModalAsync(new MainPage(new MainTabbedPage()), false);
                        break;
                }
                IsNotBusyAndConnected = true;
            });
        }
    }
}
