/*
 * Builds a compiled XAML view and binds it to the SchoolBellScheduleViewModel its creator
 * supplies.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Models;

using WelviVan.ViewModels.SchoolBellSchedule;
using WelviVan.Views.MainApp.Base;
using Xamarin.Essentials;

namespace WelviVan.Views.MainApp.SchoolBellSchedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolBellDocView : BaseContentView
    {
        public SchoolBellDocView(SchoolBellScheduleViewModel vm)
        {

            InitializeComponent();
             
	
		// Children created by InitializeComponent inherit this binding context, so their XAML
		// bindings read from this view model.
		this.BindingContext = vm;
        }

       
		
		
    }
}
