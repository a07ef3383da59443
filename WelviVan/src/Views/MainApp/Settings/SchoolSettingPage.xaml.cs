/*
 * Shows the school settings screen, bound to a SchoolSettingViewModel that is given the page
 * itself, and re-runs that view model's verify command each time the page appears while a school
 * pin token is stored.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Helpers;
using WelviVan.ViewModels.MainApp;
using WelviVan.Views.MainApp.Base;

namespace WelviVan.Views.MainApp.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolSettingPage : BaseContentPage
    {
        #region CONSTRUCTOR

        public SchoolSettingPage()
        {
            InitializeComponent();
			BindingContext = new SchoolSettingViewModel(this);            
        }

		#endregion

        #region Method

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Verification is skipped when no token is saved, and the cast with ?. skips it when
            // the binding context is not a SchoolSettingViewModel.
            if (!string.IsNullOrEmpty(Helpers.Settings.SchoolPinToken))
            {
               (BindingContext as SchoolSettingViewModel)?.VerifyCommand.Execute(null);
            }
        }        
        #endregion
    }
}
