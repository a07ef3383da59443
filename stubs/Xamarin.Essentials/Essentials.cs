// Stand-in for Xamarin.Essentials (its served build throws for platform calls): launches go to the phone as intents.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Placemark
    {
        public Location Location { get; set; }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public enum BrowserTitleMode
    {
        Default,
        Show,
        Hide
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
        public System.Drawing.Color? PreferredToolbarColor { get; set; }
        public System.Drawing.Color? PreferredControlColor { get; set; }
    }

    public enum NavigationMode
    {
        None,
        Default,
        Bicycling,
        Driving,
        Transit,
        Walking
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
    }

    static class Intents
    {
        /// <summary>Hands the URI to whichever app on the phone views it.</summary>
        public static void View(string uri)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Intents.View(uri);
            return Task.CompletedTask;
        }

        public static Task<bool> TryOpenAsync(string uri)
        {
            Intents.View(uri);
            // Reports true for any URI, where Xamarin.Essentials returns false when no app can
            // open it.
            return Task.FromResult(true);
        }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            return TryOpenAsync(uri.ToString());
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            // The options are ignored in this stub; Xamarin.Essentials uses the launch mode and
            // colors to choose and style the browser.
            Intents.View(uri.ToString());
            return Task.CompletedTask;
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            // The navigation mode in options is ignored here; Xamarin.Essentials uses it to ask
            // the map app for directions.
            Intents.View("geo:" + placemark.Location.Latitude + "," + placemark.Location.Longitude);
            return Task.CompletedTask;
        }
    }

    /// <summary>The phone has no geocoder service.</summary>
    public static class Geocoding
    {
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            throw new FeatureNotSupportedException("Geocoding is not supported on this device.");
        }

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            throw new FeatureNotSupportedException("Geocoding is not supported on this device.");
        }
    }

    public static class Platform
    {
        /// <summary>Essentials asks for no permission of its own here, so there is no request to complete.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
