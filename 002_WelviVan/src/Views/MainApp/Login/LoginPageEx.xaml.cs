using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Entities;
using WelviVan.Helpers.ApiConfigFilters;
using WelviVan.Helpers;
using WelviVan.Entities.API;
using WelviVan.Helpers.ApiParameters;
using Newtonsoft.Json;
using WelviVan.Dialogs;
using WelviVan.ViewModels.CheckIn;
using WelviVan.Views.MainApp.Base;
using Xamarin.Essentials;
using WelviVan.Services;
using WelviVan.Views.MainApp.FamilyPages.Login;

namespace WelviVan.Views.MainApp.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPageEx : BaseContentPage
    {
        public LoginPageEx()
        {
            // Builds the logo, four password boxes and translated buttons from LoginPageEx.xaml;
            // it must run before any control is used.
            InitializeComponent();
        }
    }
}
