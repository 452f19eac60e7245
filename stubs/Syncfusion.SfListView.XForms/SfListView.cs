// Stand-in for Syncfusion's SfListView (not served here): a plain Forms view that builds a view per
// item from its template between the header and the footer, filters and groups them through its DataSource (a touch on a group's header
// shows or hides its items), selects and raises ItemTapped when an item is touched, and, for the
// swipe that a phone makes with a finger, shows a handle that opens the item's swipe view.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.DataSource;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// Builds a plain stack of rows and rebuilds all of it on every change of source, filter,
    /// template or selection, with no virtualizing; unlike Syncfusion's SfListView, ItemSize,
    /// ItemSpacing, LayoutManager, SelectionMode and SelectionBackgroundColor are stored but never
    /// applied, so even SelectionMode.None still selects an item on a tap.
    /// </summary>
    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }

    public abstract class LayoutBase : BindableObject
    {
    }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 1;
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    public class SwipeStartedEventArgs : EventArgs
    {
        public int ItemIndex { get; set; }
        public object ItemData { get; set; }
        public bool Cancel { get; set; }
    }

    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);

        readonly StackLayout _rows = new StackLayout();
        DataTemplate _itemTemplate;
        DataSource.DataSource _dataSource;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SwipeStartedEventArgs> SwipeStarted;

        public SfListView()
        {
            Content = _rows;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => _itemTemplate;
            set { _itemTemplate = value; Refresh(); }
        }

        public DataSource.DataSource DataSource
        {
            get => _dataSource;
            set
            {
                if (_dataSource != null) _dataSource.FilterChanged -= OnFilterChanged;
                _dataSource = value;
                if (_dataSource != null) _dataSource.FilterChanged += OnFilterChanged;
                Refresh();
            }
        }

        public DataTemplate SelectedItemTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate FooterTemplate { get; set; }
        public DataTemplate GroupHeaderTemplate { get; set; }
        public double GroupHeaderSize { get; set; }
        public bool AllowGroupExpandCollapse { get; set; }
        public DataTemplate RightSwipeTemplate { get; set; }
        public LayoutBase LayoutManager { get; set; }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        public double ItemSize { get; set; }
        public Thickness ItemSpacing { get; set; }
        public bool AllowSwiping { get; set; }
        public double SwipeThreshold { get; set; }
        public double SwipeOffset { get; set; }
        public Color SelectionBackgroundColor { get; set; }

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null) oldItems.CollectionChanged -= OnCollectionChanged;
            if (newItems != null) newItems.CollectionChanged += OnCollectionChanged;
            Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        void OnFilterChanged(object sender, EventArgs e) => Refresh();

        /// <summary>
        /// A group's header, then one row an item: its view, then the swipe handle and, once
        /// swiped, the swipe view.
        /// </summary>
        void Refresh()
        {
            _rows.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null) return;
            // The header and the footer take the list's binding context.
            if (HeaderTemplate != null) _rows.Children.Add((View)HeaderTemplate.CreateContent());
            var all = ItemsSource.Cast<object>().ToList();
            foreach (var group in (DataSource ?? new DataSource.DataSource()).Apply(all))
            {
                var groupRows = new StackLayout();
                if (group.Key != null && GroupHeaderTemplate != null)
                {
                    var header = new ContentView { Content = (View)GroupHeaderTemplate.CreateContent(), BindingContext = group };
                    if (AllowGroupExpandCollapse)
                        header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => groupRows.IsVisible = group.IsExpand = !group.IsExpand) });
                    _rows.Children.Add(header);
                }
                foreach (var item in group.Items)
                    groupRows.Children.Add(CreateRow(item, all.IndexOf(item)));
                _rows.Children.Add(groupRows);
            }
            if (FooterTemplate != null) _rows.Children.Add((View)FooterTemplate.CreateContent());
        }

        View CreateRow(object item, int index)
        {
            var shown = SelectedItemTemplate != null && Equals(item, SelectedItem) ? SelectedItemTemplate : ItemTemplate;
            var template = shown is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : shown;
            var content = template.CreateContent();
            var itemView = new ContentView { Content = content as View ?? ((ViewCell)content).View, BindingContext = item };
            itemView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    SelectedItem = item;
                    if (SelectedItemTemplate != null) Refresh();
                    ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
                })
            });
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { itemView } };
            if (AllowSwiping && RightSwipeTemplate != null)
            {
                var handle = new Label { Text = "⇠" };
                handle.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Swipe(row, item, index)) });
                row.Children.Add(handle);
            }
            return row;
        }

        /// <summary>
        /// A tap on the handle stands for the swipe, so SwipeThreshold and SwipeOffset are ignored,
        /// unlike Syncfusion, where the swipe follows the finger's drag.
        /// </summary>
        void Swipe(StackLayout row, object item, int index)
        {
            var args = new SwipeStartedEventArgs { ItemIndex = index, ItemData = item };
            SwipeStarted?.Invoke(this, args);
            if (args.Cancel) return;
            ResetSwipe(false);
            row.Children.Add(new ContentView { Content = (View)RightSwipeTemplate.CreateContent(), BindingContext = item, StyleId = "swipe" });
        }

        /// <summary>
        /// The animate argument is ignored and the swipe view is removed at once, unlike
        /// Syncfusion, whose ResetSwipe can animate the item back into place.
        /// </summary>
        public void ResetSwipe(bool animate)
        {
            foreach (var group in _rows.Children.OfType<StackLayout>())
                foreach (var row in group.Children.OfType<StackLayout>())
                    if (row.Children.Count > 2)
                        row.Children.RemoveAt(2);
        }
    }
}
