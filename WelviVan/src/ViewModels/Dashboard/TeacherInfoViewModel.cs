/*
 * Builds the class list for one teacher. The constructor runs GetClassesList, which copies the
 * teacher's picture, name and email into bindable properties and scans the shared App.TeachersList
 * for rows with that name. It expands those rows into student-course pairs and merges them into
 * TeacherInfoModel entries keyed by course name, period and term, each listing student reference
 * numbers. IsClassList and NoIsClassList then switch the page between the list and an empty state.
 */
using WelviVan.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard
{
    public class TeacherInfoViewModel : BaseViewModel
    {
        private ImageSource _TeacherImage;

        private string _TeacherName;

        /// <summary>
        /// The constructor replaces this with its argument, so the initial instance is only a
        /// default.
        /// </summary>
        TeacherData _TeacherModel = new TeacherData();
        string _Email = string.Empty;
        ObservableCollection<TeacherInfoModel> _TeacherClassesList = new ObservableCollection<TeacherInfoModel>();

        bool _NoIsClassList;
        bool _IsClassList;
        Command _sendEmailCommand;

        public TeacherInfoViewModel(TeacherData teacherModel)
        {
            _TeacherModel = teacherModel;
            GetClassesList();

            HasData = false;
        }

        #region PROPERTIES
        public ImageSource TeacherImage
        {
            get { return _TeacherImage; }
            set
            {
                _TeacherImage = value;
                OnPropertyChanged("TeacherImage");
            }
        }

        public string TeacherName
        {
            get { return _TeacherName; }
            set
            {
                _TeacherName = value;
                OnPropertyChanged("TeacherName");
            }
        }
        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                OnPropertyChanged("Email");
                OnPropertyChanged("IsTeacherEmail");
            }
        }

        /// <summary>
        /// Derived from Email, which is why the Email setter also raises a change notification
        /// under this name.
        /// </summary>
        public bool IsTeacherEmail
        {
            get { return !string.IsNullOrEmpty(Email); } 
        }

        public ObservableCollection<TeacherInfoModel> TeacherClassesList
        {
            get { return _TeacherClassesList; }
            set
            {
                _TeacherClassesList = value;
                OnPropertyChanged("TeacherClassesList");
            }
        }

        public bool NoIsClassList
        {
            get { return _NoIsClassList; }
            set { SetProperty(ref _NoIsClassList, value); }
        }

        public bool IsClassList
        {
            get { return _IsClassList; }
            set { SetProperty(ref _IsClassList, value); }
        }
        #endregion


        public void GetClassesList()
        {
            try
            {
                // The loading indicator stays up while the list is built, and the finally block
                // hides it on both the success path and the exception path.
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

                TeacherImage = _TeacherModel.imageSource;
                TeacherName = _TeacherModel.TeacherName;
                Email = _TeacherModel.TeacherEmail;

                // Teachers are matched by name only, so rows belonging to different teachers with
                // the same name are combined. Grouping by StuRefNum and flattening straight back
                // only places each student's rows next to each other. Every row then yields one
                // StudentCourseTeacher per course, and these are grouped by CourseInfo using that
                // type's equality. For example, students A and B who hold the same course form one
                // group with two entries.
                var groups = App.TeachersList.Where(t => t.TeacherName == TeacherName)
                    .GroupBy(t => t.StuRefNum)
                    .SelectMany(gs => gs)
                    .SelectMany(l => l.CourseInfo.Select(course => new StudentCourseTeacher
                    {
                      
                        StuRefNum = l.StuRefNum,
                        TeacherName=l.TeacherName,
                        CourseInfo=course
                    })).GroupBy(t => t.CourseInfo);

                var teacherList = new List<TeacherInfoModel>();
                foreach (var item in groups)
                {
                    // Term and Period are upper-cased here and in the lookup below, so their case
                    // is ignored while CourseName must match exactly. A null Term or Period throws
                    // and ends in the catch.
                    var teacherInfo = new TeacherInfoModel
                    {
                        Class = item.Key.CourseName,
                        Sem = item.Key.Term.ToUpper(),
                        Period = item.Key.Period.ToUpper(),
                        StuRefNumList = new List<StuRefNumModel>()
                    };
                    foreach (var studentCourse in item)
                    {


                       // Searches the entries built so far for the same course name, period and
                       // term. A match can come from an earlier group whose CourseInfo was not
                       // equal but had the same three values. For example, groups with student A
                       // and with student B that share name, period and term give one entry
                       // listing A and B.
                       var semeterPeriodWise = teacherList.FirstOrDefault(t =>t.Class == studentCourse.CourseInfo.CourseName 
                       && t.Period == studentCourse.CourseInfo.Period.ToUpper()
                       && t.Sem ==  studentCourse.CourseInfo.Term.ToUpper());

                        if (semeterPeriodWise != null)
                        {
                            semeterPeriodWise.StuRefNumList.Add(new StuRefNumModel( studentCourse.StuRefNum));
                            continue;
                        }
                        else
                        {
                            teacherInfo.StuRefNumList.Add(new StuRefNumModel(studentCourse.StuRefNum));
                            // The same teacherInfo instance is added once; after that, the next pass finds
                            // it through the lookup above and takes the other branch.
                            teacherList.Add(teacherInfo);
                        }
                    }
                    
                }

                TeacherClassesList = new ObservableCollection<TeacherInfoModel>(teacherList);

                HasData = TeacherClassesList.Any();
                
                    // After a successful run exactly one of the two flags is true. On an exception
                    // both keep their earlier values.
                    if (TeacherClassesList.Any())
                    {
                        IsClassList = true;
                        NoIsClassList = false;
                    }
                    else
                    {
                        IsClassList = false;
                        NoIsClassList = true;
                    }
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }
        public ICommand SendEmail
        {
            get
            {
                // Cached after the first read. The string bound in the view is passed unchanged to
                // App.PhoneFeatureService.Email.
                return _sendEmailCommand ?? (_sendEmailCommand = new Command<string>(x =>
                {
                    App.PhoneFeatureService.Email(x);
                }));
            }
        }
    }



}
