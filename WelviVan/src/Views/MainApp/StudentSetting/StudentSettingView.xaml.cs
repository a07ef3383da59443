/*
 * Builds a StudentSettingViewModel from the notification setting model it receives and makes it
 * the page's BindingContext. The view model can navigate only after the page has appeared, because
 * OnAppearing is where it receives this page's Navigation. The navigation bar always carries the
 * student-settings title.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.StudentSetting;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.StudentSetting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentSettingView : BaseContentPage
    {
        /// <summary>
        /// Null whenever the binding context is not a StudentSettingViewModel, which is why
        /// OnAppearing checks it before use.
        /// </summary>
        public StudentSettingViewModel viewModel => BindingContext as StudentSettingViewModel;
        public StudentSettingView(NotificationSettingModel notificationSettingModel)
        {
            InitializeComponent();
            BindingContext = new StudentSettingViewModel(notificationSettingModel);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (viewModel != null)
            {
                // The view model navigates through this page's Navigation, reassigned each time
                // the page appears.
                viewModel._navigation = Navigation;
            }
        }

        private void switchMarkLateScore_Toggled(object sender, ToggledEventArgs e)
        {

        }

        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // Any caller-supplied title is replaced by the student-settings title.
            title = AppResources.StudentSettings;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
