/*
 * Replaces each page's navigation bar title with a CustomNavigationView bound to a
 * NavControlViewModel for this page. The constructor builds it with no title and no student
 * selection, and subclasses can rebuild it with other arguments.
 */
using WelviVan.ViewModels.MainApp;
using WelviVan.Views.MainApp.CustomNavigationBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseContentPage : ContentPage
    {
        public BaseContentPage()
        {
            InitializeComponent();
            // An empty back-button title means pages pushed on top of this one show only the back
            // arrow, not this page's title.
            NavigationPage.SetBackButtonTitle(this, "");
            ConfigureNavigationView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Each call creates a new view and model and sets it as the title view, replacing any
        /// earlier one.
        /// </summary>
        public virtual void ConfigureNavigationView(bool allowStudentSelection = false, string title = "")
        {
            CustomNavigationView view = new CustomNavigationView(new NavControlViewModel(this, title, allowStudentSelection))
            {
                HeightRequest = 44,
                WidthRequest = 300,
            };

            NavigationPage.SetTitleView(this, view);
        }
    }
}
