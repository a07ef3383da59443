/*
 * Declares a master-detail root page whose constructor sets nothing.
 */
using Xamarin.Forms;
using WelviVan.ViewModels;
using WelviVan.Style;
using WelviVan.Resources;
using WelviVan.Helpers;

namespace WelviVan.Views
{
    public class RootPage : MasterDetailPage
    {
        public RootPage()
        {

        }
    }
}
