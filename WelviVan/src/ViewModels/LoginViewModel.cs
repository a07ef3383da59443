/*
 * Runs the sign-in screen. The UserName, Password and RememberMe properties are bound from the
 * view, and LoginCommand runs ExecuteLoginCommand. That method calls REST.GetAccessToken and, on
 * success, stores the remember-me settings, copies the family details onto App, registers the
 * device token, loads dashboard and building data, and replaces the main page. IsBusy and the
 * waiting overlay are shared between the normal path and the error path, so a second tap during a
 * running request does nothing. When remember-me was on, the username is prefilled from Settings.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels
{
    class LoginViewModel : BaseViewModel
    {
        private readonly RESTModel REST;
        WaitingOverlay waitingOverlay;

        public LoginViewModel(Page page) : base(page)
        {
            REST = DependencyService.Get<RESTModel>();
            waitingOverlay = new WaitingOverlay();

            //to remember the username when the user logs out from the App
            if (WelviVan.Helpers.Settings.RememberMeToken == true)
            {
                // Assigns the backing field directly rather than going through UserName, so no
                // change notification is raised for this value.
                username = WelviVan.Helpers.Settings.UserNameToken;
            }
        }

        #region Login Command
        public const string LoginCommandPropertyName = "LoginCommand";
        Command loginCommand = null;
        public Command LoginCommand
        {
            // The command is created once and cached, so the ChangeCanExecute calls below act on
            // the same instance the view uses.
            get { return loginCommand ?? (loginCommand = new Command(async () => await ExecuteLoginCommand())); }
        }
        //---------------------------
        public async Task ExecuteLoginCommand()
        {
            // This is cleared before the busy check, so even a tap that is ignored below still
            // resets it.
            WelviVan.Helpers.Settings.IsLogginOutToken = string.Empty;

            LoginReturn ReturnLogin = new LoginReturn();
            bool isLoginSuccess = false;

            // IsBusy is set before the first await, so a second call made while a login is in
            // progress returns here.
            if (IsBusy)
                return;

            waitingOverlay.ShowLoading();

            IsBusy = true;
            // This raises CanExecuteChanged, but the command has no can-execute predicate and
            // still reports itself executable. IsBusy is what actually blocks re-entry.
            loginCommand.ChangeCanExecute();

            try
            { 
                //To Remember me when the user logs out from the App
                WelviVan.Helpers.Settings.RememberMeToken = RememberMe;

                // Any exception from this call or from the conversion below sends control to the
                // catch block with isLoginSuccess still false.
                ReturnLogin = await REST.GetAccessToken(UserName, Password);
                isLoginSuccess = Convert.ToBoolean(ReturnLogin.loggedIn);
                
            }
            catch (Exception ex)
            {
                // The finally block still runs after this, so with isLoginSuccess false its
                // failure branch also hides the overlay and shows its own alert.
                await Page.DisplayAlert("Login Error", "Oops login error. Please try again.", "OK");
                waitingOverlay.HideLoading();
                IsBusy = false;
                isLoginSuccess = false;
                Console.WriteLine(ex);
            }
            finally
            {
                loginCommand.ChangeCanExecute();

                if (isLoginSuccess)
                {
                    //To Remember me when the user logs out from the App
                    WelviVan.Helpers.Settings.RememberMeToken = RememberMe;
                    //To save username
                    WelviVan.Helpers.Settings.UserNameToken = UserName.ToUpper();

                    // The family reference and family name from the login result are kept on App
                    // for use outside this view model.
                    App.pFamRefNum = ReturnLogin.FamRefNum;
                    App.familyName = ReturnLogin.familyName;

                    // The device token is sent only when the API version is at least 1 and a token
                    // exists. For example, version 0 or an empty token skips the call.
                    if (App.Mobile_API_Ver >= 1 && !String.IsNullOrEmpty(App.DeviceToken))
                    {
                        await REST.UpdateDeviceToken();
                    }

                    // A family with no students stays on the login page, and the overlay is hidden
                    // before the alert is shown.
                    if (App.pStudentsOfParent.Length > 0)
                    {
                        // Index 0 selects the first student before the dashboard is refreshed.
                        App.pStuIndex = 0;
                        await EventsCommon.RefreshDashBoardAsync();
                        App.BuildingData = await BuildingCommon.GetBuildingData();
                        // Replacing MainPage leaves this page; the overlay is not hidden on this
                        // path.
                        Application.Current.MainPage = new NewMainPage();

                        // A pending message title or body held on App is shown as a popup over the
                        // new main page.
                        if (!String.IsNullOrEmpty(App.MessageTitle) || !String.IsNullOrEmpty(App.MessageBody))
                        {
                            //Send Message
                            await PopupNavigation.Instance.PushAsync(new NotificationPage(App.MessageTitle, App.MessageBody));
                        }
                        IsBusy = false;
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

                    await Page.DisplayAlert("Login Error", "Username or password is incorrect.", "OK");
                }
            }
        }
        #endregion

        // Username
        public const string UsernamePropertyName = "UserName";
        string username = string.Empty;
        public string UserName
        {
            get { return username; }
            set { SetProperty(ref username, value, UsernamePropertyName); }
        }

        // Password
        public const string PasswordPropertyName = "Password";
        string password = string.Empty;
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value, PasswordPropertyName); }
        }

        // Remember Me
        public const string RememberMePropertyName = "RememberMe";
        /// <summary>
        /// The field initializer reads the stored setting when the view model is built, so
        /// RememberMe starts with the last saved value.
        /// </summary>
        bool rememberMe = Settings.RememberMeToken;
        public bool RememberMe
        {
            get { return rememberMe; }
            set { SetProperty(ref rememberMe, value, RememberMePropertyName); }
        }
    }
}
