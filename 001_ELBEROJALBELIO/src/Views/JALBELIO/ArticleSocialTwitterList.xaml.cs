using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;

using MvvmHelpers;
using Xamarin.Forms.Maps;

using FFImageLoading.Forms;
using Plugin.Settings.Abstractions;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleSocialTwitterList : BaseContentPage
    {
		/// <summary>
		/// The view model receives this page's Navigation, so it can push or pop pages from
		/// commands.
		/// </summary>
		public ArticleSocialTwitterList()
		{
			// Builds the XAML tree, including ArticlesListView, whose BindingContext the Like and
			// Retweet taps use to reach InstagramLikeClickedCommand and TwitterClickedCommand.
			InitializeComponent();

			//Assigning a far reaching instance of the viewmodel object to the page object, as uic
			this.BindingContext = new ArticleSocialPageViewModel(this.Navigation);
		}
    }
}
