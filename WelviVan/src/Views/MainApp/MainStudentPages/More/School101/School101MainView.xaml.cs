/*
 * Builds a three-tab page for school content: a blue strip of icon-and-label tabs above a
 * container that holds one tab view at a time. Tapping a tab passes that tab's label text to
 * SwitchPage. SwitchPage empties the container, adds a newly created view for the matching tab,
 * and sets the other two tabs to half opacity. For the calendar and teachers tabs it also sends a
 * MessagingCenter message from the current App. The constructor opens on the calendar tab.
 */
using System;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Style;
using WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101
{
    public class School101MainView : ContentView
    {
        readonly RESTModel REST;
        StudentDataCommon studentDataCommon;

        /// <summary>
        /// The three tab containers; SwitchPage sets their Opacity, so they must be assigned before
        /// its first call.
        /// </summary>
        StackLayout tab1Layout, tab2Layout, tab3Layout;

        /// <summary>
        /// Holds the selected tab's view; SwitchPage clears it before adding a new one, so it keeps
        /// one child.
        /// </summary>
        StackLayout PageTabStack;

        BuildingData[] MyBuildingData { get; set; }
        BuildingData TheBuildingData { get; set; }

        WaitingOverlay waitingOverlay;
        public bool IsBusy { get; private set; }

        public School101MainView()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();
            studentDataCommon = new StudentDataCommon();
            

            this.BackgroundColor = Styles.ZENRETIX_White;

            Grid tabsGrid = new Grid()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Styles.ZENRETIX_Blue,
                Padding = new Thickness(0, 0, 0, 10),
            };

            tabsGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1,GridUnitType.Star)
            });

            // Each tab's label text is also the key SwitchPage matches, so changing a label here
            // without changing the matching switch case sends its taps to the default branch.
            tab1Layout = School101Tabs("School Cal", "schedule.png");
            tab2Layout = School101Tabs("Teachers", "Student.png");
            tab3Layout = School101Tabs("School Info", "home.png");

            tabsGrid.Children.Add(tab1Layout, 0, 0);
            tabsGrid.Children.Add(tab2Layout, 1, 0);
            tabsGrid.Children.Add(tab3Layout, 2, 0);



            PageTabStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };

            var stackLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };

            stackLayout.Children.Add(tabsGrid);
            stackLayout.Children.Add(PageTabStack);

            // Runs only after tab1Layout to tab3Layout exist, because it sets their Opacity.
            SwitchPage("School Cal");

            // Both screen dimensions must exceed SizeHelper.LargeScreen; School101Tabs uses the
            // same test to double icon height from 25 to 50.
            if (App.ScreenWidth > SizeHelper.LargeScreen &&
                App.ScreenHeight > SizeHelper.LargeScreen)
            {
                // This resizes row 0 to fit the larger tabs.
                tabsGrid.RowDefinitions[0].Height = GridLength.Auto;
            }

            this.Content = stackLayout;

        }

        /// <summary>
        /// A new view instance is created on every call, so returning to a tab rebuilds its view
        /// instead of reusing the earlier one.
        /// </summary>
        void SwitchPage(String selectedTab)
        {
            _ = App.pStuIndex;

            if (PageTabStack.Children.Count > 0)
            {
                PageTabStack.Children.Clear();
            }

            switch (selectedTab)
            {
                case "School Cal":

                    PageTabStack.Children.Add(new SchoolCalView());

                    // Sent after the view is added; every subscriber to "LoadSchoolCal" from App
                    // receives it, not only the view just added.
                    Xamarin.Forms.MessagingCenter.Send(Xamarin.Forms.Application.Current as App, "LoadSchoolCal");

                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;

                    break;

                case "Teachers":

                    PageTabStack.Children.Add(new SchoolTeachersSeachView());

                    Xamarin.Forms.MessagingCenter.Send(Xamarin.Forms.Application.Current as App, "LoadTeachers");

                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 1;
                    tab3Layout.Opacity = 0.5;

                    break;

                // The School Info tab sends no message.
                case "School Info":

                    PageTabStack.Children.Add(new School_Info_MainView());

                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 1;

                    break;

                // Any unmatched text falls back to the calendar view and calendar opacities, but
                // sends no LoadSchoolCal message.
                default:

                    PageTabStack.Children.Add(new SchoolCalView());

                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;

                    break;
            }
        }

        /// <summary>
        /// Builds one tab: an icon over a small white label, with a tap handler that switches to
        /// the page named by TabText.
        /// </summary>
        public StackLayout School101Tabs(string TabText, string TabIcon)
        {
            var stackLayouts = new StackLayout()
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_Blue,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            var img = new Image { Source = TabIcon, HeightRequest = 25 };
            stackLayouts.Children.Add(img);
            stackLayouts.Children.Add(new Label
            {
                Text = TabText,
                TextColor = Styles.ZENRETIX_White,
                FontSize = SizeHelper.sizeFont(NamedSize.Micro),
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            });

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The handler captures TabText, so each tab switches to its own page.
            tapGestureRecognizer.Tapped += (sender,e) =>
            {
                // SwitchPage runs synchronously between these calls, so the overlay is shown and
                // hidden within the same handler run.
                waitingOverlay.ShowLoading();

                SwitchPage(TabText);

                waitingOverlay.HideLoading();

            };

            stackLayouts.GestureRecognizers.Add(tapGestureRecognizer);

            if (App.ScreenWidth > SizeHelper.LargeScreen &&
                App.ScreenHeight > SizeHelper.LargeScreen)
            {
                // Doubles the icon from 25 to 50 on large screens, in step with the Auto row
                // height set in the constructor.
                img.HeightRequest = 50;
            }

            return stackLayouts;
        }









    }
}
