/*
 * A content view whose constructor only loads its layout, compiled ahead of time from the paired
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WelviVan.Views.MainApp.Base;

namespace WelviVan.CustomControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoDataView : BaseContentView
    {
        public NoDataView()
        {
            // Builds the child elements declared in the XAML; without this call the view has no
            // content.
            InitializeComponent();
        }
    }
}
