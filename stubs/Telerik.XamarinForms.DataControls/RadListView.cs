// Stand-in for Telerik UI for Xamarin (not served here): RadListView, rows made from ItemTemplate, grouped, tappable and swipeable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    public class RadListView : ListView.RadListView
    {
    }
}

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>
    /// The whole list; Telerik.XamarinForms.DataControls.RadListView only renames it, so code that
    /// imports just this namespace can name the list too.
    /// </summary>
    public class RadListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null,
            (list, oldValue, newValue) =>
            {
                if (oldValue is INotifyCollectionChanged oldCollection)
                {
                    oldCollection.CollectionChanged -= list.OnCollectionChanged;
                }
                if (newValue is INotifyCollectionChanged newCollection)
                {
                    newCollection.CollectionChanged += list.OnCollectionChanged;
                }
                list.Rebuild();
            });

        public static readonly BindableProperty SelectedItemProperty = Create(nameof(SelectedItem), typeof(object), null,
            (list, oldValue, newValue) => list.SelectionChanged?.Invoke(list,
                newValue == null ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldValue)
                : oldValue == null ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newValue)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newValue, oldValue)));

        public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null, Rebuild);
        public static readonly BindableProperty HeaderTemplateProperty = Create(nameof(HeaderTemplate), typeof(DataTemplate), null, Rebuild);
        public static readonly BindableProperty ItemSwipeContentTemplateProperty = Create(nameof(ItemSwipeContentTemplate), typeof(DataTemplate), null, null);
        public static readonly BindableProperty LayoutDefinitionProperty = Create(nameof(LayoutDefinition), typeof(ListViewLayoutBase), null, Rebuild);
        /// <summary>
        /// Selection only ever sets SelectedItem, so Multiple behaves like Single here; Telerik's
        /// list keeps every chosen item in SelectedItems when SelectionMode is Multiple.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single, null);
        public static readonly BindableProperty IsItemSwipeEnabledProperty = Create(nameof(IsItemSwipeEnabled), typeof(bool), false, Rebuild);
        public static readonly BindableProperty SwipeOffsetProperty = Create(nameof(SwipeOffset), typeof(Thickness), default(Thickness), null);
        /// <summary>
        /// SwipeThreshold is stored but read nowhere here, so any swipe opens the row; in Telerik's
        /// list a swipe shorter than SwipeThreshold does not complete.
        /// </summary>
        public static readonly BindableProperty SwipeThresholdProperty = Create(nameof(SwipeThreshold), typeof(double), 0d, null);

        ContentView swipedRow;
        View swipedView;

        public RadListView()
        {
            GroupDescriptors.CollectionChanged += OnCollectionChanged;
        }

        public event NotifyCollectionChangedEventHandler SelectionChanged;

        public event EventHandler<ItemSwipeCompletedEventArgs> ItemSwipeCompleted;

        public ObservableCollection<GroupDescriptorBase> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptorBase>();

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
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        public DataTemplate ItemSwipeContentTemplate
        {
            get => (DataTemplate)GetValue(ItemSwipeContentTemplateProperty);
            set => SetValue(ItemSwipeContentTemplateProperty, value);
        }

        public ListViewLayoutBase LayoutDefinition
        {
            get => (ListViewLayoutBase)GetValue(LayoutDefinitionProperty);
            set => SetValue(LayoutDefinitionProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public bool IsItemSwipeEnabled
        {
            get => (bool)GetValue(IsItemSwipeEnabledProperty);
            set => SetValue(IsItemSwipeEnabledProperty, value);
        }

        public Thickness SwipeOffset
        {
            get => (Thickness)GetValue(SwipeOffsetProperty);
            set => SetValue(SwipeOffsetProperty, value);
        }

        public double SwipeThreshold
        {
            get => (double)GetValue(SwipeThresholdProperty);
            set => SetValue(SwipeThresholdProperty, value);
        }

        /// <summary>
        /// Closes the swiped row, hiding its swipe content again.
        /// </summary>
        public void EndItemSwipe(bool isAnimated)
        {
            if (swipedRow != null)
            {
                swipedRow.Content = swipedView;
                swipedRow = null;
            }
        }

        static BindableProperty Create(string name, Type type, object defaultValue, Action<RadListView, object, object> changed) =>
            BindableProperty.Create(name, type, typeof(RadListView), defaultValue,
                propertyChanged: changed == null ? null : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => changed((RadListView)b, o, n)));

        static void Rebuild(RadListView list, object oldValue, object newValue) => list.Rebuild();

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// With a group descriptor the items are grouped by its key, the groups ordered by key,
        /// and each group gets a HeaderTemplate row bound to its first item; without one the
        /// HeaderTemplate heads the whole list.
        /// </summary>
        void Rebuild()
        {
            // Every item gets its row at once, on each change; Telerik's list creates rows only as
            // they scroll into view.
            var rows = new StackLayout { Spacing = 0 };
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            // Only the first DelegateGroupDescriptor counts; Telerik's list nests a further level
            // of groups for each further descriptor.
            var descriptor = GroupDescriptors.OfType<DelegateGroupDescriptor>().FirstOrDefault();
            if (descriptor == null)
            {
                if (HeaderTemplate != null)
                {
                    rows.Children.Add((View)HeaderTemplate.CreateContent());
                }
                foreach (object item in items)
                {
                    rows.Children.Add(CreateRow(item));
                }
            }
            else
            {
                var groups = items.GroupBy(descriptor.KeyExtractor);
                groups = descriptor.SortOrder == SortOrder.Descending
                    ? groups.OrderByDescending(g => g.Key, Comparer<object>.Default)
                    : groups.OrderBy(g => g.Key, Comparer<object>.Default);
                foreach (var group in groups)
                {
                    // Here each group repeats HeaderTemplate, bound to the group's first item; in
                    // Telerik's list HeaderTemplate heads the whole list once, and group headers
                    // come from GroupHeaderTemplate, bound to a group context.
                    if (HeaderTemplate != null)
                    {
                        var header = (View)HeaderTemplate.CreateContent();
                        header.BindingContext = group.First();
                        rows.Children.Add(header);
                    }
                    foreach (object item in group)
                    {
                        rows.Children.Add(CreateRow(item));
                    }
                }
            }
            swipedRow = null;
            Content = new ScrollView { Content = rows };
        }

        View CreateRow(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            object cell = template?.CreateContent();
            var view = (cell as ListViewTemplateCell)?.View ?? cell as View;
            var row = new ContentView { Content = view, BindingContext = item };
            if (LayoutDefinition is ListViewLinearLayout linear && linear.ItemLength > 0)
            {
                row.HeightRequest = linear.ItemLength;
            }

            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (SelectionMode != SelectionMode.None)
                {
                    SelectedItem = item;
                }
            };
            row.GestureRecognizers.Add(tap);

            if (IsItemSwipeEnabled)
            {
                var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Left | SwipeDirection.Right };
                swipe.Swiped += (s, e) => OnSwiped(row, view, item);
                row.GestureRecognizers.Add(swipe);
            }
            return row;
        }

        /// <summary>
        /// A swipe opens the row by the left swipe offset, showing the swipe content beside the
        /// item until EndItemSwipe.
        /// </summary>
        void OnSwiped(ContentView row, View view, object item)
        {
            EndItemSwipe(false);
            if (ItemSwipeContentTemplate != null)
            {
                var swipeContent = (View)ItemSwipeContentTemplate.CreateContent();
                swipeContent.BindingContext = item;
                swipedRow = row;
                swipedView = view;
                row.Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Children = { swipeContent, view } };
            }
            // Offset is always the left SwipeOffset, whichever way the row was swiped; Telerik
            // reports how far the item was actually swiped.
            ItemSwipeCompleted?.Invoke(this, new ItemSwipeCompletedEventArgs(item, SwipeOffset.Left));
        }
    }

    public abstract class ListViewLayoutBase : BindableObject
    {
    }

    public class ListViewLinearLayout : ListViewLayoutBase
    {
        public double ItemLength { get; set; }
    }

    public class ListViewTemplateCell : BindableObject
    {
        public View View { get; set; }
    }

    public class ItemSwipeCompletedEventArgs : EventArgs
    {
        public ItemSwipeCompletedEventArgs(object item, double offset)
        {
            Item = item;
            Offset = offset;
        }

        public object Item { get; }

        public double Offset { get; }
    }

    public abstract class GroupDescriptorBase
    {
    }

    public class DelegateGroupDescriptor : GroupDescriptorBase
    {
        public Func<object, object> KeyExtractor { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}

namespace Telerik.XamarinForms.DataControls.ListView.Commands
{
    /// <summary>
    /// The app only imports this namespace; this type gives it a place to exist.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Telerik.XamarinForms.DataControls.Calendar
{
    /// <summary>
    /// The app only imports this namespace; this type gives it a place to exist.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
