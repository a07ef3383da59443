/*
 * Shows attendance records grouped by their Absences value in descending order, reloads them each
 * time the page appears, and opens a detail page for a selected record. The view model is created
 * in the constructor and given the page's Navigation before loading, which the selection handler
 * later uses to push the detail page.
 */
using System;
using Acr.UserDialogs;
using WelviVan.Models;
using WelviVan.ViewModels.Attendance;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.MainApp.Dashboard;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceView : BaseContentPage
    {
        public AttendanceViewModel viewModel { get => BindingContext as AttendanceViewModel; }
        public AttendanceView()
        {
            InitializeComponent();

            // Initialize the viewmodel
            this.BindingContext = new AttendanceViewModel();

            // Create grouping when it initialized
            var keyStringFirstLetter = new DelegateGroupDescriptor()
            {
                KeyExtractor = FirstLetterKeyExtractor,
                SortOrder = SortOrder.Descending
            };
            attendanceListView.GroupDescriptors.Add(keyStringFirstLetter);
        }

        /// <summary>
        /// Supplies the group key for each list item, so records with equal Absences share a group;
        /// items that are not AttendanceModel get a null key.
        /// </summary>
        private object FirstLetterKeyExtractor(object arg)
        {
            return (arg as AttendanceModel)?.Absences;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Ignores both arguments and always enables student selection with the attendance
            // title.
            base.ConfigureNavigationView(allowStudentSelection: true, title: WelviVan.Resources.AppResources.AttendanceHotline);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel != null)
            {
                UserDialogs.Instance.ShowLoading();
                // Must be set before the selection handler runs, because it pushes pages through
                // viewModel.Navigation.
                viewModel.Navigation = this.Navigation;
                await viewModel.GetAttendanceList();
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Only the first newly added item is used.
        /// </summary>
        private void listView_ItemSelected(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;            
            var absenceRecord = e.NewItems[0];

            // Unselect the cell
            var listView = sender as Telerik.XamarinForms.DataControls.RadListView;
            // Clears the selection so the row does not stay highlighted.
            listView.SelectedItem = null;

            if (absenceRecord != null)
            {
                viewModel.Navigation.PushAsync(new AbsenceInfoView(absenceRecord as AttendanceModel));
            }
        }
    }
}
