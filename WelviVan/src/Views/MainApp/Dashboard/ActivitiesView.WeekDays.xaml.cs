/*
 * Builds the week strip for the activities view: a single 72-unit-high row split into seven day
 * cells. Each cell stacks an initial letter, a date label and an event indicator frame, and binds
 * them all to properties of a per-day object on the page's binding context. A tap on any cell
 * sends that day's bound object to WeekCommand. Styles are found by key through FindStaticStyle.
 */
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.Dashboard {
    public partial class ActivitiesView : global::WelviVan.Views.MainApp.Base.BaseContentPage {

        private object LoadWeekDaysTemplate() {
            var grid = new Grid { ColumnSpacing = 0 };
            // Every column gets the same star weight of 1.40, so the weights only set proportions
            // and each day takes one seventh of the width.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(72) });
            for (int i = 0; i < 7; i++) {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.40, GridUnitType.Star) });
            }

            // Sunday passes false for all three flags, so its labels keep whatever alignment the
            // styles give. Monday centres its initial only horizontally, and the other five days
            // centre everything.
            grid.Children.Add(CreateDayColumn(0, "Sunday", "S", false, false, false));
            grid.Children.Add(CreateDayColumn(1, "Monday", "M", false, true, true));
            grid.Children.Add(CreateDayColumn(2, "Tuesday", "T", true, true, true));
            grid.Children.Add(CreateDayColumn(3, "Wednesday", "W", true, true, true));
            grid.Children.Add(CreateDayColumn(4, "Thursday", "T", true, true, true));
            grid.Children.Add(CreateDayColumn(5, "Friday", "F", true, true, true));
            grid.Children.Add(CreateDayColumn(6, "Saturday", "S", true, true, true));

            return new ContentView { Content = grid };
        }

        private View CreateDayColumn(int column, string day, string initial, bool centerInitialVertically, bool centerInitialHorizontally, bool centerDateVertically) {
            var dayStack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(dayStack, column);
            Grid.SetRow(dayStack, 0);
            // Binding paths are built from the day name, so "Monday" becomes
            // "Monday.StackBgColor". The binding context therefore needs one property named after
            // each day.
            dayStack.SetBinding(VisualElement.BackgroundColorProperty, day + ".StackBgColor");

            var tap = new TapGestureRecognizer();
            // The command comes from the CarouselViewControl field, so a tap works only while that
            // element exists and has a binding context offering WeekCommand.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.WeekCommand", source: CarouselViewControl));
            // The day string is used as a binding path here, not as a literal value. The command
            // parameter is therefore the day object itself, such as the context's Monday property,
            // not the text "Monday".
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, day);
            dayStack.GestureRecognizers.Add(tap);

            var initialLabel = new Label {
                Text = initial,
                Style = FindStaticStyle("DayOftheWeekStyle")
            };
            if (centerInitialVertically) {
                initialLabel.VerticalTextAlignment = TextAlignment.Center;
            }
            if (centerInitialHorizontally) {
                initialLabel.HorizontalTextAlignment = TextAlignment.Center;
            }
            // A single IsDataPresentColor value colours the initial, the date text and the
            // indicator background for that day.
            initialLabel.SetBinding(Label.TextColorProperty, day + ".IsDataPresentColor");
            dayStack.Children.Add(initialLabel);

            var dateLabel = new Label {
                Style = FindStaticStyle("DateOftheWeekStyle"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, day + ".DayName");
            if (centerDateVertically) {
                dateLabel.VerticalTextAlignment = TextAlignment.Center;
            }
            dateLabel.SetBinding(Label.TextColorProperty, day + ".IsDataPresentColor");
            dayStack.Children.Add(dateLabel);

            var eventIndicator = new Frame {
                Style = FindStaticStyle("EventIndicatorStyle")
            };
            eventIndicator.SetBinding(VisualElement.BackgroundColorProperty, day + ".IsDataPresentColor");
            // The indicator is shown or hidden through FrameIsVisible, separately from its colour.
            eventIndicator.SetBinding(VisualElement.IsVisibleProperty, day + ".FrameIsVisible");
            dayStack.Children.Add(eventIndicator);

            return dayStack;
        }

        private Xamarin.Forms.Style FindStaticStyle(string key) {
            // Page resources are checked before application resources. A key found on the page
            // whose value is not a Style returns null instead of falling through to the
            // application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value as Xamarin.Forms.Style;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value as Xamarin.Forms.Style;
            }
            // A missing key yields null, which leaves the control without that style.
            return null;
        }
    }
}
