/*
 * Shows App.BuildingData as a selectable list and reports the chosen index back to the caller.
 * Load builds Items from the cached building data and marks the entry at the index given to the
 * constructor. DismissCommand finds the first item with IsSelected set, passes its index to the
 * completion action and pops the modal page. The parameterless constructor leaves both the
 * callback and Page unset.
 */
using WelviVan.Models;
using WelviVan.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels
{
    public class SchoolSelectionViewModel : BaseViewModel
    {
        private int _currentSelection;
        private Command _loadCommand = null;
        private Action<int> _completionAction = null;
        private ObservableCollection<SchoolItemModel> _items = null;

        public SchoolSelectionViewModel() : base()
        {

        }

        /// <summary>
        /// currentSelection is the zero-based position in App.BuildingData to preselect.
        /// </summary>
        public SchoolSelectionViewModel(Page page, Action<int> action, int currentSelection) : base(page)
        {
            _completionAction = action;
            _currentSelection = currentSelection;
        }

        #region Commands
        public ICommand Load
        {
            get
            {
                if (_loadCommand == null)
                {
                    _loadCommand = new Command(async () => await LoadData());
                }

                return _loadCommand;
            }
        }

        public ICommand DismissCommand
        {
            get
            {
                // A new Command is built each time this getter is read.
                return new Command(() => DismissInternal());
            }
        }

        #endregion

        public ObservableCollection<SchoolItemModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }

        private void DismissInternal()
        {
            // With no item selected, selectedItem is null and IndexOf returns -1, which is the
            // value the callback receives.
            var selectedItem = Items.FirstOrDefault(t => t.IsSelected);
            var currentSelected = Items.IndexOf(selectedItem);

           
            // The callback runs before the modal pop is started.
            _completionAction?.Invoke(currentSelected);

            Page.Navigation.PopModalAsync();
        }

        private async Task LoadData()
        {
            try
            {
                // A call made while a load is running returns without rebuilding Items.
                if (IsBusy)
                {
                    await Task.CompletedTask;
                    return;
                }
                else
                {
                    IsBusy = true;
                }

                // One SchoolItemModel is built per building entry, in the same order, so list
                // indexes match positions in App.BuildingData.
                var items = App.BuildingData.Select(t =>
                {
                    return new SchoolItemModel(t);
                });

                Items = new ObservableCollection<SchoolItemModel>(items);
                // If _currentSelection is past the end, ElementAtOrDefault yields null, the
                // assignment throws and the catch logs it. Items has already been replaced by that
                // point.
                Items.ElementAtOrDefault(_currentSelection).IsSelected = true;

                IsBusy = false;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                // The finally block clears IsBusy on every path, including after an exception.
                IsBusy = false;
            }
        }
    }
}
