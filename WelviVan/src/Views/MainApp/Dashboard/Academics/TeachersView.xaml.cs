/*
 * Code-behind for an academics dashboard view whose whole layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.Academics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeachersView : ContentView
    {
        public TeachersView()
        {
            InitializeComponent();
        }
    }
}
