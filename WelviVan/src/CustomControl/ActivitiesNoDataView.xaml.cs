/*
 * Content view whose layout comes entirely from its XAML, compiled at build time.
 */
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.CustomControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesNoDataView : BaseContentView
    {
        public ActivitiesNoDataView()
        {
            // Elements declared in the markup exist only after this call.
            InitializeComponent();
        }
    }
}
