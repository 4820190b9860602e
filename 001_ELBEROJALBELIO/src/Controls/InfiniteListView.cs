/*
 * Subscribes to its own ItemAppearing event in the constructor, so a page needs no extra wiring.
 * HasMoreItems and LoadMoreCommand are bindable properties, which lets a view model drive paging
 * entirely through bindings.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Controls
{
    /// <summary>
    /// A list that runs LoadMoreCommand when its last item appears, while HasMoreItems is true.
    /// </summary>
    public class InfiniteListView : ListView
    {
        public static readonly BindableProperty HasMoreItemsProperty =
            BindableProperty.Create(nameof(HasMoreItems), typeof(bool), typeof(InfiniteListView), false);

        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteListView));

        public bool HasMoreItems
        {
            get => (bool)GetValue(HasMoreItemsProperty);
            set => SetValue(HasMoreItemsProperty, value);
        }

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        public InfiniteListView()
        {
            ItemAppearing += OnItemAppearing;
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ItemsSource as IList;

            // The appearing item is compared by reference with the last element of the list. With
            // 20 items, only the object at index 19 triggers a load. An ItemsSource that is empty,
            // or is not an IList, never loads.
            if (items == null || items.Count == 0 || e.Item != items[items.Count - 1] || !HasMoreItems)
            {
                return;
            }

            // A null command or a false CanExecute skips the load. The command always receives
            // null as its parameter.
            if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
