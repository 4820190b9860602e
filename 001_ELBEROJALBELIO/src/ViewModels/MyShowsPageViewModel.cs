/*
 * Builds a day-grouped list of the user's scheduled events and picks out one that falls on the
 * device's current date. The constructor creates the service and calls Initialize, which clears
 * IsVisible and then runs SetIndexDetails. That method fetches the events, turns them into
 * IndexViewModel items, groups them by local start date and swaps the whole GroupSchedule contents
 * in a single replace. IsVisible becomes true only when no events come back.
 */
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using ELBERO.JALBELIO.Models;
using System;

namespace ELBERO.JALBELIO.ViewModels{
    public class MyShowsPageViewModel:ViewModelBase{
		private JALBELIOServices jalbelioServices;
		public ObservableRangeCollection<Grouping<string, IndexViewModel>> GroupSchedule { get; } = new ObservableRangeCollection<Grouping<string, IndexViewModel>>();

		IndexViewModel todayShow;
        public IndexViewModel TodayShow
        {
            get { return todayShow; }
            set { SetProperty(ref todayShow, value); }
        }

		private bool isVisible;
		public bool IsVisible { 
			get { return isVisible; }
			set { SetProperty(ref isVisible, value); }
		}
        public MyShowsPageViewModel(INavigation navigation) : base(navigation){
			jalbelioServices = new JALBELIOServices();
            Initialize();
        }

		public void Initialize(){
			// IsVisible is reset first so that a repeated Initialize call that finds events leaves
			// it false.
			IsVisible = false;
			SetIndexDetails();
		}

		private void SetIndexDetails()
        {
			List<EventItem> scheduleItems = jalbelioServices.GetMyEvents();
			if(scheduleItems.Count == 0){
				IsVisible = true;
			}
			List<IndexViewModel> indexDetails = jalbelioServices.GetIndexesDetails(scheduleItems, null);
            // Sorting comes before grouping because GroupBy keeps the order in which keys first
            // appear, so the day groups follow the calendar. The key holds the weekday, month name
            // and two-digit day but no year.
            var showsByDay = indexDetails.OrderBy(i => i.ScheduleItemLocal.TimeStart.Date).GroupBy(i => i.ScheduleItemLocal.TimeStart.Date.ToString("dddd, MMMM dd"));
            var dayGroups = showsByDay.Select(group => new Grouping<string, IndexViewModel>(group.Key, group));
            GroupSchedule.ReplaceRange(dayGroups);
			// Compares the event's local start date with the device's date; null when nothing falls
			// on it.
			TodayShow = indexDetails.FirstOrDefault(x => x.ScheduleItemLocal.TimeStart.Date == DateTime.Today);
        }

    }
}
