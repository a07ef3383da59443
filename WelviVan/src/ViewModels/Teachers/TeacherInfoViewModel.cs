/*
 * Shows one teacher's photo, name, email and class list. The constructor stores the selected
 * teacher and the full teacher list, then runs GetClassesList. That method fills the bound
 * properties and builds TeacherClassesList from the course entries of the list entry whose name
 * matches. IsClassList and NoIsClassList are set as opposites to switch between the class list and
 * an empty-state view. SendEmail hands its command parameter to the platform email feature.
 */
using System;
using WelviVan.Models;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;

namespace WelviVan.ViewModels.Teachers
{
    public class TeacherInfoViewModel : BaseViewModel
    {
        TeacherModel _TeacherModel = new TeacherModel();
        ObservableCollection<TeacherInfoModel> _TeacherClassesList = new ObservableCollection<TeacherInfoModel>();
        private ObservableCollection<TeacherModel> _teacherList;

        private ImageSource _TeacherImage;
        private string _TeacherName;
        private string _Email;
        private bool _NoIsClassList;
        private bool _IsClassList;
        private Command _sendEmailCommand;

        /// <summary>
        /// GetClassesList runs synchronously here, so the properties are populated before the
        /// constructor returns.
        /// </summary>
        public TeacherInfoViewModel(TeacherModel teacherModel, ObservableCollection<TeacherModel> TeacherList)
        {
            _TeacherModel = teacherModel;
            _teacherList = TeacherList;

            GetClassesList();
        }
        public ImageSource TeacherImage
        {
            get
            {
                return _TeacherImage;
            }
            set
            {
                SetProperty(ref _TeacherImage, value, "TeacherImage");
            }
        }

        public string TeacherName
        {
            get
            {
                return _TeacherName;
            }
            set
            {
                SetProperty(ref _TeacherName, value, "TeacherName");
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                SetProperty(ref _Email, value, "Email");
                // IsTeacherEmail is computed from Email, so its change notification is raised here
                // by hand.
                OnPropertyChanged("IsTeacherEmail");
            }
        }

        public bool IsTeacherEmail => !string.IsNullOrEmpty(Email);
        public ObservableCollection<TeacherInfoModel> TeacherClassesList
        {
            get
            {
                return _TeacherClassesList;
            }
            set
            {
                SetProperty(ref _TeacherClassesList, value, "TeacherClassesList");
            }
        }

        public bool NoIsClassList
        {
            get
            {
                return _NoIsClassList;
            }
            set
            {
                SetProperty(ref _NoIsClassList, value, "NoIsClassList");
            }
        }

        public bool IsClassList
        {
            get
            {
                return _IsClassList;
            }
            set
            {
                SetProperty(ref _IsClassList, value, "IsClassList");
            }
        }

        public void GetClassesList()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                var classInfos = new ObservableCollection<TeacherInfoModel>();
                // Falls back to the bundled NoPhoto.png image when the teacher has no image
                // source.
                TeacherImage = _TeacherModel.imageSource != null ? _TeacherModel.imageSource : ImageSource.FromFile("NoPhoto.png");

                TeacherName = _TeacherModel.TeacherName;
                Email = _TeacherModel.TeacherEmail;
                // The course entries are read from the first entry in the teacher list whose
                // TeacherName matches.
                TeacherModel teacherModel = _teacherList.FirstOrDefault(t => t.TeacherName == TeacherName);
                if (_TeacherModel.TeacherCourseInfo != null)
                {
                    // Ids run in course order starting at 0. For example, three courses get Ids 0,
                    // 1 and 2.
                    int id = 0;
                    foreach (var course in teacherModel.TeacherCourseInfo)
                    {
                        // Term and Period are upper-cased for display; CourseInfo and the student
                        // reference list are copied as given.
                        classInfos.Add(new TeacherInfoModel()
                        {
                            Id = id++,
                            Class = course.CourseInfo,
                            Sem = course.Term.ToUpper(),
                            StuRefNumList = course.StuRefNums,
                            Period = course.Period.ToUpper()
                        });
                    }
                }
                // An absent or empty course list leads to the no-classes state.
                if (classInfos.Count > 0)
                {
                    TeacherClassesList = classInfos;
                    IsClassList = true;
                    NoIsClassList = false;
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    IsClassList = false;
                    NoIsClassList = true;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // The finally block hides the loading dialog whether or not an exception occurred;
                // caught exceptions are otherwise ignored.
                UserDialogs.Instance.HideLoading();
            }
        }
        public void GetClassesListEx()
        {
            var classInfos = new ObservableCollection<TeacherInfoModel>();
            try
            {
                TeacherImage = _TeacherModel.imageSource;
                TeacherName = _TeacherModel.TeacherName;
                Email = _TeacherModel.TeacherEmail;
                if (classInfos.Count > 0)
                {
                    TeacherClassesList = classInfos;
                    IsClassList = true;
                    NoIsClassList = false;
                }
                else
                {
                    IsClassList = false;
                    NoIsClassList = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The parameter is the address string passed by the view. The command is created once and
        /// then reused.
        /// </summary>
        public ICommand SendEmail => _sendEmailCommand ?? (_sendEmailCommand = new Command<string>((x) =>
        {
            App.PhoneFeatureService.Email(x);
        }));
    }
}
