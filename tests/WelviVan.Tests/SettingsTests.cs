/*
 * Logs in with extra rows (device alert flags, one child's alert settings and that child's grade
 * alert), opens Settings, then toggles switches, types into fields and taps buttons. The tests
 * check both the screen text and the values in the Settings store. Some read the stored alert
 * settings straight from the service through WebService.GetJSON to see what a save actually wrote.
 * Others change AuthLoginKeyToken or SiteUrlToken in the middle of a flow so that a save or a load
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelviVan.Helpers;
using WelviVan.Views.MainApp.MainStudentPages.More.Settings;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>Settings: biometric and device alert switches, each child's alert settings; push notification routing.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// StuRefNum 12 is the base data's second child; only that child has alert and grade rows.
        /// The flags are stored as the strings "True" and "False".
        /// </summary>
        const string Rows = @"{
  ""DeviceAlertSettings"": [ { ""FamRefNum"": ""1"", ""DeviceToken"": """", ""Email_Alerts"": 0, ""PushNotifi_Alerts"": 1 } ],
  ""AlertSettings"": [ { ""FamRefNum"": ""1"", ""StuRefNum"": ""12"", ""Low_lunch_balance_limit"": ""4.00"", ""IsAbsentCheck"": ""True"", ""IsTardyCheck"": ""False"",
                         ""IsMissingScoresCheck"": ""False"", ""IsSMSMissingScoresCheck"": ""True"", ""IsLateScoresCheck"": ""True"", ""IsSMSLateScoresCheck"": ""True"" } ],
  ""GradeAlerts"": [ { ""StuRefNum"": ""12"", ""AutoSequenceID"": 1, ""Period"": 2, ""TermCode"": 1, ""termcodedesc"": ""Sem1"", ""CourseName"": ""Algebra"",
                       ""Teacher"": ""Ray Fox"", ""CourseNum"": 71, ""SectionID"": 1, ""AlertPercentage"": ""65"", ""TeacherPhoto"": """" } ]
}";

        /// <summary>
        /// Puts the switch label and its state on separate lines, as the screen shows them; for
        /// example, ("A", true) gives "A", NewLine, "(on)".
        /// </summary>
        static string Switch(string label, bool on) => label + Environment.NewLine + (on ? "(on)" : "(off)");

        /// <summary>
        /// The caller owns the returned session and disposes it.
        /// </summary>
        static AppSession OpenSettings()
        {
            var app = new AppSession(Rows);
            app.LogIn();
            app.Do("tap menu.png");
            app.Do("tap Settings");
            return app;
        }

        [Fact]
        public void BiometricSwitchEnrolsAfterAuthenticationAndForgetsCredentialsWhenOff()
        {
            using (var app = OpenSettings())
            {
                // Turning the switch on first asks for confirmation; OK and then Cancel at the
                // fingerprint prompt leave the switch off and nothing enrolled.
                app.Do("toggle Use Touch ID for Login");
                app.Do("answer OK");
                Assert.Contains(Switch("Use Touch ID for Login", false), app.Do("answer Cancel"));
                Assert.False(Settings.IsEnrolledInBiometrics);

                // A successful authentication enrols the user and stores the user name.
                app.Do("toggle Use Touch ID for Login");
                app.Do("answer OK");
                Assert.Contains(Switch("Use Touch ID for Login", true), app.Do("answer Authenticate"));
                Assert.True(Settings.IsEnrolledInBiometrics);
                Assert.Equal("ann", Settings.UserCredentials.UserName);

                // Turning the switch off needs no prompt and clears the stored credentials.
                Assert.Contains(Switch("Use Touch ID for Login", false), app.Do("toggle Use Touch ID for Login"));
                Assert.False(Settings.IsEnrolledInBiometrics);
                Assert.Null(Settings.UserCredentials.UserName);
            }
        }

        [Fact]
        public void DeviceAlertSwitchesLoadAndSave()
        {
            using (var app = OpenSettings())
            {
                // Screen reads the current screen without sending a command.
                var screen = app.Screen;
                Assert.Contains(Switch("Use Email for Alerts", false), screen);
                Assert.Contains(Switch("Use Push Notifications for Alerts", true), screen);

                // Each toggle is saved at once and confirmed with an alert that must be dismissed.
                Assert.Contains("Successfully updated preferences", app.Do("toggle Use Email for Alerts"));
                app.Do("answer OK");
                Assert.Contains("Successfully updated preferences", app.Do("toggle Use Push Notifications for Alerts"));
                app.Do("answer OK");

                // Reopening Settings reloads the values from the service, so the flipped values
                // prove both saves were kept.
                app.Do("tap menu.png");
                screen = app.Do("tap Settings");
                Assert.Contains(Switch("Use Email for Alerts", true), screen);
                Assert.Contains(Switch("Use Push Notifications for Alerts", false), screen);
            }
        }

        [Fact]
        public void DeviceAlertSaveFailsWhenTheSessionHasExpired()
        {
            using (var app = OpenSettings())
            {
                // The service no longer accepts the key, so the save fails.
                Settings.AuthLoginKeyToken = "expired";
                var screen = app.Do("toggle Use Email for Alerts");
                Assert.Contains("Failed to update preferences", screen);
            }
        }

        [Fact]
        public void ChildAlertSaveFailsWhenTheSessionHasExpired()
        {
            using (var app = OpenSettings())
            {
                app.Do("tap Tom");
                Settings.AuthLoginKeyToken = "expired";
                Assert.Contains("There was a problem updating your settings. Please try again.", app.Do("tap Save"));
            }
        }

        [Fact]
        public void ChildAlertSettingsLoadSaveAndReopen()
        {
            using (var app = OpenSettings())
            {
                // The loaded values come from the AlertSettings row (4.00, absent True, tardy
                // False, late True) and the grade row (Algebra at 65).
                var screen = app.Do("tap Tom");
                Assert.Contains("txtlunchbalance: [4.00]", screen);
                Assert.Contains(Switch("Alert when marked Absent", true), screen);
                Assert.Contains(Switch("Alert when marked tardy", false), screen);
                Assert.Contains(Switch("Alert when Late Scores", true), screen);
                Assert.Contains("Algebra", screen);
                Assert.Contains("txtGradeAlertbalance: [65]", screen);

                // Changes lunch from 4.00 to 2.50, flips absent, tardy and missing scores, and
                // raises the grade alert from 65 to 80; late scores are left as they were.
                app.Do("type txtlunchbalance 2.50");
                app.Do("toggle switchMarkAbsent");
                app.Do("toggle switchMarkTrady");
                app.Do("toggle switchMarkMissingScore");
                app.Do("type txtGradeAlertbalance 80");
                Assert.Contains("Your settings have been successfully updated.", app.Do("tap Save"));
                app.Do("answer OK");
                // The text message alerts, which this screen does not show, are saved as they were loaded.
                var form = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("StuRefNum", "12"), new KeyValuePair<string, string>("FamRefNum", "1") };
                // Runs the service call on a pool thread and blocks on Result; dt_Data[0] is the
                // single row for this student and family.
                var stored = Task.Run(() => WebService.WebService.GetJSON<Settings_View.BasicSettings>("LoadFamilyAlertSettings", form)).Result.dt_Data[0];
                Assert.Equal("True True", stored.IsSMSMissingScoresCheck + " " + stored.IsSMSLateScoresCheck);

                // Going back and reopening reloads the saved values from the service.
                app.Do("back");
                screen = app.Do("tap Tom");
                Assert.Contains("txtlunchbalance: [2.50]", screen);
                Assert.Contains(Switch("Alert when marked Absent", false), screen);
                Assert.Contains(Switch("Alert when marked tardy", true), screen);
                Assert.Contains(Switch("Alert when Missing Scores", true), screen);
                Assert.Contains(Switch("Alert when Late Scores", true), screen);
                Assert.Contains("txtGradeAlertbalance: [80]", screen);
            }
        }

        [Fact]
        public void ChildAlertsThatFailedToLoadCannotBeSavedOverTheStoredOnes()
        {
            using (var app = OpenSettings())
            {
                // The service cannot be reached while the child's settings load.
                Settings.SiteUrlToken = "localhost:" + AppSession.FreePort();
                // Nothing listens on the free port, so loading the child's settings fails, and the
                // two alerts are answered after the site is restored.
                app.Do("tap Tom");
                Settings.SiteUrlToken = app.Site;
                app.Do("answer OK");
                app.Do("answer OK");
                // A page whose load failed does not report a successful save.
                Assert.DoesNotContain("successfully updated", app.Do("tap Save"));

                app.Do("back");
                // The stored 4.00 and tardy-off values are still there, so the failed page
                // overwrote nothing.
                var screen = app.Do("tap Tom");
                Assert.Contains("txtlunchbalance: [4.00]", screen);
                Assert.Contains(Switch("Alert when marked tardy", false), screen);
            }
        }

        [Fact]
        public void GradePercentageIsCorrectedAsTyped()
        {
            using (var app = OpenSettings())
            {
                app.Do("tap Tom");
                // Values above 100 are clamped to 100 as they are typed.
                Assert.Contains("txtGradeAlertbalance: [100]", app.Do("type txtGradeAlertbalance 150"));
                // Non-numeric text leaves the field at the earlier 100.
                Assert.Contains("txtGradeAlertbalance: [100]", app.Do("type txtGradeAlertbalance abc"));
                // Leading zeros are dropped, so 007 becomes 7, and empty text becomes 0.
                Assert.Contains("txtGradeAlertbalance: [7]", app.Do("type txtGradeAlertbalance 007"));
                Assert.Contains("txtGradeAlertbalance: [0]", app.Do("type txtGradeAlertbalance"));
            }
        }

        [Fact]
        public void TappedNotificationOpensTheScreenOfItsType()
        {
            using (var app = new AppSession())
            {
                app.LogIn();
                // The NotificationType in the payload picks the screen: 2 opens Attendance and 3
                // opens the grades.
                Assert.Contains("== Attendance ==", app.Do("notify {\"NotificationType\":2}"));
                Assert.Contains("GRADES", app.Do("notify {\"NotificationType\":3}"));
                // A type with no case of its own opens the dashboard.
                Assert.Contains("== Dashboard ==", app.Do("notify {\"NotificationType\":42}"));
            }
        }
    }
}
