/*
 * Displays the details of one event and lets the user open its location in a map. The constructor
 * wraps the given event in a view model that becomes the page's binding context, and the
 * location-tap handler reads that view model's location. Any exception while opening the map is
 * shown to the user as an alert.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using WelviVan.Views.MainApp.Base;
using System;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesDetail : BaseContentPage
    {
        private EventModel _eventModel;
        public ActivitiesDetailViewModel ViewModel => BindingContext as ActivitiesDetailViewModel;

        public ActivitiesDetail(EventModel eventModel)
        {
            InitializeComponent();
            _eventModel = eventModel;
            BindingContext = new ActivitiesDetailViewModel(_eventModel) { Navigation = this.Navigation };            
        }
        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored, so student selection is always off and the title is
            // always the fixed resource string.
            base.ConfigureNavigationView(allowStudentSelection: false, title: AppResources.ActivitiesDetail);
        }

        /// <summary>
        /// Exceptions from encoding or opening the map are caught here and shown as an alert titled
        /// "Failed" with the exception message.
        /// </summary>
        private async void Location_Tapped(object sender, EventArgs e)
        {
            try
            {
                var location = ViewModel.ActivitiesInfo.Location;
                // A null or empty location does nothing, with no alert.
                if (!string.IsNullOrEmpty(location))
                {
                    // The address is URL-encoded before it goes to the map service, so "12 Main
                    // St" becomes "12+Main+St".
                    var encodedAddress = System.Web.HttpUtility.UrlEncode(location);

                    App.PhoneFeatureService.OpenMap(encodedAddress);
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                await DisplayAlert("Failed", message: fnsEx.Message, "OK");
            }
            catch (PermissionException pEx)
            {
                // Permissions not enabled
                await DisplayAlert("Failed", message: pEx.Message, "OK");
            }
            catch (Exception ex)
            {
                // Unable to get follow through with intent
                await DisplayAlert("Failed", message: ex.Message, "OK");
            }
        }
    }
}
