/*
 * Builds the School Info screen: a strip of four tappable tabs above a content area that holds one
 * tab's view at a time. The constructor creates the tabs with SchoolInfoTabs and places them in a
 * grid between two black rules above PageTabStack. It then calls SwitchStack to fill the content
 * area. Each tab's tap handler calls SwitchStack with its own label text. SwitchStack clears
 * PageTabStack, adds a new view for that tab, sends that tab's MessagingCenter message and dims
 * the other tabs.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;


namespace WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info
{
    using Helpers;
    using Style;

    public class School_Info_MainView : ContentView
    {
        StudentDataCommon studentDataCommon;

        /// <summary>
        /// Shared by all four tab tap handlers, which show it before calling SwitchStack and hide
        /// it afterwards.
        /// </summary>
        WaitingOverlay waitingOverlay;

        /// <summary>
        /// Content area: after each SwitchStack call it holds exactly one child, the view of the
        /// selected tab.
        /// </summary>
        StackLayout PageTabStack;
        /// <summary>
        /// Kept as fields so SwitchStack can set their opacity: 1 for the selected tab and .5 for
        /// the other three.
        /// </summary>
        StackLayout tab1Layout;
        StackLayout tab2Layout;
        StackLayout tab3Layout;
        StackLayout tab4Layout;

        public School_Info_MainView()
        {
            waitingOverlay = new WaitingOverlay();
            studentDataCommon = new StudentDataCommon();
            this.BackgroundColor = Styles.BackGroundColor;


            Grid PageTabGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Styles.ZENRETIX_Blue,
                Padding = new Thickness(0, 0, 0, 10),
            };

            // Single fixed 50-unit row; the four tabs are placed in columns 0 to 3 of it.
            PageTabGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            PageTabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Each label text is also the key SwitchStack matches on, so renaming a tab here means
            // changing the matching case too.
            tab1Layout = SchoolInfoTabs("School Details", "home.png");
            tab2Layout = SchoolInfoTabs("Map", "School_Pin.png");
            tab3Layout = SchoolInfoTabs("Bell Schedule", "attendance.png");
            tab4Layout = SchoolInfoTabs("Handbook", "contacts.png");

            PageTabGrid.Children.Add(tab1Layout, 0, 0);
            PageTabGrid.Children.Add(tab2Layout, 1, 0);
            PageTabGrid.Children.Add(tab3Layout, 2, 0);
            PageTabGrid.Children.Add(tab4Layout, 3, 0);

            BoxView HorzLine = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Created empty here and filled by SwitchStack; it sits last in BindingLayout, under
            // the second black rule.
            PageTabStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            var BindingLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                HorzLine,
                PageTabGrid,
                new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand },
                PageTabStack,
                }
            };

            // "School Info" matches no case, so this takes the default branch and the screen opens
            // on School Details. The call must come after the four tab layouts exist, because
            // every branch sets their opacity.
            SwitchStack("School Info");

            /** Ipad Pro Change **/
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                // Resizes row 0 to fit the larger tabs on large screens.
                PageTabGrid.RowDefinitions[0].Height = GridLength.Auto;
            }

            Content = BindingLayout;
        }

        void SwitchStack(string selectedTab)
        {
            var position = App.pStuIndex;
            // Clearing before adding keeps only the newly selected view. A new instance is built
            // on every switch, even when the tab that is already selected is tapped again.
            if (PageTabStack.Children.Count > 0)
            {
                PageTabStack.Children.Clear();
            }
            switch (selectedTab)
            {
                case "School Details":
                    PageTabStack.Children.Add(new School_DetailsView());
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadBuildingData");
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = .5;
                    tab3Layout.Opacity = .5;
                    tab4Layout.Opacity = .5;
                    break;
                case "Map":
                    // Each call gets a new BuildingDataCommon and the enclosing page taken from
                    // Parent; the `as` cast yields null when Parent is not a ContentPage.
                    PageTabStack.Children.Add(new School_Map_View(new Models.BuildingDataCommon(), Parent as ContentPage));
                    // School_Map_View subscribes to this message in its constructor, so sending it
                    // after construction reaches the new instance. If the load started by that
                    // constructor is still running, its IsBusy guard makes this request return
                    // without loading again.
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadSchoolMap");
                    tab1Layout.Opacity = .5;
                    tab2Layout.Opacity = 1;
                    tab3Layout.Opacity = .5;
                    tab4Layout.Opacity = .5;
                    break;
                case "Bell Schedule":
                    PageTabStack.Children.Add(new School_BellView(new Models.BuildingDataCommon(), Parent as ContentPage));
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadSchoolBellSchedule");
                    tab1Layout.Opacity = .5;
                    tab2Layout.Opacity = .5;
                    tab3Layout.Opacity = 1;
                    tab4Layout.Opacity = .5;
                    break;
                case "Handbook":
                    PageTabStack.Children.Add(new School_Student_Handbook_View());
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadSchoolStuHandbook");
                    tab1Layout.Opacity = .5;
                    tab2Layout.Opacity = .5;
                    tab3Layout.Opacity = .5;
                    tab4Layout.Opacity = 1;
                    break;
                // Reached for any unmatched text, including the initial "School Info" call, and
                // does the same as the School Details case.
                default:

                   PageTabStack.Children.Add(new School_DetailsView());
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadBuildingData");
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = .5;
                    tab3Layout.Opacity = .5;
                    tab4Layout.Opacity = .5;
                    break;
            }
        }

        /// <summary>
        /// Builds one tab: an icon above a white label, with a tap recognizer attached. The closure
        /// captures TabText, so the tab's label is also the value passed to SwitchStack.
        /// </summary>
        public StackLayout SchoolInfoTabs(string TabText, string TabIcon)
        {
            StackLayout stackLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_Blue,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };

            // Icons are 25 units high by default and raised to 50 on large screens further down.
            var TabIconSize = 25;
            var TabTextFontSize = SizeHelper.sizeFont(NamedSize.Micro);

            Image TabImageIcon = new Image()
            {
                Source = TabIcon,
                HeightRequest = TabIconSize,
            };

            stackLayout.Children.Add(TabImageIcon);

            stackLayout.Children.Add(new Label
            {
                Text = TabText,
                TextColor = Styles.ZENRETIX_White,
                FontSize = TabTextFontSize,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            });

            var SchoolInfo = new TapGestureRecognizer();
            SchoolInfo.Tapped += (sender, e) =>
            {
                // ShowLoading and HideLoading bracket a synchronous SwitchStack. The overlay
                // therefore covers only building the view, not the asynchronous work that the sent
                // message starts.
                waitingOverlay.ShowLoading();
                SwitchStack(TabText);
                waitingOverlay.HideLoading();
            };
            stackLayout.GestureRecognizers.Add(SchoolInfo);

            // Same test as in the constructor: a screen counts as large only if its width and its
            // height both exceed SizeHelper.LargeScreen.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                TabImageIcon.HeightRequest = 50;
            }

            return stackLayout;
        }
    }
}
