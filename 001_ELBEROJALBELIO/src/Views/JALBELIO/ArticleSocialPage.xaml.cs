/*
 * Shows social articles: the constructor binds a view model built from the page's Navigation, then
 * subscribes so connectivity changes rerun InternalInit with it. Selecting an article pushes its
 * details page by Code.
 */
using System;
using ELBERO.JALBELIO.Views;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticleSocialPage : BaseContentPage
	{
		MessageServices messageServices;
		public ArticleSocialPage()
		{
			InitializeComponent();
			messageServices = new MessageServices();
			BindingContext = new ViewModels.ArticleSocialPageViewModel(Navigation);
			// Must follow the BindingContext assignment, because the subscription reads it.
			SubscribeNetworkConnectivityChanges();
		}
		async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
		    var article = e.SelectedItem as Models.ArticleSocialItem;
		    // A deselect or non-ArticleSocialItem item yields null; nothing is opened then.
		    if (article == null)
		        return;
		    var page = new ArticleDetailsPage(article.Code);
            await Navigation.PushAsync(page);
		}
	   private void SubscribeNetworkConnectivityChanges()
		{
			// Captured once here, so a later BindingContext replacement is not seen by the
			// callback.
			ViewModels.ArticleSocialPageViewModel viewModel = BindingContext as ViewModels.ArticleSocialPageViewModel;
			messageServices.SubscribeNetworkConnectivityChanges<ViewModels.ArticleSocialPageViewModel>(() =>
			{
				InternalInit(viewModel);
			});
		}
	}
}
