/*
 * Collects and submits a student's absence report through a form. The form has start and end
 * date/time pickers, an all-day switch, a reason editor capped at 200 characters, and a submit
 * button. The constructor builds the whole layout and wires three handlers: the switch goes to
 * AllDayToggled, the editor to EntryOnTextChanged, and the button to SendAttendanceHotlineData. On
 * submit, ValidateDataFields checks the reason first. SendStudentAttendanceHotlineData then
 * combines the selected student and family from App with the picker values and sends them through
 * REST.GetJSON, and its "OK" or "Error" result decides whether the form is reset or left for
 * another try.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.Views
{
    public class AttendanceHotlineView : ContentView
    {
        /// <summary>
        /// Resolved once from DependencyService in the constructor; it serves both the GetJSON
        /// request and the CheckStatus test of its reply.
        /// </summary>
        private readonly RESTModel REST;
        /// <summary>
        /// Shown and hidden around each handler so the user sees activity while a handler runs.
        /// </summary>
        private WaitingOverlay waitingOverlay;

        DatePicker startDatePicker;
        TimePicker startTimePicker;

        DatePicker endDatePicker;
        TimePicker endTimePicker;

        Switch allDaySwitch;

        Editor txt_Message;
        Button btn_submit;

        /// <summary>
        /// Upper bound on the reason text that EntryOnTextChanged enforces by trimming, set to 200
        /// in the constructor.
        /// </summary>
        int reasonMaxLength;

        public AttendanceHotlineView()
        {
            reasonMaxLength = 200;
            waitingOverlay = new WaitingOverlay();
            BackgroundColor = Styles.ZENRETIX_White;
            REST = DependencyService.Get<RESTModel>();

            BoxView topLine = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Label headerLabel = new Label
            {
                Text = "Attendance Hotline",                
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };


            //Start Date/Time
            Label startDateLabel = new Label
            {
                Text = "Start Date/Time:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            // The date pickers use the current culture's short date pattern for display only; the
            // submitted value is rebuilt in a fixed format later, so display culture does not
            // change what is sent.
            startDatePicker = new DatePicker();
            startDatePicker.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            startDatePicker.BackgroundColor = Styles.ZENRETIX_White;
            startDatePicker.TextColor = Styles.ZENRETIX_Black;
            startDatePicker.FontFamily = Styles.ZENRETIXFontFmaily(true);
            // Starts on today and can reach at most 30 days ahead; no minimum is set here, so
            // earlier dates remain selectable.
            startDatePicker.Date = DateTime.Now;
            startDatePicker.MaximumDate = DateTime.Now.AddDays(30);

            startTimePicker = new TimePicker();
            startTimePicker.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            startTimePicker.BackgroundColor = Styles.ZENRETIX_White;
            startTimePicker.TextColor = Styles.ZENRETIX_Black;
            startTimePicker.FontFamily = Styles.ZENRETIXFontFmaily(true);
            // Seeded from the clock including seconds, so those seconds flow into the submitted
            // value even if the short time pattern does not display them.
            startTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            StackLayout startDateLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = { startDateLabel, startDatePicker, startTimePicker }
            };



            //End Date/Time
            Label endDateLabel = new Label
            {
                Text = "End Date/Time:  ",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            endDatePicker = new DatePicker();
            endDatePicker.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            endDatePicker.BackgroundColor = Styles.ZENRETIX_White;
            endDatePicker.TextColor = Styles.ZENRETIX_Black;
            endDatePicker.FontFamily = Styles.ZENRETIXFontFmaily(true);
            endDatePicker.Date = DateTime.Now;
            endDatePicker.MaximumDate = DateTime.Now.AddDays(30);

            endTimePicker = new TimePicker();
            endTimePicker.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            endTimePicker.BackgroundColor = Styles.ZENRETIX_White;
            endTimePicker.TextColor = Styles.ZENRETIX_Black;
            endTimePicker.FontFamily = Styles.ZENRETIXFontFmaily(true);
            endTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            StackLayout endDateLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = { endDateLabel, endDatePicker, endTimePicker }
            };


            //All day
            allDaySwitch = new Switch { IsToggled = false };
            // Keeps the time pickers in step with the switch; ResetFields relies on this when it
            // turns the switch off.
            allDaySwitch.Toggled += AllDayToggled;

            Label allDayLabel = new Label
            {
                Text = "All day:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };


            StackLayout allDayLayout = new StackLayout
            {                
                Padding = new Thickness(10, 10, 1, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { allDayLabel, allDaySwitch }
            };

            //Reason Label & Editor
            StackLayout reasonLayout = new StackLayout
            {
                Padding = new Thickness(10, 20, 10, 20),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            Label reasonLabel = new Label
            {
                Text = "Reason for Absence:",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            txt_Message = new Editor
            {
                BackgroundColor = Styles.ZENRETIX_White,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                HeightRequest = 100
            };
            // Every edit passes through the length check, including text pasted in one step.
            txt_Message.TextChanged += EntryOnTextChanged;

            reasonLayout.Children.Add(reasonLabel);
            reasonLayout.Children.Add(txt_Message);

            //Submit button
            StackLayout sendLayout = new StackLayout
            {            
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };

            btn_submit = new Button
            {
                Text = "Submit",
                TextColor = Styles.ZENRETIX_Black,
                BackgroundColor = Styles.FamilyButtonColor,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                FontAttributes = FontAttributes.Bold,
            };

            sendLayout.Children.Add(btn_submit);

            // Submission path starts here; the button itself is disabled while a request is in
            // flight.
            btn_submit.Clicked += SendAttendanceHotlineData;


            var itemsLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            itemsLayout.Children.Add(startDateLayout);
            itemsLayout.Children.Add(endDateLayout);
            itemsLayout.Children.Add(allDayLayout);
            itemsLayout.Children.Add(reasonLayout);
            itemsLayout.Children.Add(sendLayout);

            var scrollView2 = new ScrollView
            {
                Content = itemsLayout,
            };



            //Final Layout
            var container = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };


            container.Children.Add(topLine);
            container.Children.Add(headerLabel);
            container.Children.Add(scrollView2);

            Content = container;
        }

        //reset inputs
        private void ResetFields()
        {
            // Puts every input back to its starting state after a successful submission.
            waitingOverlay.ShowLoading();
            startDatePicker.Date = DateTime.Now;
            startTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            endDatePicker.Date = DateTime.Now;
            endTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            // When the switch was on, turning it off raises Toggled, so AllDayToggled runs and
            // makes the time pickers visible again before the reason is cleared.
            allDaySwitch.IsToggled = false;
            txt_Message.Text = "";

            // Re-enables the button that SendAttendanceHotlineData disabled before sending.
            btn_submit.IsEnabled = true;

            waitingOverlay.HideLoading();
        }


        //limit text
        void EntryOnTextChanged(object sender, TextChangedEventArgs args)
        {
            // Pasting 250 characters shows the alert and cuts the text to its first 200; that
            // assignment raises TextChanged again with 200 characters, which is not over the
            // limit, so the handler stops there. The alert is not awaited, so trimming happens at
            // once.
            if (args.NewTextValue.Length > reasonMaxLength)
            {
                Application.Current.MainPage.DisplayAlert("Alert", "Text Message only allow " + reasonMaxLength.ToString() + " characters.", "OK");
                txt_Message.Text = args.NewTextValue.Substring(0, reasonMaxLength);
            }
        }

        //toggle all day
        void AllDayToggled(object sender, ToggledEventArgs e)
        {
            waitingOverlay.ShowLoading();

            // On, the range covers the whole of each chosen day, 00:00:00 on the start date to
            // 23:59:59 on the end date, and the time pickers are hidden so those bounds cannot be
            // edited.
            if (allDaySwitch.IsToggled)            
            {
                startTimePicker.Time = new TimeSpan(0, 0, 0);
                endTimePicker.Time = new TimeSpan(23, 59, 59);

                startTimePicker.IsVisible = false;
                endTimePicker.IsVisible = false;
            }
            else
            {
                // Off, both times jump to the current clock time rather than to what was picked
                // before the switch was turned on.
                startTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                endTimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                startTimePicker.IsVisible = true;
                endTimePicker.IsVisible = true;
            }

            waitingOverlay.HideLoading();
        }

        //Send message
        private async void SendAttendanceHotlineData(System.Object sender, System.EventArgs e)
        {
            // Drives the submission: validate, disable the button, send, then report the outcome
            // with an awaited alert.
            waitingOverlay.ShowLoading();

            // ValidateDataFields shows its own alert when it fails, so nothing more is shown on
            // this path.
            if (ValidateDataFields())
            {
                // Disabled before the await so a second tap cannot send the same absence twice
                // while the request is pending.
                btn_submit.IsEnabled = false;

                // Only the exact string "OK" counts as success; any other status string, or
                // "Error", takes the failure branch.
                if (await SendStudentAttendanceHotlineData() == "OK")
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Your absence has been successfully submitted.", "OK");
                    // Runs after the user dismisses the success alert, so the entered values stay
                    // visible until then.
                    ResetFields();
                }
                else
                {

                    await Application.Current.MainPage.DisplayAlert("Alert", "Your submitted absence was unsuccessful. Please try again.", "OK");
                    // Left enabled with the entered values intact so the user can submit again
                    // without retyping.
                    btn_submit.IsEnabled = true;
                }
                
            }
            else
            {
                btn_submit.IsEnabled = true;
            }

            waitingOverlay.HideLoading();
        }

        //validate stuff
        private bool ValidateDataFields()
        {
            // Only the reason is checked here; dates, times and the order of start and end are
            // not. Any text of length one or more passes, spaces included.
            bool valFlag = false;

            if (txt_Message.Text != null && txt_Message.Text.Length > 0)
            {
                valFlag = true;
            }
            else
            {
                // Not awaited, so false is returned while the alert is still on screen.
                Application.Current.MainPage.DisplayAlert("Alert", "Please enter a reason for the absence.", "OK");
                valFlag = false;
                return valFlag;
            }


            return valFlag;
        }


        public async Task<string> SendStudentAttendanceHotlineData()
        {
            // Reads the currently selected student by App.pStuIndex from App.pStudentsOfParent;
            // that index has to point at an existing entry or this line throws.
            string StuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            string bldgNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();

            string FamRefNum = App.pFamRefNum.ToString();

            // Builds a text like "2024-05-03 9:5:7" and parses it back with the invariant culture,
            // so the picked date and time become one DateTime. Hours, minutes and seconds are not
            // zero-padded; the date part is fixed as year-month-day whatever the culture's short
            // pattern is.
            System.DateTime dtStart = Convert.ToDateTime(startDatePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + startTimePicker.Time.Hours.ToString() + ":" + startTimePicker.Time.Minutes.ToString() + ":" + startTimePicker.Time.Seconds.ToString(), CultureInfo.InvariantCulture);
            // Same rebuild for the end; with the all-day switch on this yields 23:59:59 on the
            // chosen end date.
            System.DateTime dtEnd = Convert.ToDateTime(endDatePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + endTimePicker.Time.Hours.ToString() + ":" + endTimePicker.Time.Minutes.ToString() + ":" + endTimePicker.Time.Seconds.ToString(), CultureInfo.InvariantCulture);


            // Re-serialised with the invariant culture so the sent text does not depend on device
            // settings; hour is unpadded while minutes and seconds are two digits, so 9 h 5 min 7
            // s becomes "9:05:07".
            string StartDateTime = dtStart.ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture);
            string EndDateTime = dtEnd.ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture);

            // bool.ToString gives "True" or "False", which is what the AllDay field carries.
            string AllDay = allDaySwitch.IsToggled.ToString();
            // Already limited to 200 characters by EntryOnTextChanged and non-empty by
            // ValidateDataFields.
            string Reason = txt_Message.Text;


            // Ordered name/value pairs; the names are the field names passed to GetJSON with the
            // "SendStudentAttendanceHotlineData" call.
            var values = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("StuRefNum", StuRefNum));
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("bldgNum", bldgNum));
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("FamRefNum", FamRefNum));
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("StartDateTime", StartDateTime));
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("EndDateTime", EndDateTime));
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("AllDay", AllDay));
            values.Add(new System.Collections.Generic.KeyValuePair<string, string>("Reason", Reason));

            // The reply is read as ReturnStatus; its statusCode decides the string returned to the
            // caller.
            var result = await REST.GetJSON<ReturnStatus>("SendStudentAttendanceHotlineData", values);

                // Falls back to "Error" when statusCode is null, so CheckStatus always receives a
                // string.
                string response = "Error";
                if (result.statusCode != null)
                {
                    response = result.statusCode.ToString();
                }

                // CheckStatus decides whether the status counts as good; only then is the server's
                // own status text passed back, otherwise "Error" replaces it.
                if (REST.CheckStatus(response))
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
