/*
 * Shows a compiled-XAML view whose bindings read from a school calendar view model supplied by the
 * caller.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Helpers;
using WelviVan.ViewModels.SchoolCalender;

namespace WelviVan.Views.MainApp.SchoolCalender
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolCalDocView : Base.BaseContentView
    {
        public SchoolCalDocView(SchoolCalenderViewModel vm)
        {
            InitializeComponent();
            // The view uses the passed instance rather than creating its own view model.
            BindingContext = vm;
        }
    }
}
