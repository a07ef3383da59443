/*
 * Displays a student's lunch details: the XAML layout, including a web view, binds to the
 * StudentLunchInfoViewModel passed in, and attaching the view to a parent triggers a size
 * allocation.
 */
using WelviVan.ViewModels.Lunch;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Lunch
{
    public partial class LunchDetailView : BaseContentView
    {
        public LunchDetailView(StudentLunchInfoViewModel model)
        {
            // This must run first, because it creates the XAML-named elements such as webView that
            // the lines below use.
            InitializeComponent();

            BindingContext = model;

            webView.Navigating += (sender, e) =>
            {
            };
            webView.Navigated += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// Runs each time the parent changes, so the size allocation below repeats on every
        /// re-parenting.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            SizeChanged += (sender, e) =>
            {
            };
            // redraw
            OnSizeAllocated(0, 0);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }
    }
}
