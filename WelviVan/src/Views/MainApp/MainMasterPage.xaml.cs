/*
 * Hosts the app's side menu and turns a menu selection into a page pushed inside the selected tab
 * of the Detail page. NavigateFromMenu clears this page's own navigation stack and empties the
 * MenuPages cache. It then builds a new page for the chosen MenuId and pushes it through the
 * selected tab of Detail, which must be a TabbedPage. Any exception, and any id that has no page,
 * simply closes the menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WelviVan.Models;
using WelviVan.ViewModels;
using WelviVan.Views.MainApp.Dashboard;
using WelviVan.Views.MainApp.SchoolBellSchedule;
using WelviVan.Views.MainApp.SchoolCalender;
using WelviVan.Views.MainApp.SchoolInformation;
using WelviVan.Views.MainApp.SchoolMap;
using WelviVan.Views.MainApp.Teachers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Views.MainApp.Lunch;
using WelviVan.Views.MainApp.QuickLinks;
using WelviVan.Views.MainApp.NotificationSetting;
using WelviVan.Views.MainApp.LunchMenu;

namespace WelviVan.Views.MainApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class MainMasterPage : MasterDetailPage
    {
        /// <summary>
        /// Maps MenuId values to pages. The constructor seeds Dashboard with the Detail defined in
        /// XAML, but each NavigateFromMenu call empties the map before use.
        /// </summary>
        Dictionary<int, Page> MenuPages = new Dictionary<int, Page>();
        public MainMasterPage()
        {
            InitializeComponent();

            // Popover makes the menu slide over the detail page instead of sitting beside it, and
            // the gesture setting lets the user swipe it open.
            MasterBehavior = MasterBehavior.Popover;
            MenuPages.Add((int)MenuId.Dashboard, Detail);
            IsGestureEnabled = true;

        }

        public async Task NavigateFromMenu(int id)
        {
            try
            {

                // Iterates over a ToList copy, because the live stack shrinks as pages are
                // removed.
                foreach (var page in Navigation.NavigationStack.ToList())
                {
                    Navigation.RemovePage(page);
                }

                // Removes every cached entry, so the code below constructs a new page instance for
                // the id on each call.
                foreach (var item in MenuPages.ToList())
                {
                    var key = item.Key;
                    MenuPages.Remove(key);
                }

                if (MenuPages.ContainsKey(id))
                {
                    switch (id)
                    {
                        case (int)MenuId.Academics:
                            MenuPages.Remove(id);
                            break;
                        case (int)MenuId.Teachers:
                            MenuPages.Remove(id);
                            break;
                        case (int)MenuId.Activities:
                            MenuPages.Remove(id);
                            break;
                        default:
                            break;
                    }
                }

                if (!MenuPages.ContainsKey(id))
                {
                    // Each supported id gets a new page instance. Any other id closes the menu and
                    // returns before any navigation happens.
                    switch (id)
                    {
                        case (int)MenuId.SchoolInfo:
                            MenuPages.Add(id, new SchoolInformationPageContainer());
                            break;
                        case (int)MenuId.Maps:
                            MenuPages.Add(id, new SchoolMapContainerPage());
                            break;
                        case (int)MenuId.BellSchedules:
                            MenuPages.Add(id, new SchoolBellScheduleView());
                            break;
                        case (int)MenuId.Calender:
                            MenuPages.Add(id, new SchoolCalenderView());
                            break;
                        case (int)MenuId.Teachers:
                            MenuPages.Add(id, new TeachersView());
                            break;
                        case (int)MenuId.Dashboard:
                            MenuPages.Add(id, new DashboardView());
                            break;
                        case (int)MenuId.Academics:
                            MenuPages.Add(id, new AcademicsView());
                            break;
                        case (int)MenuId.Activities:
                            MenuPages.Add(id, new ActivitiesView());
                            break;
                        case (int)MenuId.Attendance:
                            MenuPages.Add(id, new AttendanceView());
                            break;
                        case (int)MenuId.Lunch:
                            MenuPages.Add(id, new LunchView());
                            break;
                        case (int)MenuId.QuickLink:
                            MenuPages.Add(id, new QuickLinkViewContainer());
                            break;
                        case (int)MenuId.NotificationSettings:
                            MenuPages.Add(id, new NotificationSettingView());
                            break;
                        case (int)MenuId.Menu:
                            MenuPages.Add(id, new MenuViewContainer());
                            break;
                        default:
                            IsPresented = false;
                            return;
                    }
                }

                var newPage = MenuPages[id];

                if (newPage == null)
                    return;
                
                // Closes the menu first. The page is then dropped from the cache before the push,
                // so the dictionary keeps no reference to a page that now sits on the tab's
                // navigation stack.
                if (newPage != null && Detail != newPage)
                {
                    IsPresented = false;
                    MenuPages.Remove(id);
                    // Pushing through the selected tab's navigation makes the new page appear
                    // inside that tab. If Detail is not a TabbedPage, the cast yields null and the
                    // catch below closes the menu.
                    await (Detail as TabbedPage).CurrentPage.Navigation.PushAsync(newPage);
                }

            }
            catch (Exception ex)
            {
                // Every exception thrown during navigation ends here, leaving the menu closed.
                IsPresented = false;
            }
        }
    }
}
