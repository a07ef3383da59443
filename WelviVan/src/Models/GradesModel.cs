using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace WelviVan.Models
{
    /// <summary>
    /// One course grade of a term (LoadStudentProgressGrades); Sem is the term's description.
    /// </summary>
    public class GradesModel
    {
        public string CourseInfo { get; set; } // This is the SchdlMatrRectn, but there is no more SchdlMatrRectn data (Curric,Grd,CrsePrefx,CrseNum,CrseTitle,SchdlSectNum ), returned in the SP, so we need just this
        public string TeacherName { get; set; }
        public string TeacherEmail { get; set; }
        public string PresentGrade { get; set; }
        public string PresentPercentage { get; set; }
        public string reportHTML { get; set; }
        public string Icon { get; set; } // this is to fill the list ImageSource part
        public string Sem { get; set; }
        public string PublishDate { get; set; }
        public bool IsPublishDate => !string.IsNullOrEmpty(PublishDate);
        public Thickness IsMargin => IsPublishDate ? new Thickness(0, 16, 0, 0) : new Thickness(0);
    }

    /// <summary>
    /// termGPA arrives as a string, and LoadStudentTermGPA cuts off its last character.
    /// </summary>
    public class GPADataModel
    {
        public string statusCode { get; set; }
        public string termGPA { get; set; }
        public string CumGPA { get; set; }
        public string YearGPA { get; set; }
        public bool showTermGPA { get; set; }
        public bool showCumGPA { get; set; }
        public bool showYearGPA { get; set; }
    }

    /// <summary>
    /// GPA card of one child and term, with that term's grades.
    /// </summary>
    public class UpdateGPADataModel
    {
        public string Term { get; set; }
        public string Cumulative { get; set; }
        public string YearGPA { get; set; }
        public bool IsTerm { get; set; }
        public bool IsCum { get; set; }
        public bool IsYear { get; set; }
        public string name { get; set; }
        public ImageSource imageSource { get; set; }
        public string Sem { get; set; }
        public ObservableCollection<GradesModel> gradeList { get; set; }
    }
}
