/*
 * Fetches student, contact, attendance, schedule and communication records from a server through a
 * REST model taken from the dependency service, and builds the blue header shown above a selected
 * student's pages. Each Get/Load method sends a list of key-value parameters to a named server
 * call, turns the reply's statusCode into a string ("Error" when it is missing) and lets the REST
 * model's CheckStatus decide whether the data rows are returned. The header and the
 * child-switching code share App.pStudentsOfParent and App.pStuIndex: the header shows the student
 * at that index, and the arrows or swipes move the index with wrap-around and then replace the
 * app's main page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using WelviVan.Models;
using Xamarin.Forms;
using WelviVan.Resources;
using System.Net.Http;
using System.Net.NetworkInformation;
using WelviVan.Style;
using WelviVan.Views;
using ImageCircle.Forms.Plugin.Abstractions;
using System.IO;
using Microsoft.AppCenter.Analytics;
namespace WelviVan.Helpers
{
    class StudentDataCommon
    {
        /// <summary>
        /// Side length of the student photo in the header on ordinary screens; StudentDemosHeader
        /// replaces it with 200 when both screen dimensions exceed SizeHelper.LargeScreen.
        /// </summary>
        private const int IMAGE_SIZE = 60;
        /// <summary>
        /// Looked up once per instance in the constructor; every server call in this class goes
        /// through it.
        /// </summary>
        private readonly RESTModel REST;
        public StudentDataCommon()
        {
            REST = DependencyService.Get<RESTModel>();
        }
        /// <summary>
        /// Loads one student by reference number and uses only the first row of dt_Data. It returns
        /// a new, empty StuInfo rather than null when CheckStatus rejects the reply or no rows come
        /// back. Exceptions from the request are not caught here and reach the caller.
        /// </summary>
        public async Task<StuInfo> GetStudentData(string stuRefNum)
        {
            StuInfo returnStudent = new StuInfo();
            var uri = Settings.SiteUrlToken.ToString();
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("StuRefNum", stuRefNum));
            var studentInfoModel = await REST.GetJSON<StudentInfo>("LoadStudentInfo", values);
            // A missing statusCode becomes "Error", so CheckStatus receives a string either way;
            // the other loaders repeat this step.
            string statusResults = "Error";
            if (studentInfoModel.statusCode != null)
            {
                statusResults = studentInfoModel.statusCode.ToString();
            }
            if (REST.CheckStatus(statusResults) && studentInfoModel.dt_Data != null)
            {
                returnStudent = studentInfoModel.dt_Data[0];
            }
            return returnStudent;
        }
        /// <summary>
        /// Returns the student's contacts, or null when no site URL is stored, when CheckStatus
        /// rejects the reply, or when the request throws. With a passing status the rows are
        /// returned as received, which can itself be null.
        /// </summary>
        public async Task<ContactInfo[]> GetContactData(string StuRefNum)
        {
            if (!string.IsNullOrEmpty(Settings.SiteUrlToken.ToString()))
            {
                List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
                values.Add(new KeyValuePair<string, string>("StuRefNum", StuRefNum));
                try
                {
                    var infoModel = await REST.GetJSON<StuContactInfo>("LoadStudentContacts", values);
                    string statusResults = "Error";
                    if (infoModel.statusCode != null)
                    {
                        statusResults = infoModel.statusCode.ToString();
                    }
                    if (REST.CheckStatus(statusResults))
                    {
                        return infoModel.dt_Data;
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                    // The alert is queued on the UI thread because the code after the await may be
                    // running on another thread. BeginInvokeOnMainThread does not wait, so null is
                    // returned before the user sees the alert.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                    });
                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Loads the family contact record for famRefNum and returns only its first row. Unlike
        /// GetContactData, it sends the request even when no site URL is stored. Any exception
        /// inside the try is caught, reported with the same generic alert, and gives null.
        /// </summary>
        public async Task<ContactDataMain> LoadContactInfo(string famRefNum)
        {
            var uri = Settings.SiteUrlToken.ToString();
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("famRefNum", famRefNum));
            try
            {
                var infoModel = await REST.GetJSON<ContactData>("LoadContactInfo", values);
                string statusResults = "Error";
                if (infoModel.statusCode != null)
                {
                    statusResults = infoModel.statusCode.ToString();
                }
                if (REST.CheckStatus(statusResults))
                {
                    return infoModel.dt_Data[0];
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                });
                return null;
            }
            return null;
        }
        /// <summary>
        /// Loads attendance for the student at App.pStuIndex in App.pStudentsOfParent, whereas the
        /// schedule and communication loaders read the reference number from App.pStuInfo. Returns
        /// null on a rejected status or missing rows; exceptions are not caught.
        /// </summary>
        public async Task<StudentAttendance[]> LoadStudentAttendance()
        {
            var uri = Settings.SiteUrlToken.ToString();
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("StuRefNum", App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString()));
            var attendanceInfoModel = await REST.GetJSON<AttendanceData>("LoadStudentAttendance", values);
            string statusResults = "Error";
            if (attendanceInfoModel.statusCode != null)
            {
                statusResults = attendanceInfoModel.statusCode.ToString();
            }
            if (REST.CheckStatus(statusResults) && attendanceInfoModel.dt_Data != null)
            {
                return attendanceInfoModel.dt_Data;
            }
            return null;
        }
        /// <summary>
        /// Loads the schedule for App.pStuInfo; returns null on a rejected status or missing rows.
        /// </summary>
        public async Task<StudentSchedule[]> LoadStudentSchedule()
        {
            var uri = Settings.SiteUrlToken.ToString();
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("StuRefNum", App.pStuInfo.StuRefNum.ToString()));
            var scheduleInfoModel = await REST.GetJSON<ScheduleData>("LoadStudentSchedule", values);
            string statusResults = "Error";
            if (scheduleInfoModel.statusCode != null)
            {
                statusResults = scheduleInfoModel.statusCode.ToString();
            }
            if (REST.CheckStatus(statusResults) && scheduleInfoModel.dt_Data != null)
            {
                return scheduleInfoModel.dt_Data;
            }
            return null;
        }
        /// <summary>
        /// Along with the student reference it sends the stored user name from
        /// Settings.UserNameToken; returns null on a rejected status or missing rows.
        /// </summary>
        public async Task<StudentCommunication[]> LoadStudentCommunication()
        {
            var uri = Settings.SiteUrlToken.ToString();
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("StuRefNum", App.pStuInfo.StuRefNum.ToString()));
            values.Add(new KeyValuePair<string, string>("userName", Settings.UserNameToken.ToString()));
            var infoModel = await REST.GetJSON<CommunicationData>("LoadStudentCommunication", values);
            string statusResults = "Error";
            if (infoModel.statusCode != null)
            {
                statusResults = infoModel.statusCode.ToString();
            }
            if (REST.CheckStatus(statusResults) && infoModel.dt_Data != null)
            {
                return infoModel.dt_Data;
            }
            return null;
        }
        /// <summary>
        /// Posts a new communication entry for App.pStuInfo and passes every value on as a string,
        /// unchecked. Returns true only when the reply's statusCode equals "OK", compared directly
        /// rather than through CheckStatus. Any other status shows the connection alert and returns
        /// false, while a null reply returns false with no alert.
        /// </summary>
        public async Task<bool> InsertStudentCommunication(string sDate, string sTime, string teacherNumber, string reportingPerson, string reason, string action, string detail)
        {
            bool retVar = false;
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("StuRefNum", App.pStuInfo.StuRefNum.ToString()));
            values.Add(new KeyValuePair<string, string>("sDate", sDate));
            values.Add(new KeyValuePair<string, string>("sTime", sTime));
            values.Add(new KeyValuePair<string, string>("teacherNumber", teacherNumber));
            values.Add(new KeyValuePair<string, string>("reportingPerson", reportingPerson));
            values.Add(new KeyValuePair<string, string>("reason", reason));
            values.Add(new KeyValuePair<string, string>("action", action));
            values.Add(new KeyValuePair<string, string>("detail", detail));
            var model = await REST.GetJSON<CommunicationData>("InsertStudentCommunication", values);
            if (model != null)
            {
                if (model.statusCode.Equals("OK"))
                {
                    retVar = true;
                }
                else
                {
                    retVar = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                    });
                }
            }
            else
            {
                retVar = false;
            }
            return retVar;
        }
        /// <summary>
        /// Builds the header strip for the student at App.pStuIndex: photo, name and grade between
        /// "&lt;" and "&gt;" arrows on a blue background. Tapping the arrows or swiping moves to
        /// the previous or next child, and tapping the photo opens the ShowStuPhoto popup. Sizes
        /// grow on large screens.
        /// </summary>
        public StackLayout StudentDemosHeader()
        {
            var grid = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = { new RowDefinition() { Height = new GridLength(110) } },
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    }
            };
            var stuPhoto = new CircleImage()
            {
                BorderColor = Styles.ZENRETIX_White,
                BorderThickness = 0,
                HeightRequest = 80,
                WidthRequest = 80,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // The placeholder stays unless the student has picture data.
            stuPhoto.Source = ImageSource.FromFile("NoPhoto.png");
            string StuPhotoData = App.pStudentsOfParent[App.pStuIndex].PictureData;
            if (StuPhotoData.Length > 0)
            {
                // PictureData is read as base64 and decoded once. The stream factory wraps the
                // same bytes in a new MemoryStream on each call, so every load starts at position
                // zero.
                byte[] photoBytes = System.Convert.FromBase64String(StuPhotoData);
                stuPhoto.Source = ImageSource.FromStream(() =>
                {
                    return new MemoryStream(photoBytes);
                });
            }
            // Replaces the 80-unit request set in the initializer; the large-screen branch at the
            // end can replace it again.
            stuPhoto.WidthRequest = IMAGE_SIZE;
            stuPhoto.HeightRequest = IMAGE_SIZE;
            var photoStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Children = { stuPhoto }
            };
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, e) => {
                PopupNavigation.Instance.PushAsync(new ShowStuPhoto());
            };
            stuPhoto.GestureRecognizers.Add(tapGestureRecognizer);

            var NameLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold,
                Text = App.pStudentsOfParent[App.pStuIndex].FirstName + " " + App.pStudentsOfParent[App.pStuIndex].LastName,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            var labelStack = new StackLayout
            {
                Padding = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Children = { NameLabel }
            };

            var GradeHeadLabel = new Label { Text = "Grade:" };
            GradeHeadLabel.TextColor = Color.White;
            GradeHeadLabel.HorizontalTextAlignment = TextAlignment.Start;
            GradeHeadLabel.FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Small);
            GradeHeadLabel.FontAttributes = FontAttributes.Bold;
            GradeHeadLabel.FontFamily = Styles.ZENRETIXFontFmaily(true);
            var GradeLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.None,
                Text = App.pStudentsOfParent[App.pStuIndex].Grade.ToString(),
                FontFamily = Styles.ZENRETIXFontFmaily(false)
            };
            var gradeStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Children = { GradeHeadLabel, GradeLabel }
            };
            var stackLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    labelStack,
                    gradeStack
                }
            };
            var previousImage = new Label
            {
                Text = "<",
                TextColor = Styles.ZENRETIX_White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 50,
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            var previousStack = new StackLayout
            {
                Padding = new Thickness(5, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Children = { previousImage }
            };
            var previouse_tapGestureRecognizer = new TapGestureRecognizer();
            previouse_tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                await SwitchChildAsync("-");
            };
            previousStack.GestureRecognizers.Add(previouse_tapGestureRecognizer);

            var nextImage = new Label
            {
                Text = ">",
                TextColor = Styles.ZENRETIX_White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 50,
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            var nextStack = new StackLayout
            {
                Padding = new Thickness(0, 20, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Children = { nextImage }
            };
            var next_tapGestureRecognizer = new TapGestureRecognizer();
            next_tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                await SwitchChildAsync("+");
            };
            nextStack.GestureRecognizers.Add(next_tapGestureRecognizer);
            var infoStack = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { photoStack, stackLayout }
            };
            grid.Children.Add(previousStack, 0, 0);
            grid.Children.Add(infoStack, 1, 0);
            grid.Children.Add(nextStack, 2, 0);

            // The returned strip holds the arrow stacks and the info stack side by side; its
            // height request of 80 becomes 220 on large screens.
            var stack = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_Blue,
                Padding = new Thickness(0, 10, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 80,
                Children = { previousStack, infoStack, nextStack }
            };

            // A left swipe advances to the next child and a right swipe goes back, matching ">"
            // and "<".
            var swipe_gestureRecognizerLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipe_gestureRecognizerLeft.Swiped += (sender, e) =>
            {
                SwitchChildAsync("+");
            };
            stack.GestureRecognizers.Add(swipe_gestureRecognizerLeft);
            var swipe_gestureRecognizerRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipe_gestureRecognizerRight.Swiped += (sender, e) =>
            {
                SwitchChildAsync("-");
            };
            stack.GestureRecognizers.Add(swipe_gestureRecognizerRight);
            // A large screen is one whose width and height both exceed SizeHelper.LargeScreen; the
            // photo then becomes a 200 by 200 square and the three labels switch to the Large
            // named size.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                stuPhoto.HeightRequest = 200;
                stuPhoto.WidthRequest = stuPhoto.HeightRequest;
                stack.HeightRequest = 220;
                NameLabel.FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large);
                GradeHeadLabel.FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large);
                GradeLabel.FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large);
            }
            return stack;
        }
        /// <summary>
        /// Moves App.pStuIndex by one step and rebuilds the main page. "-" goes back, "+" goes
        /// forward, and any other value keeps the index but still rebuilds. The index wraps: with
        /// three children, "+" from index 2 gives 3, which exceeds UpperRange 2 and becomes 0, and
        /// "-" from 0 gives -1, which becomes 2. With one child, both directions lead back to 0.
        /// </summary>
        private async Task SwitchChildAsync(string forward_Back)
        {
            // The method contains no await, so the loading dialog is shown and hidden before the
            // new page is constructed.
            var loading = new WaitingOverlay();
            loading.ShowLoading();

            int StuIndex = App.pStuIndex;
            int SelectedIndex = StuIndex;
            int UpperRange = App.pStudentsOfParent.Length - 1;
            switch (forward_Back)
            {
                case "-":
                    SelectedIndex = StuIndex - 1;
                    break;
                case "+":
                    SelectedIndex = StuIndex + 1;
                    break;
                default:
                    SelectedIndex = StuIndex;
                    break;
            }
            if (SelectedIndex > UpperRange)
            {
                SelectedIndex = 0;
            }
            else if (SelectedIndex < 0)
            {
                SelectedIndex = UpperRange;
            }
            // The index is stored before NewMainPage is created, so anything that reads
            // App.pStuIndex while that page is built sees the newly selected child.
            App.pStuIndex = SelectedIndex;
            loading.HideLoading();
            Application.Current.MainPage = new NewMainPage();
        }

        private void OnEmailClicked(string email)
        {
            App.PhoneFeatureService.Email(email);
        }
    }
}
