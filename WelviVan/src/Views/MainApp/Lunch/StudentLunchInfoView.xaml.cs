/*
 * Shows a lunch record as tabs, one per menu item, each holding a detail page with its own freshly
 * loaded view model. The tabs are rebuilt whenever the page appears, so data reloads on every
 * return.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Lunch;
using WelviVan.Views.MainApp.Base;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Lunch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentLunchInfoView : BaseContentPage
    {
        /// <summary>
        /// Null when the binding context is another type; OnAppearing checks this before building
        /// tabs.
        /// </summary>
        protected StudentLunchInfoViewModel CurrentViewModel { get => BindingContext as StudentLunchInfoViewModel; }

        public StudentLunchInfoView(LunchModel lunchModel)
        {
            InitializeComponent();
            BindingContext = new StudentLunchInfoViewModel(lunchModel);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentViewModel != null)
            {
                await SetupView();
            }
        }

        async System.Threading.Tasks.Task SetupView()
        {
            if (tabbedView.Items.Count > 0)
            {
                // Clearing first keeps repeated appearances from stacking duplicate tabs.
                tabbedView.Items.Clear();
            }

            foreach (var menuItem in CurrentViewModel.MenuItems)
            {
                // Each tab gets its own view model, so each can hold its own loaded data.
                StudentLunchInfoViewModel viewModel = new StudentLunchInfoViewModel(CurrentViewModel.LunchModel);
                var page = new LunchDetailView(viewModel);
                if (viewModel != null)
                {
                    // Passes true only for the exact text "BREAKFAST".
                    await viewModel.LoadData(menuItem == "BREAKFAST");
                }

                TabViewItem tabViewItem = new TabViewItem
                {
                    Content = page,
                    BindingContext = page.BindingContext,
                    Header = new TabViewHeaderItem { Text = menuItem, ControlTemplate = (ControlTemplate)Application.Current.Resources["orangeControlTemplate"], HeightRequest = 52 },
                    HeaderText = menuItem
                };

                tabbedView.Items.Add(tabViewItem);
            }
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The caller's arguments are ignored: selection is off and the title comes from
            // resources.
            base.ConfigureNavigationView(false, AppResources.StudentLunchInfo);
        }
    }
}
