/*
 * Builds a page for one teacher's details: the constructor wraps the given teacher data in a view
 * model used as the binding context, and navigation setup always shows the localized teacher-info
 * title.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeacherInfoView
    {
        /// <summary>
        /// Yields null if the binding context is replaced by another type.
        /// </summary>
        TeacherInfoViewModel CurrentViewModel => BindingContext as TeacherInfoViewModel;
        public TeacherInfoView(TeacherData teacherModel)
        {
            InitializeComponent();
            BindingContext = new TeacherInfoViewModel(teacherModel);

        }
        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // Any title passed in is discarded in favor of the resource string.
            title = AppResources.TeacherInfo;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


    }
}
