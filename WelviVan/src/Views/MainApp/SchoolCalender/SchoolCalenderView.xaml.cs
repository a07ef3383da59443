/*
 * Shows one calendar tab per school building in App.BuildingData, built once on first appearance
 * after the container view model's GetData completes. Every built tab is kept in TabViewItems,
 * while tabbedView shows all tabs for one or two schools and a single tab for more. A custom title
 * bar adds a More label that opens SchoolSelectionPage, handing it UpdateSelection and the current
 * index. UpdateSelection swaps the visible tab when needed and selects the chosen one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Views.MainApp.Base;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.ViewModels.SchoolCalender;
using System.Collections.ObjectModel;
using WelviVan.Views.MainApp.SchoolSelection;
using WelviVan.Models;
using WelviVan.Helpers;
using WelviVan.Resources;

namespace WelviVan.Views.MainApp.SchoolCalender
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolCalenderView : BaseContentPage
    {
        /// <summary>
        /// Index into TabViewItems of the chosen school. It starts at 0, changes only in
        /// UpdateSelection and is passed to the selection page.
        /// </summary>
        private int _currentSelection = 0;

        /// <summary>
        /// Holds every tab built, one per building in App.BuildingData order, whether shown or not.
        /// A count above zero also marks the page as already set up.
        /// </summary>
        public ObservableCollection<TabViewItem> TabViewItems { get; set; }

        /// <summary>
        /// Null when BindingContext holds any other type, in which case OnAppearing loads nothing.
        /// </summary>
        private SchoolCalendarContainerViewModel CurrentViewModel => BindingContext as SchoolCalendarContainerViewModel;
        #region Init
        public SchoolCalenderView()
        {
            InitializeComponent();
 
            BindingContext = new SchoolCalendarContainerViewModel();
            TabViewItems = new ObservableCollection<TabViewItem>();

          
        }
        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (CurrentViewModel != null)
            {
                try
                {
                    // Tabs are built once per page instance. Returning inside try still passes
                    // through the finally block.
                    if (TabViewItems.Count > 0)
                    {
                        return;
                    }
                    UserDialogs.Instance.ShowLoading();
                    // If GetData throws, SetupView is skipped and TabViewItems stays empty, so the
                    // next appearance tries again.
                    await CurrentViewModel.GetData();
                    SetupView();
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.HideLoading();
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        void SetupView()
        {
            if (tabbedView.Items.Count > 0)
            {
                tabbedView.Items.Clear();
            }
            foreach (var bData in App.BuildingData)
            {
                var calviewmodel = new SchoolCalenderViewModel() { Model = bData };
                // LoadData is started but not awaited, so the tab and its SchoolCalDocView exist
                // before the calendar data arrives.
                calviewmodel.LoadData().ConfigureAwait(false);
                var calview = new SchoolCalDocView(calviewmodel);

                var ti = new TabViewItem
                {
                    Content = calview,
                    Header = new TabViewHeaderItem
                    {
                        Text = bData.SchoolName.ToUpper(),
                        ControlTemplate = (ControlTemplate)Application.Current.Resources["orangeControlTemplate"],
                        HeightRequest = 52,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        FontSize = 14,
                    },
                };
                TabViewItems.Add(ti);
            }

            // With one or two schools every tab is shown. With three or more only the first is
            // added, and the others are swapped in by UpdateSelection. With no buildings nothing
            // is added.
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

            // App.SelectedBuilding must be a valid index into TabViewItems, since ElementAt throws
            // for any index outside it.
            UpdateSelection(App.SelectedBuilding);
        }

        void UpdateSelection(int x)
        {
            var currentitem = tabbedView.SelectedItem;
            _currentSelection = x;
            var ti = TabViewItems.ElementAt(_currentSelection);

            // The selected tab is taken out and the chosen one added, so with more than two
            // schools exactly one tab stays visible. If the chosen tab is already shown, the
            // tabs are left as they are.
            if (!tabbedView.Items.Contains(ti))
            {
                tabbedView.Items.Remove((TabViewItem)currentitem);
                tabbedView.Items.Add(ti);
            }

            // Clearing first makes assigning ti count as a change even when ti was already
            // selected. Example: with three schools, A is shown and selected and x = 2, so A is
            // removed, C is added and C is selected.
            tabbedView.SelectedItem = null;
            tabbedView.SelectedItem = ti;
        }
        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The arguments are ignored. The base gets no student selection and an empty title,
            // and the custom title view built below replaces it.
            base.ConfigureNavigationView(false, "");
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = GridLength.Star},
                    new ColumnDefinition {Width = GridLength.Auto},
                }
            };
            grid.VerticalOptions = LayoutOptions.Center;



            StackLayout titleStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };

            StackLayout stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
           

            var titleLabel = new Label()
            {
                Text = AppResources.School_Calendar,
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium"
            };

            var moreLabel = new Label()
            {
                Text = "More",
                TextColor = Color.White,
                FontSize = Styles.ToolBarFontSize,
                FontFamily = "Roboto-Medium",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            moreLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => OnTappedCallback(this, EventArgs.Empty))
            });
            // Choosing a school matters only with two or more buildings, so with fewer the label
            // is hidden.
            if (App.BuildingData.Count() < 2)
            {
                moreLabel.IsVisible = false;
            }

           
            stack.Children.Add(titleLabel);
            titleStack.Children.Add(stack);
            grid.Children.Add(titleStack, 0, 0);
            RelativeLayout rl = new RelativeLayout();
            rl.Children.Add(moreLabel,
            Constraint.Constant(0),
            Constraint.Constant(0),
            Constraint.Constant(50),
            Constraint.Constant(50));
            grid.Children.Add(moreLabel, 1, 0);
            var contentView = new ContentView
            {
                Content = grid,
                HeightRequest = 44
            };
            NavigationPage.SetTitleView(this, contentView);
        }

        void OnTappedCallback(object s, EventArgs e)
        {
            // When Navigation is null nothing opens, and the push is not awaited.
            Navigation?.PushModalAsync(new SchoolSelectionPage(this, UpdateSelection, _currentSelection));
        }
   

    }
}
