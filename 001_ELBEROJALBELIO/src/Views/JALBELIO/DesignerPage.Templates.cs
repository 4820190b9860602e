/*
 * Builds, in code, the item templates that DesignerPage uses for photo thumbnails, social media
 * icons and video tiles. Each DataTemplate factory creates a fresh view per item, binds it to item
 * properties by name (CoverImageThumbnailUrl, Icon, Name) and attaches a new tap recognizer that
 * routes to one of the page's tap handlers, which receive the tapped view as sender. The video
 * template takes its label style from FindStaticResource, which falls back from page to
 * application resources.
 */
using FFImageLoading.Forms;
using Plugin.Share;
using Plugin.Share.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    public partial class DesignerPage : BaseContentPage
    {
        private DataTemplate CreatePhotoGalleryTemplate()
        {
            // One thumbnail per photo of the latest gallery, as in GalleryDetailsPage; a tap opens
            // the photo viewer on it.
            return new DataTemplate(() =>
            {
                // AspectFit in a fixed 85 by 85 box keeps each whole photo visible, with the white
                // background filling the unused space.
                var thumbnail = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 85,
                    WidthRequest = 85,
                    BackgroundColor = Color.White
                };
                thumbnail.SetBinding(CachedImage.SourceProperty, "CoverImageThumbnailUrl");

                // The recognizer is created inside the factory, so each generated thumbnail gets
                // its own, and its BindingContext is the photo item.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnDesignerImageTapped;
                thumbnail.GestureRecognizers.Add(tapGesture);

                return thumbnail;
            });
        }

        /// <summary>
        /// Builds 20 by 20 icons bound to each item's Icon, with taps going to
        /// OnSocialMediaIconTapped.
        /// </summary>
        private DataTemplate CreateSocialMediaIconTemplate()
        {
            return new DataTemplate(() =>
            {
                var icon = new Image
                {
                    Margin = new Thickness(0),
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                icon.SetBinding(Image.SourceProperty, "Icon");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnSocialMediaIconTapped;
                icon.GestureRecognizers.Add(tapGesture);

                return icon;
            });
        }

        private DataTemplate CreateDesignerVideoTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout();

                var imageLayout = new AbsoluteLayout
                {
                    Padding = new Thickness(0)
                };

                // With bounds 0,0,1,1 and All flags, the cover fills the AbsoluteLayout, and its
                // height of 150 on phones or 180 on tablets sets the tile height.
                var coverImage = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Color.LightGray,
                    HeightRequest = new OnIdiom<double> { Phone = 150, Tablet = 180 }
                };
                AbsoluteLayout.SetLayoutBounds(coverImage, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(coverImage, AbsoluteLayoutFlags.All);
                coverImage.SetBinding(CachedImage.SourceProperty, "CoverImageThumbnailUrl");

                var coverTapGesture = new TapGestureRecognizer();
                coverTapGesture.Tapped += OnDesignerVideoTapped;
                coverImage.GestureRecognizers.Add(coverTapGesture);
                imageLayout.Children.Add(coverImage);

                var playImage = new Image
                {
                    Source = ImageSource.FromFile("play_circle.png"),
                    HeightRequest = 70,
                    WidthRequest = 70
                };
                // Position 0.5,0.5 with PositionProportional centers the 70 by 70 play icon over
                // the cover at its own size; it is added after the cover, so it draws on top.
                AbsoluteLayout.SetLayoutBounds(playImage, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(playImage, AbsoluteLayoutFlags.PositionProportional);

                // The overlay gets its own recognizer with the same handler, so taps on either the
                // play icon or the cover open the video.
                var playTapGesture = new TapGestureRecognizer();
                playTapGesture.Tapped += OnDesignerVideoTapped;
                playImage.GestureRecognizers.Add(playTapGesture);
                imageLayout.Children.Add(playImage);

                container.Children.Add(imageLayout);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "Name");
                // If VideoLabel is found in neither dictionary, the cast of null leaves the label
                // with no explicit style.
                nameLabel.Style = (Style)FindStaticResource("VideoLabel");
                nameLabel.HorizontalOptions = LayoutOptions.Center;
                nameLabel.HorizontalTextAlignment = TextAlignment.Center;
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                container.Children.Add(nameLabel);

                return container;
            });
        }

        /// <summary>
        /// Searches the page's resources first and then the current application's, returning null
        /// when neither holds the key or no application exists.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;

            var application = Xamarin.Forms.Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
