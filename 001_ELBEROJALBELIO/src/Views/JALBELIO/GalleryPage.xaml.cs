namespace ELBERO.JALBELIO.Views.JALBELIO
{
	using ELBERO.JALBELIO.Common;
	using ELBERO.JALBELIO.Helpers;
	using ELBERO.JALBELIO.Models;
	using ELBERO.JALBELIO.Services;
	using ELBERO.JALBELIO.ViewModels;
	using System;
	using System.Threading.Tasks;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	/// <summary>
	/// GalleryPage page
	/// </summary>
	/// <seealso cref="BaseContentPage" />
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GalleryPage : BaseContentPage
	{
		#region Data Members

		/// <summary>
		/// The message services
		/// </summary>
		private MessageServices messageServices = null;

		/// <summary>
		/// The JALBELIO services
		/// </summary>
		private JALBELIOServices jalbelioServices = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GalleryPage"/> class.
		/// </summary>
		public GalleryPage()
		{
			this.InitializeComponent();
			this.messageServices = new MessageServices();
			// The view model must be set here, before the subscription below, because
			// SubscribeNetworkConnectivityChanges reads it from BindingContext.
			this.BindingContext = new GalleryPageViewModel(Navigation);
			this.jalbelioServices = new JALBELIOServices();

			// Subscribe the Network Connectivity Changes
			this.SubscribeNetworkConnectivityChanges();
		}

		#endregion

		#region Protected Method

		/// <summary>
		/// Calls when back arrow button pressed in navigation bar.
		/// </summary>
		/// <returns>
		/// The result of the common back button handling.
		/// </returns>
		protected override bool OnBackButtonPressed()
		{
			return CommonServices.OnBackButtonPressed();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Subscribes the network connectivity changes.
		/// </summary>
		private void SubscribeNetworkConnectivityChanges()
		{
			// Subscribe the Network Connectivity Changes
			var viewModel = this.BindingContext as GalleryPageViewModel;
			// The callback keeps the view model read at subscription time, so a refresh goes to
			// that instance even if BindingContext is later replaced.
			this.messageServices.SubscribeNetworkConnectivityChanges<GalleryPageViewModel>(async () =>
			{
				await viewModel.RefreshPageContentAsync();
			});
		}

		/// <summary>
		/// Called when appearing.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Page type and code are copied into locals before the reset below, and pageCode is
			// still used after it.
			var pageType = Settings.PageType;
			var pageCode = Settings.PageCode;
			PhotoGalleryDetail gallery = null;

			if (pageType == ePage.PhotoGallery && Settings.IsPageCodeSet)
			{
				CommonFunctions.ResetDeepLinkDataObjects();
				gallery = CommonServices.GetPhotoGallery(pageCode);
			}

			// A gallery code that finds no gallery falls through to the normal grid display.
			if(gallery != null)
			{
                // Navigate to Gallery Details Page
                await this.Navigation.PushAsync(new GalleryDetailsPage(gallery));
			}
            else if (pageType == ePage.Photo)
            {
                CommonFunctions.ResetDeepLinkDataObjects();

                // A photo link passes its code straight to the details page, with no gallery
                // lookup here.
                await this.Navigation.PushAsync(new GalleryDetailsPage(pageCode));
            }
			else
			{
                Settings.IsOfflinePage = false;

                CommonFunctions.ShowOrHideFooter(this.BindingContext as GalleryPageViewModel);
            }
        }

        /// <summary>
        /// Called when image tapped.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private async void OnImageTapped(object sender, EventArgs args)
        {
            await CommonServices.ExecuteTapGestureAsync(async () =>
            {
                await GotoGalleryDetailsPage(sender);
            });
        }

        /// <summary>
        /// To go gallery details page.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private async Task GotoGalleryDetailsPage(object sender)
        {
            // The tapped image's BindingContext must be a PhotoGalleryDetail from the grid
            // template; anything else throws here.
            var galleryCode = (((VisualElement)sender).BindingContext as PhotoGalleryDetail).Code;
            // The view is logged before navigation starts.
            JALBELIOServices.InsertViewLogExLocally(ePage.PhotoGallery, galleryCode);

            // Redirect to GalleryDetailsPage passing Gallery Id
            await this.Navigation.PushAsync(new GalleryDetailsPage(galleryCode, ePage.PhotoGallery));
        }
        #endregion
    }
}
