/*
 * Builds a menu page bound to its own MenuViewModel and, when a list entry is picked, waits for
 * the view model to navigate to that menu item before clearing the selection so the same entry can
 * be picked again.
 */
using System;
using WelviVan.Models;
using WelviVan.ViewModels.MainApp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewMenuPage : Base.BaseContentPage
    {
        ViewCell lastCell;

        private MenuViewModel CurrentViewModel => BindingContext as MenuViewModel;

        public NewMenuPage()
        {
            InitializeComponent();
            BindingContext = new MenuViewModel(this);
        }

        internal async void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null item, which
            // this check ignores.
            if (e.SelectedItem != null)
            {
                var item = e.SelectedItem as MenuModel;

                await CurrentViewModel.NavigateMenu(item);

                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
