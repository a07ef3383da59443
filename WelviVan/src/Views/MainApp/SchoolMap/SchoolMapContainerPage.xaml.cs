/*
 * Builds one tab for each building in App.BuildingData, each holding a map view whose view model
 * loads its map before the tab is made. OnAppearing fetches data through the container view model
 * and then builds the tabs. It skips that work once TabViewItems has entries. TabViewItems keeps
 * every built tab, while tabbedView shows either both tabs when there are exactly two buildings or
 * a single tab that UpdateSelection swaps. A custom title bar holds a "More" label that opens a
 * school selection page; the index it returns goes to UpdateSelection, and _currentSelection lets
 * that page open on the current choice.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.SchoolMap;
using WelviVan.Views.MainApp.SchoolSelection;
using Telerik.XamarinForms.Primitives;
using Acr.UserDialogs;

namespace WelviVan.Views.MainApp.SchoolMap
{
    public partial class SchoolMapContainerPage
    {
        /// <summary>
        /// Index into TabViewItems of the building now shown. UpdateSelection sets it, and it is
        /// passed to the selection page as that page's starting choice.
        /// </summary>
        int _currentSelection;

        /// <summary>
        /// Tabs follow App.BuildingData order, so a building index maps to the same position here.
        /// It can hold more tabs than tabbedView shows.
        /// </summary>
        public ObservableCollection<TabViewItem> TabViewItems { get; set; }

        /// <summary>
        /// Null when BindingContext is not a SchoolMapContainerViewModel; OnAppearing then does
        /// nothing.
        /// </summary>
        SchoolMapContainerViewModel CurrentViewModel => BindingContext as SchoolMapContainerViewModel;

        public SchoolMapContainerPage()
        {
            InitializeComponent();
            BindingContext = new SchoolMapContainerViewModel();
            TabViewItems = new ObservableCollection<TabViewItem>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (CurrentViewModel == null) return;

            try
            {
                // Tabs are built once, so later appearances, such as returning from the modal
                // selection page, stop here; the finally block still calls HideLoading.
                if (TabViewItems.Count > 0)
                    return;

                UserDialogs.Instance.ShowLoading();

                await CurrentViewModel.GetData();
                
                // SetupView starts only after GetData has completed.
                await SetupView();
            }
            catch(Exception ex)
            {
                // Errors from loading or setup end here, leaving any tabs already added in place.
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
           
        }

        /// <summary>
        /// Each map load is awaited before the next tab is made, so tab order matches
        /// App.BuildingData order.
        /// </summary>
        async Task SetupView()
        {
            foreach (BuildingDataCommon d in App.BuildingData)
            {
                var vm = new SchoolMapViewModel(){ Model = d };
                
                await vm.LoadSchoolMap();

                var myMapPage = new SchoolMapDocView(vm);

                var tabbedItem = new TabViewItem{ Content = myMapPage,
                Header = new TabViewHeaderItem()
                {
                    Text = d.SchoolName.ToUpper(),
                    ControlTemplate = (ControlTemplate)Application.Current.Resources["orangeControlTemplate"],
                    HeightRequest = 52,
                    FontSize = 14
                }
               };

                TabViewItems.Add(tabbedItem);
            }

            if (TabViewItems.Count == 2)
            {
                tabbedView.Items.Add(TabViewItems[0]);
                tabbedView.Items.Add(TabViewItems[1]);
            }

            if (TabViewItems.Count == 1)
            {
                tabbedView.Items.Add(TabViewItems[0]);
            }

            // For example, with three buildings TabViewItems holds three tabs, but only tab 0 is
            // shown; UpdateSelection below may then swap it for the selected one.
            if (TabViewItems.Count > 2)
            {
                tabbedView.Items.Add(TabViewItems[0]);
            }

            // App.SelectedBuilding must be a valid index into TabViewItems, because ElementAt
            // throws when it is out of range.
            UpdateSelection(App.SelectedBuilding);

            tabbedView.BindingContext = BindingContext;
        }

        void UpdateSelection(int x)
        {
            // Captured before any change, since this is the tab removed when the new selection is
            // not already shown.
            var t = tabbedView.SelectedItem;
            _currentSelection = x;
            var selected = TabViewItems.ElementAt(_currentSelection);
            // Swaps the shown tab rather than adding, so with more than two buildings the view
            // holds one tab at a time. With exactly two, both tabs are already shown, so the
            // chosen item is only selected.
            if (!tabbedView.Items.Contains(selected))
            {
                tabbedView.Items.Remove((TabViewItem)t);
                tabbedView.Items.Add(selected);
            }
            // Clearing first means assigning the same item again still counts as a change of
            // selection.
            tabbedView.SelectedItem = null;
            tabbedView.SelectedItem = selected;
        }


        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The given arguments are ignored; the base bar gets no student selection and an empty
            // title, and the custom title view below replaces it.
            base.ConfigureNavigationView(false, "");

            // A star column holds the title, and an auto-sized column on the right holds the
            // "More" label.
            Grid grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Auto }
                },
                VerticalOptions = LayoutOptions.Center
            };

            StackLayout sl = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };

            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };

            var studentPhoto = new Label
            { 
                Text = AppResources.School_Map,
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium"
            };

            var dropDown = new Label
            {
                Text = "More",
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            

            TapGestureRecognizer tapDropdownGesture = new TapGestureRecognizer();
            tapDropdownGesture.Tapped += (s, e) => {
                 // The selection page opens modally on the current index, and its callback applies
                 // the chosen index through UpdateSelection.
                 Navigation?.PushModalAsync(new SchoolSelectionPage(this, x =>
                {
                    UpdateSelection(x);
                }, _currentSelection));
            };
            dropDown.GestureRecognizers.Add(tapDropdownGesture);
            // With fewer than two buildings there is nothing to switch to, so the label is hidden.
            if (App.BuildingData.Count() < 2)
            {
                dropDown.IsVisible = false;
            }
            
            stackLayout.Children.Add(studentPhoto);
            sl.Children.Add(stackLayout);
            grid.Children.Add(sl,0,0);

            RelativeLayout relativeLayout = new RelativeLayout { };

            relativeLayout.Children.Add(dropDown, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(50), Constraint.Constant(50));

            grid.Children.Add(dropDown, 1,0);

            ContentView barView = new ContentView { HeightRequest = 44 };

            barView.Content = grid;

            // Installs the custom bar as this page's navigation title view.
            NavigationPage.SetTitleView(this, barView);
        }

        /// <summary>
        /// Runs the same modal selection flow as the "More" tap handler, starting from
        /// _currentSelection.
        /// </summary>
        void OnTappedCallback (object s, EventArgs e) 
        {
            Navigation?.PushModalAsync(new SchoolSelectionPage(this, x =>
            {
                UpdateSelection(x);
            }, _currentSelection));
        }
    }
}
