/*
 * The constructor builds the view model from the article code and subscribes to network
 * connectivity changes. On a change, viewModel.Initialize reloads the same article. OnAppearing
 * clears the offline flag before showing or hiding the footer for this view model. OnLinkTapped
 * opens the URL carried as the tap's parameter.
 */
using System;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    /// <summary>
    /// A Text news item: cover, title, date, author, text, its images and links.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleDetailsPage : BaseContentPage
    {
        MessageServices messageServices;

        public ArticleDetailsPage(string articleCode)
        {
            InitializeComponent();
            messageServices = new MessageServices();
            var viewModel = new ArticleDetailsPageViewModel(Navigation, articleCode);
            BindingContext = viewModel;

            messageServices.SubscribeNetworkConnectivityChanges<ArticleDetailsPageViewModel>(() => viewModel.Initialize(articleCode));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared on every appearance, since the stored flag persists across pages and app
            // runs.
            Settings.IsOfflinePage = false;
            CommonFunctions.ShowOrHideFooter(BindingContext as ArticleDetailsPageViewModel);
        }

        private void OnLinkTapped(object sender, EventArgs e)
        {
            // The cast assumes the tap raises TappedEventArgs. A parameter that is missing, not a
            // string, or empty is ignored.
            var url = ((TappedEventArgs)e).Parameter as string;
            if (!string.IsNullOrEmpty(url))
            {
                Device.OpenUri(new Uri(url));
            }
        }
    }
}
