/*
 * Shows a social post's original page in the SocialDetails element and has its view model refresh
 * the page content whenever network connectivity changes.
 */
using System;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialDetailsPage : BaseContentPage
    {
        private MessageServices messageServices;

        public SocialDetailsPage(SocialPostItemViewModel socialPost)
        {
            InitializeComponent();

            messageServices = new MessageServices();

            BindingContext = new SocialDetailsPageViewModel(Navigation);

            SocialDetails.Source = socialPost.SocialPostItem.OriginalPostUrl;

            // This has to run after BindingContext is assigned, because the subscription reads the
            // view model back from it.
            SubscribeNetworkConnectivityChanges();
        }

        private void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = BindingContext as SocialDetailsPageViewModel;

            messageServices.SubscribeNetworkConnectivityChanges<SocialDetailsPageViewModel>(async () => await viewModel.RefreshPageContentAsync());
        }

        protected override void OnDisappearing()
        {
            // Sets the source to an empty string when the page leaves view, dropping the post's
            // URL.
            SocialDetails.Source = "";

            base.OnDisappearing();
        }
    }
}
