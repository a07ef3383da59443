using Xamarin.Forms;

namespace WelviVan.Style
{
    /// <summary>
    /// Font sizes for the code-built pages; LargeScreen is the width and height (in units) from
    /// which the screen counts as a tablet.
    /// </summary>
    public static class SizeHelper
    {
        public static double LargeScreen = 600;

        public static double sizeFont(NamedSize size)
        {
            return Device.GetNamedSize(size, typeof(Label));
        }
    }
}
