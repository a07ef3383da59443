/*
 * Builds the settings page in code as a white grid with two equal star-sized halves. The top half
 * is a three-column settings grid of icon, translated title and toggle rows, each row followed by
 * a divider; the bottom half holds a student list. Each helper returns one element with its grid
 * row and column already set, so the caller only adds it to the grid. The switches and the list
 * bind by path to properties of the page's binding context.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

using WelviVan.Effects;
using WelviVan.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.NotificationSetting
{
    public partial class NotificationSettingView : Base.BaseContentPage
    {
        private Switch switchtouch;
        private Switch switchEmailAlert;
        private Switch switchPushAlert;
        private ListView listView;

        /// <summary>
        /// In the settings grid, odd rows (1, 3, 5, 7) are star-sized content rows that share the
        /// spare height, and even rows are auto-sized header or divider rows. This is why each
        /// content row number is followed by the divider at row number plus one.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            Title = "Settings";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = (Color)GetResource("LinkButtonColor");

            var rootGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Star) });

            var settingsGrid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 20, 20, 0)
            };
            Grid.SetRow(settingsGrid, 0);
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            settingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            settingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            settingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6.5, GridUnitType.Star) });
            settingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var accountHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 23),
                Spacing = 0
            };
            Grid.SetRow(accountHeader, 0);
            Grid.SetColumnSpan(accountHeader, 2);
            accountHeader.Children.Add(new Label
            {
                Text = Translate("AccountSettings"),
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailTitle")
            });
            settingsGrid.Children.Add(accountHeader);

            settingsGrid.Children.Add(CreateSettingImage("fingerprint", 1, false));
            settingsGrid.Children.Add(CreateTitleLayout("UseTouchIDForLogin", 1));
            switchtouch = CreateToggle("UseTouchEnable");
            settingsGrid.Children.Add(CreateToggleLayout(switchtouch, 1));
            settingsGrid.Children.Add(CreateDivider(2));

            settingsGrid.Children.Add(CreateSettingImage("Vector", 3, true));
            settingsGrid.Children.Add(CreateTitleLayout("UseEmailforAlerts", 3));
            switchEmailAlert = CreateToggle("UseEmailAlertEnable");
            settingsGrid.Children.Add(CreateToggleLayout(switchEmailAlert, 3));
            settingsGrid.Children.Add(CreateDivider(4));

            settingsGrid.Children.Add(CreateSettingImage("Vector", 5, true));
            settingsGrid.Children.Add(CreateTitleLayout("UsePushNotificationsforAlerts", 5));
            switchPushAlert = CreateToggle("UsePushNotificationAlertEnable");
            settingsGrid.Children.Add(CreateToggleLayout(switchPushAlert, 5));
            settingsGrid.Children.Add(CreateDivider(6));

            settingsGrid.Children.Add(CreateSettingImage("Domain", 7, true));
            var switchDistrictsLayout = CreateTitleLayout("SWITCHDISTRICTS", 7);
            ((Label)switchDistrictsLayout.Children[0]).TextColor = (Color)GetResource("NavigationPrimary");
            var switchDistrictsTap = new TapGestureRecognizer();
            switchDistrictsTap.Tapped += TapGestureRecognizer_Tapped;
            switchDistrictsLayout.GestureRecognizers.Add(switchDistrictsTap);
            settingsGrid.Children.Add(switchDistrictsLayout);
            settingsGrid.Children.Add(CreateDivider(8));

            rootGrid.Children.Add(settingsGrid);

            var studentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(20, 0, 20, 20)
            };
            Grid.SetRow(studentLayout, 1);
            studentLayout.Children.Add(new Label
            {
                Text = Translate("StudentNotificationSettings"),
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailTitle"),
                Margin = new Thickness(0, 40, 0, 21)
            });

            listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                Visual = VisualMarker.Material,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "StudentList", BindingMode.TwoWay);
            listView.SetBinding(ListView.SelectedItemProperty, "SelectedStudent", BindingMode.TwoWay);
            SetStudentTemplate();
            studentLayout.Children.Add(listView);

            rootGrid.Children.Add(studentLayout);

            Content = rootGrid;
        }

        /// <summary>
        /// The icon goes in column 0, the 1.5-star column. The Vector and Domain icons are tinted,
        /// while the fingerprint icon is left untinted.
        /// </summary>
        private Image CreateSettingImage(string source, int row, bool tinted)
        {
            var image = new Image
            {
                Source = ImageSource.FromFile(source),
                Style = (Xamarin.Forms.Style)GetResource("SettingsImage")
            };
            Grid.SetRow(image, row);
            Grid.SetColumn(image, 0);
            if (tinted)
            {
                image.Effects.Add(new TintEffect { TintColor = (Color)GetResource("TintColorImage") });
            }
            return image;
        }

        /// <summary>
        /// The label is always Children[0], which lets the caller recolour the switch-districts
        /// title.
        /// </summary>
        private StackLayout CreateTitleLayout(string textKey, int row)
        {
            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(layout, row);
            Grid.SetColumn(layout, 1);
            layout.Children.Add(new Label
            {
                Text = Translate(textKey),
                Style = (Xamarin.Forms.Style)GetResource("SettingsTitleStyle")
            });
            return layout;
        }

        private StackLayout CreateToggleLayout(Switch toggle, int row)
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(layout, row);
            Grid.SetColumn(layout, 2);
            layout.Children.Add(toggle);
            return layout;
        }

        /// <summary>
        /// The state names On and Off in the CommonStates group are what the Switch looks up when
        /// toggled, so renaming them drops these colours.
        /// </summary>
        private Switch CreateToggle(string bindingPath)
        {
            var toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, bindingPath);

            var onState = new VisualState { Name = "On" };
            onState.Setters.Add(new Setter { Property = Switch.ThumbColorProperty, Value = GetResource("orange") });
            onState.Setters.Add(new Setter { Property = Switch.OnColorProperty, Value = Color.FromHex("#FEDEA1") });

            var offState = new VisualState { Name = "Off" };
            offState.Setters.Add(new Setter { Property = Switch.ThumbColorProperty, Value = Color.FromHex("#F1F1F1") });
            offState.Setters.Add(new Setter { Property = Switch.OnColorProperty, Value = Color.FromHex("#C6C5C5") });

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(onState);
            commonStates.States.Add(offState);
            VisualStateManager.GetVisualStateGroups(toggle).Add(commonStates);

            return toggle;
        }

        /// <summary>
        /// The divider spans all three columns, giving a full-width line under each row.
        /// </summary>
        private Label CreateDivider(int row)
        {
            var divider = new Label
            {
                Style = (Xamarin.Forms.Style)GetResource("AlertDetailDivideLine"),
                Margin = new Thickness(0, 10)
            };
            Grid.SetRow(divider, row);
            Grid.SetColumnSpan(divider, 3);
            return divider;
        }

        /// <summary>
        /// Page resources take precedence over application resources; value is null when neither
        /// dictionary has the key.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Calls the translate extension directly with no service provider and casts its result to
        /// string.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
