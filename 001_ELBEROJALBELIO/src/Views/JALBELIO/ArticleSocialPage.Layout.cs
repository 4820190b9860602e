/*
 * Declares the list that the code-built layout creates. That layout binds the list to
 * ArticlesAndSocials, feeds HasMoreItems and LoadDetailsCommand to its paging, and routes
 * selection to OnItemSelected.
 */
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.UserControls;
using ELBERO.JALBELIO.Views.JALBELIO.Templates;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    public partial class ArticleSocialPage : BaseContentPage
    {
        private InfiniteListView ArticlesListView;

        /// <summary>
        /// Builds the page in code; the ProgressDialog is added first, so the content stack covers
        /// it and hiding that stack on busy or offline reveals it.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            Title = "JALBELIO: THE SHOWS";

            var refreshItem = new ToolbarItem
            {
                Name = "Refresh",
                Order = ToolbarItemOrder.Primary,
                Icon = "refresh_black.png",
                Priority = 0
            };
            refreshItem.SetBinding(MenuItem.CommandProperty, "RefreshPageCommand");
            ToolbarItems.Add(refreshItem);

            var rootLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            rootLayout.Children.Add(new ProgressDialog());

            var contentStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.All);
            contentStack.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusyAndConnected");

            contentStack.Children.Add(new BoxView
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                HeightRequest = 1
            });

            var itemTemplate = new DataTemplate(typeof(TextCell));
            itemTemplate.SetBinding(TextCell.TextProperty, "Title");
            itemTemplate.SetBinding(TextCell.DetailProperty, "Description");
            ArticlesListView = new InfiniteListView
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                ItemTemplate = itemTemplate
            };
            ArticlesListView.SetDynamicResource(ListView.SeparatorColorProperty, "MainWrapperBackgroundColor");
            ArticlesListView.SetBinding(ListView.ItemsSourceProperty, "ArticlesAndSocials");
            ArticlesListView.ItemSelected += OnItemSelected;
            ArticlesListView.SetBinding(InfiniteListView.HasMoreItemsProperty, "HasMoreItems");
            ArticlesListView.SetBinding(InfiniteListView.LoadMoreCommandProperty, "LoadDetailsCommand");
            contentStack.Children.Add(ArticlesListView);

            var loadMoreIndicator = new ActivityIndicator
            {
                Color = Color.Black
            };
            loadMoreIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoadMore");
            loadMoreIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoadMoreVisible");
            contentStack.Children.Add(loadMoreIndicator);

            rootLayout.Children.Add(contentStack);

            Content = rootLayout;
        }
    }
}
