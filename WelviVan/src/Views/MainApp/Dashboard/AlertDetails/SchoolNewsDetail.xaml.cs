/*
 * Shows the detail page for one event: the constructor keeps the given event and wraps it in a
 * view model that receives this page's navigation, and the navigation-bar override ignores its
 * arguments.
 */
using WelviVan.ViewModels.Dashboard.AlertDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Views.MainApp.Base;
using WelviVan.Models;
using WelviVan.Resources;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolNewsDetail : BaseContentPage
    {
        EventModel _eventModel;
        /// <summary>
        /// Yields null if BindingContext holds any other type.
        /// </summary>
        public SchoolNewsDetailViewModel ViewModel => BindingContext as SchoolNewsDetailViewModel;
        public SchoolNewsDetail(EventModel eventModel)
        {
            InitializeComponent();

            _eventModel = eventModel;

            BindingContext = new SchoolNewsDetailViewModel(_eventModel)
            {
                Navigation = Navigation
            };
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Student selection is always off and the title is fixed.
            base.ConfigureNavigationView(false, AppResources.SchoolNewsDetail);
        }
    }
}
