/*
 * Course entry for a teacher, holding term, period, the course text and its shortened form, linked
 * to student reference numbers wrapped in StuRefNumModel objects.
 */
using System.Collections.Generic;

namespace WelviVan.Models
{
  public class TeacherCourseInfoModel
  {
    public TeacherCourseInfoModel()
    {
      StuRefNums = new List<StuRefNumModel>();
    }
    public string Term { get; set; }
    public string Period { get; set; }
    public string CourseInfo { get; set; }
    public string CourseInfoTruncated { get; set; }
    public List<StuRefNumModel> StuRefNums { get; set; }

  }

  public class StuRefNumModel
  {
    /// <summary>
    /// Chains to the parameterless constructor before storing the number.
    /// </summary>
    public StuRefNumModel(string refNum) : this()
    {
      StuRefNum = refNum;
    }

    public StuRefNumModel()
    {
    }

    public string StuRefNum { get; set; }
  }


}
