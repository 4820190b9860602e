/*
 * Starts loading articles and social entries for the page by queuing a content refresh on the UI
 * thread, with the view model's load method as the refresh work.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.ViewModels;
using UXDivers.Norvivo.Shared;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
	public partial class ArticleSocialPage : BaseContentPage
    {

        void InternalInit(ArticleSocialPageViewModel viewModel)
        {
            // Queued rather than awaited, so InternalInit returns before the loading finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await viewModel.RefreshPageContentAsync(async () =>
                {
                    await viewModel.LoadArticlesAndSocialsAsync();
                }, null);
            });
        }
    }
}
