// Stand-in for the UI kit's GridOptionsView: a Grid with one ItemTemplate view per item, in ColumnCount columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace UXDivers.Norvivo.Shared
{
	/// <summary>
	/// A grid that lays out one view made from <see cref="ItemTemplate"/> per item of
	/// <see cref="ItemsSource"/>, row by row in <see cref="ColumnCount"/> columns, with the item as
	/// its BindingContext. Children added by other code stay.
	/// </summary>
	public class GridOptionsView : Grid
	{
		public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(GridOptionsView), 1, propertyChanged: OnLayoutChanged);

		/// <summary>The least number of rows; more are added when the items need them.</summary>
		public static readonly BindableProperty RowCountProperty = BindableProperty.Create(nameof(RowCount), typeof(int), typeof(GridOptionsView), 0, propertyChanged: OnLayoutChanged);

		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GridOptionsView), null, propertyChanged: OnItemsSourceChanged);

		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(GridOptionsView), null, propertyChanged: OnLayoutChanged);

		readonly List<View> itemViews = new List<View>();

		public int ColumnCount
		{
			get { return (int)GetValue(ColumnCountProperty); }
			set { SetValue(ColumnCountProperty, value); }
		}

		public int RowCount
		{
			get { return (int)GetValue(RowCountProperty); }
			set { SetValue(RowCountProperty, value); }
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

		static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var grid = (GridOptionsView)bindable;
			if (oldValue is INotifyCollectionChanged oldItems)
				oldItems.CollectionChanged -= grid.OnItemsChanged;
			if (newValue is INotifyCollectionChanged newItems)
				newItems.CollectionChanged += grid.OnItemsChanged;
			grid.Refill();
		}

		static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((GridOptionsView)bindable).Refill();
		}

		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Refill();
		}

		void Refill()
		{
			foreach (var view in itemViews)
				Children.Remove(view);
			itemViews.Clear();
			ColumnDefinitions.Clear();
			RowDefinitions.Clear();
			if (ItemsSource == null || ItemTemplate == null)
				return;

			var columns = Math.Max(1, ColumnCount);
			foreach (var item in ItemsSource)
			{
				var view = (View)ItemTemplate.CreateContent();
				view.BindingContext = item;
				Children.Add(view, itemViews.Count % columns, itemViews.Count / columns);
				itemViews.Add(view);
			}
			for (var column = 0; column < columns; column++)
				ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			var rows = Math.Max(RowCount, (itemViews.Count + columns - 1) / columns);
			for (var row = 0; row < rows; row++)
				RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		}
	}
}
