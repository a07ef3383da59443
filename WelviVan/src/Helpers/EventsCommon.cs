/*
 * Maps dashboard event type numbers to an icon file name and a Xamarin.Forms colour, and fetches
 * dashboard events, student activity events and push-message state from the server. Each fetch
 * method gets the shared RESTModel from DependencyService, builds name/value pairs, and calls
 * REST.GetJSON with an endpoint name. It then turns the response's statusCode into a string, using
 * "Error" when none came back, and passes it to REST.CheckStatus; a failed check gives null.
 * RefreshDashBoardAsync runs two of these fetches in turn and writes the results into
 * App.UnReadPushMessages and App.DashBoardEvents, and GetDashBoardEvents reads App.DashBoardEvents
 * as its cache.
 */
using WelviVan.Models;
using Telerik.XamarinForms.Input;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;

namespace WelviVan.Helpers
{
    /// <summary>
    /// Has no instance state: everything is a static method, the enum or a nested data type, so
    /// callers use it without creating one.
    /// </summary>
    public class EventsCommon
    {
        /// <summary>
        /// Numbering starts at 1 and goes up in order to PushNotification = 9. GetEventIcon and
        /// GetEventColor compare event IDs against these numbers, so reordering changes the icons
        /// and colours.
        /// </summary>
        public enum ParentDashBoardEvents
        {
            /// <summary>
            /// Valid IDs run from 1 to 9, so an eventID of 0, a negative number or anything above 9
            /// matches no branch in either lookup and gets the default.
            /// </summary>
            LunchBalanceAlert = 1,
            AttendanceAlert,
            MissingScores,
            LateScoresAlert,
            GradeAlert,
            ActivityEvent,
            LunchMenuEvent,
            SchoolNewsEvent,
            PushNotification

        }
        /// <summary>
        /// Unknown IDs, and IDs with no icon of their own, get emailBlue.png.
        /// </summary>
        public static string GetEventIcon(int eventID)
        {
            // Starts at the fallback so that every branch below only has to set the icon for a
            // match.
            var iconImg = "emailBlue.png";
            // Each enum member is turned into its number so it can be compared with eventID.
            if (eventID == Convert.ToInt16(ParentDashBoardEvents.LunchBalanceAlert)) { iconImg = "LogsIcon.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.AttendanceAlert)) { iconImg = "attendance.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.MissingScores)) { iconImg = "emailBlue.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.LateScoresAlert)) { iconImg = "emailBlue.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.GradeAlert)) { iconImg = "emailBlue.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.ActivityEvent)) { iconImg = "football.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.LunchMenuEvent)) { iconImg = "emailBlue.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.SchoolNewsEvent)) { iconImg = "emailBlue.png"; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.PushNotification)) { iconImg = "icon.png"; }
            else { iconImg = "emailBlue.png"; }

            // Example: eventID 6 equals ActivityEvent and returns football.png, 9 returns
            // icon.png, and 3 (MissingScores) returns emailBlue.png, the same as an unknown ID.
            return iconImg;
        }
        /// <summary>
        /// Unknown IDs get PowderBlue.
        /// </summary>
        public static Xamarin.Forms.Color GetEventColor(int eventID)
        {
            // Unlike the icons, every known ID gets its own colour, so the default is seen only
            // for IDs outside 1 to 9.
            var eventColor = Xamarin.Forms.Color.PowderBlue;
            if (eventID == Convert.ToInt16(ParentDashBoardEvents.LunchBalanceAlert)) { eventColor = Xamarin.Forms.Color.Tomato; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.AttendanceAlert)) { eventColor = Xamarin.Forms.Color.AliceBlue; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.MissingScores)) { eventColor = Xamarin.Forms.Color.Aquamarine; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.LateScoresAlert)) { eventColor = Xamarin.Forms.Color.Blue; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.GradeAlert)) { eventColor = Xamarin.Forms.Color.Coral; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.ActivityEvent)) { eventColor = Xamarin.Forms.Color.DarkMagenta; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.LunchMenuEvent)) { eventColor = Xamarin.Forms.Color.DarkOliveGreen; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.SchoolNewsEvent)) { eventColor = Xamarin.Forms.Color.Red; }
            else if (eventID == Convert.ToInt16(ParentDashBoardEvents.PushNotification)) { eventColor = Xamarin.Forms.Color.Violet; }
            else { eventColor = Xamarin.Forms.Color.PowderBlue; }
            // Example: eventID 1 returns Tomato, 8 returns Red and 12 returns PowderBlue.
            return eventColor;

        }        
        /// <summary>
        /// Response shape: a status code plus the array in dt_Data.
        /// </summary>
        public class ActivityItems
        {
            /// <summary>
            /// Kept as a string and checked by REST.CheckStatus in GetStudentActivityEvents.
            /// </summary>
            public string statusCode { get; set; }
            public ActivitiesModel[] dt_Data { get; set; }
        }
        public class ActivityEventsData
        {
            public string Title { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public bool IsAllDay { get; set; }
            public string Detail { get; set; }
            public string Location { get; set; }
            public string ImageType { get; set; }
            public int EventType { get; set; }
        }
        /// <summary>
        /// App.UnReadPushMessages is cleared first, so it reads as null, not the old list, while
        /// the request is running. Dashboard events are then always fetched again.
        /// </summary>
        public static async Task RefreshDashBoardAsync()
        {
            // Nothing here catches errors, so if a request throws, the later assignments are
            // skipped and the earlier values stay as they are.
            App.UnReadPushMessages = null;
            // A failed status check gives null, so the cleared value is kept and callers see no
            // unread list.
            App.UnReadPushMessages = await EventsCommon.CheckForUnreadPushMessages(App.pFamRefNum, App.DeviceToken);
            // Passing true skips the cache test. A failed check stores null, which makes the next
            // plain GetDashBoardEvents() call fetch again, because the cache is used only when it
            // is not null.
            App.DashBoardEvents = await EventsCommon.GetDashBoardEvents(true);
        }
        /// <summary>
        /// Returns the cached App.DashBoardEvents unless refresh is true or nothing is cached. It
        /// does not store the result itself. Null means the status check failed.
        /// </summary>
        public static async Task<Events[]> GetDashBoardEvents(bool refresh = false)
        {
            // Both conditions must hold to use the cache: a non-null cached array and refresh left
            // at false.
            if (App.DashBoardEvents != null && refresh == false) { return App.DashBoardEvents; }
            WaitingOverlay wt = new WaitingOverlay();
            // GlobalInstance makes DependencyService return one shared RESTModel rather than a new
            // one per call, and every fetch in this class uses it.
            RESTModel REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            var paramsToSend = new List<KeyValuePair<string, string>>();
            // The key is sent as "famRefNum", lower-case f, unlike the "FamRefNum" key in the
            // push-message calls.
            paramsToSend.Add(new KeyValuePair<string, string>("famRefNum", App.pFamRefNum));

            // The response is read into EventData, whose dt_Data holds the Events array that is
            // returned.
            var jsonResult = await REST.GetJSON<EventData>("LoadDashboardEvents", paramsToSend);
            var statusCode = "Error";
            // A missing status is not treated as success here: it stays "Error", and CheckStatus
            // decides what that string means.
            if (jsonResult.statusCode != null)
            {
                statusCode = jsonResult.statusCode.ToString();
            }

            if (REST.CheckStatus(statusCode))
            {
                // A passing status with no dt_Data also returns null, so callers cannot tell it
                // apart from a failed check.
                return jsonResult.dt_Data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the status check fails or there are no events.
        /// </summary>
        public static async Task<ActivitiesModel[]> GetStudentActivityEvents(string sturefNum, string buildingNum)
        {
            RESTModel REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            var paramsToSend = new List<KeyValuePair<string, string>>();
            // The key names "stuRefNum" and "bldgNum" are the ones the LoadStudentActivityEvents
            // endpoint receives, whatever the argument names are.
            paramsToSend.Add(new KeyValuePair<string, string>("stuRefNum", sturefNum));
            paramsToSend.Add(new KeyValuePair<string, string>("bldgNum", buildingNum));

            var jsonResult = await REST.GetJSON<ActivityItems>("LoadStudentActivityEvents", paramsToSend);
            var statusCode = "Error";
            if (jsonResult.statusCode != null)
            {
                statusCode = jsonResult.statusCode.ToString();
            }

            // The && stops at a failed status, and the second test adds the empty-data case to the
            // null result.
            if (REST.CheckStatus(statusCode) && jsonResult.dt_Data != null)
            {
                return jsonResult.dt_Data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the status check fails. When it passes, dt_Data is returned as
        /// received.
        /// </summary>
        public static async Task<PushMessages[]> CheckForUnreadPushMessages(string FamRefNum, string DeviceToken)
        {
            RESTModel REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            WaitingOverlay wt = new WaitingOverlay();
            var paramsToSend = new List<KeyValuePair<string, string>>();
            // The family and device identifiers are passed in by the caller, not read from App as
            // UpdatePushNotificationStatus does.
            paramsToSend.Add(new KeyValuePair<string, string>("FamRefNum", FamRefNum));
            paramsToSend.Add(new KeyValuePair<string, string>("DeviceToken", DeviceToken));

            // Reads the same PushMessageData shape as UpdatePushNotificationStatus, so both return
            // a PushMessages array.
            var jsonResult = await REST.GetJSON<PushMessageData>("CheckUnReadPushNotifications", paramsToSend);
            var statusCode = "Error";
            if (jsonResult.statusCode != null)
            {
                statusCode = jsonResult.statusCode.ToString();
            }

            if (REST.CheckStatus(statusCode))
            {
                return jsonResult.dt_Data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null without calling the server when no device token is set. dateTimeRec is sent
        /// as "dateTime".
        /// </summary>
        public static async Task<PushMessages[]> UpdatePushNotificationStatus(string dateTimeRec)
        {
            // IsNullOrEmpty treats both a null and an empty token as missing, and the request
            // would need a token to send.
            if (string.IsNullOrEmpty(App.DeviceToken)) { return null; }
            RESTModel REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);
            WaitingOverlay wt = new WaitingOverlay();
            var paramsToSend = new List<KeyValuePair<string, string>>();
            paramsToSend.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));
            paramsToSend.Add(new KeyValuePair<string, string>("DeviceToken", App.DeviceToken));
            // The string is passed through unchanged, so it reaches the server in whatever format
            // the caller used.
            paramsToSend.Add(new KeyValuePair<string, string>("dateTime", dateTimeRec));

            var jsonResult = await REST.GetJSON<PushMessageData>("UpdatePushNotificationStatus", paramsToSend);
            var statusCode = "Error";
            if (jsonResult.statusCode != null)
            {
                statusCode = jsonResult.statusCode.ToString();
            }

            if (REST.CheckStatus(statusCode))
            {
                // The updated message list comes back from the server and is returned; this method
                // does not store it in App.UnReadPushMessages.
                return jsonResult.dt_Data;
            }
            else
            {
                return null;
            }
        }
    }
}
