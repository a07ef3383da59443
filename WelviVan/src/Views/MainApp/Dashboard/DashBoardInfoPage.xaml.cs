/*
 * Shows the details of one dashboard event and lets the user act on it. The constructor wraps the
 * event in a view model that becomes the binding context. Each time the page appears it subscribes
 * to the view model's property changes so that IsBusy shows or hides a loading dialog. For lunch
 * balance alerts it loads the lunch list first, then sets the view model's display flags. It
 * unsubscribes on disappearing. Tap handlers open the lunch view or geocode the event's location
 * and open a driving route in the map app.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.ViewModels.Dashboard;
using WelviVan.Views.MainApp.Base;
using static WelviVan.Helpers.EventsCommon;
using System.ComponentModel;
using WelviVan.Models;
using Microsoft.AppCenter.Crashes;
using WelviVan.Views.MainApp.Lunch;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoardInfoPage : BaseContentPage
    {
        #region Fields

        private EventModel _eventModel;

        #endregion

        public DashBoardInfoPage(EventModel eventModel)
        {
            InitializeComponent();

            _eventModel = eventModel;

            // The page's Navigation is handed to the view model because AddPayment_Tapped pushes
            // pages through ViewModel.Navigation rather than the page.
            var viewModel = new DashboardInfoViewModel(_eventModel) { Navigation = Navigation };
            BindingContext = viewModel;
        }

        #region Properties

        public DashboardInfoViewModel ViewModel
        {
            // Returns null if the binding context is ever replaced with another type, and every
            // handler below would then throw.
            get => BindingContext as DashboardInfoViewModel;
        }

        #endregion

        #region Overidden Methods

        /// <summary>
        /// Runs only while the page is shown, between the subscription in OnAppearing and the
        /// removal in OnDisappearing.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IsBusy))
            {
                if (ViewModel.IsBusy)
                {
                    UserDialogs.Instance.ShowLoading();
                }

                if (!ViewModel.IsBusy)
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        /// <summary>
        /// Whatever the caller passes is overwritten, so this page always hides student selection
        /// and uses the event-info title.
        /// </summary>
        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            allowsStudentSelection = false;
            title = WelviVan.Resources.AppResources.EventInfo;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing on each appearance is balanced by the removal in OnDisappearing, so the
            // handler never runs twice per change.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            if (_eventModel.EventType == ParentDashBoardEvents.LunchBalanceAlert)
            {
                // Awaited before AllowPayment is copied, so for lunch balance alerts the flag
                // reflects freshly loaded data; other event types copy whatever LunchViewModel
                // already holds.
                await ViewModel.LunchViewModel.GetLunchList();
            }

            ViewModel.HasData = true;

            ViewModel.AllowPayment = ViewModel.LunchViewModel.AllowPayment;
            // The activity-specific section is visible only for activity events.
            ViewModel.IsVisible = _eventModel.EventType == ParentDashBoardEvents.ActivityEvent;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            //unsubscribe to vm property changed
            //to prevent memory leaks
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        #endregion

        #region Events

        async void AddPayment_Tapped(object sender, EventArgs r)
        {
            await ViewModel.Navigation.PushAsync(new LunchView());
        }

        async void LocationNav_Tapped(object sender, EventArgs e)
        {
            try
            {
                // An empty or null location skips everything, so the tap does nothing.
                var address = ViewModel.EventInfo.Location;

                if (!string.IsNullOrEmpty(address))
                {
                    // The address is turned into coordinates and then back into a placemark, and
                    // only the first result of each lookup is used; no match at either step ends
                    // silently.
                    var locations = await Geocoding.GetLocationsAsync(address);
                    var location = locations?.FirstOrDefault();

                    if (location != null)
                    {
                        var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
                        var placemark = placemarks?.FirstOrDefault();

                        if (placemark != null)
                        {
                            var options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving };

                            // Any exception from the lookups or the map launch lands in one of the
                            // catches and is shown as a "Failed" alert.
                            await Map.OpenAsync(placemark, options);
                        }
                    }
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
                await DisplayAlert("Failed", fnsEx.Message, "OK");
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                await DisplayAlert("Failed", pEx.Message, "OK");
            }
            catch (Exception ex)
            {
                // Unable to open map
                await DisplayAlert("Failed", ex.Message, "OK");
            }
        }
        #endregion
    }
}
