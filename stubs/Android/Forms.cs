// Stand-in for Xamarin.Forms.Platform.Android and Xamarin.Forms.Visual.Material: the Forms host on the text phone.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>Gives Forms the phone's platform services.</summary>
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneDeviceInfo();
            // The idiom is always Phone here, whereas Xamarin.Forms on Android chooses Tablet or
            // Phone from the device's smallest screen width.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        class PhoneDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// These are fixed sizes and a fixed 2.75 scale, unlike Xamarin.Forms, which reads them
            /// from the device's display metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 2340);
            public override Size ScaledScreenSize => new Size(1080 / 2.75, 2340 / 2.75);
            public override double ScalingFactor => 2.75;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // This returns an empty dictionary, whereas the Android provider fills it with the
                // built-in Device.Styles such as the body and title label styles.
                return new ResourceDictionary();
            }
        }

        class PhoneTicker : Ticker
        {
            /// <summary>A text screen has no frames: animations jump to their end.</summary>
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        class PlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => Phone.IsInvokeRequired;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light, where Android reports the system's dark or light mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                Phone.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new PhoneTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }

            /// <summary>Android's sizes in scaled points.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return http.GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                // Throws, where Xamarin.Forms on Android returns an isolated storage file for the
                // app.
                throw new NotSupportedException("The phone has no isolated storage.");
            }

            public void OpenUriAction(Uri uri)
            {
                Phone.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Phone.StartTimer(interval, callback);
            }

            public void QuitApplication()
            {
                Phone.Notice("[quit]");
            }

            /// <summary>Nothing is drawn, so native views take no room.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest(new Size(0, 0));
            }
        }
    }

    public static class FormsMaterial
    {
        /// <summary>Material is a look; the text screen draws every visual alike.</summary>
        public static void Init(Android.Content.Context context, Android.OS.Bundle bundle)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        bool started;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started && Application.Current != null)
            {
                started = true;
                Application.Current.SendStart();
            }
        }
    }
}
