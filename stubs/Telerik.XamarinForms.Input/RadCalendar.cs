// Stand-in for Telerik UI for Xamarin (not served here): RadCalendar, a month grid of tappable day labels with appointment marks.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Telerik.XamarinForms.Input.Calendar;
using Xamarin.Forms;
using DisplayMode = Telerik.XamarinForms.Common.DisplayMode;

namespace Telerik.XamarinForms.Input
{
    public class RadCalendar : ContentView
    {
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(RadCalendar), null,
                propertyChanged: (b, o, n) => ((RadCalendar)b).OnSelectedDateChanged());

        public static readonly BindableProperty AppointmentsSourceProperty =
            BindableProperty.Create(nameof(AppointmentsSource), typeof(IEnumerable<IAppointment>), typeof(RadCalendar), null,
                propertyChanged: (b, o, n) => ((RadCalendar)b).OnAppointmentsSourceChanged(o, n));

        /// <summary>
        /// This stays private here; Telerik's calendar exposes the shown month as a settable
        /// DisplayDate property.
        /// </summary>
        DateTime displayDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        Func<CalendarCell, CalendarCellStyle> setStyleForCell;
        double titleHeight = 40;
        DisplayMode dayNamesDisplayMode = DisplayMode.Show;

        public RadCalendar()
        {
            Draw();
        }

        public event EventHandler<CalendarSelectionChangedEventArgs<object>> SelectionChanged;

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public IEnumerable<DateTime> SelectedDates { get; private set; } = new DateTime[0];

        public IEnumerable<IAppointment> AppointmentsSource
        {
            get => (IEnumerable<IAppointment>)GetValue(AppointmentsSourceProperty);
            set => SetValue(AppointmentsSourceProperty, value);
        }

        /// <summary>
        /// ViewMode is stored but unused, and Month is its only value; Telerik's calendar also has
        /// week, year and other views.
        /// </summary>
        public CalendarViewMode ViewMode { get; set; }

        /// <summary>
        /// SelectionMode is stored but unused, and a tap always selects one date; Telerik's
        /// calendar also offers multiple and range selection.
        /// </summary>
        public CalendarSelectionMode SelectionMode { get; set; }

        public CalendarAppointmentsStyle AppointmentsStyle { get; set; }

        public CalendarCellStyle DayCellStyle { get; set; }

        public CalendarCellStyle DayNameCellStyle { get; set; }

        public CalendarCellStyle SelectedCellStyle { get; set; }

        /// <summary>
        /// GridLinesDisplayMode and WeekNumbersDisplayMode are stored but unused, so the grid shows
        /// neither grid lines nor week numbers; Telerik's calendar draws them when these are set to
        /// Show.
        /// </summary>
        public DisplayMode GridLinesDisplayMode { get; set; }

        public DisplayMode WeekNumbersDisplayMode { get; set; }

        public DisplayMode DayNamesDisplayMode
        {
            get => dayNamesDisplayMode;
            set
            {
                dayNamesDisplayMode = value;
                Draw();
            }
        }

        public Func<CalendarCell, CalendarCellStyle> SetStyleForCell
        {
            get => setStyleForCell;
            set
            {
                setStyleForCell = value;
                Draw();
            }
        }

        /// <summary>
        /// Height of the month title with its navigation arrows; 0 hides it.
        /// </summary>
        public double TitleHeight
        {
            get => titleHeight;
            set
            {
                titleHeight = value;
                Draw();
            }
        }

        void ShowMonth(DateTime month)
        {
            displayDate = new DateTime(month.Year, month.Month, 1);
            Draw();
        }

        void OnSelectedDateChanged()
        {
            SelectedDates = SelectedDate.HasValue ? new[] { SelectedDate.Value } : new DateTime[0];
            Draw();
            SelectionChanged?.Invoke(this, new CalendarSelectionChangedEventArgs<object>());
        }

