/*
 * Builds a page of per-building link tabs and a custom navigation title with a "More" label that
 * opens a school selection page. The constructor creates the view model and listens for it to
 * report that link data is loaded, while OnAppearing runs the view model's links command each time
 * the page shows. On the first load, SetupView builds one tab per building, puts at most two of
 * them into the tab view, and selects the app's current building through UpdateSelection. Tapping
 * "More" opens the selection page modally, and its callback also goes through UpdateSelection,
 * which swaps in the chosen tab if it is not already displayed. _currentSelection holds the last
 * chosen index and is handed to the selection page as its start value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.QuickLinks;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.SchoolSelection;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.QuickLinks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickLinkViewContainer : BaseContentPage
    {
        /// <summary>
        /// Holds every building's tab in App.BuildingData order, while tabbedView shows only a
        /// subset of them.
        /// </summary>
        public ObservableCollection<TabViewItem> TabViewItems { get; set; }

        public QuickLinksContainerViewModel CurrentViewModel => BindingContext as QuickLinksContainerViewModel;

        /// <summary>
        /// Index into TabViewItems of the tab last selected.
        /// </summary>
        private int _currentSelection;
        public QuickLinkViewContainer()
        {
            InitializeComponent();

            TabViewItems = new ObservableCollection<TabViewItem>();

            //Initialize ViewModel for this pageContext for all children

            BindingContext = new QuickLinksContainerViewModel(this);

            // Runs on every property change of the view model but acts only when
            // IsQuickLinksDataLoaded has changed and is true.
            CurrentViewModel.PropertyChanged += (sender, eventargs) =>
            {
                if(eventargs.PropertyName == "IsQuickLinksDataLoaded"
                && CurrentViewModel.IsQuickLinksDataLoaded
                && CurrentViewModel != null)
                {
                    try
                    {
                        // Tabs are built only once, so a later load that raises the flag again
                        // does not add duplicate tabs; finally still calls HideLoading on this
                        // early return.
                        if( TabViewItems.Count > 0)
                        {
                            return;
                        }

                        // The loading indicator stays up while the tabs are built, and finally
                        // hides it whether SetupView finishes or throws.
                        UserDialogs.Instance.ShowLoading();
                        //Setup tab view item
                        SetupView();
                    }
                    catch (System.Exception)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CurrentViewModel?.QuickLinksCommand.Execute(null);
        }

        /// <summary>
        /// Each QuicLinkView is created to supply a view model and content; the tab item and its
        /// header both bind to that same view model and copy its IsSelected value at creation.
        /// </summary>
        private void SetupView()
        {
            foreach (BuildingDataCommon building in App.BuildingData)
            {
                QuicLinkView QuicLinkView = new QuicLinkView(building);

                TabViewItem tabViewItem = new TabViewItem
                {
                    IsSelected = QuicLinkView.CurrentViewModel.IsSelected,
                    BindingContext = QuicLinkView.CurrentViewModel
                };

                var tabHeader = new TabViewHeaderItem
                {
                    Text = QuicLinkView.CurrentViewModel.SchoolName.ToUpper(),
                    ControlTemplate = (ControlTemplate)Application.Current.Resources["orangeControlTemplate"],
                    IsSelected = QuicLinkView.CurrentViewModel.IsSelected,
                    BindingContext = QuicLinkView.CurrentViewModel,
                    HeightRequest = 52,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 14
                };

                tabViewItem.Header = tabHeader;

                // Only the view's Content goes into the tab, not the QuicLinkView itself.
                tabViewItem.Content = QuicLinkView.Content;

                TabViewItems.Add(tabViewItem);
            }

            // With one or two buildings every tab is shown; with three or more only the first is
            // added, and others enter through UpdateSelection. For example, with four buildings
            // tabbedView starts with tab 0, and choosing index 2 replaces tab 0 with tab 2.
            if(TabViewItems.Count == 2)
            {
                tabbedView.Items.Add(TabViewItems[0]);
                tabbedView.Items.Add(TabViewItems[1]);
            }

            if( TabViewItems.Count == 1)
            {
                tabbedView.Items.Add(TabViewItems[0]);
            }

            if( TabViewItems.Count > 2)
            {
                tabbedView.Items.Add(TabViewItems[0]);
            }


            // App.SelectedBuilding is used as an index into TabViewItems, so it must lie between 0
            // and Count minus 1; otherwise ElementAt throws and the constructor's handler catches
            // it.
            UpdateSelection(App.SelectedBuilding);

            tabbedView.BindingContext = BindingContext;
        }

        /// <summary>
        /// x is an index into TabViewItems, and ElementAt throws when it is out of range.
        /// </summary>
        private void UpdateSelection(int x)
        {
            // Captured before any change so that the previously selected tab can be removed if a
            // swap is needed.
            object removeItem = tabbedView.SelectedItem;

            this._currentSelection = x;

            TabViewItem tabViewItem = TabViewItems.ElementAt(this._currentSelection);

            // When the chosen tab is not in the view yet, the old tab is removed and the chosen one
            // appended. A tab already present is only selected.
            if (!tabbedView.Items.Contains(tabViewItem))
            {
                tabbedView.Items.Remove((TabViewItem)removeItem);
                tabbedView.Items.Add(tabViewItem);
            }


            // Clearing the selection first makes the next assignment a real change, even when the
            // same tab is chosen again.
            tabbedView.SelectedItem = null;
            tabbedView.SelectedItem = tabViewItem;

        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The base is always given no student selection and an empty title, whatever arguments
            // arrive; the title and "More" label are supplied below as a custom title view.
            base.ConfigureNavigationView(false, "");

            // The first column (Star) takes the remaining width for the title, and the second
            // (Auto) is sized to the "More" label.
            Grid _titlegrid = new Grid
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

                   },

                VerticalOptions = LayoutOptions.Center
            };

            StackLayout _stretTitle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };

            StackLayout _centertitleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start

            };

            Label _btnlabel = new Label
            {
                Text = AppResources.Quick_Links,
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium",
            };

            Label _moreLbl = new Label
            {
                Text = "More",
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            TapGestureRecognizer _moreLblGesture = new TapGestureRecognizer();


            _moreLblGesture.Tapped += (s, e) =>
            {

                // The selection page gets this page, a callback that applies the chosen index
                // through UpdateSelection, and the current index to start from.
                Navigation?.PushModalAsync(new SchoolSelectionPage(this, (x) =>
                {
                    UpdateSelection(x);
                }, _currentSelection));

            };

            _moreLbl.GestureRecognizers.Add(_moreLblGesture);

            // With fewer than two buildings there is no other tab to switch to, so "More" is
            // hidden.
            if (App.BuildingData.Count() < 2)
            {
                _moreLbl.IsVisible = false;
            }

            _centertitleStack.Children.Add(_btnlabel);
            _stretTitle.Children.Add(_centertitleStack);



            _titlegrid.Children.Add(_stretTitle, 0, 0);


            var rr = new RelativeLayout();
            rr.Children.Add(_moreLbl, Constraint.Constant(0), Constraint.Constant(0),
             Constraint.Constant(50), Constraint.Constant(50));

            _titlegrid.Children.Add(_moreLbl, 1, 0);

            // The 44-high container wraps the grid and becomes the navigation bar's title view
            // below.
            ContentView _moreLabelContainerView = new ContentView
            {
                HeightRequest = 44,
            };

            _moreLabelContainerView.Content = _titlegrid;

            NavigationPage.SetTitleView(this, _moreLabelContainerView);
        }
    }
}
