/*
 * Popup page that collects an email address, checks it, asks the server to reset the family
 * password and reports the result. The submit handler first runs ValidateDataFields, which shows
 * an alert and refocuses the field on bad input. If the input passes, it shows a loading overlay
 * and calls the static RequestPasswordReset to post the form data. It then hides the overlay,
 * shows either the server's message or a generic connection error, and closes the popup.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Models;

namespace WelviVan.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinHelpPopupPage : PopupPage
    {

        public PinHelpPopupPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Once validation passes, every branch hides the overlay, shows one alert and pops the
        /// popup, so the user always leaves the page after a submit attempt.
        /// </summary>
        async void btn_SubmitClick(object sender, EventArgs e)
        {
            if (await ValidateDataFields())
            {
                WaitingOverlay stack = new WaitingOverlay();
                stack.ShowLoading();
                // The last name is sent as an empty string, so only the email address goes into
                // the request.
                var ForgotPW = await RequestPasswordReset(string.Empty,txt_Email.Text);
                // A null reply and a reply whose Message is null or empty both get the same
                // generic connection-error text.
                if (ForgotPW != null)
                {
                    if (!string.IsNullOrEmpty(ForgotPW.Message))
                    {
                        stack.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Alert", ForgotPW.Message, "OK");
                        await Navigation.PopPopupAsync(true);
                    }
                    else
                    {
                        stack.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                        await Navigation.PopPopupAsync(true);
                    }
                }
                else
                {
                    stack.HideLoading();
                    await Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                    await Navigation.PopPopupAsync(true);
                }
            }
        }
        /// <summary>
        /// Being static, this can be called without an instance of the page; it builds three form
        /// pairs, including the current site token.
        /// </summary>
        public static async Task<ReturnGenericMessage> RequestPasswordReset(string txt_lastname, string txt_Email)
        {
         
            var restServiceDS = DependencyService.Get<RESTModel>();

            List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("siteUrl",Settings.SiteUrlToken.ToString()),
                new KeyValuePair<string, string>("lastName", txt_lastname),
                new KeyValuePair<string, string>("emailAddress",txt_Email)
            };
            // The request goes to the district directory, since the PIN screen may know no site yet,
            // without authentication, and a null reply is returned as null.
            return await restServiceDS.GetJSON_No_Auth<ReturnGenericMessage>("FamilyPasswordReset", postData, Settings.DirectoryUrlToken);
        }

        /// <summary>
        /// Empty input gets its own "enter an email" alert; non-empty input must match the pattern,
        /// which is case-insensitive.
        /// </summary>
        async Task<bool> ValidateDataFields()
        {
            var returnResult = true;
            if (!string.IsNullOrEmpty(txt_Email.Text))
            {
                bool isEmail = Regex.IsMatch(txt_Email.Text, @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
                if (!isEmail)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please enter a valid email address.", "OK");
                    txt_Email.Focus();
                    return returnResult = false;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Please enter a email address.", "OK");
                txt_Email.Focus();
                return returnResult = false;
            }
            return returnResult;
        }
        /// <summary>
        /// Closes the popup without sending any request.
        /// </summary>
        async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
        }
    }
}
