/*
 * Shows the details of one activity and lets the user open its location in a map. The constructor
 * wraps the given model in a detail view model that becomes the binding context. OnAppearing
 * passes the page's navigation to that view model each time the page shows. A tap on the location
 * URL-encodes the address and hands it to the phone feature service, showing any exception as an
 * alert.
 */
using System;
using Xamarin.Essentials;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.ViewModels.Dashboard;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesInfoView : BaseContentPage
    {
        /// <summary>
        /// Reads the binding context on every access, so it yields null if the context is not an
        /// ActivitiesViewDetailModel.
        /// </summary>
        public ActivitiesViewDetailModel viewModel => BindingContext as ActivitiesViewDetailModel;

        public ActivitiesInfoView(ActivitiesModel activitiesModel)
        {
            InitializeComponent();
            BindingContext = new ActivitiesViewDetailModel(activitiesModel);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (viewModel != null)
            {
                // Assigned again on each appearance so the view model navigates through this
                // page's stack.
                viewModel.Navigation = Navigation;
            }
        }


        async void LocationNav_Tapped(object sender, EventArgs e)
        {
            try
            {
                string address = viewModel.ActivitiesInfo.Location;
                // A null or empty location does nothing: no map opens and no alert shows.
                if (!string.IsNullOrEmpty(address))
                {
                    // Spaces become '+', so "Main St 5" is passed as "Main+St+5".
                    string urlEncodeAddress = System.Web.HttpUtility.UrlEncode(address);
                    App.PhoneFeatureService.OpenMap(urlEncodeAddress);
                }
            }
            catch (FeatureNotSupportedException fneEx)
            {
                await DisplayAlert("Failed", fneEx.Message, "OK");
            }
            catch (PermissionException pEx)
            {
                await DisplayAlert("Failed", pEx.Message, "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Failed", ex.Message, "OK");
            }
        }

        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // The caller's title is always replaced by the localized activity-info text.
            title = WelviVan.Resources.AppResources.ActivityInfo;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
