/*
 * Builds the academics screen: a row of four tappable tabs above a content area that holds one tab
 * view at a time. Tapping a tab passes its label text to SwitchPage, which swaps the content view,
 * sets the chosen tab to full opacity and the others to half, and for three of the four tabs sends
 * a MessagingCenter message. The constructor also starts LoadGradeTerms without awaiting it, so
 * the view is built before terms arrive. LoadGradeTerms stores the selected term code and the term
 * list on App.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WelviVan.Models;
using WelviVan.Style;
using WelviVan.Helpers;

using Microsoft.AppCenter.Analytics;

namespace WelviVan.Views
{
    class MainAcademicsView : ContentView
    {
        /// <summary>
        /// Resolved through DependencyService; LoadGradeTerms uses it both to send the request and
        /// to judge the returned status.
        /// </summary>
        readonly RESTModel REST;
        StudentDataCommon studentDataCommon;
        /// <summary>
        /// Kept as fields so SwitchPage can change their opacity to mark which tab is active.
        /// </summary>
        StackLayout tab1Layout, tab2Layout, tab3Layout, tab4Layout;
        /// <summary>
        /// The content area: SwitchPage clears it and then adds exactly one tab view.
        /// </summary>
        StackLayout PageTabStack;
        /// <summary>
        /// Shown and hidden around each tab switch that comes from a tap.
        /// </summary>
        WaitingOverlay waitingOverlay;
        public MainAcademicsView()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();
            studentDataCommon = new StudentDataCommon();

            #region Tabs
            BackgroundColor = Styles.BackGroundColor;
            Grid TabGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Styles.ZENRETIX_Blue,
                Padding = new Thickness(0, 0, 0, 10)

            };
            TabGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });

            TabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // The first argument is both the label text and the key SwitchPage matches on, so a
            // label must equal a case name there; "Academic Cal" is also the page shown first.
            tab1Layout = AcidemicTabs("Academic Cal", "schedule.png");
            tab2Layout = AcidemicTabs("Grades", "Student.png");
            tab3Layout = AcidemicTabs("News", "attendance.png");
            tab4Layout = AcidemicTabs("Teachers", "contacts.png");

            // The tabs go in columns 0 to 3 of the single row.
            TabGrid.Children.Add(tab1Layout, 0, 0);
            TabGrid.Children.Add(tab2Layout, 1, 0);
            TabGrid.Children.Add(tab3Layout, 2, 0);
            TabGrid.Children.Add(tab4Layout, 3, 0);
            #endregion

            var boxView0 = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            PageTabStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            // Combine the Grid in the Stack Layout
            var CombindView = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { boxView0, TabGrid, new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand }, PageTabStack }
            };

            // UI Components
            LoadGradeTerms();
            //Content Pages Loaded

            SwitchPage("Academic Cal");

            // On large screens the tab row is resized to fit the larger tabs.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                // Auto lets the row grow to fit the 50-unit icons that AcidemicTabs uses on large
                // screens, instead of the fixed height of 50 set above.
                TabGrid.RowDefinitions[0].Height = GridLength.Auto;
            }
            Content = CombindView;
        }

        #region Tab Pages
        /// <summary>
        /// Clearing first keeps only one tab view in PageTabStack. Each case then adds a fresh
        /// view, so returning to a tab rebuilds its view rather than reusing the earlier one.
        /// </summary>
        void SwitchPage(string selectedTab)
        {
            if (PageTabStack.Children.Count > 0)
            {
                // Clear Page Content
                PageTabStack.Children.Clear();
            }
            switch (selectedTab)
            {
                case "Academic Cal":
                    PageTabStack.Children.Add(new AcademicCalView());
                    // Sent after the new view is added, with App.Current cast to App because App
                    // is the sender type of the message.
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadStudentAssignments");
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;
                    tab4Layout.Opacity = 0.5;
                    break;
                // Grades adds its view but sends no message.
                case "Grades":
                    PageTabStack.Children.Add(new AcademicGradesView());
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 1;
                    tab3Layout.Opacity = 0.5;
                    tab4Layout.Opacity = 0.5;
                    break;
                case "News":
                    PageTabStack.Children.Add(new AcademicClassNewsView());
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadStudentClassNews");
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 1;
                    tab4Layout.Opacity = 0.5;
                    break;
                case "Teachers":
                    PageTabStack.Children.Add(new AcademicTeachersView());
                    MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LoadStudentsTeachers");
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;
                    tab4Layout.Opacity = 1;
                    break;
                // An unmatched name shows the calendar view as the first case does, but sends no
                // message.
                default:
                    PageTabStack.Children.Add(new AcademicCalView());
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;
                    tab4Layout.Opacity = 0.5;
                    break;

            }
        }
		#endregion
        #region REST Calls
        /// <summary>
        /// Requests the term list for the current student's building, records the term flagged as
        /// selected, and returns the list, or null when the status check fails or no rows come
        /// back.
        /// </summary>
        public async Task<TermData[]> LoadGradeTerms()
        {
            #region REST
            List<KeyValuePair<string, string>> rParms = new List<KeyValuePair<string, string>>();
            // The only parameter is the building number of the student at App.pStuIndex, so that
            // index must be within pStudentsOfParent.
            rParms.Add(new KeyValuePair<string, string>("bldgNum", App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString()));

            TermItems scores = await REST.GetJSON<TermItems>("LoadGradeTerms", rParms);
            // Defaults to "Error", so a response without a statusCode is passed to CheckStatus as
            // a failure value rather than null.
            string Status = "Error";
            if (scores.statusCode != null)
            {
                Status = scores.statusCode.ToString();
            }
            if (REST.CheckStatus(Status) && scores.dt_Data != null)
            {
                // Every row flagged as selected overwrites SelectedTermCode, so the last one wins:
                // rows with flags false, true, true and codes 1, 2, 3 leave 3.
                foreach (var item in scores.dt_Data)
                {
                    if (Convert.ToBoolean(item.SelectedTerm))
                    {
                        // Convert.ToInt16 throws if the code value is beyond the Int16 range.
                        App.SelectedTermCode = Convert.ToInt16(item.TermCodeValue);
                    }
                }
                // Set only on success; a failed call leaves the earlier App.DefaultTerms and
                // SelectedTermCode in place.
                App.DefaultTerms = scores.dt_Data;
                return scores.dt_Data;
            }
            #endregion
            return null;
        }

        #endregion
        /// <summary>
        /// Builds one tab as an icon above a label, with a tap handler that switches to the page
        /// named by TabText.
        /// </summary>
        public StackLayout AcidemicTabs(string TabText, string TabIcon)
        {
            StackLayout tab = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_Blue,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var ClassImage = new Image
            {
                Source = TabIcon,
                HeightRequest = 25,
            };
            tab.Children.Add(ClassImage);
            tab.Children.Add(new Label
            {
                Text = TabText,
                TextColor = Styles.ZENRETIX_White,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                FontSize = SizeHelper.sizeFont(NamedSize.Micro)
            });

            var tabTap = new TapGestureRecognizer();
            // The lambda captures TabText, so each tab switches to its own page.
            tabTap.Tapped += (sender, e) =>
            {
                waitingOverlay.ShowLoading();
                SwitchPage(TabText);
                waitingOverlay.HideLoading();
            };

            tab.GestureRecognizers.Add(tabTap);

            // On large screens the icon height doubles from 25 to 50.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                ClassImage.HeightRequest = 50;
            }
            return tab;
        }
    }
}
