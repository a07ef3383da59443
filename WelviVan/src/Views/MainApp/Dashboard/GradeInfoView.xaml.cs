/*
 * Page showing GPA information: it builds its view model from the given GPA data and hands that
 * view model the page's navigation each time the page appears.
 */
using WelviVan.Views.MainApp.Base;
using WelviVan.ViewModels.Dashboard;
using WelviVan.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Resources;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradeInfoView : BaseContentPage
    {
        public GradeInfoViewModel viewModel => BindingContext as GradeInfoViewModel;


		public GradeInfoView(UpdateGPADataModel updateGPADataModel) 
		{
			InitializeComponent();
			BindingContext = new GradeInfoViewModel(updateGPADataModel);
		}

        protected override void OnAppearing()
        {
			base.OnAppearing();
			// viewModel is null when BindingContext is not a GradeInfoViewModel, so the assignment
			// is skipped.
			if (viewModel != null) viewModel.Navigation = Navigation;
         
		}

		public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
		{
			// Any title the caller passes is replaced with the localized GPA info text.
			title = AppResources.GPAInfo;
			base.ConfigureNavigationView(allowsStudentSelection, title);
		}
	}
}
