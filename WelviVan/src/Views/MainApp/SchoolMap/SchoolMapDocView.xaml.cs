/*
 * Builds a compiled-XAML content view whose bindings are fed by the school map view model the
 * caller supplies.
 */
using WelviVan.ViewModels.SchoolMap;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.SchoolMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolMapDocView : BaseContentView
    {
        public SchoolMapDocView(SchoolMapViewModel vm)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML-created controls already exist when
            // they inherit this binding context.
            BindingContext = vm;
        }
    }
}
