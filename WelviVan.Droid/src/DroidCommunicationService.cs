/*
 * Carries out email, web, phone-call and map requests on Android by starting intents from the
 * activity that CrossCurrentActivity reports. Calls go through a permission round trip. Call saves
 * the number in a shared field and asks the owning MainActivity for the call-phone permission. The
 * answer comes back through OnGrantedPermission or OnDeniedPermission on this object, either at
 * once when the permission is already granted or later from the permission result. Only a grant
 * leads to MakeCall.
 */
using Android.Content;
using WelviVan.Services;
using Plugin.CurrentActivity;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace WelviVan.Droid
{
    public class DroidCommunicationService : ICommunicationServices, MainActivity.IPermissionCallback
    {
        /// <summary>
        /// Never assigned, so it holds 0; MainActivity's own start-up notification request also
        /// uses 0 and is told apart by its permission list.
        /// </summary>
        private static readonly int REQUEST_CODE_CALL_PHONE;

        private MainActivity owner;

        //This will store a data related to current permission request
        private object currentData;

        private Context CurrentContext => CrossCurrentActivity.Current.Activity;

        public DroidCommunicationService(MainActivity owner)
        {
            this.owner = owner;
        }

        public bool Email(string emailAddress)
        {
            var email = new Intent(Intent.ActionSend);
            email.SetType("message/rfc822");
            email.PutExtra(Intent.ExtraEmail, new string[] { emailAddress });

            CurrentContext.StartActivity(Intent.CreateChooser(email, "Send email"));
            return true;
        }

        public bool Browse(string websiteUrl)
        {
            string url = websiteUrl.ToUpperInvariant().StartsWith("HTTP") ? websiteUrl : $"http://{websiteUrl}";
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            CurrentContext.StartActivity(intent);
            return true;
        }

        public bool Call(string phoneNumber)
        {
            // Stored before asking because the grant can arrive synchronously inside
            // AskForPermission; a second Call before the answer replaces the number.
            this.currentData = phoneNumber;
            owner.AskForPermission(Android.Manifest.Permission.CallPhone, REQUEST_CODE_CALL_PHONE, this);
            return true;
        }

        public void OnGrantedPermission(int requestCode)
        {
            if (requestCode == REQUEST_CODE_CALL_PHONE)
            {
                MakeCall((string)currentData);
            }
        }

        public void OnDeniedPermission(int requestCode)
        {
            if (requestCode == REQUEST_CODE_CALL_PHONE)
            {
                owner.ShowToast("Call Phone permission was denied");
            }
        }

        //We call it when we have Call Phone permission granted
        private void MakeCall(string phoneNumber)
        {
            //Android call intent
            var callIntent = new Intent(Intent.ActionCall, Android.Net.Uri.Parse("tel:" + Uri.EscapeDataString(phoneNumber)));

            //Start the phone call
            CurrentContext.StartActivity(callIntent);
        }

        //This is really useful to open google maps app and navigate to specific co-ordinates
        public async Task<bool> OpenMap(string address)
        {
            // Returns whether Launcher opened the URI; the 0,0 geo point with a q query asks the
            // map app to search for the address text.
            return await Launcher.TryOpenAsync("geo:0,0?q=" + address);
        }
    }
}
