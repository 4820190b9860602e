/*
 * Builds the schedule screen's event list and header strips for three display modes: date, venue
 * and designer. A refresh hides every header, sends a "refresh" message, clears the list, syncs
 * schedule items from the server, then re-applies the mode remembered in selectedItem.
 * SetIndexDetailsByOptions picks the mode by comparing the option text with upper-cased
 * display-type strings and records choices in Settings. It then fetches events through the
 * services object and passes them to SetIndexDetails, which shapes them per mode into
 * IndexDetails. Header scroll offsets are restored from Settings each time a strip is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmHelpers;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
	public class SchedulePageViewModel : ViewModelBase
	{
        /// <summary>
        /// Created by Initialize from the constructor; every event, header and index lookup in this
        /// class goes through this one instance.
        /// </summary>
        JALBELIOServices jalbelioServices;

        public SchedulePageViewModel(INavigation navigation) : base(navigation)
        {
            Initialize();
        }

        private void Initialize()
        {
            jalbelioServices = new JALBELIOServices();
        }

        /// <summary>
        /// Bound collections whose contents are swapped in one batch with ReplaceRange rather than
        /// rebuilt item by item.
        /// </summary>
        public ObservableRangeCollection<DateHeaderViewModel> DateHeaders { get; } = new ObservableRangeCollection<DateHeaderViewModel>();
        public ObservableRangeCollection<VenueHeaderViewModel> VenueHeaders { get; } = new ObservableRangeCollection<VenueHeaderViewModel>();
        public ObservableRangeCollection<IndexViewModel> IndexDetails { get; } = new ObservableRangeCollection<IndexViewModel>();
        public ObservableRangeCollection<VenueDetail> Venues { get; } = new ObservableRangeCollection<VenueDetail>();

        /// <summary>
        /// Reset from Settings.DateScrollPosition each time date headers are shown, so the strip
        /// returns to its stored offset.
        /// </summary>
        private double dateHeaderScroll;
        public double DateHeaderScroll
        {
            get { return dateHeaderScroll; }
            set { SetProperty(ref dateHeaderScroll, value); }
        }

        private bool isDateHeaderVisible;
        public bool IsDateHeaderVisible
        {
            get { return isDateHeaderVisible; }
            set { SetProperty(ref isDateHeaderVisible, value); }
        }

        private bool isVenueHeaderVisible;
        public bool IsVenueHeaderVisible
        {
            get { return isVenueHeaderVisible; }
            set { SetProperty(ref isVenueHeaderVisible, value); }
        }

        private bool isDesignerSearchBarVisible;
        public bool IsDesignerSearchBarVisible
        {
            get { return isDesignerSearchBarVisible; }
            set { SetProperty(ref isDesignerSearchBarVisible, value); }
        }

        private double venueHeaderScroll;
        public double VenueHeaderScroll
        {
            get { return venueHeaderScroll; }
            set { SetProperty(ref venueHeaderScroll, value); }
        }

        /// <summary>
        /// Holds the display-mode text; refresh re-applies it, and SetIndexDetails passes it on so
        /// each item is shaped for the current mode.
        /// </summary>
        private string selectedItem;
        //for option bar
        public string SelectedItem
        {
            get { return selectedItem; }
            set { SetProperty(ref selectedItem, value); }
        }

        /// <summary>
        /// selectedVenueId is only the venue parsed from Settings in venue mode; VenueId below is a
        /// separate bound value this class never writes.
        /// </summary>
        private Guid? selectedVenueId;
        private Guid? venueId;
        //for option bar
        public Guid? VenueId
        {
            get { return venueId; }
            set { SetProperty(ref venueId, value); }
        }

        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { SetProperty(ref date, value); }
        }

        private Command refreshPageCommand;
        public Command RefreshPageCommand
        {
            get
            {
                // Created on first read and cached, so the view always binds to the same command
                // instance.
                return refreshPageCommand ?? (refreshPageCommand = new Command(async () =>
                {
                    await OnRefreshPageContentAsync();
                }));
            }
        }
        public override async Task RefreshPageContentAsync() => await OnRefreshPageContentAsync();

        /// <summary>
        /// Headers are hidden and the list cleared before the sync, and the mode is re-applied only
        /// after it, so the list is built from freshly synced data; if selectedItem matches no
        /// option, nothing is re-applied and the list stays empty.
        /// </summary>
        private async Task OnRefreshPageContentAsync()
        {
            HideHeaders();
            MessagingCenter.Send(this, "refresh");
            ResetIndexDetails();
            await InitializeLoadDataAsync(() => jalbelioServices.SyncScheduleItemsFromServerAsync(nameof(SchedulePageViewModel)));
            SetIndexDetailsByOptions(selectedItem);
            CommonFunctions.ShowOrHideFooter(this);
        }

        public void SetIndexDetailsByDate(DateTime date)
        {
            // Get all schedules within selected date range
            List<EventItem> events = jalbelioServices.GetEvents(date);
            SetIndexDetails(events);
        }

        /// <summary>
        /// A null venueId falls back to the first event's venue; with no events at all,
        /// IndexDetails and Settings are left untouched.
        /// </summary>
        public void SetIndexDetailsByVenue(Guid? venueId)
        {
            // Fetch all schedules within selected date range
            List<EventItem> events = jalbelioServices.GetEvents();

            // If there is data
            if (events.Any())
            {
                // For example, on the first venue view Settings.SelectedVenueId is empty, so null
                // arrives here, the first event's VenueId is used and saved, and later visits
                // reopen that same venue.
                Guid _venueId = venueId ?? events.First().VenueId;

                // Save the current venue to local storage
                Settings.SelectedVenueId = _venueId.ToString();
                // List all schedules to be displayed on selected venue filter
                events = jalbelioServices.GetEvents(_venueId);
                // Set schedules to be displayed
                SetIndexDetails(events);
            }
        }

        public void SetIndexDetailByDesigner(string searchText)
        {
            // Fetch all schedules within selected date range
            List<EventItem> events = jalbelioServices.GetEvents(searchText);
            // Set schedules to be displayed
            SetIndexDetails(events);
        }

        /// <summary>
        /// Compared with ==, which is case-sensitive and ordinal, so the option bar must pass
        /// exactly these strings; the venue string comes from the enum's description while the
        /// other two come from the enum itself.
        /// </summary>
        string displayByDate = eDisplayType.Date.ToUpperString();
        string displayByVenue = eDisplayType.Venue.GetDescription().ToUpperString();
        string displayByDesigner = eDisplayType.Designer.ToUpperString();
        public void SetIndexDetailsByOptions(string selectedItem)
        {
            // Assigns the field directly rather than the SelectedItem property, so no change
            // notification is raised here.
            this.selectedItem = selectedItem;
            if (selectedItem == displayByDate)
            {
                Settings.IsDateSelected = true;
                DateTime date = Settings.SelectedScheduleDate;
                SetIndexDetailsByDate(date);
                SetDateHeaders(date);
            }
            // If display by venue is select
            else if (selectedItem == displayByVenue)
            {
                Settings.IsDateSelected = false;
                var venueIdString = Settings.SelectedVenueId;
                // An empty stored id becomes null, which triggers the first-venue fallback; a
                // malformed non-empty string makes the Guid constructor throw FormatException.
                selectedVenueId = string.IsNullOrEmpty(venueIdString) 
                    ? default(Guid?) 
                    : new Guid(venueIdString);
                SetIndexDetailsByVenue(selectedVenueId);
                SetVenueHeaders();
            }
            else if (selectedItem == displayByDesigner)
            {
                Settings.IsDateSelected = false;
                // Designer mode shows the search bar and starts with a null search text; the
                // results for null depend on GetEvents(string).
                IsDesignerSearchBarVisible = true;
                SetIndexDetailByDesigner(null);
            }
        }

        /// <summary>
        /// Feeds every display mode; the selectedItem field must already hold the current mode when
        /// this runs.
        /// </summary>
        private void SetIndexDetails(List<EventItem> events)
        {
            List<IndexViewModel> indexDetails = jalbelioServices.GetIndexesDetails(events, selectedItem);
            IndexDetails.ReplaceRange(indexDetails);
        }

        public void ResetIndexDetails()
        {
            IndexDetails.Clear();
        }

        /// <summary>
        /// Run at the start of each refresh; afterwards each mode branch turns on only its own
        /// header or search bar.
        /// </summary>
        public void HideHeaders()
        {
            this.IsDateHeaderVisible = false;
            this.IsVenueHeaderVisible = false;
            this.IsDesignerSearchBarVisible = false;
        }

        /// <summary>
        /// Uses all events; when there are none, the venue header stays hidden and VenueHeaders
        /// keeps its previous contents.
        /// </summary>
        public void SetVenueHeaders()
        {
            // Check if there is atleast 1 schedule
            List<EventItem> events = jalbelioServices.GetEvents();
            if(events.Any())
            {
                List<VenueHeaderViewModel> venueHeaders = jalbelioServices.GetVenueHeaders(events);
                IsVenueHeaderVisible = true;
                VenueHeaders.ReplaceRange(venueHeaders);
                // Set after ReplaceRange so the stored offset applies to the new header items.
                VenueHeaderScroll = Settings.VenueScrollPosition;
			}
        }

        /// <summary>
        /// Unlike venue headers, date headers are shown even when no events exist.
        /// </summary>
        private void SetDateHeaders(DateTime selectedDate)
        {
            IsDateHeaderVisible = true;
            DateHeaders.ReplaceRange(jalbelioServices.GetDateHeaders(selectedDate));
            DateHeaderScroll = Settings.DateScrollPosition;
        }
	}
}
