/*
 * Settings page bound to its own new view model, with a button that closes the page by popping it
 * off the navigation stack.
 */
using System;
using WelviVan.ViewModels.MainApp;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveSettingPage : BaseContentPage
    {
        public SaveSettingPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model rather than sharing one.
            BindingContext = new SaveSchoolSettingViewModel();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
