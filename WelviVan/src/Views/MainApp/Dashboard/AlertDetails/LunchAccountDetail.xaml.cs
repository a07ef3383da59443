/*
 * Shows one event's lunch account detail and lets the user open a modal form to add a lunch
 * deposit. The constructor wraps the event in a view model and gives it this page's Navigation.
 * The tap handler loads the shared lunch list through that view model when it is empty, then
 * pushes the deposit form.
 */
using System;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.Services;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.Lunch;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LunchAccountDetail : BaseContentPage
    {
        EventModel _eventModel;

        public LunchAccountDetailViewModel ViewModel => BindingContext as LunchAccountDetailViewModel;

        public LunchAccountDetail(EventModel eventModel)
        {
            InitializeComponent();
            _eventModel = eventModel;

            BindingContext = new LunchAccountDetailViewModel(_eventModel) { Navigation = Navigation };
        }

        /// <summary>
        /// Any exception from loading or navigating is caught and ignored, so the page stays as it
        /// was.
        /// </summary>
        async void AddPayment_Tapped(object sender, EventArgs r)
        {
            try
            {
                // The load runs only while App.LunchList is empty, so later taps reuse the list
                // already held there.
                if (App.LunchList.Count==0)
                {
                    await ViewModel.LunchViewModel.GetLunchList();
                }
                await Navigation.PushModalAsync(new Xamarin.Forms.NavigationPage(new NewLunchDepositView(App.LunchList)));
            }
            catch (Exception)
            {
            }
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored: student selection is always off and the title is always
            // the lunch account detail resource.
            base.ConfigureNavigationView(false, AppResources.LunchAccountDetail);
        }
    }
}
