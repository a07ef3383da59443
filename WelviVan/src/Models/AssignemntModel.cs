using System;
using System.Collections.Generic;

namespace WelviVan.Models
{
    /// <summary>
    /// One class assignment (LoadStudentAssignments). StuRefNumModels lists every child the same
    /// assignment was merged for.
    /// </summary>
    public class AssignemntModel
    {
        public string StuRefNum { get; set; }
        public string CourseInfo { get; set; } // This is the SchdlMatrRectn, but there is no more SchdlMatrRectn data (Curric,Grd,CrsePrefx,CrseNum,CrseTitle,SchdlSectNum ), returned in the SP, so we need just this
        public string TeacherName { get; set; }
        public string TeacherEmail { get; set; }
        public string AssignmentName { get; set; }
        public string AssignmentPoints { get; set; }
        /// <summary>
        /// Newtonsoft converts the date text from the JSON into a DateTime. A value it cannot
        /// parse makes deserialization throw.
        /// </summary>
        public DateTime AssignmentDate { get; set; }
        public string ScoreDisplay { get; set; }
        public string ScoreNote { get; set; }
        public List<StuRefNumModel> StuRefNumModels { get; set; } = new List<StuRefNumModel>();
        public bool IsScoreDisplay => !string.IsNullOrEmpty(ScoreDisplay);
    }
}
