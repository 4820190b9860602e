/*
 * Builds the page in code as a progress overlay over scrollable schedule details, add/remove show
 * buttons, and a three-tab strip above gallery, about and video panels bound to view-model
 * properties.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Norvivo.Shared;
using FFImageLoading.Forms;
using ELBERO.JALBELIO.Converters;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.UserControls;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    public partial class DesignerPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            var buttonLabelStyle = new Style(typeof(Button));
            buttonLabelStyle.Setters.Add(new Setter
            {
                Property = Button.FontFamilyProperty,
                Value = new OnPlatform<string> { iOS = "Montserrat-Bold", Android = "Montserrat-Bold.otf#Montserrat-Bold" }
            });
            buttonLabelStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 14d });
            buttonLabelStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });

            var videoLabelStyle = new Style(typeof(Label));
            videoLabelStyle.Setters.Add(new Setter
            {
                Property = Label.FontFamilyProperty,
                Value = new OnPlatform<string> { iOS = "Montserrat-Light", Android = "Montserrat-Light.otf#Montserrat-Light" }
            });
            videoLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            videoLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });

            Resources = new ResourceDictionary
            {
                { "ButtonLabel", buttonLabelStyle },
                { "VideoLabel", videoLabelStyle }
            };

            Title = "DESIGNER";
            BackgroundColor = Color.White;

            var refreshItem = new ToolbarItem
            {
                Name = "Refresh",
                Order = ToolbarItemOrder.Primary,
                Icon = "refresh_black.png",
                Priority = 0
            };
            refreshItem.SetBinding(MenuItem.CommandProperty, new Binding("RefreshPageCommand"));
            ToolbarItems.Add(refreshItem);

            var rootLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(new ProgressDialog());

            var scrollView = new ScrollView();
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);

            var mainLayout = new StackLayout();
            mainLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotBusy"));

            var coverImage = new CachedImage
            {
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFill,
                BackgroundColor = Color.LightGray,
                HeightRequest = new OnPlatform<double> { Android = 175d, iOS = 190d }
            };
            coverImage.SetBinding(CachedImage.SourceProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.CoverImageUrl"));
            mainLayout.Children.Add(coverImage);

            var detailsLayout = new StackLayout { HorizontalOptions = LayoutOptions.Center };

            var titleConverter = new StringValueToUpperCase();
            var titleLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Resources = new ResourceDictionary { { "StringValueToUpperCase", titleConverter } }
            };
            var nameLabel = new Label
            {
                Style = (Style)Application.Current.Resources["DesignerLabelTitle"],
                HorizontalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.Name", converter: titleConverter));
            titleLayout.Children.Add(nameLabel);
            detailsLayout.Children.Add(titleLayout);

            var venueNameLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ScheduleLabelSubTitle"],
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            venueNameLabel.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.VenueName"));
            detailsLayout.Children.Add(venueNameLabel);

            var venueLine1Label = new Label
            {
                Style = (Style)Application.Current.Resources["ScheduleLabelSubTitle"],
                HorizontalTextAlignment = TextAlignment.Center
            };
            venueLine1Label.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.VenueLine1"));
            detailsLayout.Children.Add(venueLine1Label);

            var venueLine2Label = new Label
            {
                Style = (Style)Application.Current.Resources["ScheduleLabelSubTitle"],
                HorizontalTextAlignment = TextAlignment.Center
            };
            venueLine2Label.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.VenueLine2"));
            detailsLayout.Children.Add(venueLine2Label);

            var timeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 0)
            };
            var dateLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ScheduleLabelSubTitle"],
                HorizontalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.TimeStart", stringFormat: "{0:dd-MMM-yyyy} at"));
            timeLayout.Children.Add(dateLabel);

            var timeLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ScheduleLabelSubTitle"],
                HorizontalTextAlignment = TextAlignment.Center
            };
            timeLabel.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.EventTime"));
            timeLayout.Children.Add(timeLabel);
            detailsLayout.Children.Add(timeLayout);
            mainLayout.Children.Add(detailsLayout);

            var addShowFrame = new Frame
            {
                BackgroundColor = Color.Black,
                Padding = new Thickness(2),
                Margin = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false
            };
            addShowFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBtnAddShowVisible"));
            var btnAddShow = new Button
            {
                Text = "   + ADD TO MY SHOWS   ",
                BackgroundColor = Color.White,
                Style = buttonLabelStyle
            };
            btnAddShow.SetBinding(Button.CommandProperty, new Binding("AddShowCommand"));
            addShowFrame.Content = btnAddShow;
            mainLayout.Children.Add(addShowFrame);

            var removeShowFrame = new Frame
            {
                BackgroundColor = Color.Black,
                Padding = new Thickness(2),
                Margin = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false
            };
            removeShowFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBtnRemoveShowVisible"));
            btnRemoveShow = new Button
            {
                Text = "   - REMOVE FROM MY SHOWS   ",
                BackgroundColor = Color.White,
                Style = buttonLabelStyle
            };
            btnRemoveShow.SetBinding(Button.CommandProperty, new Binding("RemoveShowCommand"));
            removeShowFrame.Content = btnRemoveShow;
            mainLayout.Children.Add(removeShowFrame);

            SwitchGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            SwitchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            hBoxView1 = new BoxView
            {
                BackgroundColor = Color.Black,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                HeightRequest = 1
            };
            Grid.SetRow(hBoxView1, 0);
            Grid.SetColumnSpan(hBoxView1, 3);
            SwitchGrid.Children.Add(hBoxView1);

            GalleryTab = new StackLayout
            {
                Padding = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(GalleryTab, 0);
            Grid.SetColumn(GalleryTab, 0);
            var galleryTap = new TapGestureRecognizer();
            galleryTap.Tapped += OnGalleryTapped;
            GalleryTab.GestureRecognizers.Add(galleryTap);
            LabelGallery = new Label
            {
                Style = (Style)Application.Current.Resources["SchedulePickerStyle"],
                Text = "GALLERY",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            LabelGallery.SetBinding(Label.TextColorProperty, new Binding("GalleryLabelColour"));
            GalleryTab.Children.Add(LabelGallery);
            SwitchGrid.Children.Add(GalleryTab);

            vBoxView1 = new BoxView
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black,
                WidthRequest = 1,
                HeightRequest = 1
            };
            Grid.SetRow(vBoxView1, 0);
            Grid.SetColumn(vBoxView1, 0);
            SwitchGrid.Children.Add(vBoxView1);

            AboutTab = new StackLayout
            {
                Padding = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(AboutTab, 0);
            Grid.SetColumn(AboutTab, 1);
            var aboutTap = new TapGestureRecognizer();
            aboutTap.Tapped += OnAboutTapped;
            AboutTab.GestureRecognizers.Add(aboutTap);
            LabelAbout = new Label
            {
                Style = (Style)Application.Current.Resources["SchedulePickerStyle"],
                Text = "ABOUT ",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            LabelAbout.SetBinding(Label.TextColorProperty, new Binding("AboutLabelColour"));
            AboutTab.Children.Add(LabelAbout);
            SwitchGrid.Children.Add(AboutTab);

            vBoxView2 = new BoxView
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black,
                WidthRequest = 1,
                HeightRequest = 1
            };
            Grid.SetRow(vBoxView2, 0);
            Grid.SetColumn(vBoxView2, 1);
            SwitchGrid.Children.Add(vBoxView2);

            VideoTab = new StackLayout
            {
                Padding = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(VideoTab, 0);
            Grid.SetColumn(VideoTab, 2);
            var videoTap = new TapGestureRecognizer();
            videoTap.Tapped += OnVideoTapped;
            VideoTab.GestureRecognizers.Add(videoTap);
            LabelVideo = new Label
            {
                Style = (Style)Application.Current.Resources["SchedulePickerStyle"],
                Text = "VIDEO ",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            LabelVideo.SetBinding(Label.TextColorProperty, new Binding("VideoGalleryLabelColour"));
            VideoTab.Children.Add(LabelVideo);
            SwitchGrid.Children.Add(VideoTab);

            hBoxView2 = new BoxView
            {
                BackgroundColor = Color.Black,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                HeightRequest = 1
            };
            Grid.SetRow(hBoxView2, 0);
            Grid.SetColumnSpan(hBoxView2, 3);
            SwitchGrid.Children.Add(hBoxView2);
            mainLayout.Children.Add(SwitchGrid);

            Gallery = new StackLayout { Spacing = 0 };
            Gallery.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGalleryVisible"));

            var descriptionConverter = new StringValueToUpperCase();
            var descriptionLayout = new StackLayout
            {
                Padding = new Thickness(15, 3, 0, 0),
                Resources = new ResourceDictionary { { "StringValueToUpperCase", descriptionConverter } }
            };
            var galleryDescriptionLabel = new Label
            {
                Style = (Style)Application.Current.Resources["SchedulePickerStyle"],
                TextColor = Color.Black
            };
            galleryDescriptionLabel.SetBinding(Label.TextProperty, new Binding("Description", converter: descriptionConverter));
            descriptionLayout.Children.Add(galleryDescriptionLabel);
            Gallery.Children.Add(descriptionLayout);

            var photoGrid = new GridOptionsView
            {
                Padding = new Thickness(15, 8, 15, 15),
                ColumnSpacing = 15,
                RowSpacing = 15
            };
            photoGrid.SetValue(GridOptionsView.ColumnCountProperty, 4);
            photoGrid.SetBinding(GridOptionsView.ItemsSourceProperty, new Binding("PhotoGallery"));
            photoGrid.SetValue(GridOptionsView.ItemTemplateProperty, CreatePhotoGalleryTemplate());
            Gallery.Children.Add(photoGrid);

            var pastCollectionsFrame = new Frame
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(2),
                Margin = new Thickness(15, 0, 15, 15),
                HasShadow = false
            };
            pastCollectionsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPastCollectionsVisible"));
            PastCollectionsButton = new Button
            {
                Text = "  VIEW PAST COLLECTIONS  ",
                BackgroundColor = Color.White,
                Style = buttonLabelStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            PastCollectionsButton.Clicked += PastCollectionsButtonClicked;
            pastCollectionsFrame.Content = PastCollectionsButton;
            Gallery.Children.Add(pastCollectionsFrame);
            mainLayout.Children.Add(Gallery);

            AboutLayout = new StackLayout();
            AboutLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAboutVisible"));
            var aboutContentLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                Padding = new Thickness(17, 0, 8, 5)
            };
            var aboutDescriptionLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ScheduleLabelSubTitle"]
            };
            aboutDescriptionLabel.SetBinding(Label.TextProperty, new Binding("ScheduleItemDetailViewModel.ScheduleItemLocal.Description"));
            aboutContentLayout.Children.Add(aboutDescriptionLabel);

            var socialMediaGrid = new GridOptionsView
            {
                Margin = new Thickness(15),
                HeightRequest = 30,
                ColumnSpacing = 15,
                RowSpacing = 15
            };
            socialMediaGrid.SetValue(GridOptionsView.RowCountProperty, 1);
            socialMediaGrid.SetValue(GridOptionsView.ColumnCountProperty, 7);
            socialMediaGrid.SetBinding(GridOptionsView.ItemsSourceProperty, new Binding("SocialMediaLinks"));
            socialMediaGrid.SetValue(GridOptionsView.ItemTemplateProperty, CreateSocialMediaIconTemplate());
            socialMediaGrid.Children.Add(new BoxView());
            aboutContentLayout.Children.Add(socialMediaGrid);
            AboutLayout.Children.Add(aboutContentLayout);
            mainLayout.Children.Add(AboutLayout);

            VideoGalleryLayout = new StackLayout { IsVisible = false };
            var videoGrid = new GridOptionsView
            {
                Padding = new Thickness(15),
                ColumnSpacing = 15,
                RowSpacing = 15
            };
            videoGrid.SetValue(GridOptionsView.ColumnCountProperty, 2);
            videoGrid.SetBinding(GridOptionsView.ItemsSourceProperty, new Binding("VideoGalleryDetails"));
            videoGrid.SetValue(GridOptionsView.ItemTemplateProperty, CreateDesignerVideoTemplate());
            VideoGalleryLayout.Children.Add(videoGrid);
            mainLayout.Children.Add(VideoGalleryLayout);

            scrollView.Content = mainLayout;
            rootLayout.Children.Add(scrollView);
            Content = rootLayout;
        }
    }
}
