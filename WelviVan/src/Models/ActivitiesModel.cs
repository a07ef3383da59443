/*
 * Holds one activity event and also implements Telerik's IAppointment, so the same object can be
 * placed on a calendar. Callers fill the stored fields, and the two read-only members are derived
 * from ContactPhone each time they are read.
 */
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.Input;

namespace WelviVan.Models
{
    /// <summary>
    /// One activity event of a child (LoadStudentActivityEvents); EventDate is the formatted
    /// range the detail page shows.
    /// </summary>
    public class ActivitiesModel : IAppointment
    {
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsAllDay { get; set; }
        public string Detail { get; set; }
        public string Location { get; set; }
        public IRecurrenceRule RecurrenceRule { get; set; }
        public string ImageType { get; set; }
        public int EventType { get; set; }
        public string StuRefNum { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it without checking for null.
        /// </summary>
        public List<StuRefNumModel> StuRefNumModels { get; set; } = new List<StuRefNumModel>();
        public string EventDate { get; set; }
        public string ContactPhone { get; set; }
        /// <summary>
        /// False for both null and empty strings; Call returns the same string unchanged.
        /// </summary>
        public bool IsContactPhone => !string.IsNullOrEmpty(ContactPhone);
        public string Call => ContactPhone;
    }
}
