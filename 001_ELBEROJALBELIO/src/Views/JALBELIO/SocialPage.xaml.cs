using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Models;
using Plugin.Share;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPage : BaseContentPage
    {
        MessageServices messageServices;
        JALBELIOServices jalbelioServices;

        public SocialPage()
        {

            InitializeComponent();
            Title = "SOCIAL";
            messageServices = new MessageServices();
            jalbelioServices = new JALBELIOServices();
            // The view model is created here, before subscribing, because the connectivity handler
            // captures this instance once; a later BindingContext swap would leave the handler
            // reloading the old list.
            BindingContext = new NewSocialVM(Navigation);
            SubscribeNetworkConnectivityChanges();
        }

        void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = BindingContext as NewSocialVM;
            messageServices.SubscribeNetworkConnectivityChanges<NewSocialVM>(() =>
            {
                // The list is loaded again from the first page.
                viewModel.Initialize();
            }
            );
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The footer reads these settings, so they are set before it is refreshed.
            Settings.SelectedTab = 3;
            Settings.IsOfflinePage = false;
            CommonFunctions.ShowOrHideFooter(BindingContext as NewSocialVM);
        }
    }
}
