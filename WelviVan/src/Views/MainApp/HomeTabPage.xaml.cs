/*
 * Keeps the tabbed page's title in step with the selected tab. On each tab switch, it pops the
 * newly selected tab's navigation stack back to its root page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Views.MainApp.Dashboard;
using Xamarin.Forms.Internals;
using WelviVan.Models;
using WelviVan.ViewModels;

namespace WelviVan.Views.MainApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabPage : TabbedPage
    {
        public HomeTabPage()
        {
            InitializeComponent();
            Title = CurrentPage?.Title;
            CurrentPageChanged += CurrentPageHasChanged;
        }

        /// <summary>
        /// Requires every tab to be a NavigationPage. The title is copied only after the pop has
        /// finished.
        /// </summary>
        async void CurrentPageHasChanged(object sender, EventArgs e)
        {
            var _index = Children.IndexOf(CurrentPage);
            var navpage = CurrentPage as NavigationPage;

            var _navigationPage = navpage.Navigation;
            if (navpage.CurrentPage != navpage.RootPage)
            {
                await navpage.PopToRootAsync();
            }
            Title = CurrentPage?.Title;
        }
    }
}
