/*
 * Holds a response made of a status code and an array of rows, each giving email and
 * push-notification alert values as integers.
 */
using WelviVan.ViewModels.MainApp;

namespace WelviVan.ViewModels.NotificationSetting
{
    public class AlertsModelResponse
    {
        public string statusCode { get; set; }
        public AlertsModel[] dt_Data { get; set; }
    }

    public class AlertsModel
    {
        public int Email_Alerts { get; set; }
        public int PushNotifi_Alerts { get; set; }
    }
}
