/*
 * Shows a popup that takes an email address, checks it, sends a reset request to the server, and
 * reports the outcome before closing. The constructor flag only picks the password or user-name
 * texts; the same request is sent either way. Submitting runs ValidateDataFields first, and only
 * on success shows the overlay and calls the static RequestPasswordReset. That method posts the
 * site token, last name and email to the "FamilyPasswordReset" endpoint through the shared REST
 * model. Every result, including a null one, hides the overlay, shows an alert and pops the popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Models;
using System.Collections.Generic;
using WelviVan.Helpers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using System.Net.Http;
using WelviVan.Resources;

namespace WelviVan.Views.MainApp.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordRecoveryPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private Entry txt_lastname;

        /// <summary>
        /// With no argument, isPassword is false, so the user-name reset texts are shown.
        /// </summary>
        public PasswordRecoveryPopupPage(bool isPassword = false)
        {
            InitializeComponent();

            title.Text = isPassword ? AppResources.Reset_Password : AppResources.ResetUserName;
            desc.Text = isPassword ? AppResources.PasswordRecoveryMessage : AppResources.ResetUserName_Desc;
            buttonTitle.Text = isPassword ? AppResources.Reset_Password : AppResources.ResetUserName;
        }

        private void OnClose(object sender, EventArgs e)
        {
            // The pop is not awaited, so the handler returns before the close animation ends.
            Navigation.PopPopupAsync(true);
        }

        /// <summary>
        /// Nothing happens unless validation passes. A validation failure has already alerted the
        /// user, so the popup stays open for a correction.
        /// </summary>
        private async void btn_SubmitClick(object sender, EventArgs e)
        {
            if (await ValidateDataFields())
            {
                WaitingOverlay waitingOverlay = new WaitingOverlay();
                waitingOverlay.ShowLoading();
                // The null-conditional sends a null last name when txt_lastname holds no Entry.
                ReturnGenericMessage challenge = await RequestPasswordReset(txt_lastname?.Text, txt_Email.Text);

                // A non-empty server message is shown verbatim. A null response or an empty
                // message gets the same generic connection alert, and every branch closes the
                // popup.
                if (challenge != null)
                {
                    if (!string.IsNullOrEmpty(challenge.Message))
                    {
                        waitingOverlay.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", challenge.Message, "OK");
                        await Navigation.PopPopupAsync(true);
                    }
                    else
                    {
                        waitingOverlay.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                        await Navigation.PopPopupAsync(true);
                    }
                }
                else
                {
                    //Display error message
                    waitingOverlay.HideLoading();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                    await Navigation.PopPopupAsync(true);
                }

            }
        }

        /// <summary>
        /// The email is the only field checked. A null, empty or non-matching address alerts,
        /// refocuses the email entry and returns false. Otherwise it returns true.
        /// </summary>
        async Task<bool> ValidateDataFields()
        {
            bool isDataValid = true;

            if (!string.IsNullOrEmpty(txt_Email.Text))
            {
                // The pattern is matched with IgnoreCase, so letter case in the address does not
                // affect the result.
                if (!Regex.IsMatch(txt_Email.Text, @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Please enter a valid email address.", "OK");
                    txt_Email.Focus();
                    return isDataValid = false;
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Please enter a valid email address.", "OK");
                txt_Email.Focus();
                return isDataValid = false;
            }

            return isDataValid;
        }

        public static async Task<ReturnGenericMessage> RequestPasswordReset(string txt_lastname, string txt_Email)
        {
            // GlobalInstance gives the shared RESTModel rather than a new one per call.
            RESTModel _restModel = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            WaitingOverlay waitingOverlay = new WaitingOverlay();

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("siteUrl", Helpers.Settings.SiteUrlToken.ToString()));
            values.Add(new KeyValuePair<string, string>("lastName", txt_lastname));
            values.Add(new KeyValuePair<string, string>("emailAddress", txt_Email));

            // The request goes out without authentication, since the user cannot sign in at this
            // point.
            ReturnGenericMessage passwordResetList = await _restModel.GetJSON_No_Auth<ReturnGenericMessage>("FamilyPasswordReset", values);

            // The response is passed back unchanged, so null still means the call gave no result.
            if (passwordResetList != null)
            {
                return passwordResetList;
            }
            return null;
        }
    }
}
