/*
 * Holds the state of the teacher search screen for one building: the result list, two flags that
 * switch between the empty-result view and the list, and navigation to a teacher's detail page on
 * selection. LoadSchoolInformationCommand makes sure building data is cached on App.
 * LoadTeachersCommand runs a search through GetTeachers, limited to Model's building number, and
 * replaces TeacherList with the result.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WelviVan.Helpers;
using System.Windows.Input;
using WelviVan.Views.MainApp.Teachers;
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Teachers
{
    public partial class TeachersViewModel : BaseViewModel
    {
        public BuildingDataCommon Model { get; internal set; }
        private ObservableCollection<TeacherModel> _TeacherList = new ObservableCollection<TeacherModel>();
        public ImageSource ImageSource = ImageSource.FromFile("search.png");

        /// <summary>
        /// buildingData may be null, in which case SchoolName is null. LoadTeachersAsync then
        /// cannot be used, because it reads Model.BuildingNum without a check.
        /// </summary>
        public TeachersViewModel(Page rootPage, BuildingDataCommon buildingData = null) : base(rootPage)
        {
            Model = buildingData;
            SchoolName = Model?.SchoolName;
            Navigation = rootPage.Navigation;
        }
        
        public INavigation Navigation { get; set; }

        TeacherModel _SelectedTeacher;
        public TeacherModel SelectedTeacher
        {
            get { return _SelectedTeacher; }
            set
            {
                _SelectedTeacher = value;
                OnPropertyChanged(nameof(SelectedTeacher));

                if (value == null)
                    return;

                // The detail page gets both the chosen teacher and the current result list.
                Navigation.PushAsync(new TeacherInfoView(value, TeacherList));
                // Setting null re-enters this setter, which raises the change and returns early,
                // so the bound selection is cleared after each push.
                SelectedTeacher = null;
            }
        }

        public ObservableCollection<TeacherModel> TeacherList
        {
            get { return _TeacherList; }
            set
            {
                _TeacherList = value;
                OnPropertyChanged(nameof(TeacherList));
            }
        }
        
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // SchoolName is also announced because its display depends on IsSelected.
                OnPropertyChanged(nameof(SchoolName));
            }
        }
        
        private bool _isBuildingDataLoaded;
        public bool IsBuildingDataLoaded
        {
            get => _isBuildingDataLoaded;
            set
            {
                _isBuildingDataLoaded = value;
                OnPropertyChanged(nameof(IsBuildingDataLoaded));
            }
        }

        bool _hasTeachersData;
        public bool HasTeachersData
        {
            get => _hasTeachersData;
            set
            {
                SetProperty(ref _hasTeachersData, value);
            }
        }

        bool _hasTeachersDataList;
        public bool HasTeachersDataList
        {
            get => _hasTeachersDataList;
            set
            {
                SetProperty(ref _hasTeachersDataList, value);
            }
        }

        Command _loadSchoolInformationCommand;
        public ICommand LoadSchoolInformationCommand => _loadSchoolInformationCommand ?? (_loadSchoolInformationCommand = new Command(async () =>
        {
            // Building data is fetched only while App.BuildingData is unset; later runs reuse the
            // cached value.
            if (App.BuildingData == null)
                App.BuildingData = await BuildingCommon.GetBuildingData();

            // Stays false when the fetch returns null, and the next run then tries again.
            IsBuildingDataLoaded = App.BuildingData != null;
        }));

        Command<string> _loadTeachersCommand;
        public ICommand LoadTeachersCommand => _loadTeachersCommand ?? (_loadTeachersCommand = new Command<string>(async (x) =>
        {
            await LoadTeachersAsync(x);
        }));

        async Task LoadTeachersAsync(string searchText)
        {
            // GetTeachers returns an empty array on any failure or while busy, so TeacherList is
            // replaced even when nothing was found.
            var teacherItems = await GetTeachers(searchText, Model.BuildingNum.ToString());

            TeacherList = new ObservableCollection<TeacherModel>(teacherItems);

            // After each load exactly one flag is true: HasTeachersDataList when at least one
            // teacher came back, HasTeachersData when none did.
            if (TeacherList.Count >= 1)
            {
                HasTeachersData = false;
                HasTeachersDataList = true;
            }
            else
            {
                HasTeachersData = true;
                HasTeachersDataList = false;
            }
        }
    }
}
