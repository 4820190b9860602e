using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Views.Common;
using ELBERO.JALBELIO.ViewModels;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
	public partial class SocialPage : BaseContentPage
	{
		// Keep a ref for commodation
		private NewSocialVM viewModel;

		public async void OnAppearing(object sender, EventArgs e)
		{
			// Get the Social Posts
			viewModel = (this.BindingContext as NewSocialVM);
			// The view model is read from BindingContext here, so
			// GetAdditionalSocialPostsAsync relies on this handler having run first.
			await viewModel.RefreshPageContentAsync(async () =>
			 {
				 await viewModel.GetSocialPostsAsync(viewModel.PageIndex);
			 });
		}

		/// <summary>
		/// Loads the next page of social posts for the infinite list view.
		/// </summary>
		public async Task GetAdditionalSocialPostsAsync()
		{
			await this.viewModel.GetSocialPostsAsync(this.viewModel.PageIndex);
		}

		/// <summary>
		/// Opens the detail view of the selected social post.
		/// </summary>
		public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// A null or non-SocialPostItemViewModel selection returns early, which also stops the
			// re-entry caused when SelectedItem is cleared below.
			var item = e.SelectedItem as SocialPostItemViewModel;
			if (item == null)
				return;

			// If it's an Instagram post, we take the user to the original post URL.
			if (item.SocialPostItem.Type == ePostType.Instagram)
			{
				// new Uri throws on a null or malformed OriginalPostUrl, so building the Uri stays
				// inside the try and falls through to the error page.
				try
				{
					// Open specified post URL - With Fallback catch incase System cant open URL
					Device.OpenUri(new Uri(item.SocialPostItem.OriginalPostUrl));
				}
				catch (Exception exception)
				{
					await CommonServices.CaptureExceptionToPelriVanAsync(exception, "OnItemSelected");

					// The exception is logged before the modal error page is shown, and the
					// selection is still cleared after the page is pushed.
					await this.Navigation.PushModalAsync(new ErrorPage(), false);
				}
			}
			else
			{
				// Open One of the Other links we allow
				await this.Navigation.PushAsync(new SocialDetailsPage(item));
			}

			// Clears the selection.
			((ListView)sender).SelectedItem = null;
		}
	}
}
