/*
 * Defines a compiled XAML page whose code-behind only loads its markup layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Helpers;
using Newtonsoft.Json;
using WelviVan.Views.MainApp.Base;
using Xamarin.Essentials;
using WelviVan.Services;

namespace WelviVan.Views.MainApp.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPageEx : BaseContentPage
    {
        public LoginPageEx()
        {
            // Builds the controls declared in this page's XAML; they do not exist before this
            // call.
            InitializeComponent();
        }
    }
}
