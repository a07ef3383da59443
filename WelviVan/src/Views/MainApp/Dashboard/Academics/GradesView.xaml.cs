/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.Academics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesView : ContentView
    {
        public GradesView()
        {
            // Creates the XAML-declared child controls, which don't exist until this runs.
            InitializeComponent();
        }
    }
}
