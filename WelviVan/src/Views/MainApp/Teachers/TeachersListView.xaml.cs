/*
 * Shows a teachers list whose view model is built by the data-taking constructor. That constructor
 * mirrors the model's IsBusy changes into a loading dialog, then starts loading teachers. Both
 * list handlers clear the selection, so tapped rows do not stay highlighted.
 */
using Xamarin.Forms;
using WelviVan.ViewModels.Teachers;
using Acr.UserDialogs;

namespace WelviVan.Views.MainApp.Teachers
{
    public partial class TeachersListView : ContentView
    {
        //--------------On Start-------------//
        public TeachersListView()
        {
            InitializeComponent();
        }

        public TeachersViewModel CurrentViewModel
        {
            get { return this.BindingContext as TeachersViewModel; }
        }

        public TeachersListView(Page parentPage, Models.BuildingDataCommon data)
            : this()
        {
            // The view model is set first because CurrentViewModel reads it back from
            // BindingContext.
            this.BindingContext = new TeachersViewModel(parentPage, data);

            // Subscribing before the load command runs lets the first IsBusy change show the
            // loading dialog.
            CurrentViewModel.PropertyChanged += (sender, e) =>
            {
                // The name is compared as a plain string, so it must match the view model's
                // property name exactly.
                if (e.PropertyName == "IsBusy")
                {

                    if (CurrentViewModel.IsBusy)
                    {
                        UserDialogs.Instance.ShowLoading(null, null);
                    }

                    if (!CurrentViewModel.IsBusy)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
            };

            CurrentViewModel?.LoadTeachersCommand.Execute(null);
        }

        void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps without an item leave the selection as it is.
            if (e.Item == null)
            {
                return;
            }
            var tappedList = sender as ListView;
            if (tappedList != null)
            {
                tappedList.SelectedItem = null;
            }
        }
    }
}
