/*
 * Content view whose layout is declared in paired XAML markup, which the constructor loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.CustomControl;

namespace WelviVan.Views.MainApp.Dashboard
{
    public partial class DashboardCardViewTemplate : ContentView
    {
        public DashboardCardViewTemplate()
        {
            // Builds the children declared in XAML; without this call the view shows nothing.
            InitializeComponent();
        }
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
