/*
 * Builds the social feed page in code, a paging list over a progress dialog, with cards sized per
 * device orientation.
 */
using FFImageLoading.Forms;
using UXDivers.Norvivo.Shared;
using ELBERO.JALBELIO.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    public partial class SocialPage : BaseContentPage
    {
        private InfiniteListView SocialListView;

        private void InitializeComponent()
        {
            var instagramTemplate = new DataTemplate(() =>
            {
                var mainGrid = new Grid
                {
                    BackgroundColor = Color.White,
                    Margin = new Thickness(0, 0, 0, 10),
                    Padding = App.ResourceDictionary["MainWrapperPadding"] as Thickness? ?? new Thickness(0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                    }
                };
                mainGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSocialInstagramVisible"));

                var avatarImage = new CachedImage
                {
                    Margin = App.ResourceDictionary["Padding-10"] as Thickness? ?? new Thickness(0),
                    WidthRequest = 30,
                    FadeAnimationEnabled = true,
                    VerticalOptions = LayoutOptions.Start,
                    Aspect = Xamarin.Forms.Aspect.Fill
                };
                // The avatar is read through the item's SocialPostItem.
                avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("SocialPostItem.SocialPosterAvatarUrl"));
                avatarImage.SetBinding(VisualElement.HeightRequestProperty, ToBinding(new OnOrientationDouble
                {
                    Default = 30,
                    PortraitPhone = 30,
                    LandscapePhone = 25,
                    PortraitTablet = 40,
                    LandscapeTablet = 40
                }));
                Grid.SetRow(avatarImage, 0);
                Grid.SetColumn(avatarImage, 0);
                mainGrid.Children.Add(avatarImage);

                var posterNameLabel = new Label
                {
                    WidthRequest = 80,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    Style = App.ResourceDictionary["InstagramBoldStyle"] as Style,
                };
                posterNameLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.SocialPosterName"));
                Grid.SetRow(posterNameLabel, 0);
                Grid.SetColumn(posterNameLabel, 1);
                Grid.SetColumnSpan(posterNameLabel, 3);
                mainGrid.Children.Add(posterNameLabel);

                var thumbnailImage = new CachedImage
                {
                    FadeAnimationEnabled = true,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.White
                };
                thumbnailImage.SetBinding(CachedImage.SourceProperty, new Binding("SocialPostItem.ThumbnailUrl"));
                thumbnailImage.SetBinding(VisualElement.HeightRequestProperty, ToBinding(new OnOrientationDouble
                {
                    Default = 310,
                    PortraitPhone = 310,
                    LandscapePhone = 290,
                    PortraitTablet = 360,
                    LandscapeTablet = 360
                }));
                Grid.SetRow(thumbnailImage, 1);
                Grid.SetColumn(thumbnailImage, 0);
                Grid.SetColumnSpan(thumbnailImage, 4);
                mainGrid.Children.Add(thumbnailImage);

                // icons
                var likeImage = new Image
                {
                    Source = "InstagramLike.png",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(likeImage, 2);
                Grid.SetColumn(likeImage, 0);
                mainGrid.Children.Add(likeImage);

                var commentImage = new Image
                {
                    Source = "InstagramComment.png",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(commentImage, 2);
                Grid.SetColumn(commentImage, 1);
                mainGrid.Children.Add(commentImage);

                var shareImage = new Image
                {
                    Source = "InstagramShare.png",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(shareImage, 2);
                Grid.SetColumn(shareImage, 2);
                mainGrid.Children.Add(shareImage);

                var messageLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Style = App.ResourceDictionary["InstagramRegularStyle"] as Style,
                    Margin = App.ResourceDictionary["Padding-10"] as Thickness? ?? new Thickness(0)
                };
                messageLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.Message"));
                Grid.SetRow(messageLabel, 4);
                Grid.SetColumn(messageLabel, 0);
                Grid.SetColumnSpan(messageLabel, 4);
                mainGrid.Children.Add(messageLabel);

                // footer
                var footerLayout = new StackLayout
                {
                    Margin = App.ResourceDictionary["Padding-10"] as Thickness? ?? new Thickness(0),
                    Resources = new ResourceDictionary
                    {
                        {
                            "DateToHumanizer",
                            new Converters.DateToHumanizer()
                        }
                    },
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                var createdTimeLabel = new Label
                {
                    Style = App.ResourceDictionary["HumanizerLightText"] as Style
                };
                createdTimeLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.CreatedTime", converter: (IValueConverter)footerLayout.Resources["DateToHumanizer"]));
                footerLayout.Children.Add(createdTimeLabel);
                var iconImage = new Image();
                iconImage.SetBinding(Image.SourceProperty, new Binding("Icon"));
                footerLayout.Children.Add(iconImage);
                Grid.SetRow(footerLayout, 5);
                Grid.SetColumn(footerLayout, 0);
                Grid.SetColumnSpan(footerLayout, 4);
                mainGrid.Children.Add(footerLayout);

                return mainGrid;
            });

            var twitterTemplate = new DataTemplate(() =>
            {
                var mainGrid = new Grid
                {
                    BackgroundColor = Color.White,
                    Margin = new Thickness(0, 0, 0, 10),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                    }
                };
                mainGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSocialTwitterVisible"));

                var avatarImage = new CachedImage
                {
                    Margin = App.ResourceDictionary["Padding-10"] as Thickness? ?? new Thickness(0),
                    FadeAnimationEnabled = true,
                    VerticalOptions = LayoutOptions.Start,
                    Aspect = Xamarin.Forms.Aspect.Fill
                };
                // The avatar URL is read through the item's SocialPostItem here too.
                avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("SocialPostItem.SocialPosterAvatarUrl"));
                avatarImage.SetBinding(VisualElement.HeightRequestProperty, ToBinding(new OnOrientationDouble
                {
                    Default = 30,
                    PortraitPhone = 30,
                    LandscapePhone = 25,
                    PortraitTablet = 40,
                    LandscapeTablet = 40
                }));
                Grid.SetRow(avatarImage, 0);
                Grid.SetColumn(avatarImage, 0);
                Grid.SetRowSpan(avatarImage, 3);
                mainGrid.Children.Add(avatarImage);

                var posterNameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    Style = App.ResourceDictionary["TwitterBoldStyle"] as Style,
                    TextColor = Color.Black
                };
                posterNameLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.SocialPosterName"));
                Grid.SetRow(posterNameLabel, 0);
                Grid.SetColumn(posterNameLabel, 1);
                mainGrid.Children.Add(posterNameLabel);

                var userNameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = App.ResourceDictionary["TwitterRegularStyle"] as Style,
                    FontAttributes = FontAttributes.None,
                    TextColor = Color.FromRgba(93, 109, 126, 255),
                };
                userNameLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.SocialUserName"));
                Grid.SetRow(userNameLabel, 0);
                Grid.SetColumn(userNameLabel, 2);
                mainGrid.Children.Add(userNameLabel);

                var timeLayout = new StackLayout
                {
                    Resources = new ResourceDictionary
                    {
                        {
                            "DateToHumanizer",
                            new Converters.DateToHumanizer()
                        }
                    },
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // timestamp
                var createdTimeLabel = new Label
                {
                    Style = App.ResourceDictionary["TwitterRegularStyle"] as Style,
                    TextColor = Color.FromRgba(93, 109, 126, 255),
                };
                createdTimeLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.CreatedTime", converter: (IValueConverter)timeLayout.Resources["DateToHumanizer"]));
                timeLayout.Children.Add(createdTimeLabel);
                var iconImage = new Image();
                iconImage.SetBinding(Image.SourceProperty, new Binding("Icon"));
                timeLayout.Children.Add(iconImage);
                Grid.SetRow(timeLayout, 0);
                Grid.SetColumn(timeLayout, 3);
                mainGrid.Children.Add(timeLayout);

                var thumbnailImage = new CachedImage
                {
                    FadeAnimationEnabled = true,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.White,
                    Margin = new Thickness(0)
                };
                thumbnailImage.SetBinding(CachedImage.SourceProperty, new Binding("SocialPostItem.ThumbnailUrl"));
                thumbnailImage.SetBinding(VisualElement.HeightRequestProperty, ToBinding(new OnOrientationDouble
                {
                    Default = 310,
                    PortraitPhone = 310,
                    LandscapePhone = 290,
                    PortraitTablet = 360,
                    LandscapeTablet = 360
                }));
                Grid.SetRow(thumbnailImage, 2);
                Grid.SetColumn(thumbnailImage, 1);
                Grid.SetColumnSpan(thumbnailImage, 3);
                mainGrid.Children.Add(thumbnailImage);

                var messageLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Style = App.ResourceDictionary["TwitterBoldStyle"] as Style,
                    TextColor = Color.Black
                };
                messageLabel.SetBinding(Label.TextProperty, new Binding("SocialPostItem.Message"));
                Grid.SetRow(messageLabel, 1);
                Grid.SetColumn(messageLabel, 1);
                Grid.SetColumnSpan(messageLabel, 3);
                mainGrid.Children.Add(messageLabel);

                var actionsLayout = new StackLayout
                {
                    Children = {
                        new Image {
                            Source   = "TwitterComment.png",
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions   = LayoutOptions.CenterAndExpand
                        },
                        new Image {
                            Source   = "TwitterRetweet.png",
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions   = LayoutOptions.CenterAndExpand
                        },
                        new Image {
                            Source   = "TwitterLike.png",
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions   = LayoutOptions.CenterAndExpand
                        },new Image {
                            Source   = "TwitterSend.png",
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions   = LayoutOptions.CenterAndExpand
                        }
                    },
                    Orientation = StackOrientation.Horizontal
                };
                // The action icons go in row 3 and span columns 1 to 3, so they stay clear of the
                // avatar column.
                Grid.SetRow(actionsLayout, 3);
                Grid.SetColumn(actionsLayout, 1);
                Grid.SetColumnSpan(actionsLayout, 3);
                mainGrid.Children.Add(actionsLayout);

                return mainGrid;
            });

            // One list cell holds both cards; each card shows only for posts of its own network.
            SocialListView = new InfiniteListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(() => new ViewCell
                {
                    View = new StackLayout { Spacing = 0, Children = { (View)instagramTemplate.CreateContent(), (View)twitterTemplate.CreateContent() } }
                })
            };
            SocialListView.SetBinding(ListView.ItemsSourceProperty, "SocialPosts");
            SocialListView.SetBinding(InfiniteListView.HasMoreItemsProperty, "HasMoreItems");
            SocialListView.SetBinding(InfiniteListView.LoadMoreCommandProperty, "LoadDetailsCommand");
            SocialListView.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusyAndConnected");
            SocialListView.ItemSelected += OnItemSelected;
            AbsoluteLayout.SetLayoutBounds(SocialListView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(SocialListView, AbsoluteLayoutFlags.All);
            // The ProgressDialog shows while loading; the list covers it once loaded and connected.
            Content = new AbsoluteLayout { Children = { new UserControls.ProgressDialog(), SocialListView } };
        }

        /// <summary>
        /// Asks the markup extension for its binding directly, passing null where a service
        /// provider would go.
        /// </summary>
        private static BindingBase ToBinding(OnOrientationDouble orientationValue)
        {
            return ((IMarkupExtension<Binding>)orientationValue).ProvideValue(null);
        }
    }
}
