/*
 * Shows one teacher's details on a page whose binding context is a view model built from that
 * teacher and the list it came from. The navigation title is always replaced with the localized
 * teacher info text.
 */
using System.Collections.ObjectModel;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Teachers;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 
namespace WelviVan.Views.MainApp.Teachers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeacherInfoView : BaseContentPage
    {
        /// <summary>
        /// Yields null if the BindingContext is ever set to something other than a
        /// TeacherInfoViewModel.
        /// </summary>
        public TeacherInfoViewModel viewModel { get { return BindingContext as TeacherInfoViewModel; } }

        public TeacherInfoView(TeacherModel teacherModel, ObservableCollection<TeacherModel> teacherList)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve once this context is set after
            // InitializeComponent.
            BindingContext = new TeacherInfoViewModel(teacherModel, teacherList);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // Any title passed by the caller is ignored in favour of this resource string.
            title = AppResources.TeacherInfo;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
