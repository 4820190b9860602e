using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Views.JALBELIO;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Common;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DesignerPage : BaseContentPage
    {
        #region Private Fields

        private MessageServices msgServices;
        private string FullVenueDetail;
        private Guid eventId;
        private Grid gridClone;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerPage"/> class.
        /// </summary>
        public DesignerPage(string eventCode)
        {
            eventId = eventId;
            InitializeComponent();
            Settings.EventId = eventId;
            msgServices = new MessageServices();
            BindingContext = new DesignerPageViewModel(eventCode, Navigation);
            SubscribeNetworkConnectivityChanges();
            SubscribeDesignerTabChanges();
        }

        /// <summary>
        /// Subscribes to the designer tab changes.
        /// </summary>
        private void SubscribeDesignerTabChanges()
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            msgServices.SubscribeDesignerTabChanges(() =>
            {
                CheckDesignerTab(viewModel);
            });
        }

        /// <summary>
        /// Called when [appearing].
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page is marked as offline-capable while it is visible. The flag is cleared again
            // in OnDisappearing.
            Settings.IsOfflinePage = true;
            var viewModel = BindingContext as DesignerPageViewModel;
            CommonFunctions.ShowOrHideFooter(viewModel);
            // Keep a reference to the switch grid as it is when the page appears.
            gridClone = SwitchGrid;

            // The detail pages set these flags just before they are pushed. Coming back from image
            // or video detail therefore skips re-checking the tabs, so the layout is not rebuilt
            // over an already trimmed grid.
            if (!Settings.IsDesignerVideoStatus && !Settings.IsDesignerImageStatus)
            {
                CheckDesignerTab(viewModel);
            }
            // Clear both flags so the next appearance from anywhere else checks the tabs again.
            Settings.IsDesignerVideoStatus = false;
            Settings.IsDesignerImageStatus = false;
        }


        private void CheckDesignerTab(DesignerPageViewModel viewModel)
        {
            // Once the view model reports a refresh, the tab layout is left as it is.
            if(viewModel.IsRefreshed)
            {
                return;
            }
             
            // When both galleries are missing, return here so the single-gallery branches below
            // never run on a grid that has already lost both tabs.
            if (!viewModel.IsPhotoGallery && !viewModel.IsVideoGallery)
            {
                RemoveTabbedItem(1, vBoxView1);
                RemoveTabbedItem(3, vBoxView2);
                SetColumnDef(1);
                TwoColumnStack(new StackLayout[] { StackLayout1 });
                return;
            }
            else if(!viewModel.IsPhotoGallery)
            {
                RemoveTabbedItem(1, vBoxView1);
                SetColumnDef(2);
                TwoColumnStack(new StackLayout[] { StackLayout2, StackLayout3 });
                TwoColumnBox(new BoxView[] { vBoxView2 });
            }
            // This check is not an else branch. It only changes the layout when the photo gallery
            // exists, because the case with neither gallery returned above.
            if(!viewModel.IsVideoGallery)
            {
                RemoveTabbedItem(5, vBoxView2);
                SetColumnDef(2);                    
                TwoColumnStack(new StackLayout[] { StackLayout1, StackLayout2 });
                TwoColumnBox(new BoxView[] { vBoxView1 });
            }
        }

        /// <summary>
        /// Called when [disappearing].
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessageServices.HideAppFooter(BindingContext as DesignerPageViewModel);
            Settings.IsOfflinePage = false;
        }

        #region Private Methods        

        /// <summary>
        /// Subscribes the network connectivity changes.
        /// </summary>
        private void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            msgServices.SubscribeNetworkConnectivityChanges<DesignerPageViewModel>(() => { 
                // Visibility is recomputed from the current tab template and connection status on
                // each connectivity change.
                viewModel.IsVisibleAsPerCondition = MessageServices.CheckTemplateExist(viewModel.AppTab, viewModel.ConnectionStatus); 
            });           
        }

        /// <summary>
        /// Handles the tapped event of the Gallery control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnGalleryTapped(object sender, EventArgs eventArgs)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            // A null view model does not block the switch. Only a view model that reports the
            // gallery as hidden does.
            if (viewModel != null && !viewModel.IsGalleryVisible)
                return;

            ResetInfoTabs();
            Gallery.IsVisible = true;
            LabelGallery.TextColor = Color.Black;
        }

        /// <summary>
        /// Handles the tapped event of the about field.
        /// </summary>
        private void OnAboutTapped()
        {
            ResetInfoTabs();
            AboutLayout.IsVisible = true;
            LabelAbout.TextColor = Color.Black;
            LabelVideo.TextColor = Color.Gray;
        }

        /// <summary>
        /// Handles the tapped event of the Video control.
        /// </summary>
        private void OnVideoTapped()
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            if (!viewModel.IsVideoGalleryVisible)
                return;

            ResetInfoTabs();
            VideoGalleryLayout.IsVisible = true;
            LabelVideo.TextColor = Color.Black;
        }       

        /// <summary>
        /// Handles the designer tapped event of the GalleryImage control.
        /// </summary>
        private async void OnDesignerImageTapped(object sender, EventArgs args)
        {
            bool isRequireLogin = await CommonFunctions.IsRequireLogin();

            if (isRequireLogin)
            {
                MessageServices.GotoLogin(Navigation);
                Settings.SelectedDesignerTab = (BindingContext as DesignerPageViewModel).AppTab.Title;
                // The selected tab title is stored before navigating, so it can be restored after
                // login.
                await GotoDesignerImagePage(sender);
            }
        }

        /// <summary>
        /// Move to collection item page.
        /// </summary>
        /// <param name="sender">Image</param>
        /// <returns>Task</returns>
        private async Task GotoDesignerImagePage(object sender)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            var image = sender as Models.Image;
            // Detail pages are opened only when the connection status reports internet. Otherwise
            // the tap does nothing.
            if (MessageServices.CheckInternet(viewModel.ConnectionStatus))
            {
                Settings.IsDesignerImageStatus = true;
                // The page is keyed by the tab id. Its view model receives the designer, the
                // folders and the tapped image's collection item id.
                await Navigation.PushAsync(new DesignerMediaDetailPage(viewModel.AppTab.Id)
                {
                    BindingContext = new DesignerMediaDetailViewModel(viewModel.Designer, viewModel.DesignerFolders, image.CollectionItemId, viewModel.ConnectionStatus)
                });
            }
        }

        /// <summary>
        /// Handles the designer tapped event of the Video control.
        /// </summary>
        private async void OnDesignerVideoTapped(object sender, EventArgs args)
        {
            bool isRequireLogin = await CommonFunctions.IsRequireLogin();

            if (isRequireLogin)
            {
                MessageServices.GotoLogin(Navigation);
                Settings.SelectedDesignerTab = (BindingContext as DesignerPageViewModel).AppTab.Title;
                await GotoVideoPage(sender);
            }
        }

        /// <summary>
        /// Gotoes the video page.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        private async Task GotoVideoPage(object sender)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            var video = sender as Models.Video;

            if (MessageServices.CheckInternet(viewModel.ConnectionStatus))
            {
                Settings.IsDesignerVideoStatus = true;
                // The video list, the tapped video's detail URL and the current connection status
                // are handed to the detail view model.
                await Navigation.PushAsync(new VideoDetailPage(viewModel.AppTab.Id)
                {
                    BindingContext = new VideoDetailViewModel(viewModel.AppTab, viewModel.DesignerVideos, true, video.DetailUrl, viewModel.ConnectionStatus)
                });
            }
        }

        /// <summary>
        /// Handles the Tapped event of the SocialMediaIcon control.
        /// </summary>
        private async void OnSocialMediaIconTapped(object sender, EventArgs args)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            // The link label combines the designer name and the trimmed event code, for example
            // "Name (CODE)".
            await CommonFunctions.OpenSocialMediaLink(viewModel.SocialMedia, string.Format("{0} ({1})", viewModel.Name, viewModel.EventCode.Trim()));
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Handles the Clicked event of the PastCollectionsButton control.
        /// </summary>
        private async void PastCollectionsButtonClicked(object sender, EventArgs args)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            var navigation = MessageServices.GetEventNavigation();
            if (MessageServices.CheckInternet(viewModel.ConnectionStatus))
            {
                await Navigation.PushAsync(new NarrativeBencmarkPage()
                {
                    BindingContext = new DesignersViewModel(navigation)
                });
            }
        }

        #endregion

        /// <summary>
        /// Resets the info tabs.
        /// </summary>
        private void ResetInfoTabs()
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            Gallery.IsVisible = false;
            AboutLayout.IsVisible = false;
            VideoGalleryLayout.IsVisible = false;
            LabelGallery.TextColor = Color.Gray;
            LabelAbout.TextColor = Color.Gray;
            // When the video tab is unavailable its label is drawn white instead of gray.
            LabelVideo.TextColor = viewModel.IsVideoGalleryVisible ? Color.Gray : Color.White;
        }

        public void RemoveTabbedItem(int itemIndex,BoxView boxView)
        {
            if (itemIndex < SwitchGrid.Children.Count)
            {
                // RemoveAt shifts every later child down one place. Indices passed by callers
                // refer to the grid as it stands after any earlier removals, so the order of calls
                // matters.
                SwitchGrid.Children.RemoveAt(itemIndex);
                // The divider is removed by reference rather than by index. It is removed only
                // when the index was in range.
                SwitchGrid.Children.Remove(boxView);
            }
        }

        public void SetColumnDef(int numOfColums)
        {
            // Columns are appended to whatever definitions the grid already has. Each call adds
            // numOfColums more star columns of equal width. Two calls of 2 give four equal
            // columns.
            for (int i = 0; i < numOfColums; i++)
            {
                ColumnDefinition col0 = new ColumnDefinition();
                col0.Width = new GridLength((double)1, GridUnitType.Star);
                SwitchGrid.ColumnDefinitions.Add(col0);
            }
        }

        public void TwoColumnStack(StackLayout[] stackLayouts)
        {
            // Layouts are placed left to right in array order. The first goes in column 0 and the
            // second in column 1.
            for (int i = 0; i < stackLayouts.Length; i++)
            {
                Grid.SetColumn(stackLayouts[i], i);
            }
        }

        public void TwoColumnBox(BoxView[] boxViews)
        {
            for (int i = 0; i < boxViews.Length; i++)
            {
                Grid.SetColumn(boxViews[i], i);
            }
            // With one vertical divider the horizontal dividers span both columns. With two
            // dividers each spans one column.
            Grid.SetColumnSpan(hBoxView1, boxViews.Length == 1 ? 2 : 1);
            Grid.SetColumnSpan(hBoxView2, boxViews.Length == 1 ? 2 : 1);
        }


    }
}
