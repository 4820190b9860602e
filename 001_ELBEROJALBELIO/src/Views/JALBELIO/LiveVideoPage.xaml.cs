using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.ViewModels;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveVideoPage : BaseContentPage
    {
        MessageServices messageServices;

        public LiveVideoPage()
        {
            InitializeComponent();
            messageServices = new MessageServices();
            // The view model is created here, before the connectivity subscription below, because
            // SubscribeNetworkConnectivityChanges reads it back from BindingContext.
            BindingContext = new LiveVideoViewModel(Navigation);
            // Clearing SelectedItem after each tap keeps rows from staying highlighted, so the
            // same row can be tapped again.
            listView.ItemTapped += (sender, e) =>
                {
                    if (e.Item == null)
                        return;

                    //Deselect Item
                    ((ListView)sender).SelectedItem = null;
                };
            SubscribeNetworkConnectivityChanges();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A pending video deep link opens its VideoPage on top of this page each time the page
            // appears while the settings still hold a video page code.
            if ((Helpers.Settings.PageType == ePage.Video) && (Helpers.Settings.IsPageCodeSet)){
                // The code is copied into a local before ResetDeepLinkDataObjects runs, so the
                // pushed page gets the value read here.
                string pageCode = Helpers.Settings.PageCode;
                CommonFunctions.ResetDeepLinkDataObjects();
                await Navigation.PushAsync(new VideoPage(pageCode));
            }

            Helpers.Settings.SelectedTab = 2;
            CommonFunctions.ShowOrHideFooter(this.BindingContext as LiveVideoViewModel);

        }

        private void LiveVideLayoutClicked(object sender, EventArgs e)
        {

        }

        protected override bool OnBackButtonPressed()
        {
            // Back-button handling is left entirely to CommonServices, whose result decides
            // whether the press is consumed.
            return CommonServices.OnBackButtonPressed();
        }


        private void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = this.BindingContext as LiveVideoViewModel;
            // When connectivity changes, the page refreshes through RefreshPageContentAsync, with
            // GetLiveStreamVideoAsync as the step that reloads the content.
            messageServices.SubscribeNetworkConnectivityChanges<LiveVideoViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync(async () =>
                {
                    await viewModel.GetLiveStreamVideoAsync();

                }, null);
            });
        }

        async void OnVideoTapped(object sender, EventArgs args)
        {
            // The navigation runs inside ExecuteTapGestureAsync rather than being called directly.
            await CommonServices.ExecuteTapGestureAsync(async () =>
            {
                await GotoVideoPage(sender);
            });
        }

        async Task GotoVideoPage(object sender)
        {
            // The video comes from the tapped element's BindingContext, so this handler belongs on
            // elements bound to a VideoGalleryVideoItem.
            var item = (sender as VisualElement).BindingContext as VideoGalleryVideoItem;
            await Navigation.PushAsync(new VideoPage(item));
        }

    }
}
