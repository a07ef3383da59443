using System;

namespace WelviVan.Models
{
    /// <summary>
    /// One absence of a child as the attendance list shows it (made from a StudentAttendance);
    /// Absences is the group the list puts it in.
    /// </summary>
    public class AttendanceModel
    {
        public string Absences { get; set; }
        public string Days { get; set; }
        public string Discription { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool isPending { get; set; }
        public string SubmitDateTime { get; set; }
        public bool IsSubmitDateTime => !string.IsNullOrEmpty(SubmitDateTime);
    }
}
