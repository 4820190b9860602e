/*
 * Builds a news feed page whose view model receives the social flag, shows a loader source and
 * reinitializes the view model whenever network connectivity changes. The constructor sets the
 * binding context before subscribing, because the subscription reads that context.
 */
using System;
using System.Linq;

using System.Threading.Tasks;

using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Services;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsFeedPage : BaseContentPage
    {
        #region Properties

        private JALBELIOServices jalbelioServices;
        private MessageServices messageServices;
        private WebView Loader;
        private InfiniteListView NewsFeedListView;

        #endregion

        #region Constructor

        public NewsFeedPage(bool isSocial)
        {
            InitializeComponent();

            // Create JALBELIO Services.
            this.messageServices = new MessageServices();
            this.jalbelioServices = new JALBELIOServices();

            // Set binding context.
            var viewModel = new NewsFeedPageViewModel(this.Navigation, isSocial);
            this.BindingContext = viewModel;

            this.Loader.Source = CommonFunctions.GetArticlePageLoaderSource();

            // Must stay after the BindingContext assignment, since the subscription reads the view
            // model from it.
            SubscribeNetworkConnectivityChanges();
        }

        #endregion

        #region Methods

        private void SubscribeNetworkConnectivityChanges()
        {
            // The view model is captured once here, so later BindingContext changes do not reach
            // the callback.
            var viewModel = base.BindingContext as NewsFeedPageViewModel;
            // Each connectivity change notification reruns Initialize on that captured view model.
            this.messageServices.SubscribeNetworkConnectivityChanges<NewsFeedPageViewModel>(delegate ()
            {
                viewModel.Initialize();
            });
        }

        #endregion
    }
}
