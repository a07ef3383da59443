/*
 * Hosts the notification and settings screen and drives its view model through the page lifecycle.
 * The page creates its own NotificationSettingViewModel as BindingContext. On each appearance it
 * hands the view model the page's Navigation, then calls GetStudentList and awaits
 * LoadDeviceAlertSettings. On disappearing it sets Flag to false. Two tap handlers clear the
 * stored school details, biometric flags and credentials, then swap the application's root page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.Login;
using System.Threading.Tasks;
using WelviVan.ViewModels.NotificationSetting;
using WelviVan.Services;
using WelviVan.Views.MainApp.Settings;

namespace WelviVan.Views.MainApp.NotificationSetting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationSettingView : BaseContentPage
    {
		/// <summary>
		/// Reads BindingContext on every access and yields null if the context is not a
		/// NotificationSettingViewModel, which is why the lifecycle methods check for null.
		/// </summary>
		public NotificationSettingViewModel viewModel
		{
			get
			{
				return BindingContext as NotificationSettingViewModel;
			}
        }
        public NotificationSettingView()
        {
            InitializeComponent();

            BindingContext = new NotificationSettingViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel != null)
            {
                // Navigation is assigned before the load calls so the view model already has it
                // while they run.
                viewModel._navigation = Navigation;
                viewModel.GetStudentList();
                // Only this call is awaited; GetStudentList is started without waiting for it.
                await viewModel.LoadDeviceAlertSettings();
            }
        }

        protected override void OnDisappearing()
        {
            if (viewModel != null)
            {
                viewModel.Flag = false;
            }
        }

        /// <summary>
        /// Replacing Application.Current.MainPage discards the current navigation stack, so the
        /// user cannot navigate back into this screen after the reset.
        /// </summary>
        async void ResetSchoolPinCode_Tapped(object sender, EventArgs e)
        {
            Helpers.Settings.ClientNumberToken = string.Empty;
            Helpers.Settings.SchoolNameToken = string.Empty;
            Helpers.Settings.SchoolAddressToken = string.Empty;
            Helpers.Settings.SchoolCSZToken = string.Empty;
            Helpers.Settings.SchoolPinToken = string.Empty;
            Helpers.Settings.IsEnrolledInBiometrics = false;
            Helpers.Settings.ShouldShowBioMetricPrompt = false;
            Helpers.Settings.BiometricsPrompt = false;
            Helpers.Settings.UserCredentials = new UserCredentials();
            Application.Current.MainPage = new UserLoginPage();
            await Task.CompletedTask;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored: student selection is always off and the title is always
            // the notification-and-settings resource.
            base.ConfigureNavigationView(false, AppResources.NotificationAndSettings);
        }

        /// <summary>
        /// Performs the same settings reset as ResetSchoolPinCode_Tapped but lands on
        /// SchoolSettingPage, so the two lists must be changed together.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Helpers.Settings.ClientNumberToken = string.Empty;
            Helpers.Settings.SchoolNameToken = string.Empty;
            Helpers.Settings.SchoolAddressToken = string.Empty;
            Helpers.Settings.SchoolCSZToken = string.Empty;
            Helpers.Settings.SchoolPinToken = string.Empty;
            Helpers.Settings.IsEnrolledInBiometrics = false;
            Helpers.Settings.ShouldShowBioMetricPrompt = false;
            Helpers.Settings.BiometricsPrompt = false;
            Helpers.Settings.UserCredentials = new UserCredentials();
            Application.Current.MainPage = new SchoolSettingPage();
        }
    }
}
