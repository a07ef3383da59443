/*
 * Builds the calendar's week strip in code. It is a one-row grid with a day cell per column. Each
 * cell's colors, date text and event marker are bound to a per-day object, reached by the
 * weekday's name on the inherited binding context. Tapping a cell runs WeekCommand from the
 * carousel control's binding context. Styles are looked up in this view's resources first, then in
 * the application's.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Helpers;


namespace WelviVan.Views.MainApp.Dashboard.Academics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CalendarView : ContentView
    {
        // Builds one week of the calendar: a column per day from Sunday to Saturday.
        private View CreateWeekView()
        {
            var grid = new Grid { ColumnSpacing = 0 };
            // The single row has a fixed height of 72, so all day cells share that height.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(72) });
            for (int column = 0; column < 7; column++)
            {
                // Every column gets the same star weight, so the seven columns split the width
                // equally whatever the weight is.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.40, GridUnitType.Star) });
            }

            // Sunday passes false for every centering flag, so its letter and date keep the
            // style's own vertical alignment. Monday centers its letter only horizontally.
            grid.Children.Add(CreateDayView(0, "Sunday", "S", false, false, false));
            grid.Children.Add(CreateDayView(1, "Monday", "M", true, false, true));
            grid.Children.Add(CreateDayView(2, "Tuesday", "T", true, true, true));
            grid.Children.Add(CreateDayView(3, "Wednesday", "W", true, true, true));
            grid.Children.Add(CreateDayView(4, "Thursday", "T", true, true, true));
            grid.Children.Add(CreateDayView(5, "Friday", "F", true, true, true));
            grid.Children.Add(CreateDayView(6, "Saturday", "S", true, true, true));

            return new ContentView { Content = grid };
        }

        private StackLayout CreateDayView(int column, string day, string letter, bool centerLetterHorizontally, bool centerLetterVertically, bool centerDateVertically)
        {
            var dayStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(dayStack, column);
            Grid.SetRow(dayStack, 0);
            // The path is relative, for example "Monday.StackBgColor", and resolves against the
            // cell's inherited binding context.
            dayStack.SetBinding(VisualElement.BackgroundColorProperty, day + ".StackBgColor");

            var tap = new TapGestureRecognizer();
            // The command is bound through the carousel control's binding context, not the cell's,
            // so every cell calls the same WeekCommand.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.WeekCommand", source: CarouselViewControl));
            // The parameter binds to the property named by day, so the command receives that day's
            // object rather than the weekday string.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, day);
            dayStack.GestureRecognizers.Add(tap);

            var letterLabel = new Label
            {
                Text = letter,
                Style = FindStyle("DayOftheWeekStyle")
            };
            if (centerLetterVertically)
            {
                letterLabel.VerticalTextAlignment = TextAlignment.Center;
            }
            if (centerLetterHorizontally)
            {
                letterLabel.HorizontalTextAlignment = TextAlignment.Center;
            }
            // Letter, date and event marker all share IsDataPresentColor.
            letterLabel.SetBinding(Label.TextColorProperty, day + ".IsDataPresentColor");
            dayStack.Children.Add(letterLabel);

            var dateLabel = new Label
            {
                Style = FindStyle("DateOftheWeekStyle"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, day + ".DayName");
            if (centerDateVertically)
            {
                dateLabel.VerticalTextAlignment = TextAlignment.Center;
            }
            dateLabel.SetBinding(Label.TextColorProperty, day + ".IsDataPresentColor");
            dayStack.Children.Add(dateLabel);

            var eventIndicator = new Frame { Style = FindStyle("EventIndicatorStyle") };
            eventIndicator.SetBinding(VisualElement.BackgroundColorProperty, day + ".IsDataPresentColor");
            eventIndicator.SetBinding(VisualElement.IsVisibleProperty, day + ".FrameIsVisible");
            dayStack.Children.Add(eventIndicator);

            return dayStack;
        }

        /// <summary>
        /// The local dictionary wins when it has the key. Otherwise the application-level value is
        /// used, and either value must be a Style or the cast throws.
        /// </summary>
        private Xamarin.Forms.Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Xamarin.Forms.Style)value;
            }
            return (Xamarin.Forms.Style)Application.Current.Resources[key];
        }

    }
}
