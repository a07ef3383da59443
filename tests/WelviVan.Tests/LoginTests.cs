/*
 * Each test opens a fresh AppSession (the school service on its own data and a phone with an empty
 * data folder) and disposes it at the end of its using block. The tests drive the app with text
 * commands such as "type", "tap" and "answer", then check the screen text each command returns.
 * Every alert is dismissed with "answer" before the next input. Calling Phone.Start directly
 * reopens the app while keeping the stored settings, which is how the tests check what survives a
 * reopen.
 */
using System.Text.RegularExpressions;
using WelviVan.Droid;
using WelviVan.Helpers;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>School PIN, log in, password recovery, biometrics, switch district, log out and session expiry.</summary>
    public class LoginTests
    {
        [Fact]
        public void PinLeadsToLoginAndIsVerifiedAgainOnReopen()
        {
            using (var app = new AppSession())
            {
                // Only the first of the four digit boxes is filled, so Verify refuses with the
                // four-digit alert.
                app.Do("type FirstNumEntry 4");
                Assert.Contains("Please enter the 4 digit school PIN code.", app.Do("tap Verify"));
                app.Do("answer OK");
                // The base data holds only the PIN 4321, so the service lookup for 4329 finds no
                // district.
                Assert.Contains("The school PIN code was not found.", app.EnterPin("4329"));
                // After the failed lookup the typed digits stay in the boxes rather than being
                // cleared.
                Assert.Contains("FirstNumEntry: [4]", app.Do("answer OK"));

                var login = app.EnterPin();
                Assert.Contains("Lake District", login);
                Assert.Contains("Username: []", login);

                // Reopening skips the PIN screen: the stored PIN leads straight back to the login
                // screen for the same district.
                var reopened = Phone.Start(typeof(MainActivity).Assembly, false);
                Assert.Contains("Lake District", reopened);
                Assert.Contains("Username: []", reopened);
            }
        }

        [Fact]
        public void PinHelpChecksTheEmailThenShowsTheServiceMessage()
        {
            using (var app = new AppSession())
            {
                // The PIN help link checks for an empty email before it calls the service.
                app.Do("tap PIN");
                Assert.Contains("Please enter a email address.", app.Do("tap Reset Password"));
                app.Do("answer OK");
                app.Do("type txt_Email ann@example.com");
                Assert.Contains("have been sent to ann@example.com.", app.Do("tap Reset Password"));
                // Dismissing the service's message also closes the reset popup.
                Assert.DoesNotContain("--- popup ---", app.Do("answer OK"));
            }
        }

        [Fact]
        public void LoginAlertsOnEmptyFieldsWrongPasswordAndFamilyWithoutChildren()
        {
            using (var app = new AppSession())
            {
                app.EnterPin();
                // The username is checked before the password, so the empty-username alert comes
                // first.
                Assert.Contains("Please enter your username.", app.Do("tap VERIFY"));
                app.Do("answer OK");
                app.Do("type Username ann");
                Assert.Contains("Please enter your password.", app.Do("tap VERIFY"));
                app.Do("answer OK");
                app.Do("type Password wrong");
                // The user exists but the password does not match, so the service login fails.
                Assert.Contains("Oops login error.", app.Do("tap VERIFY"));
                app.Do("answer OK");
                // The second family in the base data has an empty Students array, so its login is
                // refused and the login screen keeps its username.
                app.Do("type Username bob");
                app.Do("type Password pw");
                Assert.Contains("No students are attached", app.Do("tap VERIFY"));
                Assert.Contains("Username: [bob]", app.Do("answer OK"));
            }
        }

        [Fact]
        public void LoginReachesTheDashboardAndSendsTheNewDeviceToken()
        {
            // The family's alert settings are kept under the device token last sent, none on a new phone; the new
            // token takes them over.
            var rows = "{ \"DeviceAlertSettings\": [ { \"FamRefNum\": \"1\", \"DeviceToken\": \"\", \"Email_Alerts\": 0, \"PushNotifi_Alerts\": 1 } ] }";
            using (var app = new AppSession(rows))
            {
                // LogIn declines the biometrics offer, so the test lands directly on the dashboard
                // tab.
                var dashboard = app.LogIn();
                Assert.Contains("tab <dashboard>", dashboard);
                Assert.Contains("== Dashboard ==", dashboard);

                app.Do("tap menu.png");
                // The switch shows the row's Email_Alerts value of 0 as off.
                Assert.Contains("Use Email for Alerts\n(off)", app.Do("tap Settings"));
            }
        }

        [Fact]
        public void ForgotUserNameAndPasswordCheckTheEmailThenShowTheServiceMessage()
        {
            using (var app = new AppSession())
            {
                app.EnterPin();
                // The Username link, unlike the entry field, opens a reset popup.
                Assert.Contains("--- popup ---\nReset Username", app.Do("tap Username"));
                // "ann@" has no domain, so it fails the format check and produces the
                // valid-address alert rather than the empty-address one.
                app.Do("type Email Address ann@");
                Assert.Contains("Please enter a valid email address.", app.Do("tap Reset Username"));
                app.Do("answer OK");
                app.Do("type Email Address ann@example.com");
                Assert.Contains("have been sent to ann@example.com.", app.Do("tap Reset Username"));
                Assert.DoesNotContain("--- popup ---", app.Do("answer OK"));

                Assert.Contains("--- popup ---\nReset Password", app.Do("tap Password"));
            }
        }

        [Fact]
        public void BiometricsEnrolOnTheDashboardThenLogIn()
        {
            using (var app = new AppSession())
            {
                app.EnterPin();
                app.Do("type Username ann");
                app.Do("type Password pw");
                // The first successful login offers biometrics; OK and then Authenticate enrol the
                // user and open the dashboard.
                Assert.Contains("Use Biometrics", app.Do("tap VERIFY"));
                app.Do("answer OK");
                Assert.Contains("== Dashboard ==", app.Do("answer Authenticate"));

                // After a reopen the fingerprint button prompts; cancelling reports a failure and
                // a second attempt succeeds.
                Phone.Start(typeof(MainActivity).Assembly, false);
                Assert.Contains("--- fingerprint ---", app.Do("tap touchid.png"));
                Assert.Contains("Authentication failed.", app.Do("answer Cancel"));
                app.Do("answer OK");
                app.Do("tap touchid.png");
                Assert.Contains("== Dashboard ==", app.Do("answer Authenticate"));
            }
        }

        [Fact]
        public void LogoutReturnsToLoginAndSwitchDistrictToTheClearedPinScreen()
        {
            using (var app = new AppSession())
            {
                app.LogIn();
                app.Do("tap menu.png");
                // Logout asks for confirmation; Yes returns to login with the district still
                // chosen.
                Assert.Contains("Say goodbye?", app.Do("tap LOGOUT"));
                var login = app.Do("answer Yes");
                Assert.Contains("Username: []", login);
                Assert.Contains("Lake District", login);

                // Switching districts empties the stored school name and PIN tokens as well as the
                // PIN boxes.
                Assert.Contains("FirstNumEntry: []", app.Do("tap Switch Districts"));
                Assert.Equal("", Settings.SchoolNameToken);
                Assert.Equal("", Settings.SchoolPinToken);

                // The upper-case button on the Settings screen does the same.
                app.LogIn();
                app.Do("tap menu.png");
                app.Do("tap Settings");
                Assert.Contains("FirstNumEntry: []", app.Do("tap SWITCH DISTRICTS"));
                Assert.Equal("", Settings.SchoolNameToken);
            }
        }

        [Fact]
        public void ExpiredSessionAlertsOnceAndReturnsToLogin()
        {
            using (var app = new AppSession())
            {
                app.LogIn();
                // An earlier reply reported an error.
                Assert.False(WelviVan.WebService.WebService.CheckStatus("Error"));
                // The service no longer knows the key, as after its session ended.
                Settings.AuthLoginKeyToken = "expired";
                // Regex.Matches counts every occurrence in the returned screen text, so the
                // assertion fails if the timeout alert shows twice.
                Assert.Single(Regex.Matches(app.Do("refresh"), "Your session has timed out."));
                // Dismissing the timeout alert returns to login with the username cleared.
                Assert.Contains("Username: []", app.Do("answer OK"));
            }
        }
    }
}
