using System;
using CarouselView.FormsPlugin.Abstractions;
using Telerik.XamarinForms.Input;
using WelviVan.CustomControl;
using Xamarin.Forms;
namespace WelviVan.Views.MainApp.Dashboard {
	
	
	public partial class ActivitiesView : global::WelviVan.Views.MainApp.Base.BaseContentPage {
		
        private Label CurrentMonthText;
        private RadCalendar Calendar;
        private CarouselViewControl CarouselViewControl;
        private ListView listView;

        /// <summary>
        /// Builds the page layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.Title = "Activities";
            this.BackgroundColor = (Color)App.Current.Resources["BackgroundColorWhite"];

            this.CurrentMonthText = new Label
            {
                StyleId = "CurrentMonthText",
                Style = (Xamarin.Forms.Style)App.Current.Resources["CurrentDate"]
            };
            this.CurrentMonthText.SetBinding(Label.TextProperty, new Binding("NewCalendarSelectedDate", stringFormat: "{0:MMMM}"));

            var monthHeaderLayout = new StackLayout
            {
                Margin = new Thickness(20, 5, 20, 0),
                BackgroundColor = Color.Transparent,
                Children = { this.CurrentMonthText }
            };

            this.Calendar = new RadCalendar
            {
                StyleId = "Calendar",
                Visual = VisualMarker.Material,
                ViewMode = CalendarViewMode.Month,
                GridLinesDisplayMode = Telerik.XamarinForms.Common.DisplayMode.Hide,
                WeekNumbersDisplayMode = Telerik.XamarinForms.Common.DisplayMode.Hide,
                DayNamesDisplayMode = Telerik.XamarinForms.Common.DisplayMode.Show,
                TitleHeight = 0,
                SelectionMode = Telerik.XamarinForms.Input.Calendar.CalendarSelectionMode.Single,
                BackgroundColor = Color.White,
                IsVisible = false,
                DayCellStyle = new CalendarCellStyle
                {
                    TextColor = (Color)App.Current.Resources["TextColor"],
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    BackgroundColor = (Color)App.Current.Resources["BackgroundColorWhite"]
                },
                DayNameCellStyle = new CalendarCellStyle
                {
                    TextColor = (Color)App.Current.Resources["TextColor"],
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                },
                SelectedCellStyle = new CalendarCellStyle
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)App.Current.Resources["BackgroundColorWhite"],
                    BorderColor = Color.Transparent,
                    BackgroundColor = Color.Transparent
                },
                AppointmentsStyle = new CalendarAppointmentsStyle
                {
                    DisplayMode = AppointmentDisplayMode.Line,
                    Padding = new Thickness(0, 4, 0, 0),
                    MaxCount = 10,
                    Spacing = 1,
                    ShapeType = CalendarAppointmentShapeType.Ellipse,
                    ShapesHorizontalLocation = HorizontalLocation.Center,
                    ShapesVerticalLocation = VerticalLocation.Bottom,
                    ShapesOrientation = Telerik.XamarinForms.Common.Orientation.Horizontal,
                    AllDayShapesDisplayMode = AllDayDisplayMode.Show,
                    AllDayIndicatorLocation = Telerik.XamarinForms.Common.Location.Top,
                    AllDayIndicatorPadding = new Thickness(5, 2),
                    TextColor = Color.FromHex("#FEBD3D"),
                    AllDayIndicatorWidth = 2,
                    ShapeSize = new Size(4, 4)
                }
            };
            this.Calendar.SetBinding(RadCalendar.SelectedDateProperty, new Binding("CalendarSelectedDate", BindingMode.TwoWay));
            this.Calendar.SetBinding(RadCalendar.AppointmentsSourceProperty, new Binding("Appointments"));
            this.Calendar.SetBinding(VisualElement.IsVisibleProperty, new Binding("CalendarIsVisible"));

            this.CarouselViewControl = new CarouselViewControl
            {
                StyleId = "CarouselViewControl",
                CurrentPageIndicatorTintColor = Color.Transparent,
                IndicatorsTintColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ShowArrows = false,
                ShowIndicators = false,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0),
                ItemTemplate = new DataTemplate(LoadWeekDaysTemplate)
            };
            this.CarouselViewControl.SetBinding(CarouselViewControl.PositionProperty, new Binding("SelectedIndex"));
            this.CarouselViewControl.SetBinding(CarouselViewControl.ItemsSourceProperty, new Binding("BindingCalendarsDataList"));

            var divideLine = new Label
            {
                Style = (Xamarin.Forms.Style)App.Current.Resources["AlertDetailDivideLine"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)
            };

            var weekLayout = new StackLayout
            {
                HeightRequest = 72,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Spacing = 0,
                Children = { this.CarouselViewControl, divideLine }
            };

            var calendarLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { monthHeaderLayout, this.Calendar, weekLayout }
            };

            var calendarFrame = new Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Content = calendarLayout
            };

            var noDataView = new ActivitiesNoDataView();
            noDataView.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoDataMsgIsVisible"));

            var noDataLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { noDataView }
            };
            noDataLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoDataMsgIsVisible"));

            this.listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "listView",
                Visual = VisualMarker.Material,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(CreateActivityCell)
            };
            this.listView.SetBinding(ListView.ItemsSourceProperty, new Binding("BindingWeekDataList", BindingMode.TwoWay));
            this.listView.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedBindingWeekData", BindingMode.TwoWay));

            this.Content = new StackLayout
            {
                Children = { calendarFrame, noDataLayout, this.listView }
            };
        }


		private WelviVan.Models.NavControlModel ToNavControlModel(WelviVan.Models.StudentsOfParent t) {
			return new WelviVan.Models.NavControlModel() {
				Title = string.Empty,
				Image = t.imageSource,
				Action = new Xamarin.Forms.Command<object>(x =>
				{
				    Navigation?.PushModalAsync(new Views.StudentData.StudentListView());
				}),
				ActionParam = t.StuRefNum
			};
		}
	}
}
