/*
 * Shows one news item, binding its XAML to a NewsInfoViewModel built from the given NewsModel and
 * fixing the navigation title to localized academic news text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Models;
using WelviVan.Views.MainApp.Base;
using WelviVan.ViewModels.Dashboard;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsInfoView : BaseContentPage
    {
        public NewsInfoView(NewsModel newsModel)
        {
            InitializeComponent();

            BindingContext = new NewsInfoViewModel(newsModel);
        }


        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // Whatever title the caller passes is overwritten here.
            title = WelviVan.Resources.AppResources.AcademicNews;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
