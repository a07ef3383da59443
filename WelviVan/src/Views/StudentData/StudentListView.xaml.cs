/*
 * Shows a multi-select student list bound to a view model the page creates itself. On appearing it
 * subscribes to selection and view-model property changes and runs Load. On disappearing it
 * unsubscribes and clears the selection. Selection changes are copied into each item's IsSelected
 * flag, and when loading ends the control's selection is rebuilt from those flags.
 */
using System.Linq;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.ViewModels.Students;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace WelviVan.Views.StudentData
{
    public partial class StudentListView : Views.MainApp.Base.BaseContentPage
    {
        /// <summary>
        /// Null when BindingContext is not a StudentListViewModel.
        /// </summary>
        StudentListViewModel CurrentViewModel => BindingContext as StudentListViewModel;

        public StudentListView()
        {
            InitializeComponent();
            BindingContext = new ViewModels.Students.StudentListViewModel(this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Attached here and detached in OnDisappearing, so each appearance adds one
            // subscription.
            studentListView.SelectionChanged += StudentListView_SelectionChanged;
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            CurrentViewModel?.Load.Execute(null);
        }

        void StudentListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var previous = e.PreviousSelection;
            var current = e.CurrentSelection;
            // Only items whose membership differs between previous and current selection change;
            // selecting a third item leaves the first two flags untouched.
            foreach (var iter in CurrentViewModel.Items)
            {
                if (previous.Contains(iter) && !current.Contains(iter))
                    iter.IsSelected = false;
                if (!previous.Contains(iter) && current.Contains(iter))
                    iter.IsSelected = true;
            }
        }

        void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentViewModel.IsBusy))
            {
                if (CurrentViewModel.IsBusy) UserDialogs.Instance.ShowLoading();
                if (!CurrentViewModel.IsBusy)
                {
                    UserDialogs.Instance.HideLoading();
                    // Restores the control's selection from IsSelected once loading ends, so items
                    // marked before a reload show as selected again.
                    studentListView.SelectedItems = CurrentViewModel.Items.Where((t) => t.IsSelected).ToObservableCollection<object>();
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CurrentViewModel.PropertyChanged -= CurrentViewModel_PropertyChanged;
            studentListView.SelectionChanged -= StudentListView_SelectionChanged;
            // Runs after the selection handler is removed, so the items' IsSelected flags survive
            // this clearing.
            studentListView.SelectedItems = null;
        }

        protected void Button_Clicked(object sender, System.EventArgs e)
        {
            CurrentViewModel.DismissCommand.Execute(null);
        }
    }
}
