/*
 * A popup page where a parent reports a student's absence using start and end date/time pickers,
 * an all-day switch and a reason editor. Pressing Submit first checks that a reason was entered
 * and then disables the button. It then builds a list of key/value pairs from the pickers, the
 * switch, the reason and the student and family numbers held on App, and sends it through the
 * RESTModel service taken from DependencyService. If the reply is "OK" the form is reset to its
 * defaults; otherwise an alert is shown and the button is enabled again. The handlers share the
 * picker, switch, editor and button fields, so the constructor must create them before any event
 * can fire.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using WelviVan.Models;
using Rg.Plugins.Popup.Extensions;
using WelviVan.Helpers;
using System.Collections.Generic;
using WelviVan.Style;
using System.Globalization;

namespace WelviVan.Views
{
    /// <summary>
    /// Popup page shown through Rg.Plugins.Popup; the whole form is built in code in the
    /// constructor, with no XAML.
    /// </summary>
    public class AttendanceHotlinePopUpView : PopupPage
    {
        /// <summary>
        /// Resolved once in the constructor and used only by SendStudentAttendanceHotlineData for
        /// the network call and the status check.
        /// </summary>
        readonly RESTModel REST;
        /// <summary>
        /// Each handler that changes the form calls ShowLoading at its start and HideLoading at its
        /// end.
        /// </summary>
        WaitingOverlay waitingOverlay;

        DatePicker startDatePicker;
        TimePicker startTimePicker;

        DatePicker endDatePicker;
        TimePicker endTimePicker;

        /// <summary>
        /// Controls whether the two time pickers are shown; AllDayToggled overwrites their times
        /// whenever it changes.
        /// </summary>
        Switch allDaySwitch;

        Editor txt_Message;

        Button btn_submit;

        /// <summary>
        /// Used by EntryOnTextChanged as the limit, as the cut-off for truncation and in the alert
        /// text, so changing it here changes all three.
        /// </summary>
        int reasonMaxLength = 200;

        /// <summary>
        /// Builds the controls first and then nests them into stack layouts, a scroll view and a
        /// frame; each control must exist before the initializer of the stack that lists it as a
        /// child.
        /// </summary>
        public AttendanceHotlinePopUpView()
        {
            waitingOverlay = new WaitingOverlay();
            BackgroundColor = Styles.ZENRETIX_White;

            REST = DependencyService.Get<RESTModel>();

            // The popup slides in from the right with a bounce and slides out to the left, with
            // the background animated as well.
            var animation = new Rg.Plugins.Popup.Animations.MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Right,
                PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Left
            };

            Animation = animation;

            Image imgClose = new Image
            {
                Source = ImageSource.FromFile(Styles.CloseDlgIcon)
            };

            // Tapping the close icon runs OnClose, which removes this popup without sending
            // anything.
            var tapGestureRecognizerClose = new TapGestureRecognizer();
            tapGestureRecognizerClose.Tapped += OnClose;
            imgClose.GestureRecognizers.Add(tapGestureRecognizerClose);

            Label lblTitle = new Label
            {
                Padding = new Thickness(0, 0, 0, 20),
                Text = "New Absence",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Label lblStartDateTime = new Label
            {
                Text = "Start Date/Time:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            // Defaults to today and cannot be set later than 30 days from when the popup was
            // built; no MinimumDate is set, so earlier dates can be chosen. The culture-based
            // Format affects only the display, because the submitted value is re-formatted with
            // the invariant culture.
            startDatePicker = new DatePicker
            {
                Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern,
                BackgroundColor = Styles.ZENRETIX_Entry_BG_Color,
                TextColor = Styles.ZENRETIX_Black,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                WidthRequest = 120,
                Date = DateTime.Now,
                MaximumDate = DateTime.Now.AddDays(30),
                Visual = new Xamarin.Forms.VisualMarker.MaterialVisual()
            };

            // Starts at the current hour, minute and second; the fractional part of the second is
            // dropped because the TimeSpan is built from those three parts only.
            startTimePicker = new TimePicker
            {
                Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,
                BackgroundColor = Styles.ZENRETIX_Entry_BG_Color,
                TextColor = Styles.ZENRETIX_Black,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                WidthRequest = 120,
                Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second),
                Visual = new Xamarin.Forms.VisualMarker.MaterialVisual()
            };

            StackLayout stkStartDateTime = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = { startDatePicker, startTimePicker }
            };

            StackLayout stkStartDateTimeContainer = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = { lblStartDateTime, stkStartDateTime }
            };

            Label lblEndDateTime = new Label
            {
                Text = "End Date/Time:  ",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            // Same defaults and the same 30-day upper bound as the start date picker.
            endDatePicker = new DatePicker
            {
                Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern,
                BackgroundColor = Styles.ZENRETIX_Entry_BG_Color,
                TextColor = Styles.ZENRETIX_Black,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                WidthRequest = 120,
                Date = DateTime.Now,
                MaximumDate = DateTime.Now.AddDays(30),
                Visual = new Xamarin.Forms.VisualMarker.MaterialVisual()
            };

            endTimePicker = new TimePicker
            {
                Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,
                BackgroundColor = Styles.ZENRETIX_Entry_BG_Color,
                TextColor = Styles.ZENRETIX_Black,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                WidthRequest = 120,
                Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second),
                Visual = new Xamarin.Forms.VisualMarker.MaterialVisual()
            };

            StackLayout stkEndDateTime = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = { endDatePicker, endTimePicker }
            };

            StackLayout stkEndDateTimeContainer = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = { lblEndDateTime, stkEndDateTime }
            };

            // IsToggled is set in the initializer before Toggled is subscribed, so building the
            // switch does not run AllDayToggled.
            allDaySwitch = new Switch { IsToggled = false };
            allDaySwitch.Toggled += AllDayToggled;

            Label lblAllDay = new Label
            {
                Text = "All day:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            StackLayout stkAllDay = new StackLayout
            {
                Padding = new Thickness(10, 10, 1, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { lblAllDay, allDaySwitch }
            };

            Label lblReasonForAbsence = new Label
            {
                Text = "Reason for Absence:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            // The editor has no MaxLength of its own; the 200-character limit is enforced only by
            // the TextChanged handler attached below.
            txt_Message = new Editor
            {
                BackgroundColor = Styles.ZENRETIX_Entry_BG_Color,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                HeightRequest = 100,
                Placeholder = " Reason for Absence",
                Visual = new Xamarin.Forms.VisualMarker.MaterialVisual(),
            };

            txt_Message.TextChanged += EntryOnTextChanged;

            StackLayout stkTxtMessage = new StackLayout
            {
                Padding = new Thickness(10, 20, 10, 20),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { txt_Message }
            };

            // Clicking this button runs SendAttendanceHotlineData, which also disables it while a
            // request is pending.
            btn_submit = new Button
            {
                Text = "Submit",
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Black,
                BackgroundColor = Styles.FamilyButtonColor,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            btn_submit.Clicked += SendAttendanceHotlineData;

            StackLayout stkButton = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { btn_submit }
            };

            StackLayout stkMessageContent = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = {stkStartDateTimeContainer,
                            stkEndDateTimeContainer,
                            stkAllDay,
                            stkTxtMessage,
                            stkButton },
            };

            var svStackContentViewer = new ScrollView
            {
                Content = stkMessageContent
            };

            StackLayout stkMessage = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { lblTitle, svStackContentViewer },
            };

            StackLayout stkContainer = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 3,
                Children = { imgClose, stkMessage }
            };

            // The frame keeps a 15-unit margin around the form and becomes the whole content of
            // the popup.
            var frame = new Frame
            {
                Margin = 15.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = stkContainer
            };

            Content = frame;
        }

        /// <summary>
        /// Pops the top popup from the Rg.Plugins.Popup stack.
        /// </summary>
        async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Puts the form back to the state the constructor left it in after a successful
        /// submission. If the switch was on, setting IsToggled to false raises Toggled, so
        /// AllDayToggled shows the time pickers again and sets them to the current time. Clearing
        /// the editor raises TextChanged with an empty string, which is under the limit and shows
        /// no alert.
        /// </summary>
        void ResetFields()
        {
            waitingOverlay.ShowLoading();

            startDatePicker.Date = DateTime.Now;
            startTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            endDatePicker.Date = DateTime.Now;
            endTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            allDaySwitch.IsToggled = false;
            txt_Message.Text = "";
            btn_submit.IsEnabled = true;

            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Runs on every edit of the reason. When the new text is longer than reasonMaxLength, an
        /// alert is shown without waiting for it and the text is cut back to its first
        /// reasonMaxLength characters. For example, pasting 250 characters keeps the first 200.
        /// That assignment raises TextChanged again with exactly 200 characters, which passes the
        /// check, so the handler does not loop.
        /// </summary>
        void EntryOnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (args.NewTextValue.Length > reasonMaxLength)
            {
                App.Current.MainPage.DisplayAlert("Alert", " Please limit reasons to " + reasonMaxLength + " characters.", "OK");

                txt_Message.Text = args.NewTextValue.Substring(0, reasonMaxLength);
            }
        }

        /// <summary>
        /// Switching on sets the range to cover whole days and hides the time pickers. For example,
        /// a start date D1 and an end date D2 are sent as D1 0:00:00 to D2 23:59:59. Switching off
        /// resets both times to the current time and shows the pickers again, so any times chosen
        /// before the switch was turned on are not restored.
        /// </summary>
        void AllDayToggled(object sender, ToggledEventArgs e)
        {
            waitingOverlay.ShowLoading();

            if (allDaySwitch.IsToggled)
            {
                startTimePicker.Time = new TimeSpan(0, 0, 0);
                endTimePicker.Time = new TimeSpan(23, 59, 59);

                startTimePicker.IsVisible = false;
                endTimePicker.IsVisible = false;
            }
            else
            {
                startTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                endTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                startTimePicker.IsVisible = true;
                endTimePicker.IsVisible = true;
            }

            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Runs validation, sends the request and reports the outcome; the button stays disabled
        /// only while the request and its result alert are in progress.
        /// </summary>
        private async void SendAttendanceHotlineData(object sender, EventArgs e)
        {
            waitingOverlay.ShowLoading();

            if (ValidateDataFields())
            {
                // Disabled before the await so that a second tap cannot send a duplicate absence
                // while the request is pending.
                btn_submit.IsEnabled = false;

                string result = await SendStudentAttendanceHotlineData();

                // SendStudentAttendanceHotlineData returns either the server's status code text or
                // "Error", so only the exact string "OK" counts as success.
                if (result.Equals("OK"))
                {
                    await App.Current.MainPage.DisplayAlert("Alert", "Your absence has been successfully submitted.", "OK");
                    // Runs after the user dismisses the success alert, because DisplayAlert is
                    // awaited first.
                    ResetFields();
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Alert", "Your submitted absence was unsuccessful. Please try again.", "OK");
                    btn_submit.IsEnabled = true;
                }

            }
            else {
                btn_submit.IsEnabled = true;
            }

            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Only checks that the reason is non-null and non-empty; a reason made only of spaces
        /// counts as present, and the dates and times are not checked. The alert is not awaited, so
        /// false is returned at once while it is still on screen.
        /// </summary>
        bool ValidateDataFields()
        {
            bool isValid = false;

            if (txt_Message.Text != null && txt_Message.Text.Length > 0)
            {
                isValid = true;
            }
            else
            {
                App.Current.MainPage.DisplayAlert("Alert", "Please enter a reason for the absence.", "OK");
                isValid = false;
                return isValid;
            }

            return isValid;
        }

        /// <summary>
        /// Collects the request fields for the student selected by App.pStuIndex in
        /// App.pStudentsOfParent, plus the family number, and sends them as seven named string
        /// values. The result is the status code text when REST.CheckStatus accepts it, and "Error"
        /// otherwise.
        /// </summary>
        public async System.Threading.Tasks.Task<string> SendStudentAttendanceHotlineData()
        {
            string StudentrecNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            string bldgNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();
            string famRecNum = App.pFamRefNum.ToString();

            // The date and time are joined into a single text such as "yyyy-MM-dd 9:5:0", with
            // hours, minutes and seconds not zero-padded, and then parsed back by
            // Convert.ToDateTime using the invariant culture. The ToString calls below re-format it so that
            // the server always gets two-digit minutes and seconds, for example 9:05:00.
            DateTime execStartDateTime = Convert.ToDateTime(startDatePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " +
                                                            startTimePicker.Time.Hours.ToString() + ":" +
                                                            startTimePicker.Time.Minutes.ToString() + ":" +
                                                            startTimePicker.Time.Seconds.ToString(), CultureInfo.InvariantCulture);

            // Built the same way as the start value, from the end date picker and the end time
            // picker.
            DateTime execEndDateTime = Convert.ToDateTime(endDatePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " +
                                                          endTimePicker.Time.Hours.ToString() + ":" +
                                                          endTimePicker.Time.Minutes.ToString() + ":" +
                                                          endTimePicker.Time.Seconds.ToString(), CultureInfo.InvariantCulture);
            string StartDateTime = execStartDateTime.ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture);
            string EndDateTime = execEndDateTime.ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture);
            // bool.ToString gives "True" or "False", so these are the only two values the AllDay
            // field can carry.
            string AllDay = allDaySwitch.IsToggled.ToString();
            // Sent exactly as typed; ValidateDataFields has already rejected null or empty text,
            // and EntryOnTextChanged keeps it within reasonMaxLength.
            string Reason = txt_Message.Text;

            // The keys below are the parameter names of the request, so the server sees exactly
            // these spellings and this set of seven fields.
            List<KeyValuePair<string, string>> varList = new List<KeyValuePair<string, string>>();

            varList.Add(new KeyValuePair<string, string>("StuRefNum", StudentrecNum));
            varList.Add(new KeyValuePair<string, string>("bldgNum", bldgNum));
            varList.Add(new KeyValuePair<string, string>("FamRefNum", famRecNum));

            varList.Add(new KeyValuePair<string, string>("StartDateTime", StartDateTime));
            varList.Add(new KeyValuePair<string, string>("EndDateTime", EndDateTime));
            varList.Add(new KeyValuePair<string, string>("AllDay", AllDay));
            varList.Add(new KeyValuePair<string, string>("Reason", Reason));


            // Calls the "SendStudentAttendanceHotlineData" endpoint with the collected pairs and
            // reads the reply as a ReturnStatus.
            var result = await REST.GetJSON<ReturnStatus>("SendStudentAttendanceHotlineData", varList);

            // Stays "Error" when the reply carries no status code, so CheckStatus still receives a
            // non-null string.
            string statusCode = "Error";

            if (result.statusCode != null)
            {
                statusCode = result.statusCode.ToString();
            }

            // REST.CheckStatus decides whether the status counts as success; only then is the code
            // itself passed back for the caller's "OK" comparison.
            if (REST.CheckStatus(statusCode))
            {
                return result.statusCode.ToString();
            }
            else
            {
                return "Error";
            }
        }

    }

}
