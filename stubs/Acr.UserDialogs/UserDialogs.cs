// Stand-in for Acr.UserDialogs (not served here): message boxes and the loading mark, shown on the phone's screen.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new Dialogs();

        /// <summary>The dialogs go to the phone's screen, whichever activity is in front.</summary>
        public static void Init(Android.App.Activity activity)
        {
        }

        class Dialogs : IUserDialogs
        {
            /// <summary>A single busy mark: showing it again does not stack.</summary>
            public void ShowLoading(string title = null, MaskType? maskType = null)
            {
                Device.BeginInvokeOnMainThread(() => Phone.Busy = true);
            }

            public void HideLoading()
            {
                Device.BeginInvokeOnMainThread(() => Phone.Busy = false);
            }

            /// <summary>Fire and forget; the returned handle closes nothing (the code never disposes it).</summary>
            public IDisposable Alert(string message, string title = null, string okText = null)
            {
                AlertAsync(message, title, okText);
                return new CancellationTokenSource();
            }

            public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            {
                return Phone.Ask("dialog", title, message, okText ?? "Ok");
            }

            public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            {
                return await Phone.Ask("dialog", title, message, cancelText ?? "Cancel", okText ?? "Ok") == (okText ?? "Ok");
            }
        }
    }
}
