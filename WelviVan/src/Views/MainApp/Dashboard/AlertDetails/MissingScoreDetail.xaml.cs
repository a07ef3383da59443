/*
 * Shows the detail page for one event's missing-score alert. The constructor keeps the event,
 * builds a view model from it with this page's Navigation, and binds it; ViewModel reads that
 * binding back.
 */
using WelviVan.Effects;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissingScoreDetail :   Base.BaseContentPage
    {
        Models.EventModel _eventModel;

        public ViewModels.Dashboard.AlertDetails.MissingScoreDetailViewModel ViewModel
        {
            // Yields null once BindingContext holds any other type.
            get { return BindingContext as ViewModels.Dashboard.AlertDetails.MissingScoreDetailViewModel; }
        }

        public MissingScoreDetail(Models.EventModel eventModel)
        {

             InitializeComponent();
            _eventModel = eventModel;

            var md = new MissingScoreDetailViewModel(_eventModel) { Navigation = this.Navigation };
            this.BindingContext = md;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored: student selection is always off and the title always
            // comes from the resource.
            base.ConfigureNavigationView(false, WelviVan.Resources.AppResources.MissingScoreDetail);
        }
    }
}
