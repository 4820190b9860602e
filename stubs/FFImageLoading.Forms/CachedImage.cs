// Stand-in for FFImageLoading.Forms' CachedImage: a Xamarin.Forms Image (Source, Aspect) with the loading options the app sets.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An image whose loading options are kept for a renderer to read; none is drawn here.
    /// </summary>
    public class CachedImage : Image
    {
        /// <summary>
        /// Unlike FFImageLoading's CachedImage, which derives from View and declares its own Source
        /// property, this stub derives from Image, so the Source bound in item templates is
        /// Image.Source here.
        /// </summary>
        public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), false);

        /// <summary>Shown while <see cref="Image.Source"/> loads.</summary>
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty BitmapOptimizationsProperty = BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty TransparencyEnabledProperty = BindableProperty.Create(nameof(TransparencyEnabled), typeof(bool), typeof(CachedImage), false);

        /// <summary>How many times a failed load is tried again.</summary>
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 0);

        /// <summary>Milliseconds between tries.</summary>
        public static readonly BindableProperty RetryDelayProperty = BindableProperty.Create(nameof(RetryDelay), typeof(int), typeof(CachedImage), 0);

        public bool FadeAnimationEnabled
        {
            get { return (bool)GetValue(FadeAnimationEnabledProperty); }
            set { SetValue(FadeAnimationEnabledProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        public bool BitmapOptimizations
        {
            get { return (bool)GetValue(BitmapOptimizationsProperty); }
            set { SetValue(BitmapOptimizationsProperty, value); }
        }

        public bool DownsampleToViewSize
        {
            get { return (bool)GetValue(DownsampleToViewSizeProperty); }
            set { SetValue(DownsampleToViewSizeProperty, value); }
        }

        public bool TransparencyEnabled
        {
            get { return (bool)GetValue(TransparencyEnabledProperty); }
            set { SetValue(TransparencyEnabledProperty, value); }
        }

        public int RetryCount
        {
            get { return (int)GetValue(RetryCountProperty); }
            set { SetValue(RetryCountProperty, value); }
        }

        public int RetryDelay
        {
            get { return (int)GetValue(RetryDelayProperty); }
            set { SetValue(RetryDelayProperty, value); }
        }
    }
}
