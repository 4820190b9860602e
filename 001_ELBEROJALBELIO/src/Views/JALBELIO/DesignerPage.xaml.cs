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
        private Grid SwitchGrid;
        private BoxView hBoxView1, hBoxView2, vBoxView1, vBoxView2;
        private StackLayout GalleryTab, AboutTab, VideoTab, Gallery, AboutLayout, VideoGalleryLayout;
        private Label LabelGallery, LabelAbout, LabelVideo;
        private Button btnRemoveShow, PastCollectionsButton;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerPage"/> class.
        /// </summary>
        public DesignerPage(string eventCode)
        {
            eventId = App.Database.GetLocalEvent(eventCode).Id;
            InitializeComponent();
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
            // Once the tabs have been trimmed (SetColumnDef added columns), the layout is left as it is.
            if(SwitchGrid.ColumnDefinitions.Count > 0)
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
                TwoColumnStack(new StackLayout[] { AboutTab });
                return;
            }
            else if(!viewModel.IsPhotoGallery)
            {
                RemoveTabbedItem(1, vBoxView1);
                SetColumnDef(2);
                TwoColumnStack(new StackLayout[] { AboutTab, VideoTab });
                TwoColumnBox(new BoxView[] { vBoxView2 });
            }
            // This check is not an else branch. It only changes the layout when the photo gallery
            // exists, because the case with neither gallery returned above.
            if(!viewModel.IsVideoGallery)
            {
                RemoveTabbedItem(5, vBoxView2);
                SetColumnDef(2);                    
                TwoColumnStack(new StackLayout[] { GalleryTab, AboutTab });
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
            msgServices.SubscribeNetworkConnectivityChanges<DesignerPageViewModel>(async () => { 
                // As on the sibling pages, the base load shows or hides the offline footer on each
                // connectivity change.
                await viewModel.RefreshPageContentAsync();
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
        private void OnAboutTapped(object sender, EventArgs eventArgs)
        {
            ResetInfoTabs();
            AboutLayout.IsVisible = true;
            LabelAbout.TextColor = Color.Black;
            // White, as ResetInfoTabs sets it, when the video tab is unavailable.
            LabelVideo.TextColor = (BindingContext as DesignerPageViewModel).IsVideoGalleryVisible ? Color.Gray : Color.White;
        }

        /// <summary>
        /// Handles the tapped event of the Video control.
        /// </summary>
        private void OnVideoTapped(object sender, EventArgs eventArgs)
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
            await GotoDesignerImagePage(sender);
        }

        /// <summary>
        /// Move to collection item page.
        /// </summary>
        /// <param name="sender">Image</param>
        /// <returns>Task</returns>
        private async Task GotoDesignerImagePage(object sender)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            var image = ((VisualElement)sender).BindingContext as PhotoGalleryItemDetail;
            // Detail pages are opened only when the device is connected. Otherwise
            // the tap does nothing.
            if (NetworkConnectivity.IsConnected())
            {
                Settings.IsDesignerImageStatus = true;
                // The viewer opens on the tapped photo and pages through the latest gallery, as
                // PastCollectionsPage does through the earlier ones.
                await Navigation.PushAsync(new DesignerImagesPage(viewModel.PhotoGallery.IndexOf(image), viewModel.PhotoGallery));
            }
        }

        /// <summary>
        /// Handles the designer tapped event of the Video control.
        /// </summary>
        private async void OnDesignerVideoTapped(object sender, EventArgs args)
        {
            await GotoVideoPage(sender);
        }

        /// <summary>
        /// Gotoes the video page.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        private async Task GotoVideoPage(object sender)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            var video = ((VisualElement)sender).BindingContext as VideoGalleryVideoItem;

            if (NetworkConnectivity.IsConnected())
            {
                Settings.IsDesignerVideoStatus = true;
                // The tapped item of the video grid is handed to the video page, which shows its
                // details and plays it.
                await Navigation.PushAsync(new VideoPage(video));
            }
        }

        /// <summary>
        /// Handles the Tapped event of the SocialMediaIcon control.
        /// </summary>
        private void OnSocialMediaIconTapped(object sender, EventArgs args)
        {
            var icon = ((VisualElement)sender).BindingContext as IconUrlViewModel;
            // Each icon of the template is bound to one of SocialMediaLinks; its link opens
            // outside the app.
            Device.OpenUri(new Uri(icon.Url));
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Handles the Clicked event of the PastCollectionsButton control.
        /// </summary>
        private async void PastCollectionsButtonClicked(object sender, EventArgs args)
        {
            var viewModel = BindingContext as DesignerPageViewModel;
            if (NetworkConnectivity.IsConnected())
            {
                await Navigation.PushAsync(new PastCollectionsPage(viewModel.PastCollectionPhotoGalleryDetails));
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
                ColumnDefinition column = new ColumnDefinition();
                column.Width = new GridLength(1, GridUnitType.Star);
                SwitchGrid.ColumnDefinitions.Add(column);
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
