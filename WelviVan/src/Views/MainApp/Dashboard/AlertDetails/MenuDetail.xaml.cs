/*
 * Shows the menu detail page for one event: the constructor wraps the event in a
 * MenuDetailViewModel, gives it this page's Navigation, and binds it, so ViewModel returns that
 * instance.
 */
using WelviVan.Models;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using WelviVan.Views.MainApp.Base;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuDetail : BaseContentPage
    {
        EventModel _eventModel;
        public MenuDetailViewModel ViewModel => BindingContext as MenuDetailViewModel;
        public MenuDetail(EventModel eventModel)
        {
            InitializeComponent();
            this._eventModel = eventModel;
            // The view model gets this page's Navigation object rather than creating its own.
            var vm = new MenuDetailViewModel(this._eventModel)
            {
                Navigation = Navigation
            };
            this.BindingContext = vm;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Ignores both arguments: student selection is always off and the title always comes
            // from the MenuDetail resource.
            base.ConfigureNavigationView(false, WelviVan.Resources.AppResources.MenuDetail);
        }
    }
}
