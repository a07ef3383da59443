/*
 * Shows one grade alert's details: the given event is wrapped in a view model that gets the page's
 * navigation and becomes its binding context.
 */
using WelviVan.Models;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    public partial class GradeAlertDetail: BaseContentPage
    {
        private EventModel _eventModel;

        public GradeAlertDetailViewModel ViewModel
        {
            // Yields null if the binding context is anything other than a
            // GradeAlertDetailViewModel.
            get =>  BindingContext as GradeAlertDetailViewModel;
        }

        public GradeAlertDetail(EventModel eventModel)
        {
            InitializeComponent();
            _eventModel = eventModel;
            var viewModel = new GradeAlertDetailViewModel(_eventModel);
            viewModel.Navigation = Navigation;
            BindingContext = viewModel;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored, so student selection is always off and the title always
            // comes from the GradeAlertDetail resource.
            base.ConfigureNavigationView(false,WelviVan.Resources.AppResources.GradeAlertDetail);
        }
    }
}
