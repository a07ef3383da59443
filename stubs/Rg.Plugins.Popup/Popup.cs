// Stand-in for Rg.Plugins.Popup (not served here): the popup stack shown above the page.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>The phone draws popups itself; there is no view to hook into the activity.</summary>
        public static void Init(Android.Content.Context context)
        {
        }
    }
}

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Top,
        Right,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations.Base
{
    /// <summary>How a popup comes and goes; the text screen shows it at once.</summary>
    public abstract class BaseAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class MoveAnimation : Base.BaseAnimation
    {
    }

    public class ScaleAnimation : Base.BaseAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Pages
{
    [ContentProperty("Content")]
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);
    }

    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>Shows the popup above everything, on top of any popup already shown.</summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() => Phone.Popups.Add(page));
        }

        /// <summary>Removes the top popup; nothing happens when none is shown.</summary>
        internal static Task PopAsync()
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                if (Phone.Popups.Count > 0)
                {
                    Phone.Popups.RemoveAt(Phone.Popups.Count - 1);
                }
            });
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return Services.PopupNavigation.PopAsync();
        }
    }
}
