/*
 * Builds the student settings page in code. It lays out a scrolling two-column grid holding the
 * student's photo and name, a lunch balance entry, four alert switches and a bound list of class
 * grade alerts. A save button sits below the scroll area. Inputs bind to view-model properties by
 * name, so the binding context supplies their values and SaveCommand. Helpers look up styles,
 * translate keys and build the repeated dividers, titles and switches.
 */
namespace WelviVan.Views.MainApp.StudentSetting
{
    using ImageCircle.Forms.Plugin.Abstractions;
    using WelviVan.CustomControl;
    using WelviVan.Helpers;
    using WelviVan.Views.MainApp.Base;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    public partial class StudentSettingView : BaseContentPage
    {
        private CustomEntry txtlunchbalance;
        private Switch switchMarkAbsent;
        private Switch switchMarkTrady;
        private Switch switchMarkMissingScore;
        private Switch switchMarkLateScore;
        private StackLayout GradeAlertDataLists;
        private string alertValue;

        /// <summary>
        /// Grid rows hold the header (0), a divider (1), the title (2), the lunch balance (3), the
        /// switch settings in star rows 5, 7, 9 and 11 with auto divider rows between them, and
        /// grade alerts at row 12. Adding a setting means adding two row definitions and shifting
        /// every later row index.
        /// </summary>
        private void InitializeComponent()
        {
            var buttonStyle = new Xamarin.Forms.Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            buttonStyle.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            buttonStyle.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(15, 2) });
            buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 12d });
            buttonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            buttonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            Resources = new ResourceDictionary();
            Resources.Add("ButtonStyle", buttonStyle);

            Title = "Student Settings";
            BackgroundColor = Color.White;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

            var grid = new Grid
            {
                Margin = new Thickness(20),
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            var rowHeights = new[]
            {
                GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Auto,
                GridLength.Star, GridLength.Auto, GridLength.Star, GridLength.Auto, GridLength.Star,
                GridLength.Auto, GridLength.Star, GridLength.Auto, GridLength.Auto
            };
            foreach (var height in rowHeights)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            // Student header
            var headerGrid = new Grid
            {
                ColumnSpacing = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            var studentImage = new CircleImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 64,
                WidthRequest = 64,
                BorderColor = (Color)GetResource("NavigationPrimary"),
                Aspect = Aspect.AspectFill,
                BorderThickness = 1f
            };
            studentImage.SetBinding(Image.SourceProperty, "StudentImage");
            headerGrid.Children.Add(studentImage, 0, 0);
            var studentName = new Label { Style = (Xamarin.Forms.Style)GetResource("SchoolNameTitle") };
            studentName.SetBinding(Label.TextProperty, "StudentName", BindingMode.TwoWay);
            headerGrid.Children.Add(studentName, 1, 0);
            grid.Children.Add(headerGrid, 0, 2, 0, 1);

            grid.Children.Add(CreateDivider(new Thickness(0, 17, 0, 20)), 0, 2, 1, 2);

            var alertSettingsTitle = new Label
            {
                Text = Translate("AlertSettings"),
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailTitle"),
                Margin = new Thickness(0, 0, 20, 24)
            };
            grid.Children.Add(alertSettingsTitle, 0, 2);

            // Lunch balance
            grid.Children.Add(CreateSettingTitle("LunchBalanceAlertLevel"), 0, 3);
            var balanceHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var balanceGrid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            balanceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            balanceGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            var balanceEntryHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(30, 0, 0, 0)
            };
            var currencyLabel = new Label
            {
                Text = "$",
                HorizontalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                FontFamily = (string)GetResource("NormalFont"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, -3, 0),
                TextColor = Color.Black
            };
            balanceEntryHolder.Children.Add(currencyLabel);
            txtlunchbalance = new CustomEntry
            {
                StyleId = "txtlunchbalance",
                FontFamily = (string)GetResource("Roboto400"),
                FontSize = 18,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)GetResource("TextColor")
            };
            txtlunchbalance.SetBinding(Entry.TextProperty, "LunchBalance", BindingMode.TwoWay);
            txtlunchbalance.SetValue(CustomEntry.IsCurvedCornersEnabledProperty, false);
            balanceEntryHolder.Children.Add(txtlunchbalance);
            balanceGrid.Children.Add(balanceEntryHolder, 0, 0);
            var balanceLine = new Label
            {
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailDivideLine"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 26, 0, 26),
                BackgroundColor = (Color)GetResource("TextColor")
            };
            balanceGrid.Children.Add(balanceLine, 0, 1);
            balanceHolder.Children.Add(balanceGrid);
            grid.Children.Add(balanceHolder, 1, 3);

            grid.Children.Add(CreateDivider(new Thickness(0, 11)), 0, 2, 4, 5);

            // Absent
            grid.Children.Add(CreateSettingTitle("AlertwhenmarkedAbsent"), 0, 5);
            switchMarkAbsent = CreateAlertSwitch("MarkAbsent", "switchMarkAbsent");
            grid.Children.Add(CreateSwitchHolder(switchMarkAbsent), 1, 5);

            grid.Children.Add(CreateDivider(new Thickness(0, 11)), 0, 2, 6, 7);

            // Tardy
            grid.Children.Add(CreateSettingTitle("Alertwhenmarkedtardy"), 0, 7);
            switchMarkTrady = CreateAlertSwitch("MarkTrady", "switchMarkTrady");
            grid.Children.Add(CreateSwitchHolder(switchMarkTrady), 1, 7);

            grid.Children.Add(CreateDivider(new Thickness(0, 11)), 0, 2, 8, 9);

            // Missing scores
            grid.Children.Add(CreateSettingTitle("AlertwhenMissingScores"), 0, 9);
            switchMarkMissingScore = CreateAlertSwitch("MarkMissingScore", "switchMarkMissingScore");
            grid.Children.Add(CreateSwitchHolder(switchMarkMissingScore), 1, 9);

            grid.Children.Add(CreateDivider(new Thickness(0, 11)), 0, 2, 10, 11);

            // Late scores
            grid.Children.Add(CreateSettingTitle("AlertwhenLateScores"), 0, 11);
            switchMarkLateScore = CreateAlertSwitch("MarkLateScore", "switchMarkLateScore");
            grid.Children.Add(CreateSwitchHolder(switchMarkLateScore), 1, 11);

            // Class grade alerts
            var gradeAlerts = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 24,
                BackgroundColor = Color.White
            };
            var gradeAlertTitle = new Label
            {
                Text = Translate("ClassGradeAlerts"),
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailTitle"),
                Margin = new Thickness(0, 77, 0, 0)
            };
            gradeAlertTitle.SetBinding(VisualElement.IsVisibleProperty, "IsGardAlert");
            gradeAlerts.Children.Add(gradeAlertTitle);
            GradeAlertDataLists = new StackLayout
            {
                StyleId = "GradeAlertDataLists",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(4)
            };
            GradeAlertDataLists.SetBinding(BindableLayout.ItemsSourceProperty, "GradeAlertDataList");
            BindableLayout.SetItemTemplate(GradeAlertDataLists, CreateCourseAlertTemplate());
            gradeAlerts.Children.Add(GradeAlertDataLists);
            grid.Children.Add(gradeAlerts, 0, 2, 12, 13);

            var saveButton = new Button
            {
                Text = Translate("Save"),
                Style = (Xamarin.Forms.Style)GetResource("SubmitButton"),
                Margin = new Thickness(0, 0, 20, 20),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 100
            };
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");

            var pageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageLayout.Children.Add(new ScrollView { Content = grid });
            pageLayout.Children.Add(saveButton);
            Content = pageLayout;
        }

        private object GetResource(string key)
        {
            // The page's own dictionary holds only "ButtonStyle", so other keys fall through to
            // the application's resources, whose indexer throws if the key is missing.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Resolves the key the way the XAML markup extension would, passing no service
            // provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private Label CreateDivider(Thickness margin)
        {
            return new Label
            {
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailDivideLine"),
                Margin = margin
            };
        }

        private StackLayout CreateSettingTitle(string key)
        {
            var holder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            holder.Children.Add(new Label
            {
                Text = Translate(key),
                Style = (Xamarin.Forms.Style)GetResource("SettingsTitleStyle")
            });
            return holder;
        }

        private static StackLayout CreateSwitchHolder(Switch alertSwitch)
        {
            var holder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            holder.Children.Add(alertSwitch);
            return holder;
        }

        /// <summary>
        /// The "CommonStates" group with "On" and "Off" states recolours the thumb and track as the
        /// switch toggles.
        /// </summary>
        private Switch CreateAlertSwitch(string path, string styleId)
        {
            var alertSwitch = new Switch { StyleId = styleId };
            alertSwitch.SetBinding(Switch.IsToggledProperty, path, BindingMode.TwoWay);

            var onState = new VisualState { Name = "On" };
            onState.Setters.Add(new Setter { Property = Switch.ThumbColorProperty, Value = GetResource("orange") });
            onState.Setters.Add(new Setter { Property = Switch.OnColorProperty, Value = Color.FromHex("#FEDEA1") });

            var offState = new VisualState { Name = "Off" };
            offState.Setters.Add(new Setter { Property = Switch.ThumbColorProperty, Value = Color.FromHex("#F1F1F1") });
            offState.Setters.Add(new Setter { Property = Switch.OnColorProperty, Value = Color.FromHex("#C6C5C5") });

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(onState);
            commonStates.States.Add(offState);
            VisualStateManager.GetVisualStateGroups(alertSwitch).Add(commonStates);
            return alertSwitch;
        }
    }
}
