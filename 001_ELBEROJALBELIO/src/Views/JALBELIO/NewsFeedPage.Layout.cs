/*
 * Builds the feed page in code, binding header, loader, paged list and spinner to view-model
 * properties by name.
 */
using FFImageLoading.Forms;
using ELBERO.JALBELIO.Controls;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Views.JALBELIO {
    public partial class NewsFeedPage : BaseContentPage {

        private void InitializeComponent() {
            BackgroundColor = Color.White;

            var refreshItem = new ToolbarItem {
                Name = "Refresh",
                Order = ToolbarItemOrder.Primary,
                Icon = "refresh_black.png",
                Priority = 0
            };
            refreshItem.SetBinding(MenuItem.CommandProperty, "RefreshPageCommand");
            ToolbarItems.Add(refreshItem);

            var stackLayout = new StackLayout { Spacing = 0 };

            var headerBar = new StackLayout();
            headerBar.SetBinding(VisualElement.IsVisibleProperty, "IsHeaderVisible");

            var headerTopLine = new BoxView {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1.0,
                HeightRequest = 1.0
            };
            headerBar.Children.Add(headerTopLine);

            var headerWrapper = new StackLayout {
                BackgroundColor = Color.White,
                Padding = new Thickness(0d, 15d)
            };
            var headerLabel = new Label {
                Text = "JALBELIO: THE SHOWS",
                Style = (Style)Application.Current.Resources["LabelHeader"],
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            headerWrapper.Children.Add(headerLabel);
            headerBar.Children.Add(headerWrapper);

            var headerBottomLine = new BoxView {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1.0,
                HeightRequest = 1.0
            };
            headerBar.Children.Add(headerBottomLine);
            stackLayout.Children.Add(headerBar);

            var loaderWrapper = new StackLayout { VerticalOptions = LayoutOptions.Start };
            loaderWrapper.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            loaderWrapper.Padding = new Thickness(0d, 5d, 0d, 0d);

            Loader = new WebView {
                Opacity = 1.0,
                HeightRequest = 30.0,
                IsEnabled = false
            };
            loaderWrapper.Children.Add(Loader);
            stackLayout.Children.Add(loaderWrapper);

            NewsFeedListView = new InfiniteListView();
            NewsFeedListView.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusyAndConnected");
            NewsFeedListView.SetDynamicResource(ListView.SeparatorColorProperty, "MainWrapperBackgroundColor");
            NewsFeedListView.SeparatorVisibility = SeparatorVisibility.Default;
            NewsFeedListView.SetBinding(ListView.ItemsSourceProperty, "NewsFeedList");
            NewsFeedListView.ItemSelected += NewsFeedListView_ItemSelected;
            NewsFeedListView.HasUnevenRows = true;
            NewsFeedListView.BackgroundColor = Color.LightGray;
            NewsFeedListView.SetBinding(InfiniteListView.HasMoreItemsProperty, "HasMoreItems");
            NewsFeedListView.SetBinding(InfiniteListView.LoadMoreCommandProperty, "LoadDetailsCommand");
            NewsFeedListView.ItemTemplate = new DataTemplate(() => {
                var newsImage = new CachedImage();
                newsImage.SetBinding(CachedImage.SourceProperty, "NewsFeedItem.CoverImageUrl");
                newsImage.SetBinding(VisualElement.IsVisibleProperty, "IsArticleVisible");
                var newsTitle = new Label { Margin = new Thickness(10d, 5d), TextColor = Color.Black, FontSize = 16d };
                newsTitle.SetBinding(Label.TextProperty, "NewsFeedItem.Title");
                // A social post shows its poster, text and image; other items leave these empty.
                var socialPoster = new Label { Margin = new Thickness(10d, 0d), TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                socialPoster.SetBinding(Label.TextProperty, "NewsFeedItem.SocialPostItem.SocialPosterName");
                var socialText = new Label { Margin = new Thickness(10d, 0d), TextColor = Color.Black };
                socialText.SetBinding(Label.TextProperty, "NewsFeedItem.SocialPostItem.Message");
                var socialImage = new CachedImage();
                socialImage.SetBinding(CachedImage.SourceProperty, "NewsFeedItem.SocialPostItem.ThumbnailUrl");
                return new ViewCell { View = new StackLayout { BackgroundColor = Color.White, Children = { newsImage, newsTitle, socialPoster, socialText, socialImage } } };
            });
            stackLayout.Children.Add(NewsFeedListView);

            var loadMoreIndicator = new ActivityIndicator { Color = Color.Black };
            loadMoreIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoadMore");
            loadMoreIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoadMoreVisible");
            stackLayout.Children.Add(loadMoreIndicator);

            Content = stackLayout;
        }
    }
}
