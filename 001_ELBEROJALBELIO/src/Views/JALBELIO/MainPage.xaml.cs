/*
 * Builds a navigation drawer of menu items and swaps the detail area when one is tapped. The
 * constructor creates the items, binds them to NavigationDrawerList and wraps the given page as
 * the first detail. On selection, an item whose page text matches one of four captured strings
 * stores a tab index in Settings.SelectedTab and shows a new MainTabbedPage. Any other item stores
 * -1 and shows its own page.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : MasterDetailPage
	{
		/// <summary>
		/// Each entry pairs a target page type with its drawer text and layout; the drawer shows
		/// those added to MenuList, in the order they are added.
		/// </summary>
		private MasterPageItem today;
		private MasterPageItem schedule;
		private MasterPageItem designers;
		private MasterPageItem myShows;
		private MasterPageItem social;
		private MasterPageItem liveVideo;
		private MasterPageItem video;
		private MasterPageItem venuePage;
		private MasterPageItem about;
		private MasterPageItem galleryPage;
		private MasterPageItem errorPage;

		/// <summary>
		/// These hold the ToString text of fresh page instances, which OnMenuItemSelected uses to
		/// recognise items that belong in the tabbed page.
		/// </summary>
		private string todayPage;
		private string schedulePage;
		private string videoPage;
		private string socialPage;

		private List<MasterPageItem> MenuList { get; }
		private Thickness MenuListPadding = new Thickness(20, 12, 0, 12);
		private double MenuListFontSize = 20;

		public MainPage(Page page)
		{
			InitializeComponent();

			MenuList = new List<MasterPageItem>();

			// The second argument becomes IsSocial. It is null here and true for the social item,
			// which lets OnMenuItemSelected tell the two NewsFeedPage entries apart.
			today = new MasterPageItem(typeof(NewsFeedPage), null, new NewsFeedPage(Constants.IsNotSocial))
			{
				Title = "NEWS",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			schedule = new MasterPageItem(typeof(SchedulePage), null)
			{
				Title = "SCHEDULE",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			designers = new MasterPageItem(typeof(DesignersPage), null)
			{
				Title = "DESIGNERS",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			galleryPage = new MasterPageItem(typeof(GalleryPage), null)
			{
				Title = "GALLERY",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			myShows = new MasterPageItem(typeof(MyShowsPage), null)
			{
				Title = "MY SHOWS",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			social = new MasterPageItem(typeof(NewsFeedPage), true, new NewsFeedPage(Constants.IsSocial))
			{
				Title = "SOCIAL",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			venuePage = new MasterPageItem(typeof(VenuesPage), null)
			{
				Title = "VENUES",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			video = new MasterPageItem(typeof(LiveVideoPage), null)
			{
				Title = "VIDEOS",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			about = new MasterPageItem(typeof(AboutPage), null)
			{
				Title = "ABOUT",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			// This uses the same page type as VIDEOS, so both items lead to tab 2.
			liveVideo = new MasterPageItem(typeof(LiveVideoPage), null)
			{
				Title = "LIVE STREAM",
				Padding = MenuListPadding,
                FontSize = MenuListFontSize
			};
			errorPage = new MasterPageItem(typeof(ErrorPage), null)
			{
				Title = "ERROR PAGE (Test)",
                Padding = MenuListPadding,
                FontSize = MenuListFontSize
            };

			todayPage = new NewsFeedPage(Constants.IsNotSocial).ToString();
			schedulePage = new SchedulePage().ToString();
			videoPage = new LiveVideoPage().ToString();
			socialPage = new NewsFeedPage(Constants.IsSocial).ToString();

			// Menu Items
			MenuList.Add(today);
			MenuList.Add(schedule);
			MenuList.Add(liveVideo);
			MenuList.Add(designers);
			MenuList.Add(video);
			MenuList.Add(galleryPage);
			MenuList.Add(social);
			MenuList.Add(venuePage);
			MenuList.Add(myShows);
			MenuList.Add(about);

			NavigationDrawerList.ItemsSource = MenuList;
			Detail = new NavigationPage(page);
		}

		private void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem at the end raises this event again with null, and this return
			// ends that second call.
			if (e.SelectedItem == null)
			{
				return;
			}

			string[] pageNameConstants = { todayPage, schedulePage, videoPage, socialPage };

			MasterPageItem page = (MasterPageItem)e.SelectedItem;
			// An item with no target type leaves Detail unchanged but still has its selection
			// cleared.
			if (page.TargetType != null)
			{
				string pageName = page.Page.ToString();
				IsPresented = false;

				// For example, the LIVE STREAM item's page text equals videoPage, so it opens the
				// tabbed page rather than being shown directly.
				if (pageNameConstants.Contains(pageName))
				{
					// A non-null IsSocial that is false leaves Settings.SelectedTab at its
					// previous value.
					if (page.IsSocial != null)
					{
						if ((bool)page.IsSocial)
						{
							Settings.SelectedTab = 3;
						}
					}

					else
					{
						Settings.SelectedTab = GetSelectedTab(pageName);
					}

					// A new tabbed page is built on every such tap, after the tab index has been
					// stored.
					Detail = new NavigationPage(new MainTabbedPage());
				}

				else
				{
					// The value -1 records that no tab applies, and the item's own page instance
					// is reused as the detail.
					Settings.SelectedTab = -1;
					Detail = new NavigationPage(page.Page);
				}
			}

			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Checks todayPage, schedulePage and videoPage in that order, and the first equal string
		/// wins.
		/// </summary>
		private int GetSelectedTab(string pageName)
		{
			if (pageName == todayPage)
			{
				return 0;
			}

			else if (pageName == schedulePage)
			{
				return 1;
			}

			else if (pageName == videoPage)
			{
				return 2;
			}
			// Any name that matches none of the three checks above, including socialPage, falls
			// through to 3.
			return 3; //Social Page
		}
	}
}
