/*
 * Label subclass that adds nothing of its own to Label.
 */
using Xamarin.Forms;

namespace WelviVan.CustomControl
{
    public class CustomMultiLineLabel : Label
    {
        public CustomMultiLineLabel()
        {
        }
    }
}
