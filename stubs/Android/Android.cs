// Stand-in for Android (Mono.Android): the SDK types the Android head uses, played by the text phone.
using System;
using System.Collections.Generic;
using Xamarin.Forms.Platform.Android;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    /// <summary>The application context the phone gives receivers and plugins.</summary>
    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; internal set; }
    }

    public class Activity : Android.Content.Context
    {
        public Android.Content.Intent Intent { get; set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnNewIntent(Android.Content.Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Phone.RequestPermissions(this, permissions, requestCode);
        }

        internal void Launch(Android.Content.Intent intent)
        {
            Intent = intent;
            // The bundle is always null, as for a fresh start. The three callbacks run in
            // Android's order, but no pause or stop callback ever follows.
            OnCreate(null);
            OnStart();
            OnResume();
        }

        internal void NewIntent(Android.Content.Intent intent)
        {
            OnNewIntent(intent);
        }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool DirectBootAware { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Context
    {
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return Phone.IsGranted(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }

        public virtual void StartActivity(Intent intent)
        {
            Phone.StartActivity(intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The context is ignored here and only the class is kept. Android also takes the
        /// component's package from that context.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Type Component { get; }
        public string Type { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The flags are neither stored nor applied here. On Android, AddFlags adds them to the
        /// intent's flags.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.TryGetValue(name, out object value) ? value as string : null;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }

        /// <summary>How the screen names this intent when another app opens it.</summary>
        public override string ToString()
        {
            // Android prints act= and dat= fields inside braces, but this prints the action's last
            // segment in lower case. For example, ActionSend with type "text/plain" gives "send
            // text/plain".
            var verb = Action?.Substring(Action.LastIndexOf('.') + 1).ToLowerInvariant();
            var text = verb + (Data != null ? " " + Data : "") + (Type != null ? " " + Type : "");
            if (Extras.TryGetValue(ExtraEmail, out object to))
            {
                text += " to " + string.Join(", ", (string[])to);
            }
            if (Extras.TryGetValue(ExtraIntent, out object target))
            {
                text += " \"" + Extras[ExtraTitle] + "\": " + target;
            }
            return text;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        UpsideDownCake = 34
    }

    public static class Build
    {
        /// <summary>
        /// SdkInt is fixed at 34 wherever the code runs, and only that one version code exists
        /// here. On a device it reports the device's API level.
        /// </summary>
        public static class VERSION
        {
            /// <summary>The phone runs Android 14.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed at build time here; there are no library ids to renumber.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        /// <summary>
        /// Fixed values for a single screen size. On Android these come from the device's display.
        /// </summary>
        public int WidthPixels => 1080;
        public int HeightPixels => 2340;
        public float Density => 2.75f;
    }

    public static class Log
    {
        public static int Info(string tag, string msg)
        {
            // Writes to standard error rather than logcat. It returns 0, whereas Android returns
            // the number of bytes written.
            Console.Error.WriteLine("I/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            // The context and duration are ignored. The text reaches the phone's notices only when
            // Show is called.
            return new Toast(text);
        }

        public void Show()
        {
            Phone.Notice("[toast] " + text);
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Android.Content.Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    /// <summary>A result that is already known; listeners hear it on the main thread.</summary>
    public class Task
    {
        readonly Java.Lang.Object result;

        public Task(Java.Lang.Object result)
        {
            this.result = result;
        }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            Phone.Post(() => listener.OnSuccess(result));
            return this;
        }
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult
    {
        string Token { get; }
    }

    public class FirebaseInstanceId
    {
        class Result : Java.Lang.Object, IInstanceIdResult
        {
            public string Token { get; set; }
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The token is made once per install and kept in the app's data folder.</summary>
        public Android.Gms.Tasks.Task GetInstanceId()
        {
            var file = System.IO.Path.Combine(Phone.DataFolder, "firebase-instance-id");
            if (!System.IO.File.Exists(file))
            {
                System.IO.File.WriteAllText(file, Guid.NewGuid().ToString("N") + ":" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('='));
            }
            return new Android.Gms.Tasks.Task(new Result { Token = System.IO.File.ReadAllText(file) });
        }
    }
}
