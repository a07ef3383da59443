/*
 * Shows the lunch list: the page creates its own LunchViewModel and, each time it appears, gives
 * it the page's navigation and awaits loading the list.
 */
using System;
using WelviVan.Resources;
using WelviVan.ViewModels.Lunch;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Lunch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LunchView : BaseContentPage
    {
        public LunchViewModel CurrentViewModel => BindingContext as LunchViewModel;

        public LunchView()
        {
            InitializeComponent();
            BindingContext = new LunchViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentViewModel != null)
            {
                CurrentViewModel.Navigation = Navigation;
                await CurrentViewModel.GetLunchList();
            }
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Both arguments are ignored, so the bar always shows the meal-balance title with
            // student selection off, whatever the caller passes.
            base.ConfigureNavigationView(false, AppResources.MealBalance);
        }
    }
}
