namespace WelviVan.Models
{
    /// <summary>
    /// One side-menu entry; Icon is an image name without extension.
    /// </summary>
    public class MenuModel
    {
        public string Icon { get; set; }
        public string Title { get; set; }
        public MenuType MenuType { get; set; }
    }

    /// <summary>
    /// Side-menu entries, numbered as the MenuId of the page each opens.
    /// </summary>
    public enum MenuType
    {
        SchoolInformation = 0,
        SchoolMap,
        SchoolBellSchedule,
        SchoolCalendar,
        Teachers,
        Lunch,
        Menu,
        Settings,
        QuickLinks
    }

    /// <summary>
    /// Page ids of MainMasterPage.NavigateFromMenu: 0-8 the side menu, 9-12 the bottom tabs.
    /// </summary>
    public enum MenuId
    {
        SchoolInfo = 0,
        Maps,
        BellSchedules,
        Calender,
        Teachers,
        Lunch,
        Menu,
        NotificationSettings,
        QuickLink,
        Dashboard,
        Attendance,
        Academics,
        Activities
    }

    /// <summary>
    /// Where a push notification lands, as MenuId numbers.
    /// </summary>
    public enum HomePages
    {
        Menu = (int)MenuId.Menu,
        Notification = (int)MenuId.Dashboard,
        Attendance = (int)MenuId.Attendance,
        Grades = (int)MenuId.Academics,
        Events = (int)MenuId.Activities
    }

    public enum BottomTabType
    {
        Other = 0,
        DashBoard,
        Academics,
        Activities,
        Attendance
    }
}
