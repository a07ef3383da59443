/*
 * Backs a student's alert settings screen. The constructor starts two separate loads from the web
 * service: one for the basic family alert flags and lunch balance threshold, and one for the
 * per-class grade alert list. Each load writes its results into bindable properties. Every request
 * carries the student's reference number from the NotificationSettingModel and the family
 * reference number from App.pFamRefNum. Saving reads the same properties back and posts them,
 * sending grade alerts first when any were loaded. Save stays disabled until the basic settings
 * request returns a status that passes WebService.CheckStatus.
 */
using WelviVan.Models;
using WelviVan.Services;
using static WelviVan.Views.MainApp.MainStudentPages.More.Settings.Settings_View;
using WelviVan.WebService;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Diagnostics.CodeAnalysis;
using Acr.UserDialogs;

namespace WelviVan.ViewModels.StudentSetting
{
    public class StudentSettingViewModel : BaseViewModel
    {
        #region Properties
        public INavigation _navigation { get; set; } = null;

        NotificationSettingModel _notificationSettingModel = new NotificationSettingModel();

        ImageSource _StudentImage;
        public ImageSource StudentImage
        {
            get { return _StudentImage; }
            set
            {
                _StudentImage = value;
                OnPropertyChanged("StudentImage");
            }
        }

        string _StudentName;
        public string StudentName
        {
            get { return _StudentName; }
            set
            {
                _StudentName = value;
                OnPropertyChanged("StudentName");
            }
        }

        /// <summary>
        /// Held as the text the service returns in Low_lunch_balance_limit and sent back as
        /// alert_lunch_balance as it stands; nothing here checks that it is numeric, and it stays
        /// null if the load never sets it.
        /// </summary>
        string _LunchBalance;
        public string LunchBalance
        {
            get { return _LunchBalance; }
            set
            {
                _LunchBalance = value;
                OnPropertyChanged("LunchBalance");
            }
        }

        /// <summary>
        /// Absence and tardy alerts start on and the other flags start off. These defaults stay on
        /// screen, and are what Save sends, if the basic load passes but carries no data rows.
        /// </summary>
        bool _MarkAbsent = true;
        public bool MarkAbsent
        {
            get { return _MarkAbsent; }
            set
            {
                _MarkAbsent = value;
                OnPropertyChanged("MarkAbsent");
            }
        }

        bool _MarkTrady = true;
        public bool MarkTrady
        {
            get { return _MarkTrady; }
            set
            {
                _MarkTrady = value;
                OnPropertyChanged("MarkTrady");
            }
        }

        bool _MarkMissingScore;
        public bool MarkMissingScore
        {
            get { return _MarkMissingScore; }
            set
            {
                _MarkMissingScore = value;
                OnPropertyChanged("MarkMissingScore");
            }
        }

        bool _MarkLateScore;
        public bool MarkLateScore
        {
            get { return _MarkLateScore; }
            set
            {
                _MarkLateScore = value;
                OnPropertyChanged("MarkLateScore");
            }
        }

        bool _MarkSMSLateScoresCheck;
        public bool MarkSMSLateScoresCheck
        {
            get { return _MarkSMSLateScoresCheck; }
            set
            {
                _MarkSMSLateScoresCheck = value;
                OnPropertyChanged("MarkSMSLateScoresCheck");
            }
        }

        bool _MarkMissingScoresCheck;
        public bool MarkMissingScoresCheck
        {
            get { return _MarkMissingScoresCheck; }
            set
            {
                _MarkMissingScoresCheck = value;
                OnPropertyChanged("MarkMissingScoresCheck");
            }
        }

