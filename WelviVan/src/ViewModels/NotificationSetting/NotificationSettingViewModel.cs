/*
 * Backs a notification settings screen with three parts: a biometric sign-in switch stored in
 * Settings, email and push alert switches synced with the server, and a student list that opens a
 * per-student settings page. The alert switches are keyed by App.pFamRefNum and App.DeviceToken.
 * LoadDeviceAlertSettings should run before the user toggles them, because only a successful load
 * sets Flag and so turns on saving. Student rows come from App.pStudentsOfParent through
 * GetStudentList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Views.MainApp;
using WelviVan.Views.MainApp.StudentSetting;
using WelviVan.WebService;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Switch = Xamarin.Forms.Switch;

namespace WelviVan.ViewModels.NotificationSetting
{
    public class NotificationSettingViewModel : BaseViewModel
    {
        /// <summary>
        /// While false, setting either alert switch only updates the UI. Once
        /// LoadDeviceAlertSettings sets it true, every change posts both switch values to the
        /// server.
        /// </summary>
        public bool Flag;
        public NotificationSettingViewModel()
        {
        }

        /// <summary>
        /// Must be assigned before SelectedStudent is set, because that setter calls PushAsync on
        /// it.
        /// </summary>
        public INavigation _navigation { get; set; }
        #region "Boolean Properties"

        /// <summary>
        /// The setter writes this field, but the getter reads Settings.IsEnrolledInBiometrics, so
        /// the switch always shows the stored enrollment.
        /// </summary>
        private bool _UseTouchEnable = true;

        public bool UseTouchEnable
        {
            get => Settings.IsEnrolledInBiometrics;
            // Turning the switch on when not enrolled queues the confirm-and-authenticate flow on
            // the main thread and returns at once. If the user cancels or fails, the getter still
            // reads false and the switch snaps back when SetUpAuthtype raises the change. Turning
            // it off clears the prompt flag, the enrollment and the stored credentials.
            set
            {
                _UseTouchEnable = value;
                if (_UseTouchEnable == true)
                {
                    if (Settings.IsEnrolledInBiometrics == false)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(new Action(async () =>
                        {

                            await SetUpAuthtype();
                        }));
                    }
                }
                else
                {
                    Settings.BiometricsPrompt = false;
                    Settings.IsEnrolledInBiometrics = false;
                    Settings.UserCredentials = new UserCredentials();
                }

                // Raised in both branches so the binding re-reads Settings rather than keeping the
                // value the user set.
                OnPropertyChanged(nameof(UseTouchEnable));
            }
        }
        private bool _UseEmailAlertEnable;

        public bool UseEmailAlertEnable
        {
            get => _UseEmailAlertEnable;
            // The save is started without await, so the setter returns before the request
            // finishes.
            set
            {
                _UseEmailAlertEnable = value;
                OnPropertyChanged(nameof(UseEmailAlertEnable));
                if (Flag)
                {
                    SaveDeviceAlertSettings();
                }
            }
        }

        private bool _UsePushNotificationAlertEnable;
        public bool UsePushNotificationAlertEnable
        {
            get => _UsePushNotificationAlertEnable;
            set
            {
                _UsePushNotificationAlertEnable = value;
                OnPropertyChanged(nameof(UsePushNotificationAlertEnable));
                if (Flag)
                {
                    SaveDeviceAlertSettings();
                }
            }
        }

        #endregion

        #region "Student Property"

        /// <summary>
        /// Works as a navigation trigger. A non-null value pushes StudentSettingView for that
        /// model, then the backing field is reset, so the getter returns null after every
        /// selection. Null assignments are ignored.
        /// </summary>
        public NotificationSettingModel SelectedStudent
        {
            get => _SelectedStudent;
            set
            {
                if (value == null)
                {
                    return;
                }
                _navigation.PushAsync(new StudentSettingView(value));
                _SelectedStudent = null;
            }
        }
        private NotificationSettingModel _SelectedStudent;

        ObservableCollection<NotificationSettingModel> _StudentList = new ObservableCollection<NotificationSettingModel>();

        public ObservableCollection<NotificationSettingModel> StudentList
        {
            get => _StudentList;
            set
            {
                _StudentList = value;
                OnPropertyChanged(nameof(StudentList));
            }
        }
        /// <summary>
        /// Builds a new collection and assigns it once, raising a single change notification. If
        /// App.pStudentsOfParent is empty, the current StudentList is kept. A student without an
        /// image gets NoPhoto.png. Any exception is rethrown to the caller.
        /// </summary>
        public void GetStudentList()
        {
            try
            {
                ObservableCollection<NotificationSettingModel> _list = new ObservableCollection<NotificationSettingModel>();
                if (App.pStudentsOfParent.Count() > 0)
                {
                    foreach (var item in App.pStudentsOfParent)
                    {
                        _list.Add(new NotificationSettingModel()
                        {
                            Id = item.StudentID,
                            StudentName = item.FirstName,
                            StudentImage = item.imageSource != null ? item.imageSource : ImageSource.FromFile("NoPhoto.png"),
                            StuRefBuilding = item.StuRefBuilding,
                            DbBuildingNumber = item.DbBuildingNumber,
                            StuRefNum = item.StuRefNum
                        });
                    }
                    StudentList = _list;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region "Logout Confirmation"

        private Command _ResetPasswordCommand;

        public Command ResetPasswordCommand => _ResetPasswordCommand ?? (_ResetPasswordCommand = new Command(() =>
        {
        }));



        #endregion

        #region Biometrics

        /// <summary>
        /// Enrollment becomes true only when authentication succeeds, but BiometricsPrompt is set
        /// whenever the user presses OK, even if authentication then fails. Cancel leaves Settings
        /// unchanged. Exceptions are caught and discarded here.
        /// </summary>
        private async Task SetUpAuthtype()
        {
            try
            {

                bool IsConfirm = await UserDialogs.Instance.ConfirmAsync("Allow biometric access to the zenretix Family app?", "Info", "OK", "Cancel");

                if (IsConfirm == true)
                {
                    bool isSuccess = await GetAuthResults();

                    if (isSuccess == true)
                    {
                        Settings.IsEnrolledInBiometrics = true;
                    }
                    Settings.BiometricsPrompt = true;
                }

                OnPropertyChanged(nameof(UseTouchEnable));

            }
            catch (Exception)
            {

            }
        }


        string _authType;

        public string AuthType
        {
            get => _authType;
            set
            {
                _authType = value;
                OnPropertyChanged("AuthType");
            }
        }
        /// <summary>
        /// Face sets "FaceId" and Fingerprint sets "TouchId". Any other type leaves AuthType at its
        /// previous value before authentication runs.
        /// </summary>
        public async Task<bool> GetAuthResults()
        {
            var result = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

            if (result == AuthenticationType.Face)
            {
                AuthType = "FaceId";
            }
            else if (result == AuthenticationType.Fingerprint)
            {
                AuthType = "TouchId";
            }
            var isAuthenticated = await AuthenticationWithTouchuIdAsync();
            return isAuthenticated;

        }

        /// <summary>
        /// When biometrics are unavailable, this shows an alert and returns false without touching
        /// Settings. Otherwise the result is written to Settings.IsEnrolledInBiometrics, so a
        /// failed attempt also stores false.
        /// </summary>
        async Task<bool> AuthenticationWithTouchuIdAsync()
        {
            var available = await CrossFingerprint.Current.IsAvailableAsync();

            if (!available)
            {
                await Page.DisplayAlert("Error", "Biometric authentication is not available.", "OK");
                return false;
            }

            var request = new AuthenticationRequestConfiguration("Authentication", "Authenticate access to your personal data");



            var result = await CrossFingerprint.Current.AuthenticateAsync(request);
            Settings.IsEnrolledInBiometrics = result.Authenticated;
            return result.Authenticated;

        }




        public bool IsEnrolledInBiometrics => Settings.IsEnrolledInBiometrics;
        #endregion




        /// <summary>
        /// Reads the persisted value straight from Settings each time. No change notification is
        /// raised for it.
        /// </summary>
        public bool HasBiometricsPromptShown => Settings.BiometricsPrompt;

        /// <summary>
        /// Posts the family reference and device token and expects an array of AlertsModel. If the
        /// status check fails or an exception occurs, Flag stays false, and later switch changes
        /// are not saved.
        /// </summary>
        public async Task LoadDeviceAlertSettings()
        {
            try
            {
                var postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));
                postData.Add(new KeyValuePair<string, string>("DeviceToken", App.DeviceToken));

                var restModel = DependencyService.Resolve<RESTModel>();

                #region save auth login key temporarily
                // The token is captured before the web call and written back after it, so any
                // change the call makes to Settings.AuthLoginKeyToken is undone.
                string tempLoginKeyTokens = Settings.AuthLoginKeyToken;
                #endregion

                var result = await WebService.WebService.GetJSON<ResponseModel<AlertsModel[]>>("LoadDeviceAlertSettings", postData);

                #region restore auth login key token
                Settings.AuthLoginKeyToken = tempLoginKeyTokens;
                #endregion

                // Stays "Error" when the response has no statusCode, and CheckStatus then decides
                // on that string.
                var results = "Error";
                if (result.statusCode != null)
                {
                    results = result.statusCode.ToString();
                }
                if (restModel.CheckStatus(results))
                {
                    if (result.dt_Data != null)
                    {
                        if (result.dt_Data.Length > 0)
                        {
                            // Only the first element is read; an empty array from the server
                            // leaves both switches at their defaults.
                            UseEmailAlertEnable = result.dt_Data[0].Email_Alerts == 0 ? false : true;
                            UsePushNotificationAlertEnable = result.dt_Data[0].PushNotifi_Alerts == 0 ? false : true;
                        }
                    }
                    // Flag is set only after the loaded values are assigned, so loading the
                    // server values does not post them straight back through
                    // SaveDeviceAlertSettings.
                    Flag = true;

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends both switches as "1" or "0" strings alongside the family reference and device
        /// token. For example, email on and push off posts Email_Alerts "1" and PushNotifi_Alerts
        /// "0", whichever switch was toggled.
        /// </summary>
        public async Task SaveDeviceAlertSettings()
        {
            try
            {
                int UsePushNotificationAlert = UsePushNotificationAlertEnable == true ? 1 : 0;
                int UseEmailAlert = UseEmailAlertEnable == true ? 1 : 0;

                var postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));
                postData.Add(new KeyValuePair<string, string>("DeviceToken", App.DeviceToken));
                postData.Add(new KeyValuePair<string, string>("Email_Alerts", UseEmailAlert.ToString()));
                postData.Add(new KeyValuePair<string, string>("PushNotifi_Alerts", UsePushNotificationAlert.ToString()));

                var restModel = DependencyService.Resolve<RESTModel>();
                var result = await WebService.WebService.GetJSON<ResponseModel<AlertsModel>>("SaveDeviceAlertSettings", postData);

                var results = "Error";

                if (result.statusCode != null)
                {
                    results = result.statusCode.ToString();
                }
                // Each save shows its own alert, so toggling both switches in turn shows two
                // alerts. An exception skips the alert entirely.
                if (restModel.CheckStatus(results))
                {
                    UserDialogs.Instance.Alert("Successfully updated preferences", null, null);
                }
                else
                {
                    UserDialogs.Instance.Alert("Failed to update preferences", null, null);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
