// Stand-in for the UI kit's Repeater: a horizontal strip with one ItemTemplate view per item.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace UXDivers.Norvivo.Shared
{
	/// <summary>
	/// A horizontal strip that scrolls: one view made from <see cref="ItemTemplate"/> per item of
	/// <see cref="ItemsSource"/>, <see cref="ItemSize"/> wide, with the item as its BindingContext.
	/// </summary>
	public class Repeater : ScrollView
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Repeater), null, propertyChanged: OnItemsSourceChanged);

		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Repeater), null, propertyChanged: OnLayoutChanged);

		/// <summary>The width of each item's view; 0 leaves it to the view.</summary>
		public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(Repeater), 0d, propertyChanged: OnLayoutChanged);

		/// <summary>The horizontal scroll offset: follows the scrolling, and setting it scrolls there.</summary>
		public static readonly BindableProperty ScrollPositionProperty = BindableProperty.Create(nameof(ScrollPosition), typeof(double), typeof(Repeater), 0d, BindingMode.TwoWay, propertyChanged: OnScrollPositionChanged);

		readonly StackLayout strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

		public Repeater()
		{
			Orientation = ScrollOrientation.Horizontal;
			Content = strip;
			Scrolled += (sender, e) => ScrollPosition = e.ScrollX;
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public double ItemSize
		{
			get { return (double)GetValue(ItemSizeProperty); }
			set { SetValue(ItemSizeProperty, value); }
		}

		public double ScrollPosition
		{
			get { return (double)GetValue(ScrollPositionProperty); }
			set { SetValue(ScrollPositionProperty, value); }
		}

		static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var repeater = (Repeater)bindable;
			if (oldValue is INotifyCollectionChanged oldItems)
				oldItems.CollectionChanged -= repeater.OnItemsChanged;
			if (newValue is INotifyCollectionChanged newItems)
				newItems.CollectionChanged += repeater.OnItemsChanged;
			repeater.Refill();
		}

		static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((Repeater)bindable).Refill();
		}

		static void OnScrollPositionChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var repeater = (Repeater)bindable;
			// A renderer performs the request and reports the new offset through Scrolled.
			if (repeater.ScrollX != (double)newValue)
				_ = repeater.ScrollToAsync((double)newValue, 0, false);
		}

		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Refill();
		}

		void Refill()
		{
			strip.Children.Clear();
			if (ItemsSource == null || ItemTemplate == null)
				return;
			foreach (var item in ItemsSource)
			{
				var view = (View)ItemTemplate.CreateContent();
				view.BindingContext = item;
				if (ItemSize > 0)
					view.WidthRequest = ItemSize;
				strip.Children.Add(view);
			}
		}
	}
}
