/*
 * Builds the main tabbed screen with four child pages: a news feed built with
 * Constants.IsNotSocial, a schedule page, a video page, and a second news feed built with
 * Constants.IsSocial. It then opens the tab whose index is stored in Settings.SelectedTab. The
 * page's own title tracks the selected child's title.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        MessageServices messageServices;

        public MainTabbedPage()
        {
            InitializeComponent();
            messageServices = new MessageServices();
            Children.Add(new NewsFeedPage(Constants.IsNotSocial)
            {
                Title = "NEWS",
                Icon = "today.png"
            });
            Children.Add(new SchedulePage()
            {
                Title = "SCHEDULE",
                Icon = "schedule.png"
            });
            Children.Add(new LiveVideoPage()
            {
                Title = "VIDEOS",
                Icon = "video.png"
            });
            Children.Add(new NewsFeedPage(Constants.IsSocial)
            {
                Title = "SOCIAL",
                Icon = "social.png"
            });
            // Settings.SelectedTab is used as an index into the four children added above, so it
            // must be 0 to 3.
            SelectedItem = Children[Settings.SelectedTab];
            CurrentPageChanged += OnCurrentPageChanged;
        }

        protected override bool OnBackButtonPressed()
        {
            // Back-button handling is passed to CommonServices, and its result tells Xamarin.Forms
            // whether the press was consumed.
            return CommonServices.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sets the title again when the page appears, in case the first tab was chosen before
            // any change event could update it.
            Title = CurrentPage.Title;
        }

        public void OnCurrentPageChanged(object sender, EventArgs e)
        {
            Title = CurrentPage.Title;
        }
    }
}
