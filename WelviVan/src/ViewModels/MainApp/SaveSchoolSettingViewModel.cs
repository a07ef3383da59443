/*
 * Presents the stored school settings for display: the client number, school name, address and CSZ
 * values are copied from Settings when the view model is built. Reset wipes those values together
 * with the pin, the three biometric flags and the saved credentials, then shows the login page.
 * Save goes to the login page when a site URL is already stored. No method here writes the bound
 * properties back to Settings.
 */
using System;
using System.Threading.Tasks;
using WelviVan.Helpers;
using WelviVan.Models;
using Xamarin.Forms;
using WelviVan.Views;
using WelviVan.Views.MainApp.Login;

namespace WelviVan.ViewModels.MainApp
{
    public class SaveSchoolSettingViewModel : BaseViewModel
    {
        public SaveSchoolSettingViewModel()
        {
            // These are one-time copies. Later changes to Settings are not reflected until a new
            // view model is created.
            ClientNumberToken = Settings.ClientNumberToken;
            SchoolNameToken = Settings.SchoolNameToken;
            SchoolAddressToken = Settings.SchoolAddressToken;
            SchoolCSZToken = Settings.SchoolCSZToken;
        }

        string _ClientNumberToken;
        public string ClientNumberToken
        {
            get
            {
                return _ClientNumberToken;
            }
            set
            {
                _ClientNumberToken = value;
                OnPropertyChanged(nameof(ClientNumberToken));
            }
        }

        string _SchoolNameToken;
        public string SchoolNameToken
        {
            get
            {
                return _SchoolNameToken;
            }
            set
            {
                _SchoolNameToken = value;
                OnPropertyChanged(nameof(SchoolNameToken));
            }
        }

        string _SchoolAddressToken;
        public string SchoolAddressToken
        {
            get
            {
                return _SchoolAddressToken;
            }
            set
            {
                _SchoolAddressToken = value;
                OnPropertyChanged(nameof(SchoolAddressToken));
            }
        }

        string _SchoolCSZToken;
        public string SchoolCSZToken
        {
            get
            {
                return _SchoolCSZToken;
            }
            set
            {
                _SchoolCSZToken = value;
                OnPropertyChanged(nameof(SchoolCSZToken));
            }
        }

        Command _resetCommand;
        public Command ResetCommand
        {
            get
            {
                return _resetCommand ?? new Command(async () => await ExeceuteResetCommand());
            }
        }

        async Task ExeceuteResetCommand()
        {
            // Every school value, the pin, all three biometric flags and the saved credentials are
            // cleared. This is the same set ChangeSchoolDistrictCommand clears in the login view
            // model; only the page shown afterwards differs.
            Settings.ClientNumberToken = string.Empty;
            Settings.SchoolNameToken = string.Empty;
            Settings.SchoolAddressToken = string.Empty;
            Settings.SchoolCSZToken = string.Empty;
            Settings.SchoolPinToken = string.Empty;
            Settings.IsEnrolledInBiometrics = false;
            Settings.ShouldShowBioMetricPrompt = false;
            Settings.BiometricsPrompt = false;
            // An empty UserCredentials object replaces the saved one. A later biometric login
            // would therefore replay empty values and stop at validation.
            Settings.UserCredentials = new UserCredentials();

            // Assigning MainPage discards the whole current navigation stack rather than pushing
            // onto it.
            Application.Current.MainPage = new UserLoginPage();

            // The method has no real asynchronous work; this await only satisfies the async
            // signature.
            await Task.CompletedTask;
        }

        Command _saveCommand;
        public Command SaveCommand
        {
            get
            {
                return _saveCommand ?? new Command(async () => await ExeceuteSaveCommand());
            }
        }

        async Task ExeceuteSaveCommand()
        {
            // AUA-403 - This command is presented when a district is already selected
            // therefore the web service call is not needed.
            if (!string.IsNullOrEmpty(Settings.SiteUrlToken))
            {
                Application.Current.MainPage = new UserLoginPage();
            }
            else if (!string.IsNullOrEmpty(Settings.SiteUrlToken))
            {
                var returnVersionTask = DependencyService.Resolve<RESTModel>().CheckVersion();
                if (returnVersionTask.Result.isUptodate == true)
                {
                    Application.Current.MainPage = new UserLoginPage(); ;
                }
                else
                {
                    Application.Current.MainPage = new AppUpdateRequired(returnVersionTask.Result.Message);
                }
            }
            // When no site URL is stored, the method changes no page and no setting.
            await Task.CompletedTask;
        }        
    }
}
