using Android.Gms.Tasks;
using Firebase.Iid;

namespace WelviVan.Droid.Services
{
    /// <summary>
    /// Receives the Firebase instance id and keeps its token where the shared app reads it, so the
    /// device can be reached by push messages.
    /// </summary>
    public class ZENRETIXMessagingServiceListener : Java.Lang.Object, IOnSuccessListener
    {
        public void OnSuccess(Java.Lang.Object result)
        {
            var token = ((IInstanceIdResult)result).Token;
            App.DeviceToken = token;
            Helpers.Settings.DeviceIDToken = token;
        }
    }
}
