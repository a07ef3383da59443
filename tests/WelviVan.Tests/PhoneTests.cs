/*
 * Starts the Android head on its own, without the school service or AppSession, and answers its
 * permission prompts. xUnit builds a new instance for each test, so the constructor gives every
 * test a fresh data folder and no setting or permission answer carries over.
 */
using System;
using System.IO;
using WelviVan.Droid;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace WelviVan.Tests
{
    /// <summary>The Android head started on the phone stand-in, driven in process.</summary>
    public class PhoneTests
    {
        public PhoneTests()
        {
            var data = Path.Combine(Path.GetTempPath(), "welvivan-phone-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        }

        [Fact]
        public void MainActivityShowsTheSchoolPinScreen()
        {
            var screen = Phone.Start(typeof(MainActivity).Assembly, false);

            Assert.Contains("FirstNumEntry: []", screen);
            Assert.Contains("FourthNumEntry: []", screen);
            Assert.Contains("Allow POST_NOTIFICATIONS?", screen);
        }

        [Fact]
        public void BootCompletedStartsTheAppThroughReceiveBoot()
        {
            // With the second argument true, the test expects the same PIN screen that a normal
            // start shows.
            Assert.Contains("FirstNumEntry: []", Phone.Start(typeof(MainActivity).Assembly, true));
        }

        [Fact]
        public void CallAsksForCallPhoneAndPlacesTheCallOnceGranted()
        {
            Phone.Start(typeof(MainActivity).Assembly, false);
            // Denying the notification prompt clears it, so the next prompt shown is the one the
            // call raises.
            Phone.Do("answer Deny");

            Phone.Post(() => App.PhoneFeatureService.Call("555-0100"));
            Assert.Contains("Allow CALL_PHONE?", Phone.Show());

            Assert.Contains("[opened] call tel:555-0100", Phone.Do("answer Allow"));
        }
    }
}
