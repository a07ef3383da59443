/*
 * Builds one tab per building once the view model reports that building data has loaded, shows no
 * more than two of those tabs at a time, and lets a "More" label in the navigation bar open a
 * selection page that swaps in another tab. The constructor attaches its PropertyChanged handler
 * before running LoadSchoolInformationCommand, so a change raised while the command runs is still
 * caught. SetupView fills TabViewItems from App.BuildingData. UpdateSelection and the tap handler
 * share _currentSelection as the index of the chosen building.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.SchoolInformation;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.SchoolSelection;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Command = Xamarin.Forms.Command;
using Constraint = Xamarin.Forms.Constraint;
using Grid = Xamarin.Forms.Grid;
using Label = Xamarin.Forms.Label;
using RelativeLayout = Xamarin.Forms.RelativeLayout;
using StackLayout = Xamarin.Forms.StackLayout;

namespace WelviVan.Views.MainApp.SchoolInformation
{
    public partial class SchoolInformationPageContainer : BaseContentPage
    {
        /// <summary>
        /// Index into TabViewItems last passed to UpdateSelection; it is handed to
        /// SchoolSelectionPage as the current choice.
        /// </summary>
        private int _currentSelection;
        
        /// <summary>
        /// Holds a tab for every building in App.BuildingData order, including tabs not currently
        /// added to tabbedView.
        /// </summary>
        public ObservableCollection<TabViewItem> TabViewItems { get; set; }

        /// <summary>
        /// Yields null if BindingContext is ever set to another type.
        /// </summary>
        public SchoolInformationContainerViewModel CurrentViewModel => BindingContext as SchoolInformationContainerViewModel;

        public SchoolInformationPageContainer()
        {
            InitializeComponent();

            BindingContext = new SchoolInformationContainerViewModel(this);
            
            TabViewItems = new ObservableCollection<TabViewItem>();

            (BindingContext as SchoolInformationContainerViewModel).PropertyChanged +=
                (sender, eventargs) => 
                { 
                    // Acts only when IsBuildingDataLoaded changes and is now true.
                    if (eventargs.PropertyName == nameof(CurrentViewModel.IsBuildingDataLoaded) &&
                        CurrentViewModel.IsBuildingDataLoaded)
                    { 
                        // A non-empty TabViewItems means SetupView has already run, so a repeated
                        // true flag does not add duplicate tabs.
                        if (TabViewItems.Count > 0)
                            return;
                        
                        
                        SetupView();
                    }
                };

            (BindingContext as SchoolInformationContainerViewModel).LoadSchoolInformationCommand.Execute(null);
        }

        private void SetupView()
        {
            try
            {
                // Each building gets a SchoolInformationPage that is never navigated to; only its
                // Content and view model are reused in a tab.
                foreach (var building in App.BuildingData)
                {
                    var page = new SchoolInformationPage(building);

                    // The item and its header both bind to the page's view model. The header uses
                    // the "orangeControlTemplate" app resource, and the cast fails if that
                    // resource is missing or of another type.
                    var tabView = new TabViewItem()
                    {
                        IsSelected = page.CurrentViewModel.IsSelected,
                        BindingContext = page.CurrentViewModel,
                        Header = new TabViewHeaderItem
                        {
                            Text = page.CurrentViewModel.SchoolName.ToUpper(),
                            ControlTemplate = (ControlTemplate) Application.Current.Resources["orangeControlTemplate"],
                            IsSelected = page.CurrentViewModel.IsSelected,
                            BindingContext = page.CurrentViewModel, 
                            HeightRequest = 52,
                            FontSize = 14
                        },
                        Content = page.Content
                    };

                    TabViewItems.Add(tabView);
                }

                // With one or two buildings every tab is added. With more, only the first is
                // added, and UpdateSelection then replaces it. For example, with three buildings
                // and App.SelectedBuilding 2, tab 0 is swapped for tab 2.
                if (TabViewItems.Count == 2)
                {
                    tabbedView.Items.Add(TabViewItems[0]);
                    tabbedView.Items.Add(TabViewItems[1]);
                }

                if (TabViewItems.Count == 1)
                {
                    tabbedView.Items.Add(TabViewItems[0]);
                }

                if (TabViewItems.Count > 2)
                {
                    tabbedView.Items.Add(TabViewItems[0]);
                }

                // UpdateSelection swaps the chosen tab in for the selected one only when it is not
                // already shown, so with two buildings both tabs stay in the tab view.
                UpdateSelection(App.SelectedBuilding);

                // Gives the tab view the container view model rather than any per-building one.
                tabbedView.BindingContext = BindingContext;

            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Selects the tab for building x. When that tab is not already shown, it replaces whatever
        /// tab is currently selected. x indexes TabViewItems, which follows the order of
        /// App.BuildingData, so it must lie in 0..Count-1 or ElementAt throws.
        /// </summary>
        private void UpdateSelection(int x)
        {
            // Read before _currentSelection changes, so it is the tab that gets removed if a swap
            // is needed.
            var oldTabView = (TabViewItem)tabbedView.SelectedItem;
            _currentSelection = x;

            var newTabView = TabViewItems.ElementAt(_currentSelection);
            
            // With two buildings both tabs are present, so only the selection moves. With three,
            // if tab 0 is shown and x is 2, tab 0 is removed and tab 2 is added, still leaving one
            // tab.
            if (!tabbedView.Items.Contains(newTabView))
            {
                tabbedView.Items.Remove(oldTabView);
                tabbedView.Items.Add(newTabView);
            }
            
            // Clearing first means the final assignment is always a change from null, even when
            // newTabView was already selected.
            tabbedView.SelectedItem = null;
            tabbedView.SelectedItem = newTabView;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The arguments are ignored. The base is configured with no student selection and an
            // empty title, and a custom title view is built below.
            base.ConfigureNavigationView(false, "");
            
            // The star column takes the page title, and the auto column holds the "More" label at
            // the right.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition{Width = GridLength.Star},
                    new ColumnDefinition{Width = GridLength.Auto}
                },
                VerticalOptions = LayoutOptions.Center
            };
            
            var termSelectionsLayoutActivities = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };

            var termSelectionsLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };

            var school2 = new Label();
            school2.Text = AppResources.School_information;
            school2.TextColor = Color.White;
            school2.FontSize = Styles.ToolBarFontSize;
            school2.FontFamily = "Roboto-Medium";

            var name = new Label();
            name.Text = "More";
            name.TextColor = Color.White;
            name.FontSize = Styles.ToolBarFontSize;
            name.FontFamily = "Roboto-Medium";
            name.HorizontalOptions = LayoutOptions.EndAndExpand;
            name.VerticalOptions = LayoutOptions.CenterAndExpand;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                // Opens the selection page modally with the current index. Its callback passes the
                // chosen index to UpdateSelection, which must be a valid TabViewItems index.
                Navigation?.PushModalAsync(new SchoolSelectionPage(this, (x) =>
                {
                    UpdateSelection(x);
                }, _currentSelection));
            };
            name.GestureRecognizers.Add(tapGestureRecognizer);

            // With fewer than two buildings there is nothing to choose, so "More" is hidden.
            if (App.BuildingData.Count() < 2)
                name.IsVisible = false;

            termSelectionsLayout.Children.Add(school2);
            termSelectionsLayoutActivities.Children.Add(termSelectionsLayout);

            grid.Children.Add(termSelectionsLayoutActivities, 0, 0);
            var rl = new RelativeLayout();
            
                        
            rl.Children.Add(name, 
                Constraint.Constant(0),
                            Constraint.Constant(0),
                            Constraint.Constant(50),
                            Constraint.Constant(50)
                        );

            // The "More" label ends up in the grid's second column.
            grid.Children.Add(name, 1, 0);

            var stackContainer = new ContentView()
            {
                HeightRequest = 44
            };
            
            stackContainer.Content = grid;

            // Sets the 44-high container holding the grid as this page's navigation bar title
            // view.
            NavigationPage.SetTitleView(this, stackContainer);
        }
    }
}
