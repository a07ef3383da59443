using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    /// <summary>
    /// One row of the attendance list, bound to an AttendanceModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceViewTemplate : ContentView
    {
        public AttendanceViewTemplate()
        {
            InitializeComponent();
        }
    }
}
