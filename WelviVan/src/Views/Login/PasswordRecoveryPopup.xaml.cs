/*
 * Shows a popup that asks for an email address and sends an unauthenticated reset request for
 * either a password or a username. The constructor builds the whole layout in code: a heading, a
 * description, an email entry, and Cancel and submit buttons inside a fixed-size frame. Submitting
 * first runs ValidateDataFields, then shows a waiting overlay, calls RequestPasswordReset, shows
 * an alert with the result, and closes the popup. Cancel closes the popup without sending
 * anything.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Styles = WelviVan.Helpers.Styles;
using AppResources = WelviVan.Resources.AppResources;
using SizeHelper = WelviVan.Style.SizeHelper;

namespace WelviVan.Views.Login
{
    public class PasswordRecoveryPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private Entry txt_lastname;
        /// <summary>
        /// Created in the constructor and read later by both validation and submit, so it holds
        /// whatever the user typed when submit is tapped.
        /// </summary>
        private Entry txt_Email;

        /// <summary>
        /// The flag only picks the title, description and button text; submit sends the same
        /// request either way.
        /// </summary>
        public PasswordRecoveryPopup(bool isPassword = false)
        {
            string title = isPassword ? AppResources.Reset_Password : AppResources.ResetUserName;
            string description = isPassword ? AppResources.PasswordRecoveryMessage : AppResources.ResetUserName_Desc;
            string submitText = isPassword ? AppResources.Reset_Password : AppResources.ResetUserName;

            BackgroundColor = Styles.ZENRETIX_White;
            // The popup moves in from the center and back out to the center, each move taking 100
            // ms at linear speed, with no background animation.
            Animation = new Rg.Plugins.Popup.Animations.MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 100,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear,
                HasBackgroundAnimation = false,
                PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center,
                PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center
            };

            var headingLabel = new Label()
            {
                Text = title,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Medium),
                TextColor = Styles.ZENRETIX_Black,
            };

            var descriptionLabel = new Label()
            {
                Text = description,
                FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Regular),
                TextColor = Color.FromRgba(0, 0, 0, 0.54327),
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium),
            };

            // The colors are looked up by key in the application resources and cast to Color, so
            // each key must exist and hold a Color when the popup is built.
            txt_Email = new Entry
            {
                Margin = new Thickness(-10, 0, 0, 0),
                HeightRequest = 60,
                Placeholder = AppResources.EmailAddressStr,
                PlaceholderColor = Styles.ZENRETIX_MediumGrey,
                BackgroundColor = (Color)(Application.Current.Resources["PopUpBorderColor"]),
                TextColor = (Color)Application.Current.Resources["TextColor"],
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium),
                Visual = VisualMarker.Material,
            };

            var stackLayout = new StackLayout()
            {
                Padding = new Thickness(0, 10, 10, 10),
                Spacing = 10,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = (Color)(Application.Current.Resources["PopUpBorderColor"]),
                Children =
                {
                    descriptionLabel,
                    txt_Email,
                }
            };

            // Only this button forces its text to upper case; the Cancel button keeps its resource
            // text as written.
            var submitButton = new Button { Text = submitText, FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium), TextColor = (Color)(Application.Current.Resources["LinkButtonColor"]), BackgroundColor = Color.Transparent, FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Medium), TextTransform = TextTransform.Uppercase };
            submitButton.Clicked += btn_SubmitClick;

            var btn_closePopup = new Button { Text = AppResources.Cancel_Title, FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium), TextColor = (Color)(Application.Current.Resources["LinkButtonColor"]), BackgroundColor = Color.Transparent, FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Medium) };
            btn_closePopup.Clicked += OnClose;

            // EndAndExpand pushes the row to the right edge, with Cancel placed before the submit
            // button.
            var stackLayout1 = new StackLayout()
            {
                Padding = new Thickness(0, 20, 20, 10),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    btn_closePopup,
                    submitButton
                }
            };

            var StackLayout = new StackLayout()
            {
                Padding = new Thickness(-1, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    headingLabel,
                    stackLayout,
                    stackLayout1
                }
            };

            var stackLayout2 = new StackLayout()
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children =
                {
                    StackLayout
                }
            };

            // The frame asks for 280 by 264 units with a 40-unit margin on all sides and is
            // centered vertically on the page.
            var frame = new Frame
            {
                Margin = (40),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = (Color)(Application.Current.Resources["PopUpBorderColor"]),
                Content = stackLayout2,
                HasShadow = false,
                HeightRequest = 264,
                WidthRequest = 280,
                CornerRadius = 2
            };

            Content = frame;
        }

        /// <summary>
        /// This is an async void event handler, so the empty catch keeps any exception from
        /// escaping out of the handler.
        /// </summary>
        private async void btn_SubmitClick(object sender, EventArgs e)
        {
            try
            {
                // On a false result, validation has already shown its own alert and focused the
                // entry, so nothing more happens here.
                if (await ValidateDataFields() == true)
                {
                    WaitingOverlay _waitingOverlay = new WaitingOverlay();
                    _waitingOverlay.ShowLoading();

                    // Text cannot be null at this point, because validation returns true only for
                    // a non-empty email; the address is sent lowercased.
                    var message = await RequestPasswordReset(txt_lastname?.Text, txt_Email.Text.ToLower());

                    // There are three outcomes: a non-empty server message is shown as it is,
                    // while an empty message or a null result both show the generic connection
                    // alert. Every path hides the overlay before the alert and closes the popup
                    // after the alert is dismissed.
                    if (message != null)
                    {
                        if (!string.IsNullOrEmpty(message.Message))
                        {
                            _waitingOverlay.HideLoading();
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", message.Message, "OK");
                            await Navigation.PopPopupAsync(true);
                        }
                        else
                        {
                            _waitingOverlay.HideLoading();
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                            await Navigation.PopPopupAsync(true);
                        }
                    }
                    else
                    {
                        _waitingOverlay.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                        await Navigation.PopPopupAsync(true);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sends a password reset request to the server.
        /// </summary>
        /// <returns></returns>
        public static async Task<ReturnGenericMessage> RequestPasswordReset(string txt_lastname, string txt_Email)
        {
            // The REST helper is resolved through the Xamarin.Forms DependencyService, and the
            // three values are passed as named pairs: siteUrl, lastName and emailAddress.
            RESTModel rest = DependencyService.Get<RESTModel>();

            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

            pairs.Add(new KeyValuePair<string, string>("siteUrl", Settings.SiteUrlToken.ToString()));
            pairs.Add(new KeyValuePair<string, string>("lastName", txt_lastname));
            pairs.Add(new KeyValuePair<string, string>("emailAddress", txt_Email));

            // The call is made without authentication, because the user asking for a reset is not
            // signed in.
            // It gives back the server's message, or null when nothing came back. The caller
            // treats null as a connection failure.
            return await rest.GetJSON_No_Auth<ReturnGenericMessage>("FamilyPasswordReset", pairs);
        }

        #region Events

        /// <summary>
        /// Validate editable text user input data.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ValidateDataFields()
        {
            // An empty or null email fails at once; a non-empty one must match the pattern, and
            // both failures show the same alert and move focus back to the entry.
            bool success = true;
            string email = txt_Email.Text?.ToLower();

            if (!string.IsNullOrEmpty(email))
            {
                if (!Regex.IsMatch(email,
                    "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))" +
                    "(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$",
                    RegexOptions.IgnoreCase))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Please enter a valid email address.", "OK");
                    txt_Email.Focus();
                    // The assignment and the return happen together, so the method returns false.
                    return success = false;
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Please enter a valid email address.", "OK");
                txt_Email.Focus();
                return success = false;
            }
            return success;
        }

        /// <summary>
        /// Closes the Popup.
        /// </summary>
        private async void OnClose(Object sender, EventArgs e)
        {
            // Any exception from toggling the button or closing the popup is ignored.
            try
            {
                (sender as Xamarin.Forms.Button).IsEnabled = !(sender as Xamarin.Forms.Button).IsEnabled;
                // Before this line the button's enabled state has been flipped, so a button that
                // was enabled is disabled and cannot be tapped again while the popup closes.
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
