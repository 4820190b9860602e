/*
 * Displays designer images in a Xamarin.Forms page, starting either from a gallery list at a given
 * position or from a single photo code. Both constructors set a DesignerImagesViewModel as
 * BindingContext before starting services, because the network-connectivity subscription captures
 * that view model. When connectivity changes, the captured view model reloads its page content. On
 * each appearance the footer is shown or hidden based on the view model. Share builds a deep link
 * from the current image code, and info shows the title and description in an alert.
 */
using System;
using System.Collections.Generic;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Models;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DesignerImagesPage : BaseContentPage
    {
        MessageServices messageServices;

        public DesignerImagesPage(int currentPosition, List<PhotoGalleryItemDetail> pgItemDetails)
        {
            InitializeComponent();

            BindingContext = new DesignerImagesViewModel(this.Navigation, currentPosition, pgItemDetails);
            // This call must follow the BindingContext assignment; otherwise the subscription
            // would capture a null view model.
            InitializeServices();
        }

        public DesignerImagesPage(string photoCode)
        {
            InitializeComponent();

            BindingContext = new DesignerImagesViewModel(this.Navigation, photoCode);
            InitializeServices();
        }

        void InitializeServices()
        {
            messageServices = new MessageServices();

            SubscribeNetworkConnectivityChanges();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CommonFunctions.ShowOrHideFooter(this.BindingContext as DesignerImagesViewModel);
        }

        void SubscribeNetworkConnectivityChanges()
        {
            // Captured once, so the callback keeps refreshing this view model even if
            // BindingContext is replaced later.
            var viewModel = BindingContext as DesignerImagesViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<DesignerImagesViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync();
            }
            );
        }

        public async void OnShareButtonTapped(object sender, EventArgs args)
        {
            var viewModel = BindingContext as DesignerImagesViewModel;

            // Taps during a busy state are ignored rather than queued.
            if (viewModel.IsBusy)
                return;

            var deepLinkingUrl = CommonFunctions.GetDeepLinkUrl(viewModel.CurrentImageCode);
            await CommonFunctions.ShareAppDataAsync(viewModel.Title, null, deepLinkingUrl);            
        }

        public void OnInfoButtonTapped(object sender, EventArgs args)
        {
            var viewModel = BindingContext as DesignerImagesViewModel;
            DisplayAlert(viewModel.Title, viewModel.Description, "OK");
        }
    }
}
