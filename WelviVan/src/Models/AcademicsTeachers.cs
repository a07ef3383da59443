/*
 * Data shapes for teacher and course records. AcademicsTeacherModel wraps a status code and a list
 * of TeacherData entries. Each entry carries course entries, student reference numbers and an
 * optional base64 photo, which imageSource turns into a displayable image.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelviVan.Models
{
  public class CourseInfo
  {
    public string CourseName { get; set; }
    public string Term { get; set; }
    public string Period { get; set; }
  }

  public class StudentCourseTeacher
  {
    public string TeacherName { get; set; }
    public CourseInfo CourseInfo { get; set; }
    public string StuRefNum { get; set; }
  }

  public class CourseStudentInfo
  {
    public CourseInfo CourseInfo { get; set; }
    public List<StuRefNumModel> StuRefNumModels { get; set; }
  }

  public class TeacherData
  {
    /// <summary>
    /// Both lists start empty so callers can add to them without a null check.
    /// </summary>
    public TeacherData()
    {
      StuRefNumModels = new List<StuRefNumModel>();
      CourseInfo = new List<CourseInfo>();
    }
    public string StuRefNum { get; set; }
    public List<CourseInfo> CourseInfo { get; set; }
    public string TeacherPhoto { get; set; }
    public string TeacherName { get; set; }
    public string TeacherEmail { get; set; }
    public string Subject1 { get; set; }
    public string Subject2 { get; set; }
    public List<StuRefNumModel> StuRefNumModels { get; set; }
    public ImageSource imageSource
    {
      get
      {
        // A null or empty TeacherPhoto falls back to the bundled placeholder file. Otherwise the
        // base64 text is decoded inside the stream factory, so malformed text throws
        // FormatException when the image loads, not when the property is set.
        return string.IsNullOrEmpty(TeacherPhoto) ?
          ImageSource.FromFile("NoPhoto.png") :
          ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(TeacherPhoto)));
      }
    }
  }
  public class AcademicsTeacherModel
  {
    public string statusCode { get; set; }
    public List<TeacherData> TeacherData { get; set; }
  }
}
