/*
 * Drives the login screen: username and password login, biometric login that replays saved
 * credentials, popups for forgotten credentials, the biometric button icon, and switching school
 * district. ExecuteLoginCommand validates input and calls REST.GetAccessToken. On success it
 * stores the username, family data, device token and credentials, loads dashboard and building
 * data, and swaps the main page for MainMasterPage. Biometric login works only once
 * IsEnrolledInBiometrics is set. It authenticates through Plugin.Fingerprint and then sends
 * Settings.UserCredentials back through the same login path. A WaitingOverlay covers the network
 * calls and is hidden again before the outcome is shown.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;
using WelviVan.Models;
using WelviVan.Helpers;
using Acr.UserDialogs;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using WelviVan.Views.MainApp;
using WelviVan.Views.MainApp.Login;
using WelviVan.Views.Login;
using Rg.Plugins.Popup.Services;
using Device = Xamarin.Forms.Device;
using WelviVan.Views;
using WelviVan.Resources;

namespace WelviVan.ViewModels.MainApp
{
    public class UserLoginViewModel : BaseViewModel
    {
        /// <summary>
        /// This is resolved as the global dependency-service instance, so it shares state with
        /// other users of RESTModel.
        /// </summary>
        private readonly RESTModel REST;
        private string _username;
        private WaitingOverlay waitingOverlay;
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }
        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        private LoginReturn _returnLogin;
        public LoginReturn ReturnLogin
        {
            get
            {
                return _returnLogin;
            }
            set
            {
                _returnLogin = value;
                OnPropertyChanged(nameof(ReturnLogin));
            }
        }

        private string _biometricImageSource;
        public string BiometricImageSource
        {
            get { return _biometricImageSource; }
            set
            {
                _biometricImageSource = value;
                OnPropertyChanged("BiometricImageSource");
            }
        }

        Command _biometricLoginCommand;
        public ICommand UserLoginPage_Login_Biometric
        {
            get
            {
                return _biometricLoginCommand ?? (new Command(async () => await BiometricLoginCommandInternalAsync()));
            }
        }


        public ICommand LoadImageSourceCommand
        {
            get
            {
                return new Command(async () => await GetImageSource());
            }
        }

        public UserLoginViewModel(Page page) : base(page)
        {
            REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            waitingOverlay = new WaitingOverlay();
            // A name made only of spaces passes the first test and is still copied. Only a null or
            // empty name leaves SchoolName unset.
            if (!string.IsNullOrEmpty(Helpers.Settings.SchoolNameToken) || !string.IsNullOrWhiteSpace(Helpers.Settings.SchoolNameToken))
            {
                SchoolName = Helpers.Settings.SchoolNameToken;
            }
            
            // Both fields start empty, so validation fails until the user types something.
            Username = string.Empty;
            Password = string.Empty;

        }

        /// <summary>
        /// Checks the username before the password and returns false at the first gap, so only one
        /// alert appears. For example, Username "  " fails IsNullOrWhiteSpace and shows the
        /// username alert. The alerts are not awaited, so false returns while the alert is still on
        /// screen.
        /// </summary>
        bool LoginValidation()
        {
            if (string.IsNullOrEmpty(Username) || string.IsNullOrWhiteSpace(Username))
            {
                Page.DisplayAlert(AppResources.Alert, AppResources.UserLoginVM_PleaseEnterUsername, AppResources.OK);
                return false;
            }

            if (string.IsNullOrEmpty(Password) || string.IsNullOrWhiteSpace(Password))
            {
                Page.DisplayAlert(AppResources.Alert, AppResources.UserLoginVM_PleaseEnterPassword, AppResources.OK);
                return false;
            }

            return true;
        }

        Command loginCommand;
        public Command LoginCommand
        {
            get
            {
                return loginCommand ?? (loginCommand = new Command(async () => await ExecuteLoginCommand()));
            }
        }

        public async Task ExecuteLoginCommand()
        {

            //Check Validation for Empty Or Null Values
            if (LoginValidation())
            {
                try
                {                    
                    // The overlay goes up before the network call so the user cannot act while the
                    // token request runs.
                    waitingOverlay.ShowLoading();
                    ReturnLogin = await REST.GetAccessToken(Username, Password);

                    // AUA-406 - If the user logged in w/o error
                    if (Convert.ToBoolean(ReturnLogin.loggedIn))
                    {
                        // The stored username is upper-cased. The saved credentials below keep the
                        // original casing so a replayed login sends exactly what the user typed.
                        Settings.UserNameToken = Username.ToUpper();
                        // These static App fields carry the family's identity and name to the
                        // pages opened after login, such as the menu header.
                        App.pFamRefNum = ReturnLogin.FamRefNum;
                        App.familyName = ReturnLogin.familyName;

                        // AUA-669 - Update device token so push notifications are delivered
                        //           to the Parent's account
                        if (App.Mobile_API_Ver>=1.0 && !String.IsNullOrEmpty(App.DeviceToken) &&
                            Helpers.Settings.OrigDeviceIDToken != App.DeviceToken)
                        {
                            // The new token is recorded before the update call. A later login with
                            // the same device token therefore skips the update entirely.
                            Helpers.Settings.OrigDeviceIDToken = App.DeviceToken;
                            await REST.UpdateDeviceToken();
                        }
                        
                        var credentials = new UserCredentials()
                        {
                            UserName = Username,
                            Password = Password
                        };

                        // Credentials are saved on every successful login; Login() reads them back
                        // for biometric sign-in.
                        Settings.UserCredentials = credentials;

                        // AUA-406 - If the user have children, then go to Dashboard page,
                        // otherwise, display alert and stayed in login screen
                        if (App.pStudentsOfParent.Length > 0)
                        {
                            // The first student becomes the current one before the dashboard data
                            // is refreshed for it.
                            App.pStuIndex = 0 ;

                            //AUA-402
                            await EventsCommon.RefreshDashBoardAsync();

                            //AUA-661
                            App.BuildingData = await BuildingCommon.GetBuildingData();

                            // The overlay is hidden before the main page is swapped, so it does
                            // not linger over the new page.
                            waitingOverlay.HideLoading();
                            Application.Current.MainPage = new MainMasterPage();

                            // The notification popup appears if either the title or the body is
                            // set, even when the other is empty.
                            if(!string.IsNullOrEmpty(App.MessageTitle) || !string.IsNullOrEmpty(App.MessageBody))
                            {
                                await PopupNavigation.Instance.PushAsync(new NotificationPage(App.MessageTitle, App.MessageBody));
                            }     
                            IsBusy = false;

                            // Once an enrolled user has logged in, the prompt flag is turned on.
                            // It is written only when it is currently off.
                            if (IsEnrolledInBiometrics && !ShouldShowBiometricPrompt)
                            {
                                Settings.ShouldShowBioMetricPrompt = true;
                            }
                        }
                        else
                        {
                            waitingOverlay.HideLoading();
                            IsBusy = false;
                            await Page.DisplayAlert("Login Error", "No students are attached to your zenretix Family account. Please contact your school.", "OK");
                        }
                    }
                    else
                    {
                        waitingOverlay.HideLoading();
                        IsBusy = false;
                        await Page.DisplayAlert("Login Error", "Oops login error. Please try again.", "OK");
                    }
                }
                catch (Exception)
                {
                    // Any exception from the token call, device update, dashboard refresh or
                    // building fetch ends here with the same generic message.
                    await Page.DisplayAlert("Login Error", "Oops login error. Please try again.", "OK");
                    waitingOverlay.HideLoading();
                }
            }
        }

        Command forgotCredentialsCommand;
        public Command ForgotCredentialsCommand
        {
            get
            {
                // Passing true opens the recovery popup for the password; ForgotUserNameCommand
                // passes false for the username.
                return forgotCredentialsCommand ?? (forgotCredentialsCommand = new Command(async () => await ExecuteForgotCredentialsCommand(true)));
            }
        }

        public Command ForgotUserNameCommand
        {
            get
            {
                return new Command(async () => await ExecuteForgotCredentialsCommand(false));
            }
        }

        async Task ExecuteForgotCredentialsCommand(bool isPassword = false)
        {
            await PopupNavigation.Instance.PushAsync(new PasswordRecoveryPopup(isPassword));
        }

        private string _authType;
        public string AuthType
        {
            get { return _authType; }
            set
            {
                _authType = value;
                OnPropertyChanged("AuthType");
            }
        }

        private async Task GetImageSource()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Android can't tell you the authentication type, need this to be hard-coded
                    BiometricImageSource = "touchid.png";   
                }

                // The platform is queried on every platform. On Android, the result can overwrite
                // the icon set just above.
                var type = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                AuthType = type.ToString();

                // Only Face changes the icon. Fingerprint and every other type map to touchid.png.
                if (type == AuthenticationType.Fingerprint)
                {
                    BiometricImageSource = "touchid.png";
                }
                else if (type == AuthenticationType.Face)
                {
                    BiometricImageSource = "faceid.png";
                }
                else
                {
                    BiometricImageSource = "touchid.png";
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }

        private async Task BiometricLoginCommandInternalAsync()
        {
            // This reads Settings on every tap, so enrollment changes take effect without
            // recreating the view model.
            if (IsEnrolledInBiometrics)
            {
                await AuthenticateWithTouchId();
            }
            else
            {
                UserDialogs.Instance.Alert("Please log in with username and password to enable biometrics.");
            }
        }

        public bool IsEnrolledInBiometrics
        {
            get { return Settings.IsEnrolledInBiometrics; }
        }

        public bool ShouldShowBiometricPrompt
        {
            get { return Settings.ShouldShowBioMetricPrompt; }
        }

        /// <summary>
        /// Replays the saved credentials through ExecuteLoginCommand, so validation, the token
        /// request and the page change match a manual login. Empty saved values fail validation and
        /// show the username alert.
        /// </summary>
        private async Task Login()
        {
            var credentials = Settings.UserCredentials;
            Username = credentials.UserName;
            Password = credentials.Password;

            await ExecuteLoginCommand();
        }

        private async Task AuthenticateWithTouchId()
        {
            // Availability is checked first so devices without biometric hardware get a clear
            // message instead of a failed prompt.
            var available = await CrossFingerprint.Current.IsAvailableAsync();
            if (!available)
            {
                await Page.DisplayAlert("Error", "Biometric authentication is not available.", "OK");
                return;
            }

            // The two strings are the title and reason passed to the platform's authentication
            // prompt.
            var config = new AuthenticationRequestConfiguration("Authentication", "Authenticate access to your personal data");
            var result = await CrossFingerprint.Current.AuthenticateAsync(config);

            if (result.Authenticated)
            {
                await Login();
            }
            else
            {
                // A cancelled prompt also lands here, because Authenticated is false whenever the
                // prompt does not succeed.
                await Page.DisplayAlert("Error", "Authentication failed.", "OK");
            }
        }


        public ICommand ChangeSchoolDistrictCommand
        {
            get
            {
                return new Command(async () => 
                {
                    // This clears the same settings as the reset in SaveSchoolSettingViewModel, so
                    // biometrics must be set up again after a district change.
                    Settings.ClientNumberToken = string.Empty;
                    Settings.SchoolNameToken = string.Empty;
                    Settings.SchoolAddressToken = string.Empty;
                    Settings.SchoolCSZToken = string.Empty;
                    Settings.SchoolPinToken = string.Empty;
                    Settings.IsEnrolledInBiometrics = false;
                    Settings.ShouldShowBioMetricPrompt = false;
                    Settings.BiometricsPrompt = false;
                    Settings.UserCredentials = new UserCredentials();

                    // Wrapping the page in a NavigationPage gives the school setting page a
                    // navigation stack of its own.
                    Application.Current.MainPage = new NavigationPage(new Views.MainApp.Settings.SchoolSettingPage());                    
                    return;
                });
            }
        }        
    }
}
