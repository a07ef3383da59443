/*
 * Empty ContentView base from which custom views, including the navigation bar, derive.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Base
{
    public class BaseContentView : ContentView
    {
        public BaseContentView()
        {
        }
    }
}
