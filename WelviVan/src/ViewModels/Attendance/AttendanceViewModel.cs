/*
 * Builds the attendance list by calling LoadStudentAttendance once for each child in
 * App.SelectedStudents, one after another. Rows go into a new collection, which is assigned at the
 * end; the setter then raises change events for the list and for the two visibility flags worked
 * out from its count. Navigation must be set before NewAbsenceCommand runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WelviVan.Models;
using WelviVan.Views.MainApp.Dashboard;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Attendance
{
    /// <summary>
    /// The attendance tab: the absences of the selected children (LoadStudentAttendance), grouped
    /// by child; "+" reports a new one.
    /// </summary>
    public class AttendanceViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the page; NewAbsenceCommand pushes the new page onto it.
        /// </summary>
        public INavigation Navigation { get; set; }

        ObservableCollection<AttendanceModel> _AttendanceModels = new ObservableCollection<AttendanceModel>();
        public ObservableCollection<AttendanceModel> AttendanceModels
        {
            get { return _AttendanceModels; }
            set
            {
                _AttendanceModels = value;
                OnPropertyChanged(nameof(AttendanceModels));
                // Both flags are computed from the count, so they are re-raised here. Adding to
                // the existing collection in place would not refresh them.
                OnPropertyChanged(nameof(IsListVisible));
                OnPropertyChanged(nameof(IsStackVisible));
            }
        }

        /// <summary>
        /// An empty list hides the list and shows the other stack instead.
        /// </summary>
        public bool IsListVisible => AttendanceModels.Count > 0;
        public bool IsStackVisible => !IsListVisible;

        /// <summary>
        /// The "+" button always shows, as the older hotline screen's did.
        /// </summary>
        public bool CanAddAbsence { get; } = true;

        Command _NewAbsenceCommand;
        public Command NewAbsenceCommand
        {
            // Created on first read and reused after that.
            get { return _NewAbsenceCommand ?? (_NewAbsenceCommand = new Command(async () => await Navigation.PushAsync(new NewAbsenceView()))); }
        }

        public async Task GetAttendanceList()
        {
            var list = new ObservableCollection<AttendanceModel>();
            var rest = DependencyService.Get<RESTModel>();
            // A child whose reply fails the status check or has no rows adds nothing, and the loop
            // moves on to the next child.
            foreach (var student in App.SelectedStudents)
            {
                var postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("StuRefNum", student.StuRefNum.ToString()));
                AttendanceData atdata = await rest.GetJSON<AttendanceData>("LoadStudentAttendance", postData);

                // A missing status is sent to CheckStatus as "Error".
                string statusCode = "Error";
                if (atdata.statusCode != null)
                    statusCode = atdata.statusCode.ToString();

                if (rest.CheckStatus(statusCode) && atdata.dt_Data != null)
                {
                    foreach (var item in atdata.dt_Data)
                    {
                        list.Add(new AttendanceModel
                        {
                            Absences = student.FirstName + "'s Absences",
                            Days = item.Duration,
                            Discription = item.Attendance,
                            StartDate = item.Date,
                            EndDate = item.EndDate,
                            isPending = item.IsPending,
                            SubmitDateTime = item.SubmitDateTime?.ToString()
                        });
                    }
                }
            }
            // Assigned once at the end, so the list refreshes a single time and any earlier
            // contents are replaced.
            AttendanceModels = list;
        }
    }
}
