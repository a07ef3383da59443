/*
 * Shows a progress report page for the given grades data, binding it to a view model built from
 * that data and fixing the navigation title.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradeProgressInfoView : BaseContentPage
    {
        private GradeProgressInfoViewModel vm;

        public GradeProgressInfoView(GradesModel gradesModel)
        {
            InitializeComponent();
            this.BindingContext = vm = new GradeProgressInfoViewModel(gradesModel);
        }

        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // Any title passed by the caller is discarded and replaced with the localized progress
            // report string before the base setup runs.
            title = AppResources.ProgressReport;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
