/*
 * Keeps the designer listing as a collection of IndexViewModel entries built from local events.
 * The constructor fills it with no search filter. A refresh clears the list, sends a "refresh"
 * message, runs the server sync through the base InitializeLoadDataAsync, reloads without a
 * filter, and then calls the footer helper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
	public class DesignersPageViewModel : ViewModelBase
	{
		private readonly JALBELIOServices jalbelioServices;
		public Command RefreshPageCommand
			=> refreshPageCommand ?? (refreshPageCommand = new Command(async () => await OnRefreshPageContentAsync()));
		private Command refreshPageCommand;
		
		public MvvmHelpers.ObservableRangeCollection<IndexViewModel> IndexDetails { get; } =
			new MvvmHelpers.ObservableRangeCollection<IndexViewModel>();

		public DesignersPageViewModel(INavigation navigation): base(navigation)
		{
			jalbelioServices = new JALBELIOServices();
			Initialize();
		}

		public override async Task RefreshPageContentAsync() => await OnRefreshPageContentAsync();

		private async Task OnRefreshPageContentAsync()
		{
			ResetIndexDetails();

			// force refresh
			MessagingCenter.Send(this, "refresh");

			//launch refresh data
			await InitializeLoadDataAsync(
				() => jalbelioServices.SyncScheduleItemsFromServerAsync("DesignersPageViewModel"), null, null);
			// Passing null here drops any earlier search text, so a refresh always shows the
			// unfiltered list.
			SetIndexDetailByDesigner(null);
			
			//Hide Footer
			CommonFunctions.ShowOrHideFooter(this);
		}

		private void Initialize(string searchText = null)
		{
			SetIndexDetailByDesigner(searchText);
		}

		/// <summary>
		/// Events matching the search text are turned into designer-type index entries, and
		/// ReplaceRange swaps in the whole list at once.
		/// </summary>
		public void SetIndexDetailByDesigner(string searchText)
		{
			List<EventItem> items = jalbelioServices.GetEvents(searchText);
			List<IndexViewModel> indexDetails = jalbelioServices.GetIndexesDetails(items, eDisplayType.Designer.ToUpperString());
			IndexDetails.ReplaceRange(indexDetails);
		}

		public void ResetIndexDetails()
		{
			IndexDetails.Clear();
		}
	}
}
