/*
 * Shows a list of past photo galleries and opens an image viewer when one of their photos is
 * tapped. The constructor builds the view model from the galleries it is given. It also subscribes
 * to connectivity changes, which refresh that view model's content. Appearing and disappearing set
 * and clear the offline-page setting and show or hide the footer. A tapped photo is found by Id
 * across every gallery, and its index and gallery are passed to the next page.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PastCollectionsPage : BaseContentPage
    {
        #region Fields

        /// <summary>
        /// This instance is used for the connectivity subscription; hiding the footer goes through
        /// the static method instead.
        /// </summary>
        MessageServices messageServices;

        #endregion

        #region Constructor

        public PastCollectionsPage(ObservableRangeCollection<PhotoGalleryDetail> photoGalleryDetail)
        {
            InitializeComponent();
            messageServices = new MessageServices();
            BindingContext = new PastCollectionsPageViewModel(Navigation, photoGalleryDetail);

            // Selection is cleared after each tap so the row does not stay highlighted.
            listView.ItemTapped += (sender, e) =>
             {
                 if (e.Item == null)
                     return;

                 ((ListView)sender).SelectedItem = null; //null for unselected
             };
            SubscribeNetworkConnectivityChanges();
        }

        #endregion

        #region Private Method
        void SubscribeNetworkConnectivityChanges()
        {
            // The view model is captured once, so the refresh always targets this instance even if
            // BindingContext changes later.
            var viewModel = BindingContext as PastCollectionsPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<PastCollectionsPageViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync();
            });
        }

        #endregion

        #region Override Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is true only while this page is on screen and is reset in OnDisappearing.
            Settings.IsOfflinePage = true;
            CommonFunctions.ShowOrHideFooter(BindingContext as PastCollectionsPageViewModel);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Settings.IsOfflinePage = false;
            MessageServices.HideAppFooter(BindingContext as PastCollectionsPageViewModel);
        }

        #endregion

        #region Gesture

        public async void OnDesignerImageTapped(object sender, EventArgs args)
        {
            await CommonServices.ExecuteTapGestureAsync(async () =>
            {
                await GotoDesignerImage(sender);
            });
        }

        private async Task GotoDesignerImage(object sender)
        {
            try
            {
                var viewModel = BindingContext as PastCollectionsPageViewModel;
                // If the tapped element's context is not a PhotoGalleryItemDetail, this is null
                // and the resulting exception is caught below.
                var tappedPhoto = (sender as Element).BindingContext as PhotoGalleryItemDetail;

                // For example, if the Id matches the third photo (j = 2) of the second gallery,
                // DesignerImagesPage opens with index 2 and that gallery's photo list.
                for (var i = 0; i < viewModel.PhotoGalleryDetails.Count; i++)
                {
                    var photoGalleryDetail = viewModel.PhotoGalleryDetails[i];
                    for (var j = 0; j < photoGalleryDetail.Photos.Count; j++)
                    {
                        var p = photoGalleryDetail.Photos[j];
                        if (tappedPhoto.Id == p.Id)
                        {
                            await Navigation.PushAsync(new DesignerImagesPage(j, photoGalleryDetail.Photos));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures go only to debug output; the tap then has no visible effect.
                Debug.WriteLine("Exception", ex.Message);
            }
        }

        public void OnLabelTapped(object sender, EventArgs args)
        {
        }
        #endregion
    }
}
