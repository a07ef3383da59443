// Stand-in for Plugin.Fingerprint (not served here): the phone's enrolled fingerprint sensor and its prompt.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms.Platform.Android;

namespace Plugin.Fingerprint.Abstractions
{
    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new Sensor();

        /// <summary>
        /// The resolver is ignored here, while Plugin.Fingerprint uses it to find the activity that
        /// shows its prompt.
        /// </summary>
        public static void SetCurrentActivityResolver(Func<Android.App.Activity> resolver)
        {
        }

        /// <summary>The phone has one enrolled fingerprint; the user's answer to the prompt decides.</summary>
        class Sensor : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                // This stub always gives true, whatever the argument, unlike Plugin.Fingerprint,
                // which checks for a sensor and enrolled fingerprints.
                return Task.FromResult(true);
            }

            public Task<AuthenticationType> GetAuthenticationTypeAsync()
            {
                return Task.FromResult(AuthenticationType.Fingerprint);
            }

            public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
            {
                var answer = await Phone.Ask("fingerprint", authRequestConfig.Title, authRequestConfig.Reason, "Cancel", "Authenticate");
                return new FingerprintAuthenticationResult { Authenticated = answer == "Authenticate" };
            }
        }
    }
}
