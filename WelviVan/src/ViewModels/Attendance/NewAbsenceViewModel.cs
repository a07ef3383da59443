/*
 * Holds the form for reporting a new absence: a child picked by full name, start and end dates, a
 * full-day flag and a reason. Setting either date rewrites its display text through DateText,
 * which uses the full-day flag as it stands at that moment. SaveCommand checks the input, sends it
 * through RESTModel and closes the page on an "OK" reply; CancelCommand only closes the page.
 * _navigation must be set, and GetStudentInfoList called, before the picker has names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Attendance
{
    /// <summary>
    /// Reports a new absence of one child to the school (SendStudentAttendanceHotlineData), as the
    /// older attendance hotline screen does.
    /// </summary>
    public class NewAbsenceViewModel : BaseViewModel
    {
        /// <summary>
        /// Both commands pop this navigation, so the page must set it first.
        /// </summary>
        public INavigation _navigation { get; set; }

        /// <summary>
        /// Any past date, up to 30 days ahead, as the older hotline screen allows.
        /// </summary>
        public DateTime MinDate => new DateTime(1900, 1, 1);
        /// <summary>
        /// Worked out on every read, so the upper limit moves with the clock.
        /// </summary>
        public DateTime MaxDate => DateTime.Now.AddDays(30);

        List<string> _StudentList = new List<string>();
        public List<string> StudentList
        {
            get { return _StudentList; }
            set
            {
                _StudentList = value;
                OnPropertyChanged(nameof(StudentList));
            }
        }

        /// <summary>
        /// Holds a full name, not a reference number. SendAbsence looks the child up by FullName,
        /// so two children with the same full name resolve to the first match.
        /// </summary>
        string _SelectedStudent;
        public string SelectedStudent
        {
            get { return _SelectedStudent; }
            set
            {
                _SelectedStudent = value;
                OnPropertyChanged(nameof(SelectedStudent));
            }
        }

        public bool CheckOnStartDate { get; set; }

        bool _FullDayAbsence;
        public bool FullDayAbsence
        {
            get { return _FullDayAbsence; }
            set
            {
                // Changing this does not redo the date texts. Each keeps the format it had when
                // its date was set, until that date is set again.
                _FullDayAbsence = value;
                OnPropertyChanged(nameof(FullDayAbsence));
            }
        }

        DateTime? _StartDate;
        public DateTime? StartDate
        {
            get { return _StartDate; }
            set
            {
                _StartDate = value;
                // Only the display text raises a change; StartDate itself does not notify.
                StartDateTimeText = DateText(value);
            }
        }

        DateTime? _EndDate;
        public DateTime? EndDate
        {
            get { return _EndDate; }
            set
            {
                _EndDate = value;
                EndDateTimeText = DateText(value);
            }
        }

        /// <summary>
        /// Placeholder text shown until a date is picked. Setting the date to null gives null text,
        /// because DateText passes null through.
        /// </summary>
        string _StartDateTimeText = "Start Date";
        public string StartDateTimeText
        {
            get { return _StartDateTimeText; }
            set
            {
                _StartDateTimeText = value;
                OnPropertyChanged(nameof(StartDateTimeText));
            }
        }

        string _EndDateTimeText = "End Date";
        public string EndDateTimeText
        {
            get { return _EndDateTimeText; }
            set
            {
                _EndDateTimeText = value;
                OnPropertyChanged(nameof(EndDateTimeText));
            }
        }

        string _Reason;
        public string Reason
        {
            get { return _Reason; }
            set
            {
                _Reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        /// <summary>
        /// A full-day absence shows the day only; otherwise the time as well.
        /// </summary>
        string DateText(DateTime? date)
        {
            // No culture is passed, so the weekday and month names follow the current culture. The
            // timed form adds a 12-hour time such as 02:30 PM.
            return FullDayAbsence ? date?.ToString("dddd, MMM dd") : date?.ToString("dddd, MMM dd, hh:mm tt");
        }

        public void GetStudentInfoList()
        {
            // Names are listed in App.pStudentsOfParent order; SendAbsence finds the child again
            // by this same name.
            StudentList = App.pStudentsOfParent.Select(t => t.FullName).ToList();
        }

        Command _SaveCommand;
        public Command SaveCommand
        {
            // Created on first read and reused after that.
            get { return _SaveCommand ?? (_SaveCommand = new Command(async () => await SendAbsence())); }
        }

        Command _CancelCommand;
        public Command CancelCommand
        {
            get { return _CancelCommand ?? (_CancelCommand = new Command(async () => await _navigation.PopAsync())); }
        }

        /// <summary>
        /// Sent as the older hotline screen sends it (an all-day absence ends at 23:59:59); on
        /// success the page closes.
        /// </summary>
        async Task SendAbsence()
        {
            // The checks run in order (student, then dates, then reason), and the first one that
            // fails shows its alert and stops without sending.
            var student = App.pStudentsOfParent.FirstOrDefault(t => t.FullName == SelectedStudent);
            if (student == null)
            {
                await UserDialogs.Instance.AlertAsync("Please select a student.");
                return;
            }
            if (StartDate == null || EndDate == null)
            {
                await UserDialogs.Instance.AlertAsync("Please select a start and an end date.");
                return;
            }
            // Only null or empty is refused; a reason made of spaces passes.
            if (string.IsNullOrEmpty(Reason))
            {
                await UserDialogs.Instance.AlertAsync("Please enter a reason for the absence.");
                return;
            }

            var values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("StuRefNum", student.StuRefNum.ToString()));
            values.Add(new KeyValuePair<string, string>("bldgNum", student.DbBuildingNumber.ToString()));
            values.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));
            // Invariant culture with a 24-hour H and no leading zero on the hour, so 9:05 AM is
            // sent as 9:05:00 and 2:30 PM as 14:30:00.
            values.Add(new KeyValuePair<string, string>("StartDateTime", StartDate.Value.ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture)));
            // For a full-day absence the end moves to the last second of its day: an end picked at
            // 10:00 is sent as 23:59:59 on the same date. The start is sent as picked.
            values.Add(new KeyValuePair<string, string>("EndDateTime", (FullDayAbsence ? EndDate.Value.Date.AddDays(1).AddSeconds(-1) : EndDate.Value).ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture)));
            // bool.ToString sends "True" or "False".
            values.Add(new KeyValuePair<string, string>("AllDay", FullDayAbsence.ToString()));
            values.Add(new KeyValuePair<string, string>("Reason", Reason));

            // The loading indicator covers only the service call; it is hidden before any alert
            // appears.
            UserDialogs.Instance.ShowLoading();
            var rest = DependencyService.Get<RESTModel>();
            var result = await rest.GetJSON<ReturnStatus>("SendStudentAttendanceHotlineData", values);
            UserDialogs.Instance.HideLoading();
            // CheckStatus logs out on "LoggedOut"; only "OK" counts as sent, as on the older screen.
            string statusCode = result?.statusCode ?? "Error";
            if (rest.CheckStatus(statusCode) && statusCode == "OK")
            {
                await UserDialogs.Instance.AlertAsync("Your absence has been successfully submitted.");
                // The page closes only after the user dismisses the success alert.
                await _navigation.PopAsync();
            }
            else
            {
                await UserDialogs.Instance.AlertAsync("Your submitted absence was unsuccessful. Please try again.");
            }
        }
    }
}
