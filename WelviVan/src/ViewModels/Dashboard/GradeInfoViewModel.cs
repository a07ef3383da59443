/*
 * Shows the grade list carried by an UpdateGPADataModel and opens a progress page for the chosen
 * grade. The constructor replaces the initial empty collection with the model's own gradeList, so
 * the list shown is that same collection. Navigation must be set before a grade is selected.
 */
using Xamarin.Forms;
using WelviVan.Models;
using WelviVan.Views.MainApp.Dashboard;
using System.Collections.ObjectModel;

namespace WelviVan.ViewModels.Dashboard
{
    public class GradeInfoViewModel : BaseViewModel
    {

    public INavigation Navigation { get; set; }
    
        private ObservableCollection<GradesModel> _gradeList = new ObservableCollection<GradesModel>();

        private UpdateGPADataModel _UpdateGPADataModel;
        public UpdateGPADataModel UpdateGPADataModel
        {
            get => _UpdateGPADataModel;
            set {
                _UpdateGPADataModel = value;
                OnPropertyChanged(nameof(UpdateGPADataModel));
            }
        }


        private GradesModel _SelectedGradeList;
        public GradesModel SelectedGradeList
        {
            get => _SelectedGradeList;
            set
            {
                _SelectedGradeList = value;
                // A null selection returns without a notification. A non-null one pushes
                // GradeProgressInfoView without awaiting it, then sets the selection to null. The
                // notification below therefore runs with the field already null, so the bound list
                // shows no selection.
                if (value == null)
                    return;

                Navigation.PushAsync(new GradeProgressInfoView(value));
                SelectedGradeList = null;
                OnPropertyChanged(nameof(SelectedGradeList));
            }
        }

        public GradeInfoViewModel(UpdateGPADataModel updateGPADataModel)
        {
            // Clears only the collection created by the field initializer. The next lines read
            // updateGPADataModel without a null check, so a null argument throws here in the
            // constructor.
            GradeList.Clear();
            UpdateGPADataModel = updateGPADataModel;
            GradeList = updateGPADataModel.gradeList;

        }

        public ObservableCollection<GradesModel> GradeList
        {
            get => _gradeList;
            set
            {
                _gradeList = value;
                OnPropertyChanged(nameof(GradeList));
            }
        }

    }
}
