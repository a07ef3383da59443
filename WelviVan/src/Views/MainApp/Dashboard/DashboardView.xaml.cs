/*
 * Shows the dashboard page: it loads dashboard events from its view model, offers a one-time
 * biometrics prompt, and opens a detail page for a tapped event based on its event id. The static
 * IsNavigation flag links these steps. A tap sets it false, so returning from a detail page skips
 * one reload, and OnAppearing then sets it back to true. Biometric choices are saved in
 * Helpers.Settings.
 */
using System;

using WelviVan.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Views.MainApp.Base;
using WelviVan.Helpers;
using System.Threading.Tasks;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using WelviVan.Views.MainApp.Dashboard.AlertDetails;
using WelviVan.Models;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardView : BaseContentPage
    {
        string AuthType;
        /// <summary>
        /// Gets or sets the is navigation.
        /// </summary>
        /// <value>The is navigation.</value>
        public static bool IsNavigation
        {
            // Static, so the flag is shared by every DashboardView instance; the constructor and
            // OnAppearing set it true and listView_ItemTapped sets it false.
            get;
            set;
        }

        /// <summary>
        /// Gets the m view model.
        /// </summary>
        /// <value>The m view model.</value>
        public DashboardViewModel mViewModel
        {
            get
            {
                // Null when BindingContext is unset or is not a DashboardViewModel.
                return BindingContext as DashboardViewModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:WelviVan.Views.MainApp.Dashboard.DashboardView"/> class.
        /// </summary>
        public DashboardView()
        {
            InitializeComponent();
            IsNavigation = true;
        }



        /// <summary>
        /// Executes the on appearing action.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Events are reloaded only on a real navigation to this page, not when coming back
            // from a detail page opened by a tap.
            if (mViewModel != null && (IsNavigation == true))
            {
                await mViewModel.LoadDashBoardEvents(false);
                mViewModel.Navigation = this.Navigation;
            }
            else
            {
                // Resets the flag after a skipped reload, so the next appearance loads events
                // again.
                IsNavigation = true;
            }

            if (!mViewModel.IsEnrolledInBiometrics && !mViewModel.HasBiometricsPromptShown)
            {
                // Saved before the alert is shown, so the prompt counts as shown whether the user
                // picks OK or Cancel.
                Helpers.Settings.BiometricsPrompt = true;

                var result = await DisplayAlert("Use Biometrics", "Use biometrics to avoid entering your username and password.", "OK", "Cancel");

                if (result)
                {
                    await AuthenticateWithTouchId();
                }
                else
                {
                    // Cancel stores not enrolled, without trying authentication.
                    Helpers.Settings.IsEnrolledInBiometrics = false;
                }
            }
        }

        /// <summary>
        /// Configures the navigation view.
        /// </summary>
        /// <param name="allowStudentSelection">If set to <c>true</c> allow student selection.</param>
        /// <param name="title">Title.</param>
        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Ignores both arguments and always enables student selection with the title
            // "Dashboard".
            base.ConfigureNavigationView(true, "Dashboard");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        /// <summary>
        /// Authenticates Touch Id.
        /// </summary>
        private async Task AuthenticateWithTouchId()
        {
            // Availability is checked first so devices without usable biometrics get an error
            // alert and the enrollment setting stays unchanged.
            var isTouchIdAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
            if (!isTouchIdAvailable)
            {
                await DisplayAlert("Error", "Biometric authentication is not available.", "OK");
                return;
            }

            var request = new AuthenticationRequestConfiguration("Authentication", "Authenticate access to your personal data");

            var result = await CrossFingerprint.Current.AuthenticateAsync(request);

            // Enrollment is stored as the authentication outcome, so a failed or cancelled attempt
            // stores false.
            Helpers.Settings.IsEnrolledInBiometrics = result.Authenticated;
        }

        void listView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The tapped row is found by its position in EventSource.
            var item = mViewModel.EventSource[e.ItemIndex];
            // Cleared so OnAppearing does not reload events when the detail page is popped.
            IsNavigation = false;
            mViewModel.EventInfo = item;
            // The event id is compared as a string. For example, id 3 opens MissingScoreDetail. An
            // id outside 1 to 8 opens nothing, but the selection is still cleared.
            if(item.eventID.ToString() == "1")
            {
                Navigation.PushAsync(new LunchAccountDetail(item));
            }
            else if(item.eventID.ToString() == "2")
            {
                Navigation.PushAsync(new AttendanceAlertDetail(item));
            }
            else if(item.eventID.ToString() == "3")
            {
                Navigation.PushAsync(new MissingScoreDetail(item));
            }
            else if(item.eventID.ToString() == "4")
            {
                Navigation.PushAsync(new LateScoreDetail(item));
            }
            else if(item.eventID.ToString() == "5")
            {
                Navigation.PushAsync(new GradeAlertDetail(item));
            }
            else if(item.eventID.ToString() == "6")
            {
                Navigation.PushAsync(new ActivitiesDetail(item));
            }
            else if(item.eventID.ToString() == "7")
            {
                Navigation.PushAsync(new MenuDetail(item));
            }
            else if(item.eventID.ToString() == "8")
            {
                Navigation.PushAsync(new SchoolNewsDetail(item));
            }
            // Clears the selection so the row does not stay highlighted.
            this.listView.SelectedItem = null;
        }
    }
}
