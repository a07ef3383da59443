/*
 * Shows a school's teachers as tabs, with one tab per entry in App.BuildingData. The constructor
 * creates the view model and listens for IsBuildingDataLoaded before running the load command.
 * Once the data is loaded, SetupView builds every tab but places at most two in the tab control.
 * UpdateSelection then swaps in and selects the chosen school's tab. The title bar's "More" label
 * opens SchoolSelectionPage, whose callback reaches UpdateSelection again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Teachers;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.SchoolSelection;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Teachers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeachersView : BaseContentPage
	{
        /// <summary>
        /// The "as" cast yields null when BindingContext is not a TeachersCollectionViewModel,
        /// which is why OnAppearing checks it.
        /// </summary>
        public TeachersCollectionViewModel CurrentViewModel 
        {
            get => BindingContext as TeachersCollectionViewModel;
        }

        /// <summary>
        /// Holds a tab for every school, including ones not placed in tabbedView, in
        /// App.BuildingData order; UpdateSelection indexes into it by that order.
        /// </summary>
        public ObservableCollection<TabViewItem> TabViewItems { get; set; }

        public RadTabView GetTabView
        {
            get => tabbedView;
        }

        /// <summary>
        /// Index into TabViewItems of the school last chosen; it is handed to SchoolSelectionPage
        /// as the current choice.
        /// </summary>
        private int _currentSelection = 0;

        public TeachersView()
        {
            InitializeComponent();

            TabViewItems = new ObservableCollection<TabViewItem>();

            BindingContext = new TeachersCollectionViewModel(this);

            // The TabViewItems.Count guard keeps a repeated true notification from building the
            // tabs a second time.
            CurrentViewModel.PropertyChanged += (sender, eventargs) => 
            {
                if (eventargs.PropertyName == nameof(CurrentViewModel.IsBuildingDataLoaded))
                {
                    if (CurrentViewModel.IsBuildingDataLoaded == true)
                    {
                        if (TabViewItems.Count > 0)
                        {
                            return;
                        }
                        SetupView();
                    }
                }
            };

            // The handler is attached before this runs so the loaded notification is not missed.
            CurrentViewModel.LoadSchoolInformationCommand.Execute(null);
        }

        private void SetupView()
        {
            foreach (var item in App.BuildingData)
            {
                // Only this list view's view model and its Content are used; the Content is moved
                // into the tab.
                TeachersListView teachersView = new TeachersListView(this, item);

                var viewItem = new TabViewItem
                {
                    IsSelected = teachersView.CurrentViewModel.IsSelected,
                    BindingContext = teachersView.CurrentViewModel
                };

                var headerItem = new TabViewHeaderItem
                {
                    Text = teachersView.CurrentViewModel.SchoolName.ToUpper(),
                    ControlTemplate = (ControlTemplate)Application.Current.Resources["orangeControlTemplate"],
                    IsSelected = teachersView.CurrentViewModel.IsSelected,
                    BindingContext = teachersView.CurrentViewModel,
                    HeightRequest = 52,
                    FontSize = 14,
                };

                viewItem.Header = headerItem;
                viewItem.Content = teachersView.Content;

                // ViewModelCollection and TabViewItems are filled in step, so both keep the same
                // order.
                CurrentViewModel.ViewModelCollection.Add(teachersView.CurrentViewModel);
                TabViewItems.Add(viewItem);
            }

            // With two schools both tabs are shown; with three or more only the first is, and the
            // rest are reached through "More".
            if (TabViewItems.Count == 2)
            {
                tabbedView.Items.Add(TabViewItems[0]);
                tabbedView.Items.Add(TabViewItems[1]);
            }

            if (TabViewItems.Count == 1)
            {
                tabbedView.Items.Add(TabViewItems[0]);
            }

            if  (TabViewItems.Count > 2)
            {
                tabbedView.Items.Add(TabViewItems[0]);   
            }

            // Selects the stored building's tab, swapping it in when it was not among those just
            // added.
            UpdateSelection(App.SelectedBuilding);

            tabbedView.BindingContext = BindingContext;

            // Find compares by reference, matching the selected tab's BindingContext to the view
            // model it was built from, and flags it IsSelected.
            CurrentViewModel.ViewModelCollection.Find(t => t == (tabbedView.SelectedItem as TabViewItem).BindingContext).IsSelected = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (CurrentViewModel != null)
            {
                // Refreshed on every appearance so the view model pushes pages on this page's
                // current navigation stack.
                CurrentViewModel.Navigation = Navigation;
            }
        }

        /// <summary>
        /// If the chosen school's tab is not shown, the tab selected before the call is removed and
        /// the chosen tab is appended in its place. The tab count therefore stays the same, and the
        /// new tab becomes the last one. A tab that is already shown is only selected.
        /// </summary>
        private void UpdateSelection(int x)
        {
            // Captured before anything changes because it names the tab to remove in the swap.
            var pervious = tabbedView.SelectedItem;

            _currentSelection = x;

            var newSelection = TabViewItems.ElementAt(_currentSelection);

            if (!tabbedView.Items.Contains(newSelection))
            {
                tabbedView.Items.Remove((TabViewItem)pervious);
                tabbedView.Items.Add(newSelection);
            }
            // Clearing first means assigning newSelection is a real change even when that tab was
            // already selected.
            tabbedView.SelectedItem = null;
            tabbedView.SelectedItem = newSelection;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The arguments are ignored; the title comes from the custom title view built below
            // instead.
            base.ConfigureNavigationView(false, "");

            // The star column holds the title and takes the free width; the auto column sizes to
            // the "More" label at the right.
            var titleView = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Auto
                    }
                }
            };

            titleView.VerticalOptions = LayoutOptions.Center;

            var titleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
            };

            var studentSelectionStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
            };

            var titleLabel = new Label
            {
                Text = AppResources.School_Teachers,
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium"
            };

            var moreLabel = new Label
            {
                Text = "More",
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var moreTapGesture = new TapGestureRecognizer();
            // The modal page receives the current index and a callback; the index chosen there is
            // passed to UpdateSelection.
            moreTapGesture.Tapped += (s, e) =>
            {
                Navigation?.PushModalAsync(new SchoolSelectionPage(this, (x) =>
                {
                    UpdateSelection(x);
                }, _currentSelection));
            };
            moreLabel.GestureRecognizers.Add(moreTapGesture);

            // With fewer than two schools there is nothing to switch to, so "More" is hidden.
            if (App.BuildingData.Count() < 2)
            {
                moreLabel.IsVisible = false;
            }

            studentSelectionStack.Children.Add(titleLabel);

            titleStack.Children.Add(studentSelectionStack);

            titleView.Children.Add(titleStack, 0, 0);

            var relative = new RelativeLayout();

            relative.Children.Add(moreLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(50), Constraint.Constant(50));

            // Placing the label in the auto column keeps it at the right edge of the title bar.
            titleView.Children.Add(moreLabel, 1, 0);

            // A fixed 44-unit height sets the size of the navigation title area.
            var content = new ContentView
            {
                Content = titleView,
                HeightRequest = 44
            };

            NavigationPage.SetTitleView(this, content);
        }
	}
}
