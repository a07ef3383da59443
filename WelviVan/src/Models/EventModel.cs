/*
 * Describes one dashboard item as a Telerik appointment. Callers fill the stored fields, and the
 * read-only members work out display values from them each time they are read, so they always
 * match the current StartDate, EndDate, Location and ContactPhone.
 */
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.Input;
using WelviVan.Helpers;

namespace WelviVan.Models
{
    /// <summary>
    /// A Telerik appointment (Color comes from IAppointment). The extra fields carry teacher, course
    /// and event data for the dashboard.
    /// </summary>
    public class EventModel : IAppointment
    {
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsAllDay { get; set; }
        public string Detail { get; set; }
        public string Location { get; set; }
        public IRecurrenceRule RecurrenceRule { get; set; }
        public string ImageType { get; set; }
        public string dateTimeStr { get; set; }
        public int eventID { get; set; }
        public EventsCommon.ParentDashBoardEvents EventType { get; set; }
        public string StuRefNum { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it without checking for null.
        /// </summary>
        public List<StuRefNumModel> StuRefNumList { get; set; } = new List<StuRefNumModel>();
        public string ContactPhone { get; set; }
        public string TeacherName { get; set; }
        public string TeacherEmail { get; set; }


        public string CourseName { get; set; }

        /// <summary>
        /// Both flags treat null and empty strings the same way.
        /// </summary>
        public bool IsContactPhone => !string.IsNullOrEmpty(ContactPhone);
        public string Call => ContactPhone;
        /// <summary>
        /// False when Location is null or empty.
        /// </summary>
        public bool HasLocationData => !string.IsNullOrEmpty(Location);
        /// <summary>
        /// No culture is passed, so the current culture supplies the date separator. hh is the
        /// 12-hour clock, which is why tt is added: 14:05 comes out as 02:05 PM.
        /// </summary>
        public string StartDateShort => StartDate.ToString("MM/dd/yyyy");
        public string StartDateString => StartDate.ToString("MM/dd/yyyy hh:mm tt");
        public string EndDateString => EndDate.ToString("MM/dd/yyyy hh:mm tt");
    }
}
