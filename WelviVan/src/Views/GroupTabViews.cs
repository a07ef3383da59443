/*
 * Builds three tabbed content views for the student part of the app, each stacking a host layout
 * named PageTabStack that holds one child view at a time. A factory method makes each tab or menu
 * row by wrapping an icon and a label in a StackLayout with a tap recognizer. In the activities
 * and More views, that recognizer passes the row's label text to SwitchPage. SwitchPage empties
 * the host, matches the text against fixed strings, adds a newly built view and, for some cases,
 * sends a MessagingCenter message through the current App. Selection is shown by changing Opacity
 * on stored layouts, and each view shows and hides its own WaitingOverlay around a switch.
 */
using Xamarin.Forms;
using WelviVan.Views.MainApp.MainStudentPages;
using WelviVan.Views.MainApp.MainStudentPages.More;
using WelviVan.Views.MainApp.MainStudentPages.More.Settings;
using WelviVan.Helpers;
using WelviVan.Models;
using ImageCircle.Forms.Plugin.Abstractions;
using WelviVan.Style;
using FFImageLoading;
using WelviVan.Views.MainApp.MainStudentPages.More.School101;
using System.Net.Http;
using WelviVan.Views.MainApp.MainStudentPages.More.Quick_Links;
using WelviVan.Views.MainApp.MainStudentPages.More.Lunch;

namespace WelviVan.Views
{
    /// <summary>
    /// Activities screen: a thin black divider above PageTabStack, which starts with an event
    /// calendar and can be refilled by SwitchPage when a tab made by ActivitiesTabs is tapped.
    /// </summary>
    public class MainActivitiesView : ContentView
    {
        StudentDataCommon studentDataCommon;

        /// <summary>
        /// The four tab layouts whose Opacity SwitchPage sets, 1 for the selected tab and 0.5 for
        /// the others; SwitchPage reads them but this class's constructor does not assign them.
        /// </summary>
        StackLayout tab1Layout;
        StackLayout tab2Layout;
        StackLayout tab3Layout;
        StackLayout tab4Layout;
        /// <summary>
        /// Host for the current tab's content; SwitchPage clears it and adds exactly one new child
        /// per call.
        /// </summary>
        StackLayout PageTabStack;

        /// <summary>
        /// Overlay shown for the length of a tab switch by the tap handlers built in
        /// ActivitiesTabs.
        /// </summary>
        WaitingOverlay waitingOverlay;