        /// <summary>
        /// Set to true only when the grade alert load returns at least one row; nothing in this
        /// class sets it back to false.
        /// </summary>
        bool _IsGardAlert;
        public bool IsGardAlert
        {
            get { return _IsGardAlert; }
            set
            {
                _IsGardAlert = value;
                OnPropertyChanged("IsGardAlert");
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so SaveCommandExecute can read Count
        /// even when no grade alert load has succeeded; an empty list sends Save down the
        /// basic-settings-only path.
        /// </summary>
        ObservableCollection<GradeAlertSettingsData> _GradeAlertDataList = new ObservableCollection<GradeAlertSettingsData>();
        public ObservableCollection<GradeAlertSettingsData> GradeAlertDataList
        {
            get { return _GradeAlertDataList; }
            set
            {
                _GradeAlertDataList = value;
                OnPropertyChanged("GradeAlertDataList");
            }
        }

        Command _SaveCommand;
        bool _IsSettingsLoaded;
        /// <summary>
        /// Created on first access and reused afterwards, so bindings always see the same Command
        /// instance. It can run once the basic settings have loaded.
        /// </summary>
        public Command SaveCommand =>
        _SaveCommand ?? (_SaveCommand = new Command(async () => await SaveCommandExecute(), () => _IsSettingsLoaded));
        #endregion

        #region Constructor
        /// <summary>
        /// The model supplies the student's identity and the picture and name shown. The service
        /// numbers sent in requests are read from it.
        /// </summary>
        public StudentSettingViewModel(NotificationSettingModel notificationSettingModel)
        {
            // The model is kept for the life of the view model, and its StuRefNum and
            // DbBuildingNumber are read again at every load and save rather than copied here.
            _notificationSettingModel = notificationSettingModel;
            StudentImage = notificationSettingModel.StudentImage;
            StudentName = notificationSettingModel.StudentName;

            // Neither load is awaited, so the constructor returns before any data arrives and both
            // requests run at the same time. The bound properties fill in later through their
            // change notifications. Each load swallows its own exceptions, so a failed load leaves
            // the defaults on screen, and a failed basic settings load leaves Save off.
            GetSettingsData();
            GetGradeAlertData();
        }
        #endregion

        #region Command Methods
        public async Task SaveCommandExecute()
        {
            try
            {
                string restBasicAlert = string.Empty;
                string statusCodeGradeAlert = string.Empty;

                // From here on, a save whose status fails CheckStatus shows the problem message;
                // otherwise the success message is shown unless an exception is thrown.
                UserDialogs.Instance.ShowLoading();
                // The branch depends on whether grade alerts were loaded. With rows, both requests
                // run one after the other and both must pass: for example, a grade alert status of
                // "Error" shows the problem message even if the basic save that follows succeeded
                // on the server. The basic save is still sent after the grade alert save has
                // failed.
                if (GradeAlertDataList.Count > 0)
                {
                    statusCodeGradeAlert = await SaveFamilyGradeAlertSettingsData();
                    restBasicAlert = await SaveBasicFamilyAlertSettingsData();
                    if (WebService.WebService.CheckStatus(statusCodeGradeAlert))
                    {
                        if (WebService.WebService.CheckStatus(restBasicAlert))
                        {
                            await UserDialogs.Instance.AlertAsync("Your settings have been successfully updated.",null,null,null);
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync("There was a problem updating your settings. Please try again.");
                        }
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("There was a problem updating your settings. Please try again.");
                    }
                }
                else
                {
                    restBasicAlert = await SaveBasicFamilyAlertSettingsData();
                    if (WebService.WebService.CheckStatus(restBasicAlert))
                    {
                        await UserDialogs.Instance.AlertAsync("Your settings have been successfully updated.");
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("There was a problem updating your settings. Please try again.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when either save throws. Neither save method catches its own exceptions,
                // so a failure while building or sending a request lands here and shows the
                // problem message.
                UserDialogs.Instance.Alert("There was a problem updating your settings. Please try again.", null, null);
            }
            finally
            {
                // Runs on every path, so the loading indicator shown above is dismissed after an
                // exception as well as after either message.
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Hands back dt_Data only when the status passes. A failed status, missing data or any
        /// exception yields null, so callers must handle null.
        /// </summary>
        public async Task<PhoneSMSSettings> GetMessageCenterSettings()
        {
            try
            {
                List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();

                // The parameter list is sent empty, so this request carries no student or family
                // identifiers.
                var responseTask = await WebService.WebService.GetJSON<MessageCenterSettingsData>("MessageCenterSettings", nameValueCollection);
                string status = "Error";
                // A response without a statusCode leaves status at "Error", so CheckStatus is
                // given that literal in place of a real code.
                if (responseTask.statusCode != null)
                {
                    status = responseTask?.statusCode.ToString();
                }
                if (WebService.WebService.CheckStatus(status))
                {
                    if (responseTask?.dt_Data != null)
                    {
                        return responseTask.dt_Data;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        /// <summary>
        /// Fetches this student's grade alert rows for the building number held in the model and
        /// replaces GradeAlertDataList with them. On a failed status, null data or an exception,
        /// the existing list is left untouched, and Save then sends basic settings only.
        /// </summary>
        public async Task<GradeAlertSettingsData[]> GetGradeAlertData()
        {
            try
            {
                string studentreferencenumber = _notificationSettingModel.StuRefNum.ToString();
                string buildingnumber = _notificationSettingModel.DbBuildingNumber.ToString();

                List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
                nameValueCollection.Add(new KeyValuePair<string, string>("StuRefNum", studentreferencenumber));
                nameValueCollection.Add(new KeyValuePair<string, string>("bldgNum", buildingnumber));
                nameValueCollection.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));

                var responseTask = await WebService.WebService.GetJSON<GradeAlertSettings>("LoadFamilyGradeAlertSettings", nameValueCollection);

                string status = "Error";
                if (responseTask.statusCode != null)
                {
                    status = responseTask?.statusCode.ToString();
                }
                if (WebService.WebService.CheckStatus(status))
                {
                    if (responseTask?.dt_Data != null)
                    {
                        // A new collection is assigned instead of adding items one by one, so the
                        // setter raises a single change notification and bound views pick up the
                        // whole list at once.
                        GradeAlertDataList = new ObservableCollection<GradeAlertSettingsData>(responseTask.dt_Data);
                        if (GradeAlertDataList.Count > 0)
                        {
                            IsGardAlert = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        /// <summary>
        /// Unlike the load methods, this has no catch. A failure while serializing or sending
        /// propagates to SaveCommandExecute, which shows the problem message.
        /// </summary>
        public async Task<string> SaveFamilyGradeAlertSettingsData()
        {
            var studentReferenceNumber = _notificationSettingModel.StuRefNum.ToString();
            var buildingNumber = _notificationSettingModel.DbBuildingNumber.ToString();
            var familyReferenceNumber = App.pFamRefNum.ToString();

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();
            nameValueCollection.Add(new KeyValuePair<string, string>("StuRefNum", studentReferenceNumber));
            nameValueCollection.Add(new KeyValuePair<string, string>("bldgNum", buildingNumber));
            nameValueCollection.Add(new KeyValuePair<string, string>("FamRefNum", familyReferenceNumber));

            // TeacherPhoto is left out of each serialized row, and reference loops are skipped
            // instead of throwing, so the list travels in the "data" parameter as one JSON array
            // of the remaining row fields.
            PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            jsonResolver.IgnoreProperty(typeof(GradeAlertSettingsData), new string[] { "TeacherPhoto" });
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            serializerSettings.ContractResolver = jsonResolver;
            var Data = JsonConvert.SerializeObject(GradeAlertDataList, serializerSettings);
            
                nameValueCollection.Add(new KeyValuePair<string, string>("data", Data));

                var responseTask = await WebService.WebService.GetJSON<ReturnStatus>("SaveFamilyGradeAlerts", nameValueCollection);
                // If the response carries no statusCode, the result is the literal "Error", which
                // fails the caller's CheckStatus.
                string status = "Error";
                if (responseTask.statusCode != null)
                {
                    status = responseTask?.statusCode.ToString();
                }
                return status;
        }

        /// <summary>
        /// Posts the basic alert flags from the bound properties. Each bool goes through
        /// bool.ToString and is sent as "True" or "False", and LunchBalance is sent as the text it
        /// currently holds.
        /// </summary>
        public async Task<String> SaveBasicFamilyAlertSettingsData()
        {
            var studentReferencenum = _notificationSettingModel.StuRefNum.ToString();
            var familyReferenceNumber = App.pFamRefNum.ToString();

            var lunchbalance = LunchBalance;
            var markabsent = MarkAbsent.ToString();
            var markTardy = MarkTrady.ToString();
            var markmissingscores = MarkMissingScore.ToString();
            var markmLatescore = MarkLateScore.ToString();
            var markmissingscorecheck = MarkMissingScoresCheck.ToString();
            var markmLatescoreCheck = MarkSMSLateScoresCheck.ToString();

            List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();

            nameValueCollection.Add(new KeyValuePair<string, string>("StuRefNum", studentReferencenum));
            nameValueCollection.Add(new KeyValuePair<string, string>("FamRefNum", familyReferenceNumber));
            nameValueCollection.Add(new KeyValuePair<string, string>("alert_lunch_balance", lunchbalance));
            nameValueCollection.Add(new KeyValuePair<string, string>("IsAbsentCheck", markabsent));
            nameValueCollection.Add(new KeyValuePair<string, string>("IsTardyCheck", markTardy));
            nameValueCollection.Add(new KeyValuePair<string, string>("IsMissingScoresCheck", markmissingscores));
            // The SMS keys are paired with the properties that GetSettingsData fills from the same
            // keys: IsSMSMissingScoresCheck with MarkMissingScoresCheck, and IsSMSLateScoresCheck
            // with MarkSMSLateScoresCheck, so a load followed by a save sends back what was read.
            nameValueCollection.Add(new KeyValuePair<string, string>("IsSMSMissingScoresCheck", markmissingscorecheck));
            nameValueCollection.Add(new KeyValuePair<string, string>("IsLateScoresCheck", markmLatescore));
            nameValueCollection.Add(new KeyValuePair<string, string>("IsSMSLateScoresCheck", markmLatescoreCheck));

            // The status is returned rather than checked, so SaveCommandExecute can weigh both
            // save results together when choosing which message to show.
            var responseTask = await WebService.WebService.GetJSON<ReturnStatus>("SaveFamilyAlertSettings", nameValueCollection);
            string status = "Error";
            if (responseTask.statusCode != null)
            {
                status = responseTask?.statusCode.ToString();
            }
            return status;
        }

        /// <summary>
        /// Loads the basic alert settings and copies the first returned row into the bound
        /// properties; any further rows are ignored.
        /// </summary>
        public async Task GetSettingsData()
        {
            try
            {
                List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>();

                nameValueCollection.Add(new KeyValuePair<string, string>("StuRefNum", _notificationSettingModel.StuRefNum.ToString()));
                nameValueCollection.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));

                var responseTask = await WebService.WebService.GetJSON<BasicSettings>("LoadFamilyAlertSettings", nameValueCollection);
                BasicSettings settingData = responseTask;

                string status = "Error";
                if (settingData.statusCode != null)
                {
                    status = settingData.statusCode.ToString();
                }
                if (WebService.WebService.CheckStatus(status))
                {
                    // Save is enabled as soon as the status passes, before the rows are checked,
                    // so a passing response with null dt_Data still enables Save with the default
                    // flag values. ChangeCanExecute makes bound controls query the condition
                    // again; without it a button bound to SaveCommand would stay disabled.
                    _IsSettingsLoaded = true;
                    SaveCommand.ChangeCanExecute();
                    if (settingData.dt_Data != null)
                    {
                        // An empty dt_Data throws on index 0, and the catch leaves every default
                        // in place with Save already enabled. The assignments run in order, so if
                        // Convert.ToBoolean rejects a value partway through, the properties set
                        // before it keep their loaded values and the rest keep their defaults.
                        LunchBalance = settingData.dt_Data[0].Low_lunch_balance_limit;
                        MarkAbsent = Convert.ToBoolean(settingData.dt_Data[0].IsAbsentCheck);
                        MarkTrady = Convert.ToBoolean(settingData.dt_Data[0].IsTardyCheck);
                        MarkMissingScore = Convert.ToBoolean(settingData.dt_Data[0].IsMissingScoresCheck);
                        MarkLateScore = Convert.ToBoolean(settingData.dt_Data[0].IsLateScoresCheck);
                        MarkMissingScoresCheck = Convert.ToBoolean(settingData.dt_Data[0].IsSMSMissingScoresCheck);
                        MarkSMSLateScoresCheck = Convert.ToBoolean(settingData.dt_Data[0].IsSMSLateScoresCheck);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