        void OnAppointmentsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnAppointmentsChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnAppointmentsChanged;
            }
            Draw();
        }

        void OnAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e) => Draw();

        /// <summary>
        /// Six weeks from the Sunday on or before the 1st of the shown month. Each cell gets its
        /// base style (day names, days, or the selected day), then the SetStyleForCell result when
        /// that is not null.
        /// </summary>
        void Draw()
        {
            var grid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            int firstRow = 0;
            if (DayNamesDisplayMode == DisplayMode.Show)
            {
                for (int column = 0; column < 7; column++)
                {
                    var name = new Label { Text = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[column] };
                    ApplyStyles(name, DayNameCellStyle, new CalendarCell { Type = CalendarCellType.DayHeader });
                    grid.Children.Add(name, column, 0);
                }
                firstRow = 1;
            }

            // Weeks always start on Sunday here; Telerik's calendar takes the first day of the
            // week from its culture.
            DateTime first = displayDate.AddDays(-(int)displayDate.DayOfWeek);
            for (int i = 0; i < 42; i++)
            {
                DateTime date = first.AddDays(i);
                var cell = new CalendarDayCell
                {
                    Date = date,
                    IsFromCurrentMonth = date.Month == displayDate.Month,
                    IsToday = date == DateTime.Today,
                    IsSelected = SelectedDates.Any(d => d.Date == date)
                };
                cell.Type = cell.IsFromCurrentMonth ? CalendarCellType.Date : CalendarCellType.OtherDayCell;

                // Appointments become dots appended to the day number. Telerik's calendar draws
                // them as shapes or lines placed as AppointmentsStyle says, and most of
                // AppointmentsStyle is ignored here.
                var day = new Label { Text = date.Day + Marks(date) };
                ApplyStyles(day, cell.IsSelected && SelectedCellStyle != null ? SelectedCellStyle : DayCellStyle, cell);
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SelectedDate = date;
                day.GestureRecognizers.Add(tap);
                grid.Children.Add(day, i % 7, firstRow + i / 7);
            }

            var layout = new StackLayout { Spacing = 0 };
            if (TitleHeight > 0)
            {
                var title = new Label { Text = displayDate.ToString("MMMM yyyy"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                var back = new Label { Text = "<" };
                back.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ShowMonth(displayDate.AddMonths(-1))) });
                var forward = new Label { Text = ">" };
                forward.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ShowMonth(displayDate.AddMonths(1))) });
                layout.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = TitleHeight, Children = { back, title, forward } });
            }
            layout.Children.Add(grid);
            Content = layout;
        }

        void ApplyStyles(Label label, CalendarCellStyle baseStyle, CalendarCell cell)
        {
            ApplyStyle(label, baseStyle);
            ApplyStyle(label, SetStyleForCell?.Invoke(cell));
        }

        /// <summary>
        /// The style's BorderColor and BorderThickness are never applied, so cells get no borders
        /// here, unlike Telerik's calendar.
        /// </summary>
        static void ApplyStyle(Label label, CalendarCellStyle style)
        {
            if (style == null)
            {
                return;
            }
            if (style.BackgroundColor != Color.Default)
            {
                label.BackgroundColor = style.BackgroundColor;
            }
            if (style.TextColor != Color.Default)
            {
                label.TextColor = style.TextColor;
            }
            if (style.FontSize > 0)
            {
                label.FontSize = style.FontSize;
            }
            label.FontAttributes = style.FontAttributes;
            label.HorizontalTextAlignment = style.HorizontalTextAlignment;
            label.VerticalTextAlignment = style.VerticalTextAlignment;
        }

        /// <summary>
        /// One dot per appointment on the date, at most AppointmentsStyle.MaxCount when that is set.
        /// </summary>
        string Marks(DateTime date)
        {
            int count = AppointmentsSource?.Count(a => OccursOn(a, date)) ?? 0;
            if (AppointmentsStyle != null && AppointmentsStyle.MaxCount > 0)
            {
                count = Math.Min(count, AppointmentsStyle.MaxCount);
            }
            return count == 0 ? "" : " " + new string('•', count);
        }

        /// <summary>
        /// The app's appointment classes declare their own StartDate, EndDate and RecurrenceRule
        /// (IAppointment only carries Color), so they are read by name.
        /// </summary>
        static bool OccursOn(IAppointment appointment, DateTime date)
        {
            DateTime start = Read<DateTime>(appointment, "StartDate");
            DateTime end = Read<DateTime>(appointment, "EndDate");
            IRecurrenceRule rule = Read<IRecurrenceRule>(appointment, "RecurrenceRule");
            if (rule != null)
            {
                return rule.Pattern.GetOccurrences(start, date, date.AddDays(1)).Any();
            }
            return start < date.AddDays(1) && (end > date || start >= date);
        }

        static T Read<T>(object target, string name) => target.GetType().GetProperty(name)?.GetValue(target) is T value ? value : default;
    }

    public enum CalendarViewMode
    {
        Month
    }

    public class CalendarCell
    {
        public CalendarCellType Type { get; internal set; }
    }

    public class CalendarDayCell : CalendarCell
    {
        public DateTime Date { get; internal set; }

        public bool IsFromCurrentMonth { get; internal set; }

        public bool IsToday { get; internal set; }

        public bool IsSelected { get; internal set; }
    }

    /// <summary>
    /// The grid makes Date, OtherDayCell and DayHeader (day-name) cells; WeekDayHeaderCell and
    /// Disabled are named by the app but no cell of the month grid has them.
    /// </summary>
    public enum CalendarCellType
    {
        Date,
        OtherDayCell,
        DayHeader,
        WeekDayHeaderCell,
        Disabled
    }

    public class CalendarCellStyle
    {
        public Color BackgroundColor { get; set; } = Color.Default;

        public Color BorderColor { get; set; } = Color.Default;

        public Thickness BorderThickness { get; set; }

        public double FontSize { get; set; }

        public FontAttributes FontAttributes { get; set; }

        public Color TextColor { get; set; } = Color.Default;

        public TextAlignment HorizontalTextAlignment { get; set; } = TextAlignment.Center;

        public TextAlignment VerticalTextAlignment { get; set; } = TextAlignment.Center;
    }

    public class CalendarAppointmentsStyle
    {
        public AppointmentDisplayMode DisplayMode { get; set; }

        public Thickness Padding { get; set; }

        public int MaxCount { get; set; }

        public double Spacing { get; set; }

        public CalendarAppointmentShapeType ShapeType { get; set; }

        public HorizontalLocation ShapesHorizontalLocation { get; set; }

        public VerticalLocation ShapesVerticalLocation { get; set; }

        public Telerik.XamarinForms.Common.Orientation ShapesOrientation { get; set; }

        public Size ShapeSize { get; set; }

        public CalendarAppointmentShapeType AllDayShapeType { get; set; }

        public AllDayDisplayMode AllDayShapesDisplayMode { get; set; }

        public Telerik.XamarinForms.Common.Location AllDayIndicatorLocation { get; set; }

        public Thickness AllDayIndicatorPadding { get; set; }

        public double AllDayIndicatorWidth { get; set; }

        public Color TextColor { get; set; }
    }

    public enum AppointmentDisplayMode
    {
        IndicatorShapes,
        Shape,
        Line
    }

    public enum CalendarAppointmentShapeType
    {
        Circle,
        Rectangle,
        Ellipse
    }

    public enum HorizontalLocation
    {
        Left,
        Center
    }

    public enum VerticalLocation
    {
        Top,
        Bottom
    }

    public enum AllDayDisplayMode
    {
        Indicator,
        Label,
        Show
    }

    /// <summary>
    /// A class, not an interface, so that the app can set Color on its own appointment classes,
    /// which derive from it and declare the other appointment members themselves.
    /// </summary>
    public abstract class IAppointment
    {
        public Color Color { get; set; }
    }

    public class Appointment : IAppointment
    {
        public string Title { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool IsAllDay { get; set; }

        public string Detail { get; set; }

        public IRecurrenceRule RecurrenceRule { get; set; }
    }

    public interface IRecurrenceRule
    {
        IRecurrencePattern Pattern { get; }
    }

    public interface IRecurrencePattern
    {
        IEnumerable<DateTime> GetOccurrences(DateTime start, DateTime from, DateTime to);
    }
}

namespace Telerik.XamarinForms.Input.Calendar
{
    public enum CalendarSelectionMode
    {
        Single
    }

    public class CalendarSelectionChangedEventArgs<T> : EventArgs
    {
    }
}
