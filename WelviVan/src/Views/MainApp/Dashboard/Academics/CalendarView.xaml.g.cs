using CarouselView.FormsPlugin.Abstractions;
using WelviVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.Academics
{
	public partial class CalendarView : ContentView
	{
		private Label CurrentMonthText;
		private CarouselViewControl CarouselViewControl;
		private ListView listView;

		private void InitializeComponent()
		{
			var rootLayout = new StackLayout();
			var headerLayout = new StackLayout();
			var monthLayout = new StackLayout();
			var calendarContainer = new StackLayout();
			var divideLine = new Label();
			var noDataLayout = new StackLayout();
			var noDataMessageLayout = new StackLayout();
			var noDataTitle = new Label();
			var noDataDetail = new Label();

			CurrentMonthText = new Label();
			CarouselViewControl = new CarouselViewControl();
			listView = new ListView(ListViewCachingStrategy.RecycleElement);

			INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("CurrentMonthText", CurrentMonthText);
			nameScope.RegisterName("CarouselViewControl", CarouselViewControl);
			nameScope.RegisterName("listView", listView);

			this.BackgroundColor = (Color)Application.Current.Resources["BackgroundColorWhite"];

			headerLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			headerLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

			monthLayout.Margin = new Thickness(20, 5, 20, 0);
			monthLayout.BackgroundColor = Color.Transparent;

			CurrentMonthText.SetBinding(Label.TextProperty, new Binding("CurrentSelectedDate", stringFormat: "{0:MMMM}"));
			CurrentMonthText.Style = (Xamarin.Forms.Style)Application.Current.Resources["CurrentDate"];
			monthLayout.Children.Add(CurrentMonthText);
			headerLayout.Children.Add(monthLayout);

			calendarContainer.HeightRequest = 72;
			calendarContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
			calendarContainer.VerticalOptions = LayoutOptions.FillAndExpand;
			calendarContainer.BackgroundColor = Color.White;
			calendarContainer.Spacing = 0;

			CarouselViewControl.SetBinding(CarouselViewControl.PositionProperty, new Binding("SelectedIndex"));
			CarouselViewControl.SetBinding(CarouselViewControl.ItemsSourceProperty, new Binding("BindingCalendarsDataList"));
			CarouselViewControl.SetValue(CarouselViewControl.IndicatorsTintColorProperty, Color.Transparent);
			CarouselViewControl.SetValue(CarouselViewControl.CurrentPageIndicatorTintColorProperty, Color.Transparent);
			CarouselViewControl.VerticalOptions = LayoutOptions.FillAndExpand;
			CarouselViewControl.HorizontalOptions = LayoutOptions.FillAndExpand;
			CarouselViewControl.BackgroundColor = Color.Transparent;
			CarouselViewControl.SetValue(CarouselViewControl.ShowArrowsProperty, false);
			CarouselViewControl.SetValue(CarouselViewControl.ShowIndicatorsProperty, false);

			var calendarTemplate = new DataTemplate();
			((IDataTemplate)calendarTemplate).LoadTemplate = CreateWeekView;
			CarouselViewControl.SetValue(CarouselViewControl.ItemTemplateProperty, calendarTemplate);
			calendarContainer.Children.Add(CarouselViewControl);

			divideLine.Style = (Xamarin.Forms.Style)Application.Current.Resources["AlertDetailDivideLine"];
			divideLine.HorizontalOptions = LayoutOptions.FillAndExpand;
			divideLine.Margin = new Thickness(0);
			calendarContainer.Children.Add(divideLine);

			headerLayout.Children.Add(calendarContainer);
			rootLayout.Children.Add(headerLayout);

			noDataLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoDataMsgIsVisible"));
			noDataLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			noDataLayout.VerticalOptions = LayoutOptions.FillAndExpand;

			noDataMessageLayout.Orientation = StackOrientation.Vertical;
			noDataMessageLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			noDataMessageLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			noDataMessageLayout.Margin = new Thickness(0, 34, 0, 0);

			noDataTitle.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NOASSIGNMENTS" }).ProvideValue(null);
			noDataTitle.Style = (Xamarin.Forms.Style)Application.Current.Resources["LargeTitle"];
			noDataTitle.FontSize = 20;
			noDataMessageLayout.Children.Add(noDataTitle);

			noDataDetail.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "NOASSIGNMENTSDetail" }).ProvideValue(null);
			noDataDetail.Style = (Xamarin.Forms.Style)Application.Current.Resources["SubTitle"];
			noDataDetail.Margin = new Thickness(86, 0);
			noDataDetail.FontSize = 16;
			noDataMessageLayout.Children.Add(noDataDetail);

			noDataLayout.Children.Add(noDataMessageLayout);
			rootLayout.Children.Add(noDataLayout);

			listView.Visual = VisualMarker.Material;
			listView.HasUnevenRows = true;
			listView.SeparatorVisibility = SeparatorVisibility.None;
			listView.SetBinding(ListView.ItemsSourceProperty, new Binding("BindingWeekDataList", BindingMode.TwoWay));
			listView.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedBindingWeekData", BindingMode.TwoWay));

			var weekTemplate = new DataTemplate();
			((IDataTemplate)weekTemplate).LoadTemplate = new WeekItemTemplateLoader
			{
				parentValues = new object[] { weekTemplate, listView, rootLayout, this },
				root = this
			}.LoadDataTemplate;
			listView.ItemTemplate = weekTemplate;
			rootLayout.Children.Add(listView);

			this.Content = rootLayout;
		}
	}
}
