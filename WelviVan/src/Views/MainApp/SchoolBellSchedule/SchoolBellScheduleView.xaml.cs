/*
 * Shows bell schedules for the school buildings in `App.BuildingData` as tabs, one per building,
 * each holding a `SchoolBellDocView` backed by its own `SchoolBellScheduleViewModel`. On first
 * appearance the container view model loads its data, and then `SetupView` builds every tab into
 * `TabViewItems`. Only one or two of those tabs are placed in the tabbed view. The "More" label in
 * the navigation bar opens `SchoolSelectionPage`, whose callback passes a building index to
 * `UpdateSelection`, which swaps that building's tab into view.
 */
using Acr.UserDialogs;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.SchoolBellSchedule;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.SchoolSelection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.SchoolBellSchedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolBellScheduleView : BaseContentPage
    {
        /// <summary>
        /// Holds every built tab in `App.BuildingData` order, so an index here matches the building
        /// index used by `App.SelectedBuilding` and the selection page. A non-empty list also marks
        /// the tabs as already built.
        /// </summary>
        public ObservableCollection<TabViewItem> TabViewItems { get; set; }
        /// <summary>
        /// Index into `TabViewItems` of the last selected tab, handed to `SchoolSelectionPage` as
        /// its starting selection.
        /// </summary>
        private int _currentSelection;
        /// <summary>
        /// Null when the binding context is not a `SchoolBellContainerViewModel`, in which case
        /// `OnAppearing` loads nothing.
        /// </summary>
        private SchoolBellContainerViewModel CurrentViewModel => this.BindingContext as SchoolBellContainerViewModel;

        public SchoolBellScheduleView()
        {
            this.InitializeComponent();

            this.BindingContext = new SchoolBellContainerViewModel();

            this.TabViewItems = new ObservableCollection<TabViewItem>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (this.CurrentViewModel != null)
            {
                try
                {
                    // `OnAppearing` runs again whenever the page reappears, so existing tabs stop
                    // a second load and a duplicate set of tabs.
                    if (this.TabViewItems.Count > 0)
                    {
                        return;
                    }
                    UserDialogs.Instance.ShowLoading();

                    // Awaited so the tabs are built only after the load has finished.
                    await this.CurrentViewModel.GetData();
                    this.SetupView();
                }
                catch (Exception)
                {
                    // A failed load is swallowed, which leaves `TabViewItems` empty so the next
                    // appearance tries again.
                    UserDialogs.Instance.HideLoading();
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        private void SetupView()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();

                foreach (var item in App.BuildingData)
                {
                    var viewModel = new SchoolBellScheduleViewModel()
                    {
                        Model = item
                    };
                    // The load is started but not awaited, so the doc view receives its view model
                    // while loading may still be running.
                    viewModel.LoadData().ConfigureAwait(false);

                    var docView = new SchoolBellDocView(viewModel);

                    var tabItem = new TabViewItem
                    {
                        Content = docView,
                        Header = new TabViewHeaderItem()
                        {
                            Text = item.SchoolName.ToUpper(),
                            ControlTemplate = (ControlTemplate)Application.Current.Resources["orangeControlTemplate"],
                            HeightRequest = 52,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            FontSize = 14.0
                        }
                    };
                    this.TabViewItems.Add(tabItem);
                }

                // Two buildings show both tabs and one shows its only tab. With three or more,
                // only the first is added, and the rest are reached through "More".
                if (this.TabViewItems.Count == 2)
                {      
                    this.tabbedView.Items.Add(this.TabViewItems[0]);
                    this.tabbedView.Items.Add(this.TabViewItems[1]);
                }

                if (this.TabViewItems.Count == 1)
                {
                    this.tabbedView.Items.Add(this.TabViewItems[0]);
                }

                if (this.TabViewItems.Count > 2)
                {
                    this.tabbedView.Items.Add(this.TabViewItems[0]);
                }
                // For example, with three buildings and `SelectedBuilding` 2, tab 2 is not shown,
                // so the selected first tab is replaced by it. An out-of-range index throws from
                // `ElementAt` and is caught below.
                this.UpdateSelection(App.SelectedBuilding);
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Removes the currently selected tab and adds the chosen one, unless the chosen tab is
        /// already shown, in which case it is only selected.
        /// </summary>
        void UpdateSelection(int x)
        {
            // Read before any change so the tab being replaced is still known.
            var previousSelection = tabbedView.SelectedItem;
            _currentSelection = x;
            var selected = this.TabViewItems.ElementAt(_currentSelection);
            if (!this.tabbedView.Items.Contains(selected))
            {
                // Replacing rather than only adding keeps the number of visible tabs unchanged.
                this.tabbedView.Items.Remove((TabViewItem)previousSelection);
                this.tabbedView.Items.Add(selected);
            }
            // Clearing first forces a property change even when `selected` is already the selected
            // item.
            this.tabbedView.SelectedItem = null;
            this.tabbedView.SelectedItem = selected;
        }

        /// <summary>
        /// Ignores both arguments and passes no student selection and an empty title to the base,
        /// then supplies its own title view with the bell schedule title and a "More" label.
        /// </summary>
        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            base.ConfigureNavigationView(false, "");

            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                VerticalOptions = LayoutOptions.Center,
            };

            var container = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
            };

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };

            Label lblTitle = new Label()
            {
                Text = AppResources.Bell_Schedule,
                TextColor = Color.White,
                FontSize = Helpers.Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium"
            };

            Label moreButton = new Label()
            {
                Text = "More",
                TextColor = Color.White,
                FontSize = Helpers.Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += (s, e) =>
            {
                // The callback gets the index chosen on the modal page and routes it through
                // `UpdateSelection`, the same path used for the initial selection.
                Navigation?.PushModalAsync(new SchoolSelectionPage(this, (x) =>
                {
                    this.UpdateSelection(x);
                }, _currentSelection));
            };
            moreButton.GestureRecognizers.Add(tgr);

            // With fewer than two buildings there is nothing else to pick, so "More" is hidden.
            if (App.BuildingData.Count() < 2)
            {
                moreButton.IsVisible = false;
            }

            stack.Children.Add(lblTitle);

            container.Children.Add(stack);

            grid.Children.Add(container, 0, 0);

            var relativeLayout = new RelativeLayout();
            relativeLayout.Children.Add(moreButton, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(50), Constraint.Constant(50));

            grid.Children.Add(moreButton, 1, 0);

            ContentView stackLayout = new ContentView
            {
                HeightRequest = 44
            };
            stackLayout.Content = grid;
            // The 44-unit-high `ContentView` wrapping the grid replaces the navigation bar's
            // default title.
            NavigationPage.SetTitleView(this, stackLayout);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