        public MainActivitiesView()
        {
            waitingOverlay = new WaitingOverlay();

            studentDataCommon = new StudentDataCommon();

            BackgroundColor = Styles.BackGroundColor;

            // Two-unit-high black line drawn above the tab content as a divider.
            BoxView boxView = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            PageTabStack = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            // The calendar view is constructed before the message is sent, because MessagingCenter
            // delivers only to subscribers registered at send time, so anything it subscribes
            // during construction can receive LoadStudentActivityEvents.
            PageTabStack.Children.Add(new ActivitiesEventCal());
            MessagingCenter.Send((App)Application.Current, "LoadStudentActivityEvents");

            StackLayout stackLayout = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    boxView,
                    PageTabStack,
                }
            };
            // The outer stack holds the divider first and the tab host below it, both with zero
            // spacing and padding.
            Content = stackLayout;
        }

        /// <summary>
        /// Replaces the host's content according to the tapped tab's label text; every named case
        /// builds a fresh ActivitiesEventCal rather than reusing an instance, and only the default
        /// case also sends LoadStudentActivityEvents.
        /// </summary>
        void SwitchPage(string selectedTab)
        {
            int pStuIndex = App.pStuIndex;
            // Clearing first keeps the host at one child, so successive taps do not stack
            // calendars on top of each other.
            if (PageTabStack.Children.Count > 0)
            {
                PageTabStack.Children.Clear();
            }

            // Matching is on the exact label text passed in from ActivitiesTabs, so a tab labelled
            // "Events" reaches the first case, while any unmatched text such as "events" falls
            // through to default.
            switch (selectedTab)
            {
                case "Events":
                    PageTabStack.Children.Add(new ActivitiesEventCal());
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;
                    tab4Layout.Opacity = 0.50;
                    break;
                case "Tab2":
                    PageTabStack.Children.Add(new ActivitiesEventCal());
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 1;
                    tab3Layout.Opacity = 0.50;
                    tab4Layout.Opacity = 0.50;
                    break;
                case "Tab3":
                    PageTabStack.Children.Add(new ActivitiesEventCal());
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 1;
                    tab4Layout.Opacity = 0.50;
                    break;
                case "Tab4":
                    PageTabStack.Children.Add(new ActivitiesEventCal());
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.50;
                    tab4Layout.Opacity = 1;
                    break;
                // Default shows the same selection as "Events" (tab 1 at full opacity) and
                // additionally requests the events to be reloaded.
                default:
                    PageTabStack.Children.Add(new ActivitiesEventCal());
                    MessagingCenter.Send((App)Application.Current, "LoadStudentActivityEvents");
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    tab3Layout.Opacity = 0.5;
                    tab4Layout.Opacity = 0.50;
                    break;
            }
        }

        /// <summary>
        /// Builds one tab: a 25-high icon above a 10-point label, with a tap recognizer whose
        /// handler switches to this tab. For example, ActivitiesTabs("Events", icon) yields a tab
        /// whose tap calls SwitchPage("Events").
        /// </summary>
        public StackLayout ActivitiesTabs(string TabText, string TabIcon)
        {
            var ActivitiesTab = new StackLayout
            {
                Spacing = 00,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = {
                                                    new Image
                                                    {
                                                        Source = TabIcon,
                                                        HeightRequest = 25,
                                                    },
                                                    new Label
                                                    {
                                                        Text = TabText,
                                                        FontSize = 10,
                                                        TextColor = Styles.ZENRETIX_Black,
                                                        FontFamily = Styles.ZENRETIXFontFmaily(true),
                                                    },
                                                },
            };
            var groupButton_Click = new TapGestureRecognizer();
            // The lambda captures TabText, so each tab created by this method passes its own label
            // text to SwitchPage; the label and the switch case strings must therefore match
            // exactly.
            groupButton_Click.Tapped += (sender, e) =>
            {
                // The overlay is shown before and hidden after the synchronous page switch,
                // bracketing the rebuild of the host's content.
                waitingOverlay.ShowLoading();
                SwitchPage(TabText);
                waitingOverlay.HideLoading();
            };
            ActivitiesTab.GestureRecognizers.Add(groupButton_Click);
            return ActivitiesTab;
        }
    }



    /// <summary>
    /// Attendance screen: a host stack that starts with the history view, plus a tab factory and a
    /// SwitchPage that chooses between hotline and history views.
    /// </summary>
    public class MainAttendanceView : ContentView
    {
        /// <summary>
        /// Tab layouts dimmed and highlighted by SwitchPage, tab1 for Hotline and tab2 for History.
        /// </summary>
        StackLayout tab1Layout;
        StackLayout tab2Layout;
        StackLayout PageTabStack;

        WaitingOverlay waitingOverlay;

        public MainAttendanceView()
        {
            waitingOverlay = new WaitingOverlay();

            BackgroundColor = Styles.BackGroundColor;

            PageTabStack = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            // History is the initial content, whereas SwitchPage's default case picks the hotline
            // view.
            PageTabStack.Children.Add(new AttendanceHistoryView());
            StackLayout mainStackLayout = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    PageTabStack,
                }
            };
            Content = mainStackLayout;
        }

        /// <summary>
        /// Clears the host and adds a new hotline or history view for the given label text, setting
        /// the selected tab's opacity to 1 and the other's to 0.5.
        /// </summary>
        void SwitchPage(string selectedTab)
        {
            int pStuIndex = App.pStuIndex;
            if (PageTabStack.Children.Count > 0)
            {
                PageTabStack.Children.Clear();
            }

            switch (selectedTab)
            {
                case "Hotline":
                    PageTabStack.Children.Add(new AttendanceHotlineView());
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    break;
                case "History":
                    PageTabStack.Children.Add(new AttendanceHistoryView());
                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 1;
                    break;
                // Unrecognised text is treated as "Hotline", both for the content shown and for
                // which tab is highlighted.
                default:
                    PageTabStack.Children.Add(new AttendanceHotlineView());
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;
                    break;
            }
        }

        /// <summary>
        /// Builds a tab like the activities one, except the label uses SizeHelper's micro font size
        /// and the icon grows on large screens.
        /// </summary>
        public StackLayout ActivitiesTabs(string TabText, string TabIcon)
        {
            var ActivitiesTab = new StackLayout
            {
                Spacing = 00,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            var Icon = new Image
            {
                Source = TabIcon,
                HeightRequest = 25,
            };
            ActivitiesTab.Children.Add(Icon);
            ActivitiesTab.Children.Add(new Label
            {
                Text = TabText,
                FontSize = SizeHelper.sizeFont(NamedSize.Micro),
                TextColor = Styles.ZENRETIX_Black,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            });
            var groupButton_Click = new TapGestureRecognizer();
            // This handler only shows and then hides the overlay; it does not call SwitchPage.
            groupButton_Click.Tapped += (sender, e) =>
            {
                waitingOverlay.ShowLoading();
                waitingOverlay.HideLoading();
            };
            ActivitiesTab.GestureRecognizers.Add(groupButton_Click);
            // Only when both screen dimensions exceed SizeHelper.LargeScreen is the icon doubled
            // from 25 to 50 high, since Icon is kept in a local so its height can change after it
            // is added.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                Icon.HeightRequest = 50;
            }
            return ActivitiesTab;
        }
    }


    /// <summary>
    /// More screen: a header and four menu rows inside PageTabStack; tapping a row replaces the
    /// whole menu with the chosen section's view, or with a new main page in the default case.
    /// </summary>
    public class MainMoreView : ContentView
    {
        /// <summary>
        /// Holds the menu at first; SwitchPage clears it, so once a section is opened the menu rows
        /// are no longer shown in this view.
        /// </summary>
        StackLayout PageTabStack;
        /// <summary>
        /// Row layouts kept as fields so SwitchPage can set their Opacity to 0.25 when one is
        /// tapped.
        /// </summary>
        StackLayout School101Stack;
        StackLayout LunchStack;
        StackLayout SettingsStack;
        StackLayout Quick_Links_Stack;

        WaitingOverlay waitingOverlay;

        public MainMoreView()
        {
            waitingOverlay = new WaitingOverlay();

            BackgroundColor = Styles.BackGroundColor;

            var MoreHeader = new Label
            {
                Text = "More",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };
            StackLayout MoreSetMenu_MenuStackLayout = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    MoreHeader,
                }
            };
            // Each row's label text doubles as its SwitchPage key, so these four strings must
            // match the case labels there exactly.
            School101Stack = MoreStack("School 101", "home.png");
            MoreSetMenu_MenuStackLayout.Children.Add(School101Stack);
            LunchStack = MoreStack("Lunch", "contacts.png");
            MoreSetMenu_MenuStackLayout.Children.Add(LunchStack);
            SettingsStack = MoreStack("Settings", "Settings.png");
            MoreSetMenu_MenuStackLayout.Children.Add(SettingsStack);
            Quick_Links_Stack = MoreStack("Quick Links", "attendance.png");
            MoreSetMenu_MenuStackLayout.Children.Add(Quick_Links_Stack);

            // The menu is placed inside the host so that a single Clear in SwitchPage removes
            // header and rows together.
            PageTabStack = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    MoreSetMenu_MenuStackLayout
                }
            };

            StackLayout mainStackLayout = new StackLayout
            {
                Padding = new Thickness(0, 00, 0, 00),
                Spacing = 00,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                PageTabStack,
            }
            };
            Content = mainStackLayout;
        }

        /// <summary>
        /// Builds one menu row: a horizontal stack of a 50-high icon and a bold 25-point label,
        /// wrapped in an outer stack that carries the tap recognizer, so tapping anywhere in the
        /// row triggers it.
        /// </summary>
        public StackLayout MoreStack(string TabText, string TabIcon)
        {
            StackLayout mainStackLayout = new StackLayout
            {
                Spacing = 00,
                Padding = new Thickness(0, 00, 00, 00),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            // Inner stack pads the label 10 units from the icon and centres it vertically beside
            // it.
            StackLayout mainStackLayoutLable = new StackLayout
            {
                Spacing = 00,
                Padding = new Thickness(10, 0, 00, 00),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                                    new Label
                                    {
                                        Text = TabText,
                                        FontSize =25,
                                        FontAttributes = FontAttributes.Bold,
                                        TextColor = Styles.ZENRETIX_Black,
                                        FontFamily = Styles.ZENRETIXFontFmaily(true),
                                    }
                                }
            };

            StackLayout mainStackLayoutImage = new StackLayout
            {
                Spacing = 00,
                Padding = new Thickness(10, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,

                Children = {
                    new Image
                    {
                        Source = TabIcon,
                        HeightRequest = 50,
                    },
                    mainStackLayoutLable
                }
            };
            mainStackLayout.Children.Add(mainStackLayoutImage);
            var groupButton_Click = new TapGestureRecognizer();
            // TabText is captured per row, so tapping the "Lunch" row calls SwitchPage("Lunch"),
            // which builds MainLunchView and sends LoadLunchData.
            groupButton_Click.Tapped += (sender, e) =>
            {
                waitingOverlay.ShowLoading();
                SwitchPage(TabText);
                waitingOverlay.HideLoading();
            };
            mainStackLayout.GestureRecognizers.Add(groupButton_Click);
            return mainStackLayout;
        }

        /// <summary>
        /// Swaps the menu for the selected section; the dimmed row keeps its 0.25 opacity, as
        /// nothing here resets it.
        /// </summary>
        void SwitchPage(string selectedTab)
        {
            int pStuIndex = App.pStuIndex;

            // Clearing removes the menu and any previously opened section so that only the new
            // view remains in the host.
            if (PageTabStack.Children.Count > 0)
            {
                PageTabStack.Children.Clear();
            }

            switch (selectedTab)
            {
                case "School 101":
                    School101Stack.Opacity = 0.25;
                    PageTabStack.Children.Add(new School101MainView());
                    break;
                case "Lunch":
                    LunchStack.Opacity = 0.25;
                    PageTabStack.Children.Add(new MainLunchView());
                    // The lunch view is added before LoadLunchData is sent, so a subscription it
                    // makes while being constructed is already registered when MessagingCenter
                    // delivers the message.
                    MessagingCenter.Send((App)Application.Current, "LoadLunchData");
                    break;
                case "Settings":
                    SettingsStack.Opacity = 0.25;
                    PageTabStack.Children.Add(new Settings_View());
                    // Same order as Lunch: the settings view exists before LoadBasicAlertSettings
                    // is broadcast.
                    MessagingCenter.Send((App)Application.Current, "LoadBasicAlertSettings");
                    break;
                case "Quick Links":
                    SettingsStack.Opacity = 0.25;
                    PageTabStack.Children.Add(new Quick_Links_View());
                    break;
                // Any text without a case replaces the application's whole main page with a new
                // NewMainPage rather than filling the host, which leaves the host empty in this
                // view.
                default:
                    School101Stack.Opacity = 0.25;

                    Application.Current.MainPage = new NewMainPage();
                    break;
            }

        }
    }


    /// <summary>
    /// A TableView subclass whose constructor adds no rows, sections or settings.
    /// </summary>
    public class MenuTableView : TableView
    {
        public MenuTableView()
        {
        }
    }

}
