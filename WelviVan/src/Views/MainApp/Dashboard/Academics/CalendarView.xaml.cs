/*
 * Content view that loads its XAML layout when constructed and keeps the base parent-set behavior
 * unchanged.
 */
using System.Runtime.CompilerServices;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard.Academics
{
	public partial class CalendarView : ContentView
	{
        public CalendarView ()
		{
			// Builds the XAML-declared controls, so it must run before anything uses them.
			InitializeComponent ();
		}

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }
    }
}
