/*
 * Loads activity events for each selected student from a web service and merges entries that share
 * start, end and location. It turns them into calendar appointments and a scrollable strip of
 * weeks. The strip lives in ActivitiesDataList and its date-sorted copy BindingCalendarsDataList,
 * and each week is keyed by Oredr, the day count of its Saturday from GetWeekNumber. BindWeekDates
 * builds 99 weeks on each side of SelectedDate through BindNextWeek and BindPreviusWeek, which
 * fill day slots through BindWeekModel, and moving SelectedIndex to either end of the strip adds
 * 99 more weeks. Picking a day through WeekCommand, or a date through CalendarSelectedDate, fills
 * BindingWeekDataList with the activities covering that day and toggles the no-data message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Models;
using WelviVan.WebService;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard
{
    public class ActivitiesViewModel : BaseViewModel
    {
        public ActivitiesViewModel()
        {
        }
        /// <summary>
        /// Calendar appointments, one per entry of ActivitiesModelList; LoadCalendarData replaces
        /// the whole collection each time it runs.
        /// </summary>
        private ObservableCollection<Appointment> _appointments;
        public ObservableCollection<Appointment> Appointments
        {
            get
            {
                return _appointments;
            }
            set
            {
                SetProperty(ref _appointments, value);
            }
        }


        /// <summary>
        /// Toggled by CalendarSelectionCommand; while it is true, UpdateDataForSelectedDate also
        /// rebuilds the week strip.
        /// </summary>
        private bool _CalendarIsVisible;
        public bool CalendarIsVisible
        {
            get { return _CalendarIsVisible; }
            set { _CalendarIsVisible = value; OnPropertyChanged("CalendarIsVisible"); }
        }

        private bool _isCalendarDataBind;
        public bool IsCalendarDataBind
        {
            get { return _isCalendarDataBind; }
            set { _isCalendarDataBind = value; OnPropertyChanged("IsCalendarDataBind"); }
        }

        /// <summary>
        /// Merged activity list from the last LoadCalendarData; BindWeekModel and
        /// UpdateDataForSelectedDate filter it by date, and both treat null as no activities.
        /// </summary>
        private ObservableCollection<ActivitiesModel> _activitiesModelList;
        public ObservableCollection<ActivitiesModel> ActivitiesModelList
        {
            get
            {
                return _activitiesModelList;
            }
            set
            {
                SetProperty(ref _activitiesModelList, value);
            }
        }


        /// <summary>
        /// Must be set by the owning page before an item is selected, because
        /// SelectedBindingWeekData pushes the detail page through it.
        /// </summary>
        public INavigation Navigation { get; set; }



        private bool _NoDataMsgIsVisible;
        /// <summary>
        /// These dates start at the moment of construction, time of day included; the week code
        /// compares only dates or truncated day counts, so the time never shifts which week or day
        /// is picked.
        /// </summary>
        private DateTime _SelectedDate = DateTime.Now;
        private DateTime _CurrentSelectedDate = DateTime.Now;
        private DateTime _CalendarSelectedDate = DateTime.Now;
        private DateTime _NewCalendarSelectedDate = DateTime.Now;
        private int _SelectedIndex;

        /// <summary>
        /// Anchor for BindWeekDates; the SelectedIndex setter also moves it to the Sunday before or
        /// after the loaded range when the strip grows.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return _SelectedDate; }
            set { _SelectedDate = value; OnPropertyChanged("SelectedDate"); }
        }
        public DateTime CurrentSelectedDate
        {
            get { return _CurrentSelectedDate; }
            set { _CurrentSelectedDate = value; OnPropertyChanged("CurrentSelectedDate"); }
        }
        public DateTime CalendarSelectedDate
        {
            get { return _CalendarSelectedDate; }
            // CalendarIconTab is cleared before it is tested, so the test always passes and every
            // assignment, including one from a binding, runs UpdateDataForSelectedDate.
            set
            {
                _CalendarSelectedDate = value; OnPropertyChanged("CalendarSelectedDate");
                CalendarIconTab = false;
                if (!CalendarIconTab)
                    UpdateDataForSelectedDate();
            }
        }
        public DateTime NewCalendarSelectedDate
        {
            get { return _NewCalendarSelectedDate; }
            set { _NewCalendarSelectedDate = value; OnPropertyChanged("NewCalendarSelectedDate"); }
        }


        public bool NoDataMsgIsVisible
        {
            get { return _NoDataMsgIsVisible; }
            set { _NoDataMsgIsVisible = value; OnPropertyChanged("NoDataMsgIsVisible"); }
        }

        /// <summary>
        /// Sorted copy of ActivitiesDataList that the strip binds to; each bind method replaces the
        /// whole collection, so indices taken before a rebuild refer to the old list.
        /// </summary>
        private ObservableCollection<ActivitiesWeekModel<ActivitiesModel>> _BindingCalendarsDataList = new ObservableCollection<ActivitiesWeekModel<ActivitiesModel>>();
        public ObservableCollection<ActivitiesWeekModel<ActivitiesModel>> BindingCalendarsDataList { get { return _BindingCalendarsDataList; } set { _BindingCalendarsDataList = value; OnPropertyChanged("BindingCalendarsDataList"); } }
        /// <summary>
        /// Accumulates every week built by BindNextWeek and BindPreviusWeek; only BindWeekDates
        /// resets it, so growing the strip keeps the weeks already there.
        /// </summary>
        private ObservableCollection<ActivitiesWeekModel<ActivitiesModel>> _activitiesDataList = new ObservableCollection<ActivitiesWeekModel<ActivitiesModel>>();
        public ObservableCollection<ActivitiesWeekModel<ActivitiesModel>> ActivitiesDataList { get { return _activitiesDataList; } set { _activitiesDataList = value; OnPropertyChanged("ActivitiesDataList"); } }

        /// <summary>
        /// While false, reaching index 0 does not prepend weeks; BindWeekDates holds it false while
        /// it sets the initial index. Reaching the last index is not gated by this flag.
        /// </summary>
        public bool ChangeIndex { get; set; }
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                try
                {
                    _SelectedIndex = value;
                    OnPropertyChanged("SelectedIndex");
                    // Example: after BindWeekDates the strip holds 198 weeks with the current week
                    // at index 99. Scrolling to 0 takes the first week's Sunday, adds 99 earlier
                    // weeks ending on the Saturday before it, then finds the old first week by its
                    // Saturday's day count at index 99 and re-enters this setter with that value,
                    // which hits neither end.
                    if (ChangeIndex && value == 0)
                    {
                        SelectedDate = BindingCalendarsDataList[0].Sunday.SetDate;
                        // Not awaited, but BindWeekModel contains no await, so BindPreviusWeek
                        // runs to completion before the lookup below.
                        BindPreviusWeek(SelectedDate.AddDays(-1));
                        if (BindingCalendarsDataList != null)
                        {
                            var totalDays = GetWeekNumber(SelectedDate.AddDays(6));
                            var index = BindingCalendarsDataList.Where(x => x.Oredr == totalDays).FirstOrDefault();
                            if (index != null)
                            {
                                SelectedIndex = BindingCalendarsDataList.IndexOf(index);
                                ChangeIndex = true;
                            }
                        }

                    }
                    else if (BindingCalendarsDataList.Count - 1 == value)
                    {
                        // The Sunday after the last week's Saturday; the 99 weeks appended from it
                        // sort after the existing ones, so the old last week keeps index value and
                        // the re-entry below only refreshes the calendar date.
                        SelectedDate = (BindingCalendarsDataList[value].Saturday.SetDate).AddDays(1);
                        BindNextWeek(SelectedDate);
                        if (BindingCalendarsDataList != null)
                        {
                            var totalDays = GetWeekNumber(BindingCalendarsDataList[value].Saturday.SetDate);
                            var index = BindingCalendarsDataList.Where(x => x.Oredr == totalDays).FirstOrDefault();
                            if (index != null)
                            {
                                SelectedIndex = BindingCalendarsDataList.IndexOf(index);
                                ChangeIndex = true;
                            }
                        }
                    }
                    // Any index that is not -1 updates the date the calendar shows to the Saturday
                    // of the week now selected.
                    if (BindingCalendarsDataList != null && value != -1 && BindingCalendarsDataList.Count > 0)
                    {
                        // Reads _SelectedIndex rather than value because a re-entrant set above
                        // may have moved the index after the list grew.
                        NewCalendarSelectedDate = BindingCalendarsDataList[_SelectedIndex].Saturday.SetDate;
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        //Weel Appointment
        private ObservableCollection<ActivitiesModel> _BindingWeekDataList;
        public ObservableCollection<ActivitiesModel> BindingWeekDataList
        {
            get { return _BindingWeekDataList; }
            set { _BindingWeekDataList = value; OnPropertyChanged("BindingWeekDataList"); }
        }

        private ActivitiesModel _SelectedBindingWeekData;
        public ActivitiesModel SelectedBindingWeekData
        {
            get { return _SelectedBindingWeekData; }
            // A non-null pick opens the detail page, then resetting to null re-enters this setter,
            // which only raises the change and so clears the bound selection. PushAsync is not
            // awaited.
            set
            {
                _SelectedBindingWeekData = value; OnPropertyChanged("SelectedBindingWeekData");
                if (value != null)
                {
                    Navigation.PushAsync(new Views.MainApp.Dashboard.ActivitiesInfoView(value));
                    SelectedBindingWeekData = null;
                }
            }
        }


        #region Methods

        /// <summary>
        /// Makes one service call per selected student, one after another; a null result, a failed
        /// status or null data skips that student. The loading indicator stays up throughout and is
        /// hidden in finally even after an exception.
        /// </summary>
        public async Task LoadCalendarData()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                var lstActivitiesModel = new List<ActivitiesModel>();
                var students = App.SelectedStudents;
                foreach (var stu in students)
                {
                    var para = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("stuRefNum",stu.StuRefNum.ToString()),
                        new KeyValuePair<string,string>("bldgNum",stu.DbBuildingNumber.ToString())
                    };
                    var result = await WebService.WebService.GetJSON<ResponseModel<List<ActivitiesModel>>>("LoadStudentActivityEvents", para);
                    if (result != null)
                    {
                        // A missing status code is passed to CheckStatus as "Error" instead of
                        // null.
                        var status = "Error";
                        if (result.statusCode != null)
                            status = result.statusCode.ToString();
                        if (WebService.WebService.CheckStatus(status))
                        {
                            if (result.dt_Data != null)
                            {
                                foreach (var item in result.dt_Data)
                                {
                                    // Matches only against items from earlier students' responses,
                                    // on exact StartDate, EndDate and Location. Example: if two
                                    // students share an event, the first student's item A records
                                    // its own number, and the second's matching item B adds its
                                    // number to A.
                                    var before = lstActivitiesModel.FirstOrDefault(t => t.StartDate == item.StartDate && t.EndDate == item.EndDate && t.Location == item.Location);
                                    if (before != null)
                                        before.StuRefNumModels.Add(new StuRefNumModel() { StuRefNum = item.StuRefNum });
                                    else
                                        item.StuRefNumModels.Add(new StuRefNumModel() { StuRefNum = item.StuRefNum });
                                }

                                // Every returned item is appended whether it matched or not, so in
                                // that example the list holds A with both numbers and also B, to
                                // which nothing was added here.
                                lstActivitiesModel.AddRange(result.dt_Data.ToList());
                            }
                        }
                    }

                }
                // BindWeekDates below filters this list, so it must be assigned before the
                // rebuild.
                ActivitiesModelList = new ObservableCollection<ActivitiesModel>(lstActivitiesModel);
                // Each activity maps to one appointment with the same times, title, recurrence
                // rule, detail and all-day flag, and every appointment gets the same color.
                var chatData = ActivitiesModelList.Select(item =>
                {
                    var appointment = new Appointment()
                    {
                        StartDate = item.StartDate,
                        Title = item.Title,
                        RecurrenceRule = item.RecurrenceRule,
                        EndDate = item.EndDate,
                        Detail = item.Detail
                    };
                    appointment.Color = Color.Tomato;
                    appointment.IsAllDay = item.IsAllDay;
                    return appointment;
                });
                Appointments = new ObservableCollection<Appointment>(chatData);
                // Day lists are filtered copies made at build time, so the strip must be rebuilt
                // after new data or it keeps showing the old activities.
                await this.BindWeekDates();
                lstActivitiesModel = null;
            }
            catch (Exception e)
            {

            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }











        /// <summary>
        /// Rebuilds the week strip around SelectedDate, 99 weeks forward from its Sunday and 99
        /// weeks back, then selects that week and SelectedDate's weekday in it.
        /// </summary>
        public async Task BindWeekDates()
        {
            try
            {
                // Held false so the SelectedIndex assignment below cannot prepend weeks if the
                // index lands on 0.
                ChangeIndex = false;
                // Reset because both bind methods append to it; leaving the old weeks would
                // duplicate every week on a rebuild.
                this.ActivitiesDataList = new ObservableCollection<ActivitiesWeekModel<ActivitiesModel>>();
                // Swaps the backing field without a notification; the bound list is only replaced,
                // and the change raised, when BindNextWeek assigns its sorted copy.
                this._BindingCalendarsDataList = new ObservableCollection<ActivitiesWeekModel<ActivitiesModel>>();
                this.BindingCalendarsDataList.Clear();
                var Date = SelectedDate;
                // Steps back to the Sunday of SelectedDate's week; a Wednesday moves back three
                // days, and a Sunday stays.
                while (Date.DayOfWeek != DayOfWeek.Sunday)
                    Date = Date.AddDays(-1);
                await BindNextWeek(Date);
                // Starts on the Saturday before that Sunday, so the backward half ends right where
                // the forward half begins, with no week built twice.
                await BindPreviusWeek(Date.AddDays(-1));
                if (BindingCalendarsDataList != null)
                {
                    // The Saturday's day count is that week's Oredr; with 99 earlier weeks sorted
                    // ahead of it, the current week is found at index 99.
                    var totalDays = GetWeekNumber(Date.AddDays(6));
                    var index = BindingCalendarsDataList.Where(x => x.Oredr == totalDays).FirstOrDefault();
                    if (index != null)
                    {
                        ChangeIndex = false;
                        SelectedIndex = BindingCalendarsDataList.IndexOf(index);
                        // The day of SelectedDate is chosen, so a calendar pick lists that day.
                        if (SelectedDate.DayOfWeek == DayOfWeek.Sunday)
                            this.WeekCommand.Execute(index.Sunday);
                        else if (SelectedDate.DayOfWeek == DayOfWeek.Monday)
                            this.WeekCommand.Execute(index.Monday);
                        else if (SelectedDate.DayOfWeek == DayOfWeek.Tuesday)
                            this.WeekCommand.Execute(index.Tuesday);
                        else if (SelectedDate.DayOfWeek == DayOfWeek.Wednesday)
                            this.WeekCommand.Execute(index.Wednesday);
                        else if (SelectedDate.DayOfWeek == DayOfWeek.Thursday)
                            this.WeekCommand.Execute(index.Thursday);
                        else if (SelectedDate.DayOfWeek == DayOfWeek.Friday)
                            this.WeekCommand.Execute(index.Friday);
                        else if (SelectedDate.DayOfWeek == DayOfWeek.Saturday)
                            this.WeekCommand.Execute(index.Saturday);
                        // Re-enabled so that later scrolling to the first week extends the strip
                        // backward.
                        ChangeIndex = true;
                    }
                }


            }
            catch (Exception e)
            {
            }
        }



        /// <summary>
        /// Returns whole days since a fixed parsed start, not a week number. The start has no time
        /// part, so the cast drops only the fraction, and any time of day on the same date gives
        /// the same count. Keying each week by its Saturday gives each week a distinct value.
        /// </summary>
        public int GetWeekNumber(DateTime time)
        {
            DateTime startDate = DateTime.Parse("1-1-1");
            TimeSpan elapsed = time - startDate;
            return (int)elapsed.TotalDays;
        }
        /// <summary>
        /// Walks days Date to Date+699 in groups of seven. A group is stored only when the next one
        /// begins, so 99 weeks are added and the hundredth group is built but dropped. Oredr comes
        /// from each group's last day: with Date a Sunday, at i = 7 the first week gets the count
        /// of Date+6, its Saturday. Date must be a Sunday for one model to hold Sunday to Saturday.
        /// </summary>
        public async Task BindNextWeek(DateTime Date)
        {
            try
            {

                var DayWeek = Date;
                var weekModel = new ActivitiesWeekModel<ActivitiesModel>();
                for (int i = 0; i < 700; i++)
                {
                    if ((i % 7) == 0)
                    {
                        if (i != 0)
                        {
                            weekModel.Oredr = GetWeekNumber(DayWeek.AddDays(i - 1));
                            ActivitiesDataList.Add(weekModel);
                        }
                        weekModel = new ActivitiesWeekModel<ActivitiesModel>();
                    }
                    await BindWeekModel(weekModel, Date.AddDays(i));
                }
                // Sorting by Saturday interleaves these weeks with those kept from earlier calls
                // in date order.
                this.BindingCalendarsDataList = new ObservableCollection<ActivitiesWeekModel<ActivitiesModel>>(ActivitiesDataList.OrderBy(x => x.Saturday.SetDate.Date).ToList());
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Walks backward from Date, which callers pass as a Saturday, so each group runs Saturday
        /// down to Sunday. At i = 7 Oredr is the count of Date-7+7, that group's Saturday, which
        /// matches the key BindNextWeek uses. As there, 99 weeks are stored and the last group is
        /// dropped.
        /// </summary>
        public async Task BindPreviusWeek(DateTime Date)
        {
            try
            {
                var DayWeek = Date;
                var weekModel = new ActivitiesWeekModel<ActivitiesModel>();
                for (int i = 0; i < 700; i++)
                {
                    if ((i % 7) == 0)
                    {
                        if (i != 0)
                        {

                            weekModel.Oredr = GetWeekNumber(DayWeek.AddDays(-i + 7));
                            ActivitiesDataList.Add(weekModel);
                        }

                        weekModel = new ActivitiesWeekModel<ActivitiesModel>();
                    }

                    await BindWeekModel(weekModel, Date.AddDays(-i));
                }
                this.BindingCalendarsDataList = new ObservableCollection<ActivitiesWeekModel<ActivitiesModel>>(ActivitiesDataList.Distinct().OrderBy(x => x.Saturday.SetDate.Date).ToList());
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Fills the one slot matching Date's weekday. DayName is the day of the month as text, and
        /// DataList holds each activity whose start date is on or before Date and whose end date is
        /// on or after it, dates only. Example: an activity from Monday 9:00 to Wednesday 10:00 is
        /// listed on Monday, Tuesday and Wednesday. It contains no await, so it completes
        /// synchronously.
        /// </summary>
        public async Task BindWeekModel(ActivitiesWeekModel<ActivitiesModel> weekModel, DateTime Date)
        {
            try
            {
                switch (Date.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        weekModel.Monday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()
                        };
                        break;
                    case DayOfWeek.Tuesday:
                        weekModel.Tuesday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()
                        };
                        break;
                    case DayOfWeek.Wednesday:
                        weekModel.Wednesday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()
                        };
                        break;
                    case DayOfWeek.Thursday:
                        weekModel.Thursday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()

                        };
                        break;
                    case DayOfWeek.Friday:
                        weekModel.Friday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()

                        };
                        break;
                    case DayOfWeek.Saturday:
                        weekModel.Saturday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()

                        };
                        break;
                    case DayOfWeek.Sunday:
                        weekModel.Sunday = new ActivitiesDayModel<ActivitiesModel>()
                        {
                            DayName = Date.Day.ToString(),
                            SetDate = Date,
                            DataList = this.ActivitiesModelList != null ? new ObservableCollection<ActivitiesModel>(this.ActivitiesModelList.Where(x => x.StartDate.Date <= Date.Date && x.EndDate.Date >= Date.Date).ToList()) : new ObservableCollection<ActivitiesModel>()

                        };
                        break;
                }
            }
            catch (Exception ex)
            {


            }
        }

        private Command _WeekCommand;
        /// <summary>
        /// Created once on first use; the parameter must be a day model, and BindWeekDates passes
        /// one slot of the chosen week.
        /// </summary>
        public Command WeekCommand => _WeekCommand ?? (_WeekCommand = new Command<ActivitiesDayModel<ActivitiesModel>>((model) =>
        {
            WeekCommandExecute(model);
        }));

        /// <summary>
        /// BindingWeekDataList is set to the day's own DataList rather than a copy, so both names
        /// refer to one collection. There is no await here, so the method finishes before Execute
        /// returns.
        /// </summary>
        private async void WeekCommandExecute(ActivitiesDayModel<ActivitiesModel> dayModel)
        {
            try
            {
                if (dayModel != null)
                {
                    NoDataMsgIsVisible = true;
                    dayModel.IsSelected = true;
                    this.BindingWeekDataList = dayModel.DataList;
                    CurrentSelectedDate = dayModel.SetDate;
                    if (dayModel.DataList.Count > 0)
                    {
                        NoDataMsgIsVisible = false;
                    }
                    else
                    {
                        NoDataMsgIsVisible = true;
                    }
                    NewCalendarSelectedDate = dayModel.SetDate;
                }
                // Clears IsSelected on every day in every week whose date differs from the chosen
                // one, comparing dates only, so only days with that date stay selected.
                foreach (var item in this.BindingCalendarsDataList)
                {
                    if (item.Sunday.SetDate.Date != dayModel.SetDate.Date && item.Sunday.IsSelected)
                    {
                        item.Sunday.IsSelected = false;
                    }
                    if (item.Monday.SetDate.Date != dayModel.SetDate.Date && item.Monday.IsSelected)
                    {
                        item.Monday.IsSelected = false;
                    }
                    if (item.Tuesday.SetDate.Date != dayModel.SetDate.Date && item.Tuesday.IsSelected)
                    {
                        item.Tuesday.IsSelected = false;
                    }
                    if (item.Wednesday.SetDate.Date != dayModel.SetDate.Date && item.Wednesday.IsSelected)
                    {
                        item.Wednesday.IsSelected = false;
                    }
                    if (item.Thursday.SetDate.Date != dayModel.SetDate.Date && item.Thursday.IsSelected)
                    {
                        item.Thursday.IsSelected = false;
                    }
                    if (item.Friday.SetDate.Date != dayModel.SetDate.Date && item.Friday.IsSelected)
                    {
                        item.Friday.IsSelected = false;
                    }
                    if (item.Saturday.SetDate.Date != dayModel.SetDate.Date && item.Saturday.IsSelected)
                    {
                        item.Saturday.IsSelected = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }



        private Command _CalendarSelectionCommand;
        public Command CalendarSelectionCommand => _CalendarSelectionCommand ?? (_CalendarSelectionCommand = new Command(() =>
        {
            CalendarIsVisible = !CalendarIsVisible;
        }));

        /// <summary>
        /// Set true by the calendar icon command and set false by every CalendarSelectedDate
        /// assignment.
        /// </summary>
        private bool _CalendarIconTab;
        public bool CalendarIconTab
        {
            get { return _CalendarIconTab; }
            set { _CalendarIconTab = value; OnPropertyChanged("CalendarIconTab"); }
        }

        private Command _CalendarIconSelectionCommand;
        public Command CalendarIconSelectionCommand => _CalendarIconSelectionCommand ?? (_CalendarIconSelectionCommand = new Command(() =>
        {
            CalendarIconSelectionCommandExicute();
        }));
        /// <summary>
        /// BindWeekDates first runs with the old SelectedDate. A Task returned by an async method
        /// is never null, so both checks pass and the two dates become now. LoadCalendarData starts
        /// after SelectedDate is set, so its closing BindWeekDates centres the strip on today; it
        /// is not awaited, so the lines after it run while service calls may still be pending.
        /// </summary>
        private void CalendarIconSelectionCommandExicute()
        {
            try
            {
                if (this.BindWeekDates() != null)
                    SelectedDate = DateTime.Now;
                if (LoadCalendarData() != null)
                    CurrentSelectedDate = DateTime.Now;
                CalendarIconTab = true;
            }
            catch (Exception ex)
            {


            }
        }

        /// <summary>
        /// Does nothing until activities have been loaded. Lists the activities covering
        /// CalendarSelectedDate with the same inclusive date rule as BindWeekModel, sets the
        /// no-data flag, and moves CurrentSelectedDate and SelectedDate to that date.
        /// </summary>
        public void UpdateDataForSelectedDate()
        {
            try
            {
                if (ActivitiesModelList != null)
                {
                    BindingWeekDataList = new ObservableCollection<ActivitiesModel>();
                    var selectedData = ActivitiesModelList.Where(x => x.StartDate.Date <= CalendarSelectedDate.Date && x.EndDate.Date >= CalendarSelectedDate.Date).ToList();
                    if (selectedData != null)
                    {
                        if (selectedData.Count > 0)
                        {
                            NoDataMsgIsVisible = false;
                            BindingWeekDataList = new ObservableCollection<ActivitiesModel>(selectedData.ToList());
                        }
                        else
                        {
                            NoDataMsgIsVisible = true;
                        }
                    }
                    else
                    {
                        NoDataMsgIsVisible = true;
                    }
                    CurrentSelectedDate = CalendarSelectedDate;
                    SelectedDate = CalendarSelectedDate;
                    // The strip is rebuilt only while the calendar is shown; the call is not
                    // awaited, but nothing in the rebuild waits on pending work, so it finishes
                    // before this method returns.
                    if (CalendarIsVisible)
                        BindWeekDates();
                }
            }
            catch (Exception ex)
            {


            }
        }








        #endregion
    }
}
