using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    /// <summary>
    /// The first page: its view model registers the device when needed, syncs the schedule and
    /// opens the page the launch asks for.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : BaseContentPage
    {
        MessageServices messageServices;

        public StartPage()
        {
            InitializeComponent();
            messageServices = new MessageServices();
            BindingContext = new StartPageViewModel(Navigation);
        }

        /// <summary>
        /// While shown, a change of connectivity starts again, so an offline start goes on once
        /// the device is back online.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var viewModel = BindingContext as StartPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<StartPageViewModel>(() => viewModel.RefreshPageCommand.Execute(null));
        }

        protected override void OnDisappearing()
        {
            messageServices.UnsubscribeNetworkNotifications();
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            return CommonServices.OnBackButtonPressed();
        }
    }
}
