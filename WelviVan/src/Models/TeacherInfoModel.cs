/*
 * Plain data holders for teacher and class information. TeacherModel adds computed views:
 * imageSource decodes the Base64 TeacherPhoto or falls back to a bundled placeholder, and two
 * properties reshape the newline-separated CourseInfo text. The constructor creates two lists,
 * while BindableTeacherCourseInfo and TeacherInfoModel.StuRefNumList start null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace WelviVan.Models
{
    public class TeacherInfoModel
    {
        public int Id { get; set; }
        public string Class { get; set; }
        public string Sem { get; set; }
        public string Period { get; set; }
        public string StudentImage { get; set; }
        public List<StuRefNumModel> StuRefNumList { get; set; }
    }
    public class TeacherModel
    {
        public int ID { get; set; }
        public string TeacherName { get; set; }
        public string Subject { get; set; }
        public string StudentImage { get; set; }
        public string TeacherImage { get; set; }
        public string StuRefNum { get; set; }
        public string CourseInfo { get; set; }
        /// <summary>
        /// Initialized at declaration, so callers can add to it without a null check.
        /// </summary>
        public List<StuRefNumModel> StuRefNumModels { get; set; } = new List<StuRefNumModel>();
        public string TeacherEmail { get; set; }
        public string TeacherPhoto { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public ImageSource imageSource
        {
            get
            {
                if (string.IsNullOrEmpty(TeacherPhoto))
                {
                    return ImageSource.FromFile("NoPhoto.png");
                }
                else
                {
                    // Decoding happens only when the stream is requested, and again on each
                    // request, so invalid Base64 throws a FormatException then rather than when
                    // the property is read.
                    return ImageSource.FromStream(() =>
                    {
                        byte[] imageData = Convert.FromBase64String(TeacherPhoto);
                        return new System.IO.MemoryStream(imageData);
                    });
                }
            }
        }
        public string UpdatedCourseInfo
        {
            get
            {
                if (!string.IsNullOrEmpty(CourseInfo))
                {
                    // Each \n becomes the XML character reference &#x0a;: "a\nb" gives "a&#x0a;b".
                    // A null or empty CourseInfo gives "".
                    return CourseInfo.Replace("\n", "&#x0a;");
                }
                return "";
            }
        }
        public List<string> UpdatedCourseInfoList
        {
            get
            {
                if (!string.IsNullOrEmpty(CourseInfo))
                {
                    // Splits on '\n' only: "a\nb\n" gives "a", "b", "", and "\r\n" endings leave a
                    // trailing "\r" on each part.
                    return CourseInfo.Split('\n').ToList();
                }
                // Returns null for null or empty CourseInfo, whereas UpdatedCourseInfo returns "".
                return null;
            }
        }
        public List<TeacherCourseInfoModel> TeacherCourseInfo { get; set; }
        public List<string> stuImageSource { get; set; }
        public List<TeacherCourseInfoModel> BindableTeacherCourseInfo { get; set; }
        public string Subject1 { get; set; }
        public string Subject2 { get; set; }

        /// <summary>
        /// Only these two lists are created here; BindableTeacherCourseInfo stays null until
        /// assigned.
        /// </summary>
        public TeacherModel()
        {
            TeacherCourseInfo = new List<TeacherCourseInfoModel>();
            stuImageSource = new List<string>();
        }
    }
}
