/*
 * Code-behind for a content view laid out by compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.SchoolSelection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SchoolSelectionItem : ContentView
    {
        public SchoolSelectionItem()
        {
            // Loads the XAML-declared layout into this view.
            InitializeComponent();
        }
    }
}
