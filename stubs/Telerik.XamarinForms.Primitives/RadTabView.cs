// Stand-in for Telerik UI for Xamarin (not served here): RadTabView, a header strip of templated tab headers above the selected tab's content.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadTabView : ContentView
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadTabView), null,
                propertyChanged: (b, o, n) => ((RadTabView)b).ShowSelected());

        readonly ContentView headerHost = new ContentView();
        readonly ContentView contentHost = new ContentView();
        TabViewHeader header;

        public RadTabView()
        {
            Items.CollectionChanged += OnItemsChanged;
            Header = new TabViewHeader();
            Content = new StackLayout { Spacing = 0, Children = { headerHost, contentHost } };
        }

        public ObservableCollection<TabViewItem> Items { get; } = new ObservableCollection<TabViewItem>();

        public TabViewHeader Header
        {
            get => header;
            set
            {
                header = value;
                headerHost.Content = header;
                FillHeader();
            }
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// A removed selected tab gives way to the first tab left; with nothing selected the first
        /// tab added (or one added already marked selected) is selected.
        /// </summary>
        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TabViewItem item in e.OldItems ?? new TabViewItem[0])
            {
                item.Owner = null;
            }
            foreach (TabViewItem item in e.NewItems ?? new TabViewItem[0])
            {
                item.Owner = this;
            }
            FillHeader();
            if (SelectedItem is TabViewItem selected && !Items.Contains(selected))
            {
                SelectedItem = Items.FirstOrDefault();
            }
            else if (SelectedItem == null || e.NewItems?.Cast<TabViewItem>().FirstOrDefault(i => i.IsSelected) != null)
            {
                SelectedItem = Items.FirstOrDefault(i => i.IsSelected) ?? Items.FirstOrDefault();
            }
        }

        void FillHeader()
        {
            if (header == null)
            {
                return;
            }
            var strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            // Only items given a Header object get a tab in this stub, so an item with just
            // HeaderText shows none, whereas Telerik's TabViewItem builds its header from
            // HeaderText.
            foreach (TabViewItem item in Items.Where(i => i.Header != null))
            {
                strip.Children.Add(item.Header);
            }
            header.Content = strip;
        }

        void ShowSelected()
        {
            var selected = SelectedItem as TabViewItem;
            foreach (TabViewItem item in Items)
            {
                item.IsSelected = item == selected;
            }
            if (selected?.BindingContext != null)
            {
                contentHost.BindingContext = selected.BindingContext;
            }
            else
            {
                contentHost.ClearValue(BindingContextProperty);
            }
            contentHost.Content = selected?.Content;
        }
    }

    public class TabViewHeader : ContentView
    {
    }

    public class TabViewItem : BindableObject
    {
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false,
                propertyChanged: (b, o, n) => ((TabViewItem)b).OnIsSelectedChanged());

        TabViewHeaderItem header;
        string headerText;

        internal RadTabView Owner;

        public View Content { get; set; }

        public TabViewHeaderItem Header
        {
            get => header;
            set
            {
                header = value;
                header.IsSelected = IsSelected;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Owner.SelectedItem = this;
                header.GestureRecognizers.Add(tap);
            }
        }

        public string HeaderText
        {
            get => headerText;
            set
            {
                headerText = value;
                if (header != null)
                {
                    header.Text = value;
                }
            }
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        void OnIsSelectedChanged()
        {
            if (header != null)
            {
                header.IsSelected = IsSelected;
            }
            if (IsSelected && Owner != null)
            {
                Owner.SelectedItem = this;
            }
        }
    }

    public class TabViewHeaderItem : TemplatedView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem), null);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TabViewHeaderItem), 14d);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
    }
}
