/*
 * Shows one attendance alert event: the constructor wraps the event in a view model that shares
 * this page's Navigation and binds it, and the navigation bar always has student selection off.
 */
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using WelviVan.Models;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    public partial class AttendanceAlertDetail : BaseContentPage
    {
        public AttendanceAlertDetailViewModel ViewModel => BindingContext as AttendanceAlertDetailViewModel;

        private EventModel _eventModel;

        public AttendanceAlertDetail(EventModel eventModel)
        {
            InitializeComponent();
            _eventModel = eventModel;
            AttendanceAlertDetailViewModel newViewModel = new AttendanceAlertDetailViewModel(_eventModel)
            {
                Navigation = Navigation
            };
            BindingContext = newViewModel;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored; callers cannot turn student selection on or change the
            // title from the localized resource.
            base.ConfigureNavigationView(false, AppResources.AttendanceAlertDetail);
        }
    }
}
