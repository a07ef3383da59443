/*
 * Builds the dashboard's event list and opens the event page when an assignment is picked.
 * LoadDashBoardEvents refreshes App.DashBoardEvents through EventsCommon, then splits it into
 * general events, which have no student reference, and student events matched against
 * App.SelectedStudents. Student events are merged when they are duplicates and sorted newest
 * first. They are placed after the general events, and the result replaces EventSource and sets
 * HasData. RefreshDashboard wraps the same load with IsRefreshing. Navigation must be set before
 * SelectedAssignemntModel receives a non-null value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using WelviVan.Services;
using static WelviVan.Helpers.EventsCommon;
using System.Collections.ObjectModel;
using WelviVan.Views.MainApp.Dashboard;
using WelviVan.Models;
using WelviVan.Helpers;
using WelviVan.Resources;
using Acr.UserDialogs;

namespace WelviVan.ViewModels.Dashboard
{
    public class DashboardViewModel : BaseViewModel
    {
        public DashboardViewModel()
        {
        }
        private ObservableCollection<EventModel> _eventSource = new ObservableCollection<EventModel>();

        private string _authType;
        public string AuthType
        {
            get => _authType;
            set
            {
                _authType = value;
                OnPropertyChanged(nameof(AuthType));
            }
        }

        #region Refresh
        /// <summary>
        /// A new Command is created on each read. IsRefreshing is also cleared in the load's
        /// finally block, so the spinner stops even when the load fails.
        /// </summary>
        public ICommand RefreshDashboard => new Command(async () =>
        {
            IsRefreshing = true;
            await LoadDashBoardEvents(true);
            IsRefreshing = false;
        });
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        #endregion Refresh

        public bool IsEnrolledInBiometrics => Settings.IsEnrolledInBiometrics;
        public bool HasBiometricsPromptShown => Settings.BiometricsPrompt;

        public INavigation Navigation { get; set; }

        public ObservableCollection<EventModel> EventSource
        {
            get => _eventSource;
            set => SetProperty(ref _eventSource, value);
        }

        private EventModel _eventInfo;
        public EventModel EventInfo
        {
            get => _eventInfo;
            set => SetProperty(ref _eventInfo, value);
        }

        private ObservableCollection<AssignemntModel> _AssignemntModelList = new ObservableCollection<AssignemntModel>();
        public ObservableCollection<AssignemntModel> AssignemntModelList
        {
            get => _AssignemntModelList;
            set
            {
                _AssignemntModelList = value;
                OnPropertyChanged(nameof(AssignemntModelList));
            }
        }

        private AssignemntModel _SelectedAssignemntModel;
        public AssignemntModel SelectedAssignemntModel
        {
            get => _SelectedAssignemntModel;
            set
            {
                _SelectedAssignemntModel = value;
                OnPropertyChanged(nameof(SelectedAssignemntModel));
                if (value == null)
                    return;
                // A non-null selection pushes EventInfoPage without awaiting it, then resets the
                // selection through this same setter. That nested call stops at the null check
                // above, and resetting lets the same item be picked again.
                DashboardView.IsNavigation = false;
                Navigation.PushAsync(new EventInfoPage(value));
                SelectedAssignemntModel = null;
            }
        }
        /// <summary>
        /// The loading dialog covers the whole run and is hidden in finally. Any exception is
        /// swallowed. Because EventSource and HasData are assigned only at the end, a failure
        /// anywhere leaves the previous list and flag in place.
        /// </summary>
        public async Task LoadDashBoardEvents(bool refresh = false)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                await EventsCommon.RefreshDashBoardAsync();
                var DashboardeventSource = new ObservableCollection<EventModel>();
                // This is a deferred query. It is enumerated only further down, after the student
                // loop, so it reads App.DashBoardEvents as it stands at that point.
                var DashBoardList = App.DashBoardEvents.Where(t => string.IsNullOrEmpty(t.StuRefNum));
                // An event is matched to a student by comparing its StuRefNum with the student's
                // StuRefNum.ToString(). If the same student appears twice in App.SelectedStudents,
                // each of their events is visited twice and goes through the duplicate check
                // below.
                foreach (var selectedStudent in App.SelectedStudents)
                {
                    foreach (var item in App.DashBoardEvents.Where(t => t.StuRefNum == selectedStudent.StuRefNum.ToString()))
                    {
                        var vm = new EventModel
                        {
                            Title = item.Title,
                            Detail = item.Detail,
                        };
                        // Only Title and Detail are copied unconditionally. The remaining fields
                        // are filled when the event carries a student reference, and a null
                        // Location becomes an empty string.
                        if (item.StuRefNum != null)
                        {
                            if (item.Location != null)
                            {
                                vm.Location = item.Location.ToString();
                            }
                            else
                            {
                                vm.Location = "";
                            }
                            vm.dateTimeStr = item.StartDate.ToString();
                            vm.StartDate = item.StartDate;
                            vm.EndDate = item.EndDate;
                            // Color and icon are both derived from the numeric EventType. The same
                            // number is kept as eventID and also cast to ParentDashBoardEvents.
                            vm.Color = EventsCommon.GetEventColor(item.EventType);
                            vm.ImageType = EventsCommon.GetEventIcon(item.EventType);
                            vm.eventID = item.EventType;
                            vm.EventType = (ParentDashBoardEvents)item.EventType;
                            vm.StuRefNum = item.StuRefNum?.ToString();
                            vm.ContactPhone = item.ContactPhone;
                            vm.TeacherName = item.TeacherName;
                            vm.TeacherEmail = item.TeacherEmail;
                            vm.CourseName = item.CourseName;
                        }

                        // Events sharing type, eventID, student reference, title, detail and start date
                        // count as one; the later match only adds its student to the first one's list.
                        if (DashboardeventSource.Any(t => t.EventType == vm.EventType && t.eventID == vm.eventID && t.StuRefNum == vm.StuRefNum && t.Title == vm.Title && t.Detail == vm.Detail && t.StartDate == vm.StartDate))
                        {
                            // Example: two events for student "12" with the same title, detail,
                            // type and start. The first is added with StuRefNumList ["12"], and
                            // the second only appends, giving ["12", "12"].
                            var Eventmodel = DashboardeventSource.FirstOrDefault(t => t.EventType == vm.EventType && t.eventID == vm.eventID && t.StuRefNum == vm.StuRefNum && t.Title == vm.Title && t.Detail == vm.Detail && t.StartDate == vm.StartDate);
                            Eventmodel?.StuRefNumList.Add(new StuRefNumModel { StuRefNum = selectedStudent.StuRefNum.ToString() });
                        }
                        else
                        {
                            vm.StuRefNumList.Add(new StuRefNumModel { StuRefNum = selectedStudent.StuRefNum.ToString() });
                            DashboardeventSource.Add(vm);
                        }
                    }
                }
                // Only the student events are sorted, newest StartDate first. General events keep
                // the order of App.DashBoardEvents.
                var orderDashBoardList = DashboardeventSource.OrderByDescending(x => x.StartDate).ToList();
                var dashboardEvents = new List<EventModel>();
                if (DashBoardList.Any())
                {
                    foreach (var item in DashBoardList)
                    {
                        var vm = new EventModel
                        {
                            Title = item.Title,
                            Detail = item.Detail,
                        };
                        if (item.Location != null)
                        {
                            vm.Location = item.Location.ToString();
                        }
                        else
                        {
                            vm.Location = "";
                        }
                        vm.dateTimeStr = item.StartDate.ToString();
                        vm.StartDate = item.StartDate;
                        vm.EndDate = item.EndDate;
                        vm.Color = EventsCommon.GetEventColor(item.EventType);
                        vm.ImageType = EventsCommon.GetEventIcon(item.EventType);
                        vm.eventID = item.EventType;
                        vm.EventType = (ParentDashBoardEvents)item.EventType;
                        vm.StuRefNum = string.Empty;
                        // An empty or "0" BuildingNum applies the event to every selected student.
                        // Otherwise only students whose DbBuildingNumber equals the parsed number
                        // are listed. Example: with BuildingNum "7" and students in buildings 7
                        // and 3, only the first is added. Non-numeric text makes Convert.ToInt32
                        // throw, which ends the whole load through the catch.
                        if (string.IsNullOrEmpty(item.BuildingNum) || item.BuildingNum == "0")
                        {
                            vm.StuRefNumList.AddRange(App.SelectedStudents.Select(t => new StuRefNumModel { StuRefNum = t.StuRefNum.ToString()}));
                        }
                        else
                        {
                            foreach (var student in App.SelectedStudents)
                            {
                                if (student.DbBuildingNumber == Convert.ToInt32(item.BuildingNum))
                                {
                                    vm.StuRefNumList.Add(new StuRefNumModel { StuRefNum = student.StuRefNum.ToString() });
                                }
                            }
                        }
                        vm.ContactPhone = item.ContactPhone;
                        vm.TeacherName = item.TeacherName;
                        vm.TeacherEmail = item.TeacherEmail;
                        vm.CourseName = item.CourseName;
                        dashboardEvents.Add(vm);
                    }
                }
                // General events come first, followed by the sorted student events.
                foreach (var vm in orderDashBoardList)
                {
                    dashboardEvents.Add(vm);
                }
                EventSource = dashboardEvents.ToObservableCollection();
                // True only when the new collection holds at least one event.
                HasData = EventSource is { } && EventSource.Any();
            }
            catch (Exception) { }
            finally
            {
                UserDialogs.Instance.HideLoading();
                // Resetting here covers direct calls as well as the refresh command.
                IsRefreshing = false;
            }
        }
    }
}
