/*
 * A calendar screen that shows a student's assignments as dots on a month grid and lists the
 * assignments due on the selected day. Loading is triggered by a message: LoadStudentAssignments
 * fetches the current student's assignments, turns each into an IAssignmentEvents item, and hands
 * the collection to the calendar. It then selects today and calls UpdateSelectedEvents, which
 * filters that shared Events collection down to one day for the list below the calendar. Changing
 * the selected date refreshes the same list, and tapping a row opens a detail popup. The no-items
 * label and the list's ItemsSource are kept in step by UpdateSelectedEvents alone.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;

using Telerik.XamarinForms.Input;

using WelviVan.Style;
using WelviVan.Models;
using WelviVan.Helpers;
using static WelviVan.Views.MainApp.MainStudentPages.Academics.Academic_Common;

using Rg.Plugins.Popup.Services;
using WelviVan.Views.MainApp.MainStudentPages.Academics;

namespace WelviVan.Views
{
    class AcademicCalView : ContentView
    {
        readonly RESTModel REST;
        Label lbl_NoItems;
        /// <summary>
        /// Shared by the calendar (as its appointments) and by UpdateSelectedEvents (as the pool it
        /// filters). It stays null until the first load, and each load replaces it with a new
        /// collection.
        /// </summary>
        ObservableCollection<IAssignmentEvents> Events;

        /// <summary>
        /// Last fetched assignments for the current student. It is reset to null before each fetch,
        /// so it stays null if the fetch throws.
        /// </summary>
        public AssignemntModel[] StuAssignmentData = null;

        ListView EventListView;
        /// <summary>
        /// ShowLoading and HideLoading are called in pairs around the fetch and around opening the
        /// detail popup.
        /// </summary>
        Helpers.WaitingOverlay waitingOverlay;
        RadCalendar calendar;

        /// <summary>
        /// Builds the heading, calendar and list layout but loads no data itself.
        /// </summary>
        public AcademicCalView()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();
            this.BackgroundColor = Styles.BackGroundColor;

            Label heading = new Label
            {
                Text = "Academic Cal",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            // Reloading is driven by the "LoadStudentAssignments" message sent from App, not by
            // this view's construction, so the calendar stays empty until that message arrives.
            // The subscription is never removed here; the view is held weakly as its subscriber.
            MessagingCenter.Subscribe<App>(this, "LoadStudentAssignments", (sender) =>
            {
               LoadStudentAssignments();
             });

            // BuildCal reads Events, which is still null at this point, so the calendar starts
            // without appointments.
            calendar = BuildCal();

            EventListView = new ListView()
            {
                BackgroundColor = Color.White,
                SeparatorColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            // The empty header is a placeholder. Calendar_SelectionChanged replaces it with a
            // label showing the selected date.
            EventListView.Header = new Label();

            EventListView.ItemTemplate = new DataTemplate(typeof(EventListItemTemplate));
            EventListView.RowHeight = 140;
            // Binds StartDate to the TextProperty of each cell the template creates.
            EventListView.ItemTemplate.SetBinding(TextCell.TextProperty, "StartDate");
            // Row taps open the detail popup through OnItemSelected.
            EventListView.ItemSelected += OnItemSelected;
            EventListView.Footer = new Label();

            // The list has a fixed height of 288 and sits inside a ScrollView, so a long list of
            // assignments scrolls within that area.
            EventListView.HeightRequest = 288;

            // Starts visible. UpdateSelectedEvents hides it when the chosen day has at least one
            // assignment.
            lbl_NoItems = new Label
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "No Assignments Due today."
            };

            StackLayout eventContent = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                  lbl_NoItems,
                  EventListView
                }

            };

            ScrollView evScroll = new ScrollView
            {
                Content = eventContent
            };

            StackLayout stk_calview = new StackLayout
            {
                //Android Fix
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                  heading,
                  calendar,
                  evScroll
                }
            };

            // Only when both screen dimensions exceed SizeHelper.LargeScreen does the row height
            // drop from 140 to 125.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                //1080 X 1920 (Sony Experia XA)

                EventListView.RowHeight = 125;
            }

            this.Content = stk_calview;
        }

        /// <summary>
        /// Creates a single-selection month calendar that draws up to 10 small circles per day for
        /// appointments. Cell colors come from SetStyleForCell, and date changes go to
        /// Calendar_SelectionChanged.
        /// </summary>
        public RadCalendar BuildCal()
        {

            RadCalendar rcCalendar = new RadCalendar()
            {
                ViewMode = CalendarViewMode.Month,
                SelectionMode = Telerik.XamarinForms.Input.Calendar.CalendarSelectionMode.Single,
                HeightRequest = 350,
                AppointmentsStyle = new CalendarAppointmentsStyle
                {
                    DisplayMode = AppointmentDisplayMode.IndicatorShapes,
                    Padding = new Thickness(5, 25, 5, 5),
                    MaxCount = 10,
                    Spacing = 1,
                    ShapeType = CalendarAppointmentShapeType.Circle,
                    ShapesHorizontalLocation = HorizontalLocation.Center,
                    ShapesVerticalLocation = VerticalLocation.Bottom,
                    ShapesOrientation = Telerik.XamarinForms.Common.Orientation.Horizontal,
                    ShapeSize = new Size(6, 4),
                    AllDayShapeType = CalendarAppointmentShapeType.Circle,
                    AllDayShapesDisplayMode = AllDayDisplayMode.Indicator,
                    AllDayIndicatorLocation = Telerik.XamarinForms.Common.Location.After,
                    AllDayIndicatorPadding = new Thickness(5, 2),
                    AllDayIndicatorWidth = 2
                },
                SetStyleForCell = this.SetStyleForCell,
                AppointmentsSource = Events
            };

            rcCalendar.SelectionChanged += this.Calendar_SelectionChanged;
            rcCalendar.TitleHeight = 44;

            // Same large-screen test as the constructor. It raises the calendar height from 350 to
            // 450.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                //1080 X 1920 (Sony Experia XA)

                rcCalendar.HeightRequest = 450;
            }

            return rcCalendar;
        }

        /// <summary>
        /// Selection mode is Single, but the handler still walks every selected date in date order.
        /// For each one it replaces the list header with the date formatted as, for example, "Mar
        /// 05 2024", and refreshes the list, so the latest date processed is what remains shown.
        /// </summary>
        void Calendar_SelectionChanged(object sender, Telerik.XamarinForms.Input.Calendar.CalendarSelectionChangedEventArgs<object> e)
        {
            foreach (var date in calendar.SelectedDates.OrderBy(x => x.Date))
            {
                EventListView.Header = new Label
                {
                    Text = string.Format(date.ToString("MMM dd yyyy")),
                    FontSize = SizeHelper.sizeFont(NamedSize.Large),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Styles.ZENRETIX_Black,
                    BackgroundColor = Styles.FamilyHeaderColor,
                    FontFamily = Styles.ZENRETIXFontFmaily(true)
                };

                UpdateSelectedEvents(date);
            }
        }

        /// <summary>
        /// Rebuilds the list for one day from Events. A null date leaves the list and label
        /// unchanged. A day is the half-open range from value to value plus one day. With value Mar
        /// 5 00:00, an assignment at Mar 5 14:00 is kept, while one at Mar 6 00:00 is not.
        /// </summary>
        internal void UpdateSelectedEvents(DateTime? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            ObservableCollection<IAssignmentEvents> events = new ObservableCollection<IAssignmentEvents>();

            // Pointing the list at the new, still empty collection first clears any rows from the
            // previously selected day before filtering starts.
            EventListView.ItemsSource = events;

            if (Events != null)
            {
                foreach (IAssignmentEvents assignmentEvent in Events)     {

                    DateTime date = value.Value;

                    IRecurrenceRule rule = assignmentEvent.RecurrenceRule;

                    // Events without a recurrence rule are compared directly against the one-day
                    // window.
                    if (rule == null)
                    {
                        if (assignmentEvent.StartDate.CompareTo(date) >= 0 &&
                            assignmentEvent.StartDate.CompareTo(date.AddDays(1)) < 0)
                        {
                            events.Add(assignmentEvent);
                        }
                    }

                    // Recurring events are included when their pattern, starting from the event's
                    // StartDate, yields any occurrence inside the same one-day window.
                    if (rule != null && rule.Pattern.GetOccurrences(assignmentEvent.StartDate, date, date.AddDays(1)).Any())
                    {
                        events.Add(assignmentEvent);
                    }
                }
            }

            // Showing the label exactly when nothing matched keeps "No Assignments Due today."
            // from appearing alongside rows.
            if (events.Count > 0)
            {
                lbl_NoItems.IsVisible = false;
            }
            else
            {
                lbl_NoItems.IsVisible = true;
            }

            EventListView.ItemsSource = events;
        }

        /// <summary>
        /// Called by the calendar for each cell to pick colors and font sizes. Other-day cells and
        /// week-day header cells get fixed styles and return early. Day cells get a base style that
        /// the later checks override in order: weekend red, then out-of-month coloring, then white
        /// text for the selected day. For example, a selected Saturday in the current month turns
        /// red and then white. Any other cell type gets null.
        /// </summary>
        private CalendarCellStyle SetStyleForCell(CalendarCell cell)
        {
            double otherDayCellFontSize = 0.0;
            double weekDayHeaderFontSize = 0.0;
            double dayCellFontSize = 0.0;
            Thickness borderThickness = new Thickness(1);

            // Android and iOS use the same values. On any other platform the font sizes stay at
            // 0.0.
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    otherDayCellFontSize = 16;
                    weekDayHeaderFontSize = 24;

                    dayCellFontSize = 16;
                    borderThickness = new Thickness(1);
                    break;

                case "iOS":
                    otherDayCellFontSize = 16;
                    weekDayHeaderFontSize = 24;
                    dayCellFontSize = 16;
                    borderThickness = new Thickness(1);
                    break;
            }

            if (cell.Type == CalendarCellType.OtherDayCell)
            {
                CalendarCellStyle otherDayCellStyle = new CalendarCellStyle();
                otherDayCellStyle.BackgroundColor = Color.FromHex("EEEEEE");
                otherDayCellStyle.BorderColor = Color.Transparent;
                otherDayCellStyle.FontSize = otherDayCellFontSize;
                otherDayCellStyle.FontAttributes = FontAttributes.Bold;
                otherDayCellStyle.TextColor = Color.FromHex("999999");
                return otherDayCellStyle;
            }

            if (cell.Type == CalendarCellType.WeekDayHeaderCell)
            {
                CalendarCellStyle weekDayHeaderCellStyle = new CalendarCellStyle();
                weekDayHeaderCellStyle.BackgroundColor = Color.FromHex("E5E5E5");
                weekDayHeaderCellStyle.BorderColor = Color.Transparent;
                weekDayHeaderCellStyle.FontSize = weekDayHeaderFontSize;
                weekDayHeaderCellStyle.TextColor = Color.FromHex("A9A9A9");
                return weekDayHeaderCellStyle;
            }

            CalendarCellStyle dayCellStyle = new CalendarCellStyle();
            dayCellStyle.BackgroundColor = Color.FromHex("EEEEEE");
            dayCellStyle.BorderColor = Color.FromHex("CCCCCC");
            dayCellStyle.BorderThickness = borderThickness;
            dayCellStyle.FontSize = dayCellFontSize;
            dayCellStyle.TextColor = Color.FromHex("333333");
            CalendarCellStyle cellStyle = dayCellStyle;

            CalendarDayCell dateCell = cell as CalendarDayCell;
            if (dateCell != null)
            {
                // Saturday and Sunday text is red. The out-of-month and selected checks below can
                // still override that color.
                if (dateCell.Date.DayOfWeek == DayOfWeek.Sunday || dateCell.Date.DayOfWeek == DayOfWeek.Saturday)
                {
                    cellStyle.TextColor = Color.FromHex("D42A28");
                }

                // In the current month, only today changes, and it is made bold. Outside the
                // current month, today gets light blue text and every other day is grayed out.
                if (dateCell.IsFromCurrentMonth)
                {
                    if (dateCell.IsToday)
                    {
                        cellStyle.FontAttributes = FontAttributes.Bold;
                    }
                }
                else
                {
                    if (dateCell.IsToday)
                    {
                        cellStyle.TextColor = Color.FromRgb(115, 174, 239);
                    }
                    else
                    {
                        cellStyle.TextColor = Color.FromHex("999999");
                        cellStyle.BackgroundColor = Color.FromHex("E5E5E5");
                    }
                }

                if (dateCell.IsSelected)
                {
                    cellStyle.TextColor = Color.White;
                }

                return cellStyle;
            }

            return null;
        }

        /// <summary>
        /// Reads the student reference and building number from App.pStudentsOfParent at
        /// App.pStuIndex, fetches that student's assignments, and rebuilds Events. A failed fetch
        /// shows its message in an alert, and the finally block hides the overlay whether or not
        /// the fetch succeeded. After that the code continues with StuAssignmentData still null.
        /// </summary>
        async void LoadStudentAssignments()
        {
            string sStuRef = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            string sBldg = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();

            waitingOverlay.ShowLoading();

            StuAssignmentData = null;
            try
            {
                StuAssignmentData = await Academic_Common.GetStudentAssigments(sStuRef, sBldg);

            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                waitingOverlay.HideLoading();
            }

            // A new collection is created on every load, so assignments from an earlier student or
            // load do not carry over.
            Events = new ObservableCollection<IAssignmentEvents>();

            if (StuAssignmentData != null)
            {
                foreach (AssignemntModel assignment in StuAssignmentData)
                {
                    string sScore;
                    if (assignment.ScoreDisplay.Length > 0)
                    {
                        sScore = "Score: " + assignment.ScoreDisplay + "/" + assignment.AssignmentPoints;
                    }
                    else
                    {
                        sScore = "Pos Points: " + assignment.AssignmentPoints;
                    }

                  
                     // Each assignment becomes a single-day event on its due date, with identical
                     // start and end. Detail joins three lines, for example "Assignment: Essay",
                     // "Pos Points: 10" and "Due Date: 03/05/2024". The remaining fields are
                     // copied so OnItemSelected can pass them to the popup.
                     Events.Add(new Academic_Common.IAssignmentEvents
                        {
                            Title = assignment.CourseInfo,
                            Detail = "Assignment: " + assignment.AssignmentName + "\nPos Points: " + assignment.AssignmentPoints + "\nDue Date: " + assignment.AssignmentDate.ToString("MM/dd/yyyy"),
                            StartDate = assignment.AssignmentDate,
                            EndDate = assignment.AssignmentDate,
                            Color = Color.Tomato,
                            ImageType = "LogsIcon.png",
                            CourseInfo = assignment.CourseInfo,
                            AssignmentName = assignment.AssignmentName,
                            AssignmentPoints = assignment.AssignmentPoints,
                            AssignmentDate = assignment.AssignmentDate.ToString("MM/dd/yyyy"),
                            ScoreDisplay = assignment.ScoreDisplay,
                            ScoreNote  = assignment.ScoreNote,
                            TeacherName = assignment.TeacherName,
                            TeacherEmail = assignment.TeacherEmail
                        }) ;
                }

                // Reassigning AppointmentsSource is what makes the calendar show the newly built
                // collection.
                calendar.AppointmentsSource = Events; 
                // Selecting today's date with the time part removed and refreshing the list
                // fills the list for today after each load.
                calendar.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                UpdateSelectedEvents(calendar.SelectedDate);
            }
            else
            {
                // With no data, the calendar receives the empty collection. Selecting today then
                // shows the no-items label.
                calendar.AppointmentsSource = Events;
                calendar.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                UpdateSelectedEvents(calendar.SelectedDate);
            }
        }
         /// <summary>
         /// Opens a detail popup for the tapped assignment. Clearing SelectedItem at the end lets
         /// the same row be tapped again. Clearing it also raises ItemSelected with a null item,
         /// which the null check handles by hiding the overlay and returning.
         /// </summary>
         private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            waitingOverlay.ShowLoading();
            Academic_Common.IAssignmentEvents item = e.SelectedItem as Academic_Common.IAssignmentEvents;
            if (item == null)
            {
                waitingOverlay.HideLoading();
                return;
            }
            // The overlay stays shown until this push completes.
            await PopupNavigation.Instance.PushAsync(new ShowAcademicEventDetail(item.ImageType, item.AssignmentDate, item.Title, item.Detail,item.CourseInfo, 
                item.AssignmentName, item.AssignmentPoints, item.ScoreDisplay, item.ScoreNote, item.TeacherName, item.TeacherEmail));
            waitingOverlay.HideLoading();
            EventListView.SelectedItem = null;
        }

    }
}
