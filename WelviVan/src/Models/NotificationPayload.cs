/*
 * Shapes a push notification's JSON for Newtonsoft deserialization. JsonProperty names map dotted
 * keys such as gcm.message_id, and the aps block, onto C# properties. NotificationPayload holds
 * the top-level fields and nests Aps, which in turn nests Alert for the title and body.
 */
using Newtonsoft.Json;
using ParentNotificationPush = WelviVan.Helpers.EventsCommon.ParentDashBoardEvents;

namespace WelviVan.Models
{
    public class NotificationPayload
    {

        /// <summary>
        /// Deserializes into the ParentDashBoardEvents type aliased above as
        /// ParentNotificationPush.
        /// </summary>
        [JsonProperty("NotificationType")]
        public ParentNotificationPush NotificationType { get; set; }

        [JsonProperty("gcm.message_id")]
        public string GcmMessageId { get; set; }

        [JsonProperty("google.c.sender.id")]
        public string GoogleCSenderId { get; set; }

        [JsonProperty("google.c.a.e")]
        public long GoogleCAE { get; set; }

        [JsonProperty("aps")]
        public Aps Aps { get; set; }
    }


    public class Aps
    {
        [JsonProperty("alert")]
        public Alert Alert { get; set; }

        [JsonProperty("sound")]
        public string Sound { get; set; }

        [JsonProperty("content-available")]
        public long ContentAvailable { get; set; }
    }

    public class Alert
    {

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("body")]
        public string Body { get; set; }
    }
}
