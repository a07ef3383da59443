using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.Iid;
using WelviVan;
using WelviVan.Droid.CustomControl;
using WelviVan.Droid.Services;
using WelviVan.Services;
using Plugin.CurrentActivity;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.InputRenderer.Android;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WelviVan.Droid
{
    /// <summary>
    /// Handling size and orientation changes here keeps the activity, and the shared app it loaded,
    /// alive across rotation.
    /// </summary>
    [Activity(Label = "QuabeRa", MainLauncher = true, Icon = "@mipmap/newicon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {

        string[] notiPermission = new string[] { Android.Manifest.Permission.PostNotifications };
        /// <summary>
        /// Shared with other platform code for posting notifications.
        /// </summary>
        internal static readonly int NOTIFICATION_ID = 100000;
        internal static readonly string CHANNEL_ID = "com.VELRENO.QuabeRa";
        public static App CurrentApp;

        private int currentRequestCodePermission;
        private IPermissionCallback currentPermissionCallback;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Indicate this is where we want Android Fingerprint to store it current Activity
            Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => this);

            // The fingerprint resolver is set first; base.OnCreate must still run before Forms is
            // initialised below.
            base.OnCreate(savedInstanceState);

            // Change Notification Icon to use the white app icon
            Plugin.LocalNotifications.LocalNotificationsImplementation.NotificationIconId = 2131231074;


            // Removes shadow between tab widget and content and changes tab colour
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = 2131493034;

            // Stops toolbar being supplied with default orange title
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = 2131493051;

            // Tab and toolbar layouts must be assigned before this call for Forms to use them.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Without this my Picker, DatePicker and Entry weren't properly sized. 
            Xamarin.Forms.FormsMaterial.Init(this, savedInstanceState);

            // Init Custom Renderers
            CustomEntryRenderer.InitRenderer();
            CarouselView.FormsPlugin.Droid.CarouselViewRenderer.Init();
            Rg.Plugins.Popup.Popup.Init(this);


            // Must precede creating DroidCommunicationService and the App, which read the current
            // activity through this plugin.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Acr.UserDialogs.UserDialogs.Init(this);

            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();

            // Converts pixels to density-independent units, e.g. 1080 px at density 2.75 gives
            // about 392.7; the height is then truncated to an int.
            App.ScreenWidth = Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density;
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);


            App.PhoneFeatureService = new DroidCommunicationService(this);
            // Registers a listener for the Firebase instance id so the device can be reached by
            // push messages.
            FirebaseInstanceId.Instance.GetInstanceId().AddOnSuccessListener(new ZENRETIXMessagingServiceListener());

            // The service must be set before the App is built so shared code finds it at startup.
            CurrentApp = new App(null);
            LoadApplication(CurrentApp);
        }
        
  
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // A tapped notification carries its NotificationPayload JSON; it is routed only once the
            // main screen shows, as HandleNotification needs.
            var payload = intent.GetStringExtra("NotificationPayload");
            if (payload != null && Xamarin.Forms.Application.Current.MainPage is WelviVan.Views.MainApp.MainMasterPage)
            {
                _ = CurrentApp.HandleNotification(payload);
            }
        }

        public void ShowToast(string message)
        {
            Toast.MakeText(this, message, ToastLength.Long).Show();
        }

        public void AskForPermission(string permission, int requestCode, IPermissionCallback callback)
        {
            //Save current permission callback
            this.currentPermissionCallback = callback;

            // A grant already in hand skips the prompt and runs the callback immediately.
            var permissionCheck = ContextCompat.CheckSelfPermission(this, permission);

            if (permissionCheck == Android.Content.PM.Permission.Granted)
            {
                //We already have permission, so execute a callback
                callback.OnGrantedPermission(requestCode);
            }
            else
            {

                // Saving request code for a future use
                this.currentRequestCodePermission = requestCode;
                // Finally request a permission from the user
                ActivityCompat.RequestPermissions(this, new String[] { permission }, requestCode);

            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Matches the call-phone request code, so both answers arrive with code 0.
            int REQUEST_CODE_ASK_PERMISSIONS = 0;

            // API 33 introduced the runtime notification permission; earlier versions grant it at
            // install.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 33) //Version 13 requires notification permission request
            {

                if (this.CheckSelfPermission(Manifest.Permission.PostNotifications) != (int)Android.Content.PM.Permission.Granted)
                {

                    //Ask permission for notifications
                    this.RequestPermissions(notiPermission, REQUEST_CODE_ASK_PERMISSIONS);
                }

            }

        }

        //Callback on permission request response
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // https://developer.android.com/guide/topics/permissions/requesting.html
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Results are passed on to Essentials and the base class before the app's own checks.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The saved permission callback gets the answer to its own request, once; the
            // notification request at start shares its code, so it is told apart by its permission.
            if (currentPermissionCallback != null && requestCode == currentRequestCodePermission && !permissions.SequenceEqual(notiPermission))
            {
                if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    currentPermissionCallback.OnGrantedPermission(requestCode);
                else
                    currentPermissionCallback.OnDeniedPermission(requestCode);
                currentPermissionCallback = null;
            }
            else if (requestCode == 202)
            {
                Log.Info("Biometric", "Received response for Biometric Permission request");

                // Check if the only required permission has been granted
                if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    // Biometric permission has been granted
                    Log.Info("Biometric", "Biomtric permission has now been granted");
                }
                else
                {
                    Log.Info("Biometric", "Biometric permission is not granted");
                }
            }
        }

        public interface IPermissionCallback
        {
            void OnGrantedPermission(int requestCode);
            void OnDeniedPermission(int requestCode);

        }
    }
}
