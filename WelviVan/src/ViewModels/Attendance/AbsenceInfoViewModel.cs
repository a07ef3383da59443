/*
 * Wraps one AttendanceModel for binding in the absence views. Most properties read and write
 * straight through to the model passed to the constructor, so edits change that shared instance.
 * The date properties turn its DateTime fields into display strings, and they add the time only
 * while the absence is pending. Startdate is separate from the model: it keeps its own string, set
 * to the current time when the view model is created.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.Services;
using WelviVan.Views.MainApp.Dashboard;
using System;
using Xamarin.Forms;


namespace WelviVan.ViewModels.Attendance
{
    public class AbsenceInfoViewModel : BaseViewModel
    {
        public AbsenceInfoViewModel(AttendanceModel model)
        {
            // Assigned through the property so the change is announced. Every pass-through member
            // below dereferences AbsenceInfo, so a null model makes their getters throw.
            AbsenceInfo = model;
        }

        AttendanceModel _AbsenceInfo;
        public AttendanceModel AbsenceInfo
        {
            get { return _AbsenceInfo; }
            set
            {
                _AbsenceInfo = value;
                OnPropertyChanged(nameof(AbsenceInfo));
            }
        }

        public INavigation _navigation { get; set; }
        /// <summary>
        /// These setters update the model but raise no change notification, so bound controls do
        /// not refresh on their own.
        /// </summary>
        public string Days { get => AbsenceInfo.Days; set => AbsenceInfo.Days = value; }
        public string Info { get => AbsenceInfo.Discription; set => AbsenceInfo.Discription = value; }

        string _Startdate = DateTime.Now.ToString("dddd, MMM dd, hh:mm tt");
        public string Startdate
        {
            get
            {
                return _Startdate;
            }
            set
            {
                _Startdate = value;
                OnPropertyChanged(nameof(Startdate));
            }
        }
        public DateTime StartTimeDateTime
        {
            get { return AbsenceInfo.StartDate; }
            set { AbsenceInfo.StartDate = value; }
        }
        public string StartTime 
        {
            get
            {
                // Non-pending absences show only the date; pending ones add the time on a second
                // line.
                if (AbsenceInfo.isPending == false)
                    return StartTimeDateTime.ToString("dddd, MMMM dd");
                return StartTimeDateTime.ToString("dddd, MMMM dd \nhh:mm tt");            
            }            
        }

        string _endDateDisplayString;
        /// <summary>
        /// The setter only stores a value and raises a change; the getter always recomputes from
        /// AbsenceInfo.EndDate.
        /// </summary>
        public string EndDateDisplayString
        {
            get
            {
                if (AbsenceInfo.isPending == false)
                    return AbsenceInfo.EndDate.ToString("dddd, MMMM dd");
                return AbsenceInfo.EndDate.ToString("dddd, MMMM dd \nhh:mm tt");
            }
            set
            {
                SetProperty(ref _endDateDisplayString, value);
            }
        }


        public DateTime Enddate
        { 
            get { return AbsenceInfo.EndDate; }
            set { AbsenceInfo.EndDate = value; }
        }
        public string EndTime
        {
            get
            {               
                // Uses the abbreviated month, unlike the full month in StartTime and
                // EndDateDisplayString, and it ignores pending status.
                return Enddate.ToString("dddd, MMM dd");
            }
        }

        public string Submitteddate
        {
            // The setter stores raw text but the getter reformats it, so reading back after a set
            // returns the formatted date rather than the text that was set.
            get { return GetSubmittedDate(AbsenceInfo.SubmitDateTime); }
            set { AbsenceInfo.SubmitDateTime = value; }
        }

        private Command _EditCommand;
        /// <summary>
        /// Built lazily on first read and then reused. _navigation must be assigned before the
        /// command runs, because it calls PushAsync on it.
        /// </summary>
        public Command EditCommand { get { return _EditCommand ?? (_EditCommand = new Command(async () => { await _navigation.PushAsync(new NewAbsenceView()); })); } }

        private Command _DeleteCommand;
        public Command DeleteCommand { get { return _DeleteCommand ?? (_DeleteCommand = new Command(async () => { })); } }

        /// <summary>
        /// Reformats a parseable date string as short weekday, month and day; text that fails to
        /// parse is returned as is, and null also falls through and returns null.
        /// </summary>
        private string GetSubmittedDate(string datetime)
        {
            DateTime res;
            // TryParse uses the current culture, so the same stored text may be reformatted under
            // one culture and returned unchanged under another.
            if (DateTime.TryParse(datetime, out res)) {
                return res.ToString("ddd, MMM dd");
            }
            return datetime;
        }
    }
}
