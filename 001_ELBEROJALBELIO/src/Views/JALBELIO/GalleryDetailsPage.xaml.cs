/*
 * A gallery detail page that builds its view model from one of three inputs (a gallery detail
 * object, a gallery code with an entity type, or a photo code) and passes its Navigation to it.
 * After the view model is bound, each constructor creates a message service and subscribes so that
 * the view model reloads its content when the device regains connectivity. Tapping a designer
 * image sends the tapped item and the current gallery to the designer images page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Norvivo.Shared;

using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryDetailsPage : BaseContentPage
    {
        #region Class Variable(s)

        /// <summary>
        /// Created in InitializeServices and holds this page's connectivity subscription.
        /// </summary>
        private MessageServices messageServices;

        #endregion

        #region Constructor(s)

        // Constructors
        public GalleryDetailsPage(PhotoGalleryDetail photoGalleryDetail)
        {
            InitializeComponent();
            BindingContext = new GalleryDetailsPageViewModel(photoGalleryDetail, Navigation);
            // Must run after BindingContext is set, because the subscription reads the view model
            // from BindingContext.
            InitializeServices();
        }

        public GalleryDetailsPage(string galleryCode, ePage entityType)
        {
            InitializeComponent();
            BindingContext = new GalleryDetailsPageViewModel(galleryCode, entityType, Navigation);
            InitializeServices();
        }
        public GalleryDetailsPage(string photoCode)
        {
            InitializeComponent();
            BindingContext = new GalleryDetailsPageViewModel(photoCode,  Navigation);
            InitializeServices();
        }

        #endregion

        #region Overridden Method(s)

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the offline flag each time this page comes to the front.
            Settings.IsOfflinePage = false;

            CommonFunctions.ShowOrHideFooter(BindingContext as GalleryDetailsPageViewModel);

        }       

        #endregion

        #region Private Method(s)

        // Initialize Service(s)
        private void InitializeServices()
        {
            messageServices = new MessageServices();

            SubscribeNetworkConnectivityChanges();
        }

        // Subscribe To Network Connectivity Changes
        private void SubscribeNetworkConnectivityChanges()
        {
            // The view model is captured once here, so later refreshes go to this instance even if
            // BindingContext is replaced.
            var viewModel = BindingContext as GalleryDetailsPageViewModel;

            // Subscribe to internet connectivity changes - To get notified when the device gets the internet connectivity
            messageServices.SubscribeNetworkConnectivityChanges<GalleryDetailsPageViewModel>(async () => await viewModel.RefreshPageContentAsync());
        }
        #endregion


        private async void OnDesignerImageTapped(object sender, EventArgs args)
        {
            // Navigation runs through the shared tap helper rather than being awaited directly.
            await CommonServices.ExecuteTapGestureAsync(async () => await GotoDesignerImagesPageAsync(sender));
        }

        private async Task GotoDesignerImagesPageAsync(object sender)
        {
            // Grab the tapped image to get binding context
            var view = (VisualElement)sender;
            // The tapped view's own binding context is the gallery item, not the page's view
            // model. The cast yields null if the item is of another type.
            var designerImage = view.BindingContext as PhotoGalleryItemDetail;

            var parentViewModel = BindingContext as GalleryDetailsPageViewModel;
            var photoGallery = parentViewModel.PhotoGalleryDetail;

            // Forward to designer images page
            await CommonServices.RedirectToDesignerImagesPageAsync(designerImage, photoGallery, Navigation);
        }


        public void OnLabelTapped(object sender, EventArgs args)
        {

        }

    }
}
