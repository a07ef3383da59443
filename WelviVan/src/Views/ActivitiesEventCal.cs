/*
 * Shows a month calendar of one student's activities, with a list below it of the activities that
 * fall on the selected day. A "LoadStudentActivityEvents" message starts a fetch through
 * EventsCommon. The fetched items get an icon and colour, are handed to the calendar as
 * appointments, and today is selected, which fills the list through UpdateSelectedEvents. Picking
 * another calendar day rebuilds the list header and rows, and tapping a row opens a detail popup.
 * StuActivityData is the state shared by the loader and the day filter. It is null until a load
 * finishes and is never left null after one.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Common;
using WelviVan.Style;
using WelviVan.Models;
using WelviVan.Helpers;
using static WelviVan.Helpers.EventsCommon;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;

namespace WelviVan.Views
{
    /// <summary>
    /// Builds its whole layout in code: a header label, the calendar, then a column holding the
    /// no-items label above the event list.
    /// </summary>
    public class ActivitiesEventCal : ContentView
    {
        readonly RESTModel REST;
        Label lbl_NoItems;
        StudentDataCommon studentDataCommon;
        ListView EventListView;
        /// <summary>
        /// One overlay instance is shared by the loader and by row taps, so both show and hide the
        /// same spinner.
        /// </summary>
        WaitingOverlay waitingOverlay = new WaitingOverlay();
        RadCalendar calendar;
        /// <summary>
        /// Read by UpdateSelectedEvents on every day change; the loader sets it to null while
        /// fetching and to an empty array if the fetch fails.
        /// </summary>
        ActivitiesModel[] StuActivityData;

        public ActivitiesEventCal()
        {
            REST = DependencyService.Get<RESTModel>();
            studentDataCommon = new StudentDataCommon();
            BackgroundColor = Styles.BackGroundColor; 

            var lbl_Header = new Label
            {
                Text = "Activity Cal",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(size: NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            // Each constructed instance subscribes itself, held weakly, and no unsubscribe appears
            // here, so it reacts to "LoadStudentActivityEvents" for as long as it is alive.
            MessagingCenter.Subscribe<App>(this, "LoadStudentActivityEvents", (App sender) =>
            {
                LoadStudentActivityEvents();
            });

            // The returned calendar is stored in the field because Calendar_SelectionChanged reads
            // this.calendar rather than its sender.
            calendar = BuildCal();

            EventListView = new ListView
            {
                BackgroundColor = Color.White,
                SeparatorColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Header = new Label { },
                ItemTemplate = new DataTemplate(typeof(ActivityEventListItemTemplate)),
                RowHeight = 100,
                Footer = new Label { },
                HeightRequest = 300,

            };
            EventListView.ItemTemplate.SetBinding(TextCell.TextProperty, "StartDate");
            // OnItemSelected clears the selection after opening the popup, which raises this event
            // again with a null item; that handler's null check covers the second call.
            EventListView.ItemSelected += OnItemSelected;

            // Stays visible until the first UpdateSelectedEvents call, which shows it only when
            // the day has no matches.
            lbl_NoItems = new Label
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = SizeHelper.sizeFont(size: NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "No Activitys today.",
            };

            var grd_LayoutShow = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    lbl_NoItems,
                    EventListView,
                }
            };
            var grd_LayoutHideHead = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    lbl_Header,
                    calendar,
                    grd_LayoutShow,
                }
            };

            // Both dimensions must pass the threshold, so a screen that is large in only one
            // direction keeps 100-high rows. A large screen raises them to 150.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                EventListView.RowHeight = 150;
            }

            Content = grd_LayoutHideHead;
        }

        public RadCalendar BuildCal()
        {
            // Single selection means SelectedDates holds at most one date, so the loop in
            // Calendar_SelectionChanged runs at most once per change.
            RadCalendar radCalendar = new RadCalendar
            {
                ViewMode = CalendarViewMode.Month,
                SelectionMode = Telerik.XamarinForms.Input.Calendar.CalendarSelectionMode.Single,
                HeightRequest = 350
            };

            // Appointments are drawn as small 6 by 4 rectangles along the top-left of each day
            // cell, and at most 10 are shown per cell.
            radCalendar.AppointmentsStyle = new CalendarAppointmentsStyle()
            {
                DisplayMode = AppointmentDisplayMode.Shape,
                Padding = new Thickness(5, 25, 5, 5),
                MaxCount = 10,
                Spacing = 1,
                ShapeType = CalendarAppointmentShapeType.Rectangle,
                ShapesHorizontalLocation = HorizontalLocation.Left,
                ShapesVerticalLocation = VerticalLocation.Top,
                ShapesOrientation = Orientation.Horizontal,
                ShapeSize = new Size(6, 4),
                AllDayShapeType = CalendarAppointmentShapeType.Rectangle,
                AllDayShapesDisplayMode = AllDayDisplayMode.Label,
                AllDayIndicatorLocation = Location.Left,
                AllDayIndicatorPadding = new Thickness(5, 2),
                AllDayIndicatorWidth = 2,
            };

            // The calendar asks for a style for each cell it draws, and the lambda forwards every
            // request to the private method below.
            radCalendar.SetStyleForCell = (cell) => this.SetStyleForCell(cell);
            radCalendar.SelectionChanged += Calendar_SelectionChanged;

            radCalendar.TitleHeight = 44;

            // The same both-dimensions test as in the constructor raises the calendar height from
            // 350 to 450.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                radCalendar.HeightRequest = 450;
            }

            return radCalendar;
        }

        /// <summary>
        /// For each selected date in ascending order, a new header label shows it as abbreviated
        /// month, two-digit day and four-digit year, and the list is refilled. With more than one
        /// date, the last one overwrites the earlier ones.
        /// </summary>
        private void Calendar_SelectionChanged(object sender, Telerik.XamarinForms.Input.Calendar.CalendarSelectionChangedEventArgs<object> e)
        {
            foreach (var selectedDate in this.calendar.SelectedDates.OrderBy(x => x.Date))
            {
                EventListView.Header = new Label { Text = selectedDate.ToString("MMM dd yyyy"), FontSize = SizeHelper.sizeFont(size: NamedSize.Large), FontAttributes = FontAttributes.Bold, TextColor = Styles.ZENRETIX_Black, BackgroundColor = Styles.FamilyHeaderColor, FontFamily = Styles.ZENRETIXFontFmaily(true), };
                UpdateSelectedEvents(selectedDate);
            }
        }

        /// <summary>
        /// A null value returns at once and leaves the list as it was. Otherwise a fresh collection
        /// is bound straight away, so the old rows vanish while matching is done, and it is filled
        /// from StuActivityData. A one-off item matches when StartDate lies in the half-open window
        /// from day to day plus one day. With day at midnight, an item at 14:30 that day matches,
        /// and one at the next midnight does not. A time of day in value would shift that window,
        /// which is why the loader passes midnight.
        /// </summary>
        internal void UpdateSelectedEvents(DateTime? value)
        {
            if (value == null)
            {
                return;
            }

            var list = new ObservableCollection<ActivitiesModel>();
            EventListView.ItemsSource = list;

            // Before the first load finishes, the data is null and the loop is skipped, so the
            // empty list and the no-items label are shown.
            if (StuActivityData != null)
            {
                foreach (var appointment in this.StuActivityData)
                {
                    DateTime day = value.Value;

                    var recurrence = appointment.RecurrenceRule;

                    if (recurrence == null)
                    {
                        if (appointment.StartDate.CompareTo(day) >= 0 && appointment.StartDate.CompareTo(day.AddDays(1)) < 0)
                        {
                            list.Add(appointment);
                        }

                        continue;
                    }

                    // A recurring item matches when its pattern yields any occurrence in the same
                    // one-day window, starting the pattern from the item's StartDate.
                    if (recurrence.Pattern.GetOccurrences(appointment.StartDate, day, day.AddDays(1)).Any())
                    {
                        list.Add(appointment);
                    }
                }
            }

            if (list.Count > 0)
            {
                lbl_NoItems.IsVisible = false;
            }
            else
            {
                lbl_NoItems.IsVisible = true;
            }

            // Assigns the same collection that was bound at the start, now filled.
            EventListView.ItemsSource = list;
        }

        /// <summary>
        /// Builds a new style for every cell. The day header gets bold grey text, disabled cells
        /// get a larger font on a darker grey, and day cells start from a bordered light style that
        /// the checks below adjust.
        /// </summary>
        CalendarCellStyle SetStyleForCell(CalendarCell cell)
        {
            var specificFontSize = 0d;
            var nextMonthFontSize = 0d;
            var currentMonthFontSize = 0d;
            Thickness thickness = new Thickness(1);

            // Both listed platforms set the same values. On any other platform the three sizes
            // stay 0 and the border thickness stays 1.
            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                case "Android":
                    specificFontSize = 16;
                    nextMonthFontSize = 24;
                    currentMonthFontSize = 16;
                    thickness = new Thickness(1);
                    break;
                case "iOS":
                    specificFontSize = 16;
                    nextMonthFontSize = 24;
                    currentMonthFontSize = 16;
                    thickness = new Thickness(1);
                    break;
            }

            if (cell.Type == CalendarCellType.DayHeader)
            {
                Telerik.XamarinForms.Input.CalendarCellStyle cellStyleHeader =
                    new Telerik.XamarinForms.Input.CalendarCellStyle
                    {
                        BackgroundColor = Xamarin.Forms.Color.FromHex("EEEEEE"),
                        BorderColor = Color.Transparent,
                        FontSize = specificFontSize,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Xamarin.Forms.Color.FromHex("999999"),
                    };
                return cellStyleHeader;
            }
            else if (cell.Type == CalendarCellType.Disabled)
            {
                Telerik.XamarinForms.Input.CalendarCellStyle cellStyleDisabled =
                    new Telerik.XamarinForms.Input.CalendarCellStyle
                    {
                        BackgroundColor = Xamarin.Forms.Color.FromHex("E5E5E5"),
                        BorderColor = Color.Transparent,
                        FontSize = nextMonthFontSize,
                        TextColor = Xamarin.Forms.Color.FromHex("A9A9A9")
                    };
                return cellStyleDisabled;
            }
            else
            {
                CalendarCellStyle cellStyle = new Telerik.XamarinForms.Input.CalendarCellStyle
                {
                    BackgroundColor = Xamarin.Forms.Color.FromHex("EEEEEE"),
                    BorderColor = Xamarin.Forms.Color.FromHex("CCCCCC"),
                    BorderThickness = thickness,
                    FontSize = currentMonthFontSize,
                    TextColor = Xamarin.Forms.Color.FromHex("333333"),
                };

                if (cell is CalendarDayCell specificCell)
                {
                    // Weekend text turns red first, so the later checks can replace it: a selected
                    // Saturday ends up white.
                    if (specificCell.Date.DayOfWeek == DayOfWeek.Sunday || specificCell.Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        cellStyle.TextColor = Xamarin.Forms.Color.FromHex("D42A28");
                    }

                    if (specificCell.IsFromCurrentMonth)
                    {
                        if (specificCell.IsToday)
                        {
                            cellStyle.FontAttributes = FontAttributes.Bold;
                        }
                    }
                    else
                    {
                        // A cell from another month that holds today keeps its normal background
                        // and gets light blue text. Every other cell from another month is greyed
                        // out.
                        if (specificCell.IsToday)
                        {
                            cellStyle.TextColor = Xamarin.Forms.Color.FromRgb(115, 174, 239);
                        }
                        else
                        {
                            cellStyle.TextColor = Xamarin.Forms.Color.FromHex("999999");
                            cellStyle.BackgroundColor = Xamarin.Forms.Color.FromHex("E5E5E5");
                        }
                    }

                    // Checked last, so white text wins over the weekend red, the grey and the blue
                    // set above.
                    if (specificCell.IsSelected)
                    {
                        cellStyle.TextColor = Color.White;
                    }

                    return cellStyle;
                }
            }

            // Reached only by a cell whose type is neither day header nor disabled and that is not
            // a CalendarDayCell.
            return null;
        }

        /// <summary>
        /// Runs from the message subscription. It picks the student at App.pStuIndex in
        /// App.pStudentsOfParent and fetches that student's activities by reference number and
        /// building number. An index outside the list throws before the overlay is shown, and the
        /// outer catch rethrows it unchanged.
        /// </summary>
        async void LoadStudentActivityEvents()
        {
            try
            {
                var pDataIndex = App.pStuIndex;
                var pRefNum = App.pStudentsOfParent[pDataIndex].StuRefNum;
                var pBuildingNo = App.pStudentsOfParent[pDataIndex].DbBuildingNumber;

                string pStuRefNum = pRefNum.ToString();
                string pStrBldNo = pBuildingNo.ToString();

                waitingOverlay.ShowLoading();
                // Cleared first, so a failed fetch leaves null and the else branch below replaces
                // it with an empty array.
                StuActivityData = null;
                try
                {
                    StuActivityData = await EventsCommon.GetStudentActivityEvents(pStuRefNum, pStrBldNo);
                }
                catch (Exception ex)
                {
                    // An error is shown; StuActivityData stays null, so the else branch below
                    // resets it.
                    await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                }
                finally
                {
                    // The alert in the catch is awaited before this runs, so on a failure the
                    // spinner stays up until the alert is dismissed.
                    waitingOverlay.HideLoading();
                }

                // Every fetched item is given the same icon name and colour. The list template
                // binds its image to ImageType, and the detail popup receives it too.
                if (StuActivityData != null)
                {
                    //Loop through data and add in Header image path
                    foreach (var Act in StuActivityData)
                    {
                        Act.ImageType = "LogsIcon.png";
                        Act.Color = Color.Tomato;
                    }

                    calendar.AppointmentsSource = StuActivityData;
                    // Today is selected and the list refreshed for it. Midnight is used so the
                    // one-off match window in UpdateSelectedEvents covers the whole of today.
                    calendar.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    UpdateSelectedEvents(calendar.SelectedDate);
                }
                else
                {
                    // An empty array clears the calendar's appointments, and the refresh that
                    // follows shows the no-items label for today.
                    StuActivityData = new ActivitiesModel[0];
                    calendar.AppointmentsSource = StuActivityData;
                    calendar.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    UpdateSelectedEvents(calendar.SelectedDate);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shows the spinner, opens the popup for the tapped activity and then clears the
        /// selection, so the same row can be tapped again. The clear raises this handler once more
        /// with a null item, which takes the early return and hides the spinner.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            waitingOverlay.ShowLoading();
            var activityData = e.SelectedItem as ActivitiesModel;
            if (activityData == null)
            {
                waitingOverlay.HideLoading();
                return;
            }

            // Passes the icon, start date, title, detail and location as separate values, and
            // waits for the push to finish before hiding the spinner.
            await PopupNavigation.Instance.PushAsync(new ShowActivityEventDetail(activityData.ImageType, activityData.StartDate, activityData.Title, activityData.Detail, activityData.Location), true);
            waitingOverlay.HideLoading();
            EventListView.SelectedItem = null;
        }
    }

    /// <summary>
    /// A list row with the icon on the left and date, title and detail stacked on the right, all
    /// bound to ActivitiesModel properties by name.
    /// </summary>
    public class ActivityEventListItemTemplate : ViewCell
    {
        public ActivityEventListItemTemplate()
        {
            var hImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
            };
            // The source is the icon file name that LoadStudentActivityEvents writes into each
            // item.
            hImage.SetBinding(Image.SourceProperty, "ImageType");

            var lbl_EventDate = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(size: NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };
            // The binding has no string format, so the date shows in the default DateTime text
            // form.
            lbl_EventDate.SetBinding(Label.TextProperty, "StartDate");

            var lbl_Detail = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Styles.ZENRETIX_Blue,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(size: NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };
            lbl_Detail.SetBinding(Label.TextProperty, "Title");

            var lbl_Detail2 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Styles.ZENRETIX_Blue,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(size: NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            // Tail truncation keeps a long detail to one line, cut with an ellipsis.
            lbl_Detail2.SetBinding(Label.TextProperty, "Detail");

            var grdLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    lbl_EventDate,
                    lbl_Detail,
                    lbl_Detail2
                }
            };


            // Puts the 30-unit icon on the left and the padded text column to its right.
            var hLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            hLayout.Children.Add(hImage);
            hLayout.Children.Add(grdLayout);


            View = hLayout;
        }
    }
}
