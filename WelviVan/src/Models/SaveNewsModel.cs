using System;

namespace WelviVan.Models
{
    /// <summary>
    /// A class news item the user has read, kept in the local News.db table.
    /// </summary>
    public class SaveNewsModel
    {
        public string StuRefNum { get; set; }
        public string CourseInfo { get; set; }
        public string TeacherName { get; set; }
        public string TeacherEmail { get; set; }
        public string ClassNews { get; set; }
        public DateTime PublishDate { get; set; }
        public bool IsRead { get; set; }
    }
}
