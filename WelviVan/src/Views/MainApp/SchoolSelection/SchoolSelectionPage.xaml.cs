/*
 * Shows a selectable list of schools whose view model is built from a caller's page, an int
 * callback and the current selection index. On appearing, the page subscribes to list selection
 * and view-model property changes, then runs the view model's Load command. On disappearing, it
 * unsubscribes and clears the list's selection. Selection changes are mirrored into the items'
 * IsSelected flags and App.SelectedBuilding, and the end of loading pushes those flags back into
 * the list.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using WelviVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.SchoolSelection
{
    public partial class SchoolSelectionPage : Base.BaseContentPage
    {
        private ViewModels.SchoolSelectionViewModel CurrentViewModel => BindingContext as ViewModels.SchoolSelectionViewModel;

        public SchoolSelectionPage()
        {
            InitializeComponent();
        }

        public SchoolSelectionPage(Page page, Action<int> action, int currentSelection) : this()
        {
            this.BindingContext = new ViewModels.SchoolSelectionViewModel(page, action, currentSelection);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            schoolListView.SelectionChanged += StudentListView_SelectionChanged;
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            // Handlers are attached before Load runs so the IsBusy changes raised during loading
            // reach CurrentViewModel_PropertyChanged.
            CurrentViewModel?.Load.Execute(null);
        }

        private void StudentListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var previousSelection = e.PreviousSelection;
            var currentSelection = e.CurrentSelection;

            //Reset IsSelected
            foreach (var item in CurrentViewModel.Items)
            {
                item.IsSelected = false;
            }

            //Set selected to true
            foreach (var item in currentSelection)
            {
                (item as Models.SchoolItemModel).IsSelected = true;
                // If several items are selected, the index of the last one is kept, so with items
                // 1 and 3 selected it ends as 3.
                App.SelectedBuilding = CurrentViewModel.Items.IndexOf(item as Models.SchoolItemModel);
            }
        }

        private void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentViewModel.IsBusy))
            {
                if (CurrentViewModel.IsBusy)
                {
                    UserDialogs.Instance.ShowLoading();
                }

                if (!CurrentViewModel.IsBusy)
                {
                    UserDialogs.Instance.HideLoading();
                    // Setting SelectedItems raises SelectionChanged, so the handler re-derives
                    // IsSelected and App.SelectedBuilding from the restored selection.
                    schoolListView.SelectedItems = CurrentViewModel.Items.Where(t => t.IsSelected == true).ToObservableCollection<object>();
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CurrentViewModel.PropertyChanged -= CurrentViewModel_PropertyChanged;
            schoolListView.SelectionChanged -= StudentListView_SelectionChanged;
            // The handler is already detached, so clearing the selection leaves IsSelected flags
            // and App.SelectedBuilding unchanged.
            schoolListView.SelectedItems = null;
        }

        protected void Button_Clicked(object sender, EventArgs e)
        {
            CurrentViewModel.DismissCommand.Execute(null);
        }
    }
}
