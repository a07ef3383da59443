/*
 * Loads, shows and saves one student's alert settings. These are a family low lunch balance limit,
 * email alerts for absences and tardies, email and text alerts for missing and late scores, and an
 * alert percentage for each course. Nothing loads until App sends "LoadBasicAlertSettings". That
 * message runs MessageCenterSettings, LoadBasicAlertSettings and LoadGradeAlertSettings in that
 * order. Each of these asks the REST service, checks the status with REST.CheckStatus and fills
 * the controls. They share the IsBusy flag, and MessageCenterSettings reads the
 * MyBasicSettingsData left by an earlier load. The two Save buttons send data back: the basic one
 * reads the controls, and the grade one sends the MyGradeAlertSettings array that its rows edit in
 * place.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using WelviVan.Helpers;
using WelviVan.Models;
using Device = Xamarin.Forms.Device;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using WelviVan.Style;
using Newtonsoft.Json;

namespace WelviVan.Views.MainApp.MainStudentPages.More.Settings
{
    public class Settings_View : ContentView
    {
        /// <summary>
        /// Shape of the LoadFamilyAlertSettings reply. The status text goes through
        /// REST.CheckStatus, and only the first element of dt_Data is read.
        /// </summary>
        public class BasicSettings
        {
            public string statusCode { get; set; }
            public BasicSettingsData[] dt_Data { get; set; }
        }

        /// <summary>
        /// Every value arrives as text, the switch states included. LoadBasicAlertSettings turns
        /// the switch values into booleans with Convert.ToBoolean, so they must be empty or read
        /// "True" or "False" in any letter case, or the conversion throws a FormatException.
        /// </summary>
        public class BasicSettingsData
        {
            public string Low_lunch_balance_limit { get; set; }
            public string IsAbsentCheck { get; set; }
            public string IsTardyCheck { get; set; }
            public string IsMissingScoresCheck { get; set; }
            public string IsSMSMissingScoresCheck { get; set; }
            public string IsLateScoresCheck { get; set; }
            public string IsSMSLateScoresCheck { get; set; }
        }

        public class GradeAlertSettings
        {
            public string statusCode { get; set; }
            public GradeAlertSettingsData[] dt_Data { get; set; }
        }

        /// <summary>
        /// One element per course row in the grade alert list. SaveFamilyGradeAlertSettingsData
        /// serializes the whole array back, so every field here except the two JsonIgnore ones
        /// reaches the server. AlertPercentage is the only field the screen changes.
        /// </summary>
        public class GradeAlertSettingsData
        {
            public int AutoSequenceID { get; set; }
            public int Period { get; set; }
            public int TermCode { get; set; }
            public string termcodedesc { get; set; }
            public string CourseName { get; set; }
            public string Teacher { get; set; }
            public int CourseNum { get; set; }
            public int SectionID { get; set; }
            public string AlertPercentage { get; set; }
            public string TeacherPhoto { get; set; }


            /// <summary>
            /// Both computed properties are kept out of the JSON built in
            /// SaveFamilyGradeAlertSettingsData, so the saved array holds only the fields the
            /// server sent.
            /// </summary>
            [JsonIgnore]
            public ImageSource imageSource
            {
                get
                {
                    if (string.IsNullOrEmpty(TeacherPhoto))
                    {
                        return ImageSource.FromFile("NoPhoto.png");
                    }
                    else
                    {
                        // The lambda runs each time the stream is opened, so the photo is decoded
                        // again on every open. Invalid base64 throws a FormatException at that
                        // point, not when this property is read.
                        return ImageSource.FromStream(() => { byte[] imageAsBytes = Convert.FromBase64String(TeacherPhoto); return new System.IO.MemoryStream(imageAsBytes); });
                    }
                }
            }

            [JsonIgnore]
            public string Sem
            {
                get
                {
                    if (string.IsNullOrEmpty(termcodedesc))
                    {
                        return null;
                    }
                    // Takes the fourth character of the description: "ABCDE" gives "D". A
                    // description of one to three characters makes the index throw; null or empty
                    // returns null first.
                    return termcodedesc.ToCharArray()[3].ToString();
                }
            }
        }

        /// <summary>
        /// Service that performs the JSON requests and judges their status codes, resolved once in
        /// the constructor.
        /// </summary>
        private readonly Models.RESTModel REST;

        /// <summary>
        /// Shared by the three loaders so that only one of them fetches at a time. It is cleared in
        /// each loader's finally block, so one failed request does not block later loads.
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Shown and hidden by each loader and by each Save handler around its work.
        /// </summary>
        private WaitingOverlay waitingOverlay = new WaitingOverlay();
        /// <summary>
        /// Rows from the last successful basic settings load, or null. MessageCenterSettings checks
        /// this field as well as the controls.
        /// </summary>
        private BasicSettingsData[] MyBasicSettingsData { get; set; }
        /// <summary>
        /// Course rows shown in StackGradeAlert. The row TextChanged handlers write into this
        /// array, and the grade Save button serializes it.
        /// </summary>
        private GradeAlertSettingsData[] MyGradeAlertSettings { get; set; }

        private Xamarin.Forms.Entry txt_alert_lunch_balance;
        private Switch Email_abs_Switch;
        private Switch Email_tdy_Switch;

        private Switch Email_Missing_Switch;
        /// <summary>
        /// Kept as fields, together with lateTxtStack, so that MessageCenterSettings can show or
        /// hide the two text message rows after construction.
        /// </summary>
        private StackLayout missingTxtStack;
        private Switch Txt_Missing_Switch;

        private Switch Email_Late_Switch;
        private StackLayout lateTxtStack;
        private Switch Txt_Late_Switch;

        private Button btn_SaveBasic_Alerts;

        /// <summary>
        /// Starts empty. LoadGradeAlertSettings fills it with the course rows and a Save button.
        /// </summary>
        private StackLayout StackGradeAlert;
        private Button btn_Save_Grade_Alerts;

        /// <summary>
        /// Last reply from GetMessageCenterSettings. A failed fetch keeps the previous value
        /// because the catch does not clear it.
        /// </summary>
        private PhoneSMSSettings phoneSMSSettings;

        public Settings_View()
        {
            // Resolved once here; every request in this view goes through this instance.
            REST = DependencyService.Get<Models.RESTModel>();

            var Divider_1 = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var Header = new Label
            {
                Text = "Alert Settings",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            // Family
            var Family_lunch_balance_Label = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                Text = "Family Lunch Balance Alert",
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            var Low_balance_Label = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                Text = "Low Balance Limit:",
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            // The numeric keyboard is only an input hint. SaveBasicFamilyAlertSettingsData sends
            // whatever text the entry holds without parsing it.
            txt_alert_lunch_balance = new Xamarin.Forms.Entry { Keyboard = Keyboard.Numeric, WidthRequest = 100 };

            var lowlunchbalance_stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = { Low_balance_Label, txt_alert_lunch_balance }
            };

            var txtlunchlimit_stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 5, 10, 0),
                Orientation = StackOrientation.Vertical,
                Children = { Family_lunch_balance_Label, lowlunchbalance_stack }
            };

            var Lbl_Email_abs = new Label
            {
                Text = "Period Attendance Alerts",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Email_abs_Switch = new Switch { IsToggled = false };
            var Lbl_Email_abs1 = new Label
            {
                Text = "Email Alert when marked Absent:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            var Email_abs_Switch_stack = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { Lbl_Email_abs1, Email_abs_Switch }
            };

            Email_tdy_Switch = new Switch { IsToggled = false };
            var Lbl_Email_tdy_1 = new Label
            {
                Text = "Email Alert when marked Tardy:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            var Email_tdy_Switch_stack = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { Lbl_Email_tdy_1, Email_tdy_Switch }
            };

            var AttSettingsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 5, 10, 0),
                Orientation = StackOrientation.Vertical,
                Children = { Lbl_Email_abs, Email_abs_Switch_stack, Email_tdy_Switch_stack }
            };

            // missingscoresalert 
            var Lbl_score_Alert = new Label
            {
                Text = "Missing/Late Scores Alerts",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            var Lbl_Email_Missing = new Label
            {
                Text = "Email Alert when Missing Scores:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Email_Missing_Switch = new Switch { IsToggled = false };

            var missingEmailStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { Lbl_Email_Missing, Email_Missing_Switch }
            };

            var Lbl_Txt_Missing = new Label
            {
                Text = "Text Message Alert when Missing Scores:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Txt_Missing_Switch = new Switch { IsToggled = false };

            missingTxtStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { Lbl_Txt_Missing, Txt_Missing_Switch }
            };

            var Lbl_Email_Late = new Label
            {
                Text = "Email Alert when Late Scores:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Email_Late_Switch = new Switch { IsToggled = false };

            var lateEmailStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { Lbl_Email_Late, Email_Late_Switch }
            };

            var Lbl_Txt_Late = new Label
            {
                Text = "Text Message Alert when Late Scores:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Txt_Late_Switch = new Switch { IsToggled = false };

            lateTxtStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { Lbl_Txt_Late, Txt_Late_Switch }
            };

            btn_SaveBasic_Alerts = new Button
            {
                Text = "Save",
                TextColor = Styles.ZENRETIX_Black,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                BackgroundColor = Styles.FamilyButtonColor,
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };
            // This button saves the lunch limit and all six switches in one request; grade alert
            // percentages have their own button.
            btn_SaveBasic_Alerts.Clicked += SaveBasicFamilyAlertSettings;

            var missingscoreAlert = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 5, 10, 0),
                Orientation = StackOrientation.Vertical,
                Children = { Lbl_score_Alert, missingEmailStack, missingTxtStack, lateEmailStack, lateTxtStack, btn_SaveBasic_Alerts }

            };

            // Grade Alert

            StackGradeAlert = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 5, 10, 0),
                Orientation = StackOrientation.Vertical,
            };

            // The view never loads data by itself. The three loads run one after another, so each
            // finds IsBusy cleared by the one before it. MessageCenterSettings runs before
            // LoadBasicAlertSettings, so it sees the basic settings from the previous message; on
            // the first message they are still null.
            MessagingCenter.Subscribe<App>(this, "LoadBasicAlertSettings", async (sender) =>
            {
                await MessageCenterSettings();
                await LoadBasicAlertSettings();
                await LoadGradeAlertSettings();
            });

            // Sections are stacked top to bottom in this order, with a black divider between them.
            var StackLayout = new StackLayout();

            StackLayout.Children.Add(Header);
            StackLayout.Children.Add(txtlunchlimit_stack);
            StackLayout.Children.Add(new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand });
            StackLayout.Children.Add(AttSettingsStack);
            StackLayout.Children.Add(new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand });
            StackLayout.Children.Add(missingscoreAlert);
            StackLayout.Children.Add(new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand });

            StackLayout.Children.Add(StackGradeAlert);

            // The scroll view lets the page grow with the number of course rows that
            // LoadGradeAlertSettings adds.
            Content = new Xamarin.Forms.ScrollView { Content = StackLayout };
        }

        /// <summary>
        /// Disables Save while the request runs so the same settings cannot be posted twice at
        /// once.
        /// </summary>
        private async void SaveBasicFamilyAlertSettings(object sender, EventArgs e)
        {
            waitingOverlay.ShowLoading();
            btn_SaveBasic_Alerts.IsEnabled = false;

            var returnData = await SaveBasicFamilyAlertSettingsData();

            // The saved settings are reloaded only when the returned text is exactly "OK".
            // "Error", or any other status that CheckStatus accepted, skips the reload.
            if (returnData.Equals("OK"))
            {
                // Wait for the data to process and then refresh.
                await LoadBasicAlertSettings();
                // LoadBasicAlertSettings disables Save when its fetch throws, but this line
                // enables it again, so the button ends enabled on both branches.
                btn_SaveBasic_Alerts.IsEnabled = true;
            }
            else
            {
                btn_SaveBasic_Alerts.IsEnabled = true;
            }

            // LoadBasicAlertSettings shows and hides the overlay too, so by this point the overlay
            // may already be hidden.
            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Returns the server's status code text when CheckStatus accepts it, otherwise "Error".
        /// The caller compares the result with "OK".
        /// </summary>
        public async Task<string> SaveBasicFamilyAlertSettingsData()
        {
            // The student is read from App at the moment of saving, so a change of App.pStuIndex
            // since the last load saves the screen's values under the new student.
            string StuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            string FamRefNum = App.pFamRefNum.ToString();

            // Sent as typed, which may be empty or null if the entry was never filled.
            string lbl_alert_lunch_balance = txt_alert_lunch_balance.Text;
            // bool.ToString gives "True" or "False", which Convert.ToBoolean in
            // LoadBasicAlertSettings reads back.
            string IsAbsentCheck = Email_abs_Switch.IsToggled.ToString();
            string IsTardyCheck = Email_tdy_Switch.IsToggled.ToString();
            string IsMissingScoresCheck = Email_Missing_Switch.IsToggled.ToString();
            string IsSMSMissingScoresCheck = Txt_Missing_Switch.IsToggled.ToString();
            string IsLateScoresCheck = Email_Late_Switch.IsToggled.ToString();
            string IsSMSLateScoresCheck = Txt_Late_Switch.IsToggled.ToString();

            var param = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("StuRefNum", StuRefNum),
                new KeyValuePair<string, string>("FamRefNum", FamRefNum),
                new KeyValuePair<string, string>("alert_lunch_balance", lbl_alert_lunch_balance),
                new KeyValuePair<string, string>("IsAbsentCheck", IsAbsentCheck),
                new KeyValuePair<string, string>("IsTardyCheck", IsTardyCheck),
                new KeyValuePair<string, string>("IsMissingScoresCheck", IsMissingScoresCheck),
                new KeyValuePair<string, string>("IsSMSMissingScoresCheck", IsSMSMissingScoresCheck),
                new KeyValuePair<string, string>("IsLateScoresCheck", IsLateScoresCheck),
                new KeyValuePair<string, string>("IsSMSLateScoresCheck", IsSMSLateScoresCheck)
            };

            ReturnStatus SaveFamilyAlertSettingsStatus = await REST.GetJSON<ReturnStatus>("SaveFamilyAlertSettings", param);

            // Defaults to "Error" so that a missing reply or statusCode still goes through
            // CheckStatus as a failure.
            string status = "Error";

            if (SaveFamilyAlertSettingsStatus?.statusCode != null)
            {
                // A reply with no statusCode keeps "Error", so CheckStatus judges it as a failure.
                status = SaveFamilyAlertSettingsStatus.statusCode.ToString();
            }

            var statusOk = REST.CheckStatus(status);

            if (statusOk)
            {
                return SaveFamilyAlertSettingsStatus.statusCode.ToString();
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Fetches the basic settings and copies the first row into the lunch entry and the six
        /// switches. A null result resets all of them to blank and off.
        /// </summary>
        public async Task LoadBasicAlertSettings()
        {
            // A call made while another load holds the flag returns at once without refreshing
            // anything, including the reload after a save.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            waitingOverlay.ShowLoading();

            try
            {
                // Save is enabled again only after a fetch that did not throw, even if it returned
                // no rows.
                this.MyBasicSettingsData = await GetSettingsData();
                btn_SaveBasic_Alerts.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // A failed request leaves the controls as they are and Save off, so what they show
                // cannot be saved over the stored settings.
                btn_SaveBasic_Alerts.IsEnabled = false;
                // The return inside the catch runs after the finally block, so IsBusy and the
                // overlay are still reset.
                return;
            }
            finally
            {
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            // Only element 0 is read, so a non-null array must hold at least one row or the index
            // throws.
            if (MyBasicSettingsData != null)
            {
                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].Low_lunch_balance_limit))
                {
                    txt_alert_lunch_balance.Text = MyBasicSettingsData[0].Low_lunch_balance_limit;
                }
                else { txt_alert_lunch_balance.Text = ""; }

                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].IsAbsentCheck))
                {
                    // Empty values turn the switch off. Other text must parse as a boolean: "true"
                    // turns it on, and "1" throws a FormatException outside the try block.
                    Email_abs_Switch.IsToggled = Convert.ToBoolean(MyBasicSettingsData[0].IsAbsentCheck);
                }
                else { Email_abs_Switch.IsToggled = false; }

                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].IsTardyCheck))
                {
                    Email_tdy_Switch.IsToggled = Convert.ToBoolean(MyBasicSettingsData[0].IsTardyCheck);
                }
                else { Email_tdy_Switch.IsToggled = false; }

                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].IsMissingScoresCheck))
                {
                    Email_Missing_Switch.IsToggled = Convert.ToBoolean(MyBasicSettingsData[0].IsMissingScoresCheck);
                }
                else { Email_Missing_Switch.IsToggled = false; }

                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].IsSMSMissingScoresCheck))
                {
                    Txt_Missing_Switch.IsToggled = Convert.ToBoolean(MyBasicSettingsData[0].IsSMSMissingScoresCheck);
                }
                else { Txt_Missing_Switch.IsToggled = false; }

                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].IsLateScoresCheck))
                {
                    Email_Late_Switch.IsToggled = Convert.ToBoolean(MyBasicSettingsData[0].IsLateScoresCheck);
                }
                else { Email_Late_Switch.IsToggled = false; }

                if (!string.IsNullOrEmpty(MyBasicSettingsData[0].IsSMSLateScoresCheck))
                {
                    Txt_Late_Switch.IsToggled = Convert.ToBoolean(MyBasicSettingsData[0].IsSMSLateScoresCheck);
                }
                else { Txt_Late_Switch.IsToggled = false; }

            }
            else
            {
                // A failed status or missing dt_Data lands here and shows blank, off controls, so
                // pressing Save would post those values.
                txt_alert_lunch_balance.Text = "";
                Email_abs_Switch.IsToggled = false;
                Email_tdy_Switch.IsToggled = false;
                Email_Missing_Switch.IsToggled = false;
                Txt_Missing_Switch.IsToggled = false;
                Email_Late_Switch.IsToggled = false;
                Txt_Late_Switch.IsToggled = false;
            }
        }

        /// <summary>
        /// Returns dt_Data only when CheckStatus accepts the status and rows are present, otherwise
        /// null.
        /// </summary>
        public async Task<BasicSettingsData[]> GetSettingsData()
        {
            string StuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString(); ;

            var param = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("StuRefNum", StuRefNum),
                new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum)
            };

            // The reply is not null-checked before statusCode is read, so a null reply throws.
            // LoadBasicAlertSettings' catch then disables Save.
            BasicSettings FamilyAlertData = await REST.GetJSON<BasicSettings>("LoadFamilyAlertSettings", param);

            string status = "Error";

            if (FamilyAlertData.statusCode != null)
            {
                status = FamilyAlertData.statusCode.ToString();
            }

            var statusOk = REST.CheckStatus(status);

            if (statusOk && FamilyAlertData.dt_Data != null)
            {
                return FamilyAlertData.dt_Data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Appends one row per course plus a new Save button to StackGradeAlert. Existing children
        /// are removed first.
        /// </summary>
        public async Task LoadGradeAlertSettings()
        {
            // Same shared flag as the other loaders; a call made during another load returns
            // without rebuilding the rows.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            waitingOverlay.ShowLoading();

            try
            {
                this.MyGradeAlertSettings = await GetGradeAlertData();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            if (MyGradeAlertSettings != null)
            {
                // Clearing first keeps the rows from piling up on repeated loads; the old Save
                // button is removed with them.
                StackGradeAlert.Children.Clear();
                StackGradeAlert.IsVisible = true;
                for (int i = 0; i < MyGradeAlertSettings.Length; i++)
                {
                    // The index is passed to each row so its TextChanged handler writes back into
                    // the matching element.
                    StackGradeAlert.Children.Add(GradeAlertStack(i));
                }
                // A new button is made on each rebuild, and the handler is attached only to it, so
                // the removed button's handler is never fired again.
                btn_Save_Grade_Alerts = new Button
                {
                    Text = "Save",
                    TextColor = Styles.ZENRETIX_Black,
                    FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                    BackgroundColor = Styles.FamilyButtonColor,
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = Styles.ZENRETIXFontFmaily(true),
                };
                StackGradeAlert.Children.Add(btn_Save_Grade_Alerts);
                btn_Save_Grade_Alerts.Clicked += SaveFamilyGradeAlertSettings;
            }
            else
            {
                // Existing rows are hidden, not removed; a later successful load clears them.
                StackGradeAlert.IsVisible = false;
            }
        }

        /// <summary>
        /// Sends the current MyGradeAlertSettings array, including percentages edited in the rows.
        /// </summary>
        private async void SaveFamilyGradeAlertSettings(object sender, EventArgs e)
        {
            waitingOverlay.ShowLoading();

            btn_Save_Grade_Alerts.IsEnabled = false;

            var returnData = await SaveFamilyGradeAlertSettingsData();

            // Both branches only re-enable the button. Nothing is reloaded, so the rows keep
            // showing the edited values whatever the server answered.
            if (returnData.Equals("OK"))
            {
                btn_Save_Grade_Alerts.IsEnabled = true;
            }
            else
            {
                btn_Save_Grade_Alerts.IsEnabled = true;
            }

            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Builds the request like the basic save and adds the building number and the serialized
        /// course array under "data".
        /// </summary>
        public async Task<string> SaveFamilyGradeAlertSettingsData()
        {
            string StuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            string BldgNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();
            string FamRefNum = App.pFamRefNum.ToString();

            var param = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("StuRefNum", StuRefNum),
                new KeyValuePair<string, string>("bldgNum", BldgNum),
                new KeyValuePair<string, string>("FamRefNum", FamRefNum)
            };

            // The whole array goes as indented JSON, TeacherPhoto base64 text included. Its
            // AlertPercentage values are the last ones that parsed in each row.
            var _page = JsonConvert.SerializeObject(this.MyGradeAlertSettings, Formatting.Indented);
            _page = _page.ToString();
            param.Add(new KeyValuePair<string, string>("data", _page));

            ReturnStatus SaveFamilyGradeAlertSettingsStatus = await REST.GetJSON<ReturnStatus>("SaveFamilyGradeAlerts", param);

            string status = "Error";

            if (SaveFamilyGradeAlertSettingsStatus?.statusCode != null)
            {
                status = SaveFamilyGradeAlertSettingsStatus.statusCode.ToString();
            }

            var statusOk = REST.CheckStatus(status);

            if (statusOk)
            {
                return SaveFamilyGradeAlertSettingsStatus.statusCode.ToString();
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Builds one course row: a horizontal line holding the percentage entry, term description,
        /// period, course name and teacher, with a black divider beneath. It reads
        /// MyGradeAlertSettings[itemID], so itemID must be a valid index into that array.
        /// </summary>
        public StackLayout GradeAlertStack(int itemID)
        {
            var termEntry = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var AlertPercentage_Entry = new Xamarin.Forms.Entry { Keyboard = Keyboard.Numeric, WidthRequest = 100 };
            AlertPercentage_Entry.FontSize = SizeHelper.sizeFont(NamedSize.Large);
            AlertPercentage_Entry.MaxLength = 6;
            // The text is set before the TextChanged handler is attached, so filling the row does
            // not write back into the model.
            AlertPercentage_Entry.Text = MyGradeAlertSettings[itemID].AlertPercentage;
            AlertPercentage_Entry.TextChanged += (sender, e) =>
            {
                // Text that parses is stored in its normalized form: "075" is stored as "75", and
                // "12.50" as "12.5". Text that fails, including an emptied entry, turns red and
                // leaves the last valid value in the model. For example, clearing "80" still saves
                // "80".
                if (Double.TryParse(e.NewTextValue, out double val))
                {
                    ((Xamarin.Forms.Entry)sender).TextColor = Color.Default;
                    MyGradeAlertSettings[itemID].AlertPercentage = val.ToString();
                }
                else
                {
                    ((Xamarin.Forms.Entry)sender).TextColor = Color.Red;
                }
            };

            var AlertPercentageStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { AlertPercentage_Entry }
            };
            termEntry.Children.Add(AlertPercentageStack);

            var termlabel = new Label
            {
                Text = MyGradeAlertSettings[itemID].termcodedesc,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold
            };
            termlabel.TextColor = Styles.ZENRETIX_Black;
            termlabel.FontFamily = Styles.ZENRETIXFontFmaily(true);

            var termStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { termlabel }
            };
            termEntry.Children.Add(termStack);

            var periodlabel = new Label
            {
                Text = MyGradeAlertSettings[itemID].Period.ToString(),
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold
            };
            periodlabel.TextColor = Styles.ZENRETIX_Black;
            periodlabel.FontFamily = Styles.ZENRETIXFontFmaily(true);

            var periodStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { periodlabel }
            };
            termEntry.Children.Add(periodStack);

            // ToString is called on CourseName and Teacher, so both must be non-null. termcodedesc
            // is assigned directly and may be null.
            var coursenamelabel = new Label
            {
                Text = MyGradeAlertSettings[itemID].CourseName.ToString(),
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold
            };
            coursenamelabel.TextColor = Styles.ZENRETIX_Black;
            coursenamelabel.FontFamily = Styles.ZENRETIXFontFmaily(true);

            var coursenameStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { coursenamelabel }
            };
            termEntry.Children.Add(coursenameStack);

            var teacherlabel = new Label
            {
                Text = MyGradeAlertSettings[itemID].Teacher.ToString(),
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold
            };
            teacherlabel.TextColor = Styles.ZENRETIX_Black;
            teacherlabel.FontFamily = Styles.ZENRETIXFontFmaily(true);

            var teacherStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { teacherlabel }
            };
            termEntry.Children.Add(teacherStack);

            // Wraps the row and its divider so the caller adds a single child for each course.
            var CourseGradeStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { termEntry, new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand } }
            };

            return CourseGradeStack;
        }

        /// <summary>
        /// Same request as GetSettingsData plus the student's building number. Returns the course
        /// rows, or null when the status fails or no rows come back.
        /// </summary>
        public async Task<GradeAlertSettingsData[]> GetGradeAlertData()
        {
            string StuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString(); ;
            string BldgNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();

            var param = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("StuRefNum", StuRefNum),
                new KeyValuePair<string, string>("bldgNum", BldgNum),
                new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum)
            };

            // As in GetSettingsData, a null reply throws here; LoadGradeAlertSettings swallows
            // that exception.
            GradeAlertSettings FamilyAlertData = await REST.GetJSON<GradeAlertSettings>("LoadFamilyGradeAlertSettings", param);

            string status = "Error";

            if (FamilyAlertData.statusCode != null)
            {
                status = FamilyAlertData.statusCode.ToString();
            }

            var statusOk = REST.CheckStatus(status);

            if (statusOk && FamilyAlertData.dt_Data != null)
            {
                return FamilyAlertData.dt_Data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Decides whether the two text message alert rows are visible. It uses the phone SMS
        /// settings fetched here and needs MyBasicSettingsData from an earlier load to be non-null.
        /// </summary>
        public async Task MessageCenterSettings()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            waitingOverlay.ShowLoading();

            try
            {
                // A failure is swallowed and phoneSMSSettings keeps its previous value, so the
                // visibility below uses older settings.
                phoneSMSSettings = await GetMessageCenterSettings();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            // Without basic settings from an earlier load or an SMS settings reply, both text rows
            // are hidden.
            if (MyBasicSettingsData != null && phoneSMSSettings != null)
            {

                // The text rows are shown only when IsEnabled converts to false, and hidden when
                // it converts to true.
                if (Convert.ToBoolean(phoneSMSSettings.IsEnabled) == false)
                {
                    missingTxtStack.IsVisible = true;
                    lateTxtStack.IsVisible = true;
                }
                else
                {
                    missingTxtStack.IsVisible = false;
                    lateTxtStack.IsVisible = false;
                }

            }
            else
            {
                missingTxtStack.IsVisible = false;
                lateTxtStack.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns the single PhoneSMSSettings in dt_Data when CheckStatus accepts the status,
        /// otherwise null.
        /// </summary>
        public async Task<PhoneSMSSettings> GetMessageCenterSettings()
        {
            var param = new List<KeyValuePair<string, string>>();

            // The request carries no student or family values. As in the other fetches, a null
            // reply throws on the next line.
            MessageCenterSettingsData MessageCenterSettings = await REST.GetJSON<MessageCenterSettingsData>("MessageCenterSettings", param);

            string status = "Error";

            if (MessageCenterSettings.statusCode != null)
            {
                status = MessageCenterSettings.statusCode.ToString();
            }

            var statusOk = REST.CheckStatus(status);

            if (statusOk && MessageCenterSettings.dt_Data != null)
            {
                return MessageCenterSettings.dt_Data;
            }
            else
            {
                return null;
            }
        }
    }

}
