/*
 * Displays a lunch menu bound to a caller-supplied MenuContainerViewModel, and clears the links
 * list's selection after each pick.
 */
using WelviVan.ViewModels.LunchMenu;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.LunchMenu
{
    public partial class MenuView : ContentView
    {
        public MenuView(MenuContainerViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }

        void MenuLinksList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Clearing the selection leaves no row highlighted, so tapping the same item again
            // raises ItemSelected again.
            MenuLinksList.SelectedItem = null;
        }
    }
}
