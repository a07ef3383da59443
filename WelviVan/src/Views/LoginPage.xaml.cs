/*
 * Login page class whose constructor is empty, so it adds nothing beyond its BaseContentPage base.
 */
using WelviVan.ViewModels;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;

namespace WelviVan.Views
{
    internal class LoginPage : BaseContentPage
    {
        public LoginPage()
        {

        }
    }
}
