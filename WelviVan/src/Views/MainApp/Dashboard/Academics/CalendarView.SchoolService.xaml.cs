/*
 * Loads the calendar view's compiled XAML layout, then creates one school service per view
 * instance and keeps it in a field.
 */
using CarouselView.FormsPlugin.Abstractions;
using WelviVan.DependencyServices.DBDataManager;
using Acr.UserDialogs;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

using WelviVan.Services.SchoolApp;
using WelviVan.ViewModels;
namespace WelviVan.Views.MainApp.Dashboard.Academics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarView : ContentView
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so each CalendarView keeps its own
        /// instance.
        /// </summary>
        SchoolService schoolService;
        public CalendarView()
        {
            // Runs first so the XAML-defined controls exist before any later setup.
            InitializeComponent();
            schoolService = new SchoolService();
        }
    }
}
