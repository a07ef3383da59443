/*
 * Lists the parent's students as selectable items and writes the checked ones back to
 * App.SelectedStudents when the page is dismissed. Load builds Items from App.pStudentsOfParent
 * and pre-checks students already in App.SelectedStudents, so reopening the list shows the earlier
 * choice. DismissCommand saves the selection and then pops the modal page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;
using WelviVan.Models;

namespace WelviVan.ViewModels.Students
{
    public class StudentListViewModel : BaseViewModel
    {
        private Command _loadCommand;

        private ObservableCollection<StudentItemModel> _items;
        
        public StudentListViewModel()
        {
        }

        public StudentListViewModel(Xamarin.Forms.Page page)
            : base(page)
        {
        }

        /// <summary>
        /// The command is created once and cached, unlike DismissCommand, which builds a new
        /// Command on every get.
        /// </summary>
        public ICommand Load => _loadCommand ?? (_loadCommand = new Command(async () => await LoadData()));
        
        public ICommand DismissCommand => new Command(() => DismissInternal());

        public ObservableCollection<StudentItemModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
       
        private void UpdateSelection()
        {
            // Replaces App.SelectedStudents with the models of all checked items, in list order,
            // so unchecking an item drops it from the shared selection.
            App.SelectedStudents = _items.Where(t => t.IsSelected)?.Select(y => y.Model)?.ToArray();
        }
        
        private void DismissInternal()
        {
            UpdateSelection();
            // The pop is started but not awaited, so the selection is already saved before
            // navigation finishes.
            Page.Navigation.PopModalAsync();
        }

        private async Task LoadData()
        {
            try
            {
                // A load that starts while another is running returns at once, leaving Items
                // unchanged.
                if (IsBusy)
                {
                    await Task.CompletedTask;
                    return;
                }

                if (!IsBusy)
                {
                    IsBusy = true;
                }

                // Select is lazy; the ObservableCollection constructor below runs it and builds
                // each item with its IsSelected state.
                var source = App.pStudentsOfParent.Select(t => new StudentItemModel(t)
                {
                    IsSelected = App.SelectedStudents.Contains(t),
                });

                Items = new ObservableCollection<StudentItemModel>(source);
                IsBusy = false;
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so a failed load keeps the previous Items, and
                // finally still clears IsBusy.
                System.Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
