/*
 * Builds a tabbed lunch-menu page with one tab per menu name from its view model, rebuilding them
 * each time the page appears. For each name it creates a fresh view model and MenuView, awaits
 * loading that model's data, then adds a tab with an orange-templated header.
 */
using System;
using WelviVan.Resources;
using WelviVan.ViewModels.LunchMenu;
using WelviVan.Views.MainApp.Base;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.LunchMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuViewContainer : BaseContentPage
    {
        protected MenuContainerViewModel CurrentViewModel => BindingContext as MenuContainerViewModel;

        public MenuViewContainer()
        {
            InitializeComponent();
            // This instance only supplies the list of tab names; each tab gets its own model
            // below.
            this.BindingContext = new MenuContainerViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentViewModel != null)
            {
                await this.SetupView();
            }
        }
        
        async System.Threading.Tasks.Task SetupView()
        {
            // Clearing first stops repeated appearances from piling up duplicate tabs.
            if (this.tabbedView.Items.Count > 0)
            {
                this.tabbedView.Items.Clear();
            }

            foreach (string menu in CurrentViewModel.MenuItems)
            {
                MenuContainerViewModel model = new MenuContainerViewModel();
                MenuView page = new MenuView(model);

                if (model != null)
                {
                    // Awaited inside the loop, so tabs load one after another; any name other than
                    // "BREAKFAST" passes false.
                    await model.LoadMenuData(menu == "BREAKFAST");
                }

                TabViewItem vi = new TabViewItem
                {
                    Content = page,
                    BindingContext = page.BindingContext
                };

                TabViewHeaderItem headerItem = new TabViewHeaderItem
                {
                    Text = menu,
                    ControlTemplate = Application.Current.Resources["orangeControlTemplate"] as ControlTemplate,
                    HeightRequest = 52
                };
                
                vi.Header = headerItem;
                vi.HeaderText = menu;
                this.tabbedView.Items.Add(vi);                
            }
        }
        
        public override void ConfigureNavigationView(bool allowStudentSelection, string title = "")
        {
            // Both arguments are ignored, so student selection is always off and the title is
            // always the menu resource.
            base.ConfigureNavigationView(false, AppResources.Menu);
        }
    }
}
