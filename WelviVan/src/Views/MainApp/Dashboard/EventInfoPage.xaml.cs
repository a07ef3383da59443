/*
 * Shows one AssignemntModel by binding an EventInfoViewModel built from it as the page's binding
 * context, and titles the navigation bar from localized resources.
 */
using WelviVan.Models;
using WelviVan.ViewModels.MainApp.SchoolInformation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WelviVan.Resources;
using WelviVan.Helpers;
using WelviVan.Views.MainApp.Base;

namespace WelviVan.Views.MainApp.Dashboard {
 [XamlCompilation(XamlCompilationOptions.Compile)]
 public partial class EventInfoPage : BaseContentPage {
 EventInfoViewModel m_viewModel;

 public EventInfoPage(AssignemntModel data) {
 InitializeComponent();
 AcademicsView.IsLoad = false;
 BindingContext = m_viewModel = new EventInfoViewModel(data);
 }

 public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "") {
 // Any caller-supplied title is overwritten, so this page always shows the AssignementInfo
 // resource text.
 title = AppResources.AssignementInfo;
 base.ConfigureNavigationView(allowsStudentSelection, title);
 }

 }
}
