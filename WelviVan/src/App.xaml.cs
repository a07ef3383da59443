/*
 * Holds the Xamarin.Forms application object and the static fields that pages share: the parent's
 * family, students, terms, buildings, events and unread push messages. The constructor builds the
 * tab header template, takes the global RESTModel from DependencyService and opens a navigation
 * page on SchoolSettingPage. HandleNotification turns a JSON push payload into a menu index on the
 * MainMasterPage. DoBack decides whether a back press should open the RootPage menu instead.
 * OnStart clears the message text and starts App Center analytics and crash reporting.
 */
using System;
using System.IO;
using WelviVan.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using WelviVan.Views;
using System.Threading.Tasks;
using System.Timers;
using WelviVan.Helpers;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using WelviVan.Views.MainApp;
using WelviVan.Views.MainApp.Settings;
using Plugin.Fingerprint;
using WelviVan.Services;
using ParentNotificationPush = WelviVan.Helpers.EventsCommon.ParentDashBoardEvents;

namespace WelviVan
{
    public partial class App : Xamarin.Forms.Application
    {
        private readonly RESTModel REST;

        // Handle Push
        public static string MainApp_Page = "";

        public static bool DeviceTokenChanged = false;

        public static double ScreenWidth;
        public static double ScreenHeight;

        public static StudentList pStuInfo;

        public static StuInfo pFullStudentInfo;
        public static string pFamRefNum;
        public static string familyName;
        public static int pStuIndex = 0;
        public static StudentsOfParent[] pStudentsOfParent;
        public static PushMessages[] UnReadPushMessages;
        public static string MessageTitle = "";
        public static string MessageBody = "";


        private static Database database;
        /// <summary>
        /// The first read creates the Database on a file named News.db in the local application
        /// data folder, and later reads return that same instance.
        /// </summary>
        public static Database Database
        {
            get
            {
                if (database == null)
                {
                    database = new Database(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "News.db"));
                }
                return database;
            }
        }
        public static ICommunicationServices PhoneFeatureService { get; set; }
        public static TermData[] DefaultTerms { get; set; }
        public static short SelectedTermCode { get; set; }
        /// <summary>
        /// Starts at 0, and the constructor sets it back to 0 each time an App is built.
        /// </summary>
        public static int SelectedBuilding { get; set; } = 0;
        public static Events[] DashBoardEvents { get; set; }
        public static BuildingDataCommon[] BuildingData { get; set; }
        public static StuRefNumModel[] StudentsInFamilyAccount { get; set; }

        public App(string PushNotifParameter = null)
        {
            try
            {
                InitializeComponent();
                // The tab header template of the container pages, built in code.
                Resources["orangeControlTemplate"] = new ControlTemplate(CreateTabHeaderView);
                // Retrieve PCL Class.
                this.REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);

                Settings.SiteUrlToken.ToString();

                SelectedBuilding = 0;

                MainPage = new Xamarin.Forms.NavigationPage(new SchoolSettingPage());
            }
            catch (System.Exception)
            {
            }
        }

        public async Task HandleNotification(string notificationStr)
        {
            NotificationPayload payLoad = JsonConvert.DeserializeObject<NotificationPayload>(notificationStr);

            // The cast yields null when the current MainPage is not a MainMasterPage, such as the
            // SchoolSettingPage navigation page the constructor sets, so navigation here expects
            // the master page to be in place already.
            var mainPage = Application.Current.MainPage as MainMasterPage;

            // Each alert type picks a menu index; for example a LateScoresAlert payload opens the
            // Grades page, and a LunchMenuEvent opens the Menu page.
            switch (payLoad.NotificationType)
            {
                case ParentNotificationPush.SchoolNewsEvent:
                case ParentNotificationPush.ActivityEvent:
                    await mainPage.NavigateFromMenu((int) HomePages.Events);
                    break;
                case ParentNotificationPush.AttendanceAlert:
                    await mainPage.NavigateFromMenu((int)HomePages.Attendance);
                    break;
                case ParentNotificationPush.MissingScores:
                case ParentNotificationPush.LateScoresAlert:
                case ParentNotificationPush.GradeAlert:
                    await mainPage.NavigateFromMenu((int) HomePages.Grades);
                    break;
                case ParentNotificationPush.LunchBalanceAlert:
                case ParentNotificationPush.LunchMenuEvent:
                    await mainPage.NavigateFromMenu((int) HomePages.Menu);
                    break;
                // PushNotification and any unrecognised type both open the notification list, so
                // new server-side types still land somewhere.
                case ParentNotificationPush.PushNotification:
                default:
                    await mainPage.NavigateFromMenu((int) HomePages.Notification);
                    break;
            }
        }

        /// <summary>
        /// Returning false tells the caller the back press was used to open the menu rather than to
        /// leave the page.
        /// </summary>
        public static bool DoBack
        {
            get
            {
                var master = Application.Current.MainPage as RootPage;
                if (master != null)
                {
                    // With a detail stack of 2 pages and the menu closed, the menu opens and false
                    // is returned. With 3 pages, or with the menu already open, true is returned.
                    // When MainPage is not a RootPage, the result is always true.
                    if (!(master.Detail.Navigation.NavigationStack.Count > 2 ||
                        master.IsPresented))
                    {
                        master.IsPresented = true;
                        return false;
                    }
                    return true;
                }
                return true;
            }
        }


        private DateTime _sessionStart;

        protected override void OnStart()
        {
            // Handle when your app starts
            _sessionStart = DateTime.Now;

            // Pages start each run with no message title or body left over from a previous run.
            MessageTitle = "";
            MessageBody = "";

            // Registers both platform app secrets in one string and enables the Analytics and
            // Crashes services at start.
            AppCenter.Start("ios=<ios-app-secret>;" +
                  "android=<android-app-secret>;",
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
