// Stand-in for Plugin.LocalNotifications (not served here): the icon id its notifications would carry.
namespace Plugin.LocalNotifications
{
    public class LocalNotificationsImplementation
    {
        public static int NotificationIconId { get; set; }
    }
}
