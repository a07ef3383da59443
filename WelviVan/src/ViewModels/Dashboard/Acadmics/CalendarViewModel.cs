/*
 * Builds the week-by-week calendar for the academics dashboard and shows the assignments of the
 * chosen day. BindWeekDates walks SelectedDate back to its Sunday, then BindNextWeek and
 * BindPreviusWeek fill the shared CalendarsDataList with seven-day WeekModel entries.
 * BindWeekModel files each WeekDataList assignment under the day whose date matches. The list is
 * republished, sorted, as BindingCalendarsDataList for a carousel. Scrolling to either end through
 * SelectedIndex adds more weeks on that side. WeekCommand shows the chosen day's assignments and
 * clears the selection mark on every other day.
 */
using WelviVan.Models;
using WelviVan.Services;
using WelviVan.Views.MainApp.Dashboard;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.Acadmics
{
    public class CalendarViewModel: BaseViewModel
    {
        #region Constructor

        public CalendarViewModel()
        {            
        }
        #endregion

        #region Accessiblility

        /// <summary>
        /// Set by the page before an assignment is tapped; SelectedBindingWeekData pushes the
        /// detail page onto it.
        /// </summary>
        public INavigation Navigation { get; set; }               

        /// <summary>
        /// Anchor date for building weeks; BindWeekDates starts from it, and SelectedIndex moves it
        /// to the first Sunday or the Sunday after the last week when the carousel reaches an edge.
        /// </summary>
        private DateTime _SelectedDate = DateTime.Now;
        public DateTime SelectedDate
        {
            get { return _SelectedDate; }
            set { SetProperty(ref _SelectedDate, value); }
        }

        /// <summary>
        /// Date shown as current: the tapped day after WeekCommand runs, or the Saturday of the
        /// selected week after a carousel move.
        /// </summary>
        private DateTime _CurrentSelectedDate = DateTime.Now;
        public DateTime CurrentSelectedDate
        {
            get { return _CurrentSelectedDate; }
            set { SetProperty(ref _CurrentSelectedDate, value); }
        }

        private bool _NoDataMsgIsVisible;
        public bool NoDataMsgIsVisible
        {
            get { return _NoDataMsgIsVisible; }
            set { SetProperty(ref _NoDataMsgIsVisible, value); }
        }

        /// <summary>
        /// Sorted copy of CalendarsDataList that the view binds to; it is replaced as a whole after
        /// each bind pass, not edited in place.
        /// </summary>
        private ObservableCollection<WeekModel<AssignemntModel>> _BindingCalendarsDataList = new ObservableCollection<WeekModel<AssignemntModel>>();
        public ObservableCollection<WeekModel<AssignemntModel>> BindingCalendarsDataList
        {
            get { return _BindingCalendarsDataList; }
            set { SetProperty(ref _BindingCalendarsDataList, value); }
        }

        /// <summary>
        /// Working list that every BindNextWeek and BindPreviusWeek call appends to. Nothing in
        /// this class clears it, so each call adds to the weeks earlier calls left.
        /// </summary>
        public ObservableCollection<WeekModel<AssignemntModel>> CalendarsDataList = new ObservableCollection<WeekModel<AssignemntModel>>();
                        
        /// <summary>
        /// Source assignments; they must be set before binding, because BindWeekModel copies
        /// matching items at bind time and gives empty day lists while this is null.
        /// </summary>
        private ObservableCollection<AssignemntModel> _WeekDataList;
        public ObservableCollection<AssignemntModel> WeekDataList
        {
            get { return _WeekDataList; }
            set { SetProperty(ref _WeekDataList, value); }
        }

        /// <summary>
        /// While false, a move to index 0 does not load earlier weeks; BindWeekDates turns it off
        /// during its first selection and back on afterwards.
        /// </summary>
        public bool ChangeIndex { get; set; }        

        private int _SelectedIndex = 0;

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                // Any exception thrown below, such as indexing an empty list, is discarded; the
                // new index stays stored and notified.
                try
                {
                    _SelectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));

                    if (ChangeIndex && value == 0)
                    {
                        // The first week's Sunday becomes the anchor, and the day before it, a
                        // Saturday, is where the backward pass starts.
                        SelectedDate = BindingCalendarsDataList[0].Sunday.SetDate;
                        // Not awaited, but the bind methods contain no real asynchronous waits, so
                        // the sorted list already holds the 99 earlier weeks when the next line
                        // runs.
                        BindPreviusWeek(SelectedDate.AddDays(-1));

                        if (BindingCalendarsDataList != null)
                        {
                            // Key of the week that was first before the reload: its Saturday
                            // (Sunday plus 6), matching how both bind passes set Oredr.
                            var totalDays = GetWeekNumber(SelectedDate.AddDays(6));      
                            
                            var data = BindingCalendarsDataList.Where(x => x.Oredr == totalDays).FirstOrDefault();                     

                            if (data != null)
                            {                                
                                // Moves the carousel back onto the same week, which now sits at
                                // about index 99. This re-enters the setter, but with a nonzero
                                // value that is not the last index, so no further loading happens.
                                SelectedIndex = BindingCalendarsDataList.IndexOf(data);
                                ChangeIndex = true;
                            }
                        }
                    }
                    else if (BindingCalendarsDataList.Count - 1 == value)
                    {
                        // Saturday plus one day is the Sunday that starts the first week not yet
                        // built, so the forward pass continues without a gap.
                        SelectedDate = BindingCalendarsDataList[value].Saturday.SetDate.AddDays(1);
                        BindNextWeek(SelectedDate);

                        if (BindingCalendarsDataList != null)
                        {
                            // Key of the old last week, taken before reselecting. After the
                            // forward pass that week is no longer last, so the recursive set
                            // stops.
                            var totalDays = GetWeekNumber(BindingCalendarsDataList[value].Saturday.SetDate);

                            var data = BindingCalendarsDataList.Where(x => x.Oredr == totalDays).FirstOrDefault();                              

                            if (data != null)
                            {                               
                                SelectedIndex = BindingCalendarsDataList.IndexOf(data);
                                ChangeIndex = true;
                            }
                        }
                    }

                    // Runs after any re-indexing above, so CurrentSelectedDate ends on the
                    // Saturday of the week now selected; -1 is what a cleared carousel reports.
                    if (BindingCalendarsDataList != null && value != -1 && BindingCalendarsDataList.Count > 0)
                    {
                        CurrentSelectedDate = BindingCalendarsDataList[_SelectedIndex].Saturday.SetDate;
                    }
                }
                catch (Exception ex) { }
            }
        }

        private ObservableCollection<AssignemntModel> _BindingWeekDataList;
        public ObservableCollection<AssignemntModel> BindingWeekDataList
        {
            get { return _BindingWeekDataList; }
            set { SetProperty(ref _BindingWeekDataList, value); }
        }

        private AssignemntModel _SelectedBindingWeekData;
        public AssignemntModel SelectedBindingWeekData
        {
            get { return _SelectedBindingWeekData; }
            // A tap opens the detail page for the assignment, and the selection is then reset to
            // null so the same item can be tapped again. The nested null assignment returns at
            // once.
            set
            {
                _SelectedBindingWeekData = value;
                OnPropertyChanged(nameof(SelectedBindingWeekData));

                if (value == null)
                {
                    return;
                }
                else
                {
                    Navigation.PushAsync(new Views.MainApp.Dashboard.EventInfoPage(value));
                    SelectedBindingWeekData = null;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds the first calendar around SelectedDate and then selects, in that week, the day
        /// with today's weekday. For a Wednesday SelectedDate the loop steps back three days to
        /// Sunday.
        /// </summary>
        public async Task BindWeekDates()
        {
            try
            {
                // Sets the backing field without raising a change notice; the bind calls below
                // publish a new list through the property.
                _BindingCalendarsDataList = new ObservableCollection<WeekModel<AssignemntModel>>();

                DateTime Date = SelectedDate;
                while (Date.DayOfWeek != DayOfWeek.Sunday)
                {
                    Date = Date.AddDays(-1);
                }

                // 99 weeks from this Sunday onward, then 99 weeks ending on the Saturday before
                // it, so the anchor week sits between the two runs.
                await BindNextWeek(Date);
                await BindPreviusWeek(Date.AddDays(-1));

                if (BindingCalendarsDataList != null)
                {
                    // Saturday of the anchor week, the key both passes give to the week they
                    // build.
                    var totalDays = GetWeekNumber(Date.AddDays(6));

                    var data = BindingCalendarsDataList.Where(x => x.Oredr == totalDays).FirstOrDefault();
                    
                    if (data != null)
                    {
                        // Keeps the setter from loading earlier weeks during this first selection.
                        ChangeIndex = false;

                        SelectedIndex = BindingCalendarsDataList.IndexOf(data);                                               

                        // Picks the day cell by the current weekday, not by SelectedDate's
                        // weekday; if SelectedDate is in another week, the same weekday of that
                        // week is chosen.
                        if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                        {
                            WeekCommand.Execute(data.Sunday);
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Monday)
                        {
                            WeekCommand.Execute(data.Monday);
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Tuesday)
                        {
                            WeekCommand.Execute(data.Tuesday);
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Wednesday)
                        {
                            WeekCommand.Execute(data.Wednesday);
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Thursday)
                        {
                            WeekCommand.Execute(data.Thursday);
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Friday)
                        {
                            WeekCommand.Execute(data.Friday);
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday)
                        {
                            WeekCommand.Execute(data.Saturday);
                        }
                        ChangeIndex = true;
                    }
                }
            }
            catch (Exception ex) { }
        }                

        /// <summary>
        /// Counts whole days from the date parsed from "1-1-1" up to time. Dates later in time give
        /// larger counts, so a count serves as a sort key and week lookup key even though it counts
        /// days, not weeks. Dates one week apart differ by 7.
        /// </summary>
        public int GetWeekNumber(DateTime time)
        {
            DateTime startDate = DateTime.Parse("1-1-1");
            TimeSpan elapsed = time - startDate;
            return (int)elapsed.TotalDays;
        }

        /// <summary>
        /// Walks 700 days forward from Date, a Sunday in every caller, in chunks of seven. A chunk
        /// is saved when the next chunk starts, so days 0–692 give 99 full weeks and the chunk for
        /// days 693–699 is built but never added.
        /// </summary>
        public async Task BindNextWeek(DateTime Date)
        {
            try
            {
                var weekModel = new WeekModel<AssignemntModel>();

                for (int i = 0; i < 700; i++)
                {
                    if (i % 7 == 0)
                    {
                        if (i != 0)
                        {
                            // At i = 7, Date plus 6 is the chunk's Saturday, so each week is keyed
                            // by its last day.
                            weekModel.Oredr = GetWeekNumber(Date.AddDays(i - 1));
                            CalendarsDataList.Add(weekModel);
                        }
                        weekModel = new WeekModel<AssignemntModel>();
                    }

                    await BindWeekModel(weekModel, Date.AddDays(i));
                }
                // Sorting by Oredr merges these weeks with ones added by earlier passes in date
                // order.
                BindingCalendarsDataList = new ObservableCollection<WeekModel<AssignemntModel>>(CalendarsDataList.OrderBy(x => x.Oredr).ToList());
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Mirror of BindNextWeek going back in time from Date, which callers pass as a Saturday.
        /// Each chunk runs Saturday down to Sunday, and 99 full weeks are added.
        /// </summary>
        public async Task BindPreviusWeek(DateTime Date)
        {
            try
            {
                var weekModel = new WeekModel<AssignemntModel>();

                for (int i = 0; i < 700; i++)
                {
                    if (i % 7 == 0)
                    {
                        if (i != 0)
                        {
                            // At i = 7 this is Date itself, the Saturday that opened the chunk, so
                            // backward weeks use the same Saturday key as forward ones.
                            weekModel.Oredr = GetWeekNumber(Date.AddDays(-i + 7));
                            CalendarsDataList.Add(weekModel);
                        }
                        weekModel = new WeekModel<AssignemntModel>();
                    }

                    // Days are filled in reverse, but BindWeekModel places each one by weekday, so
                    // the order of calls does not matter.
                    await BindWeekModel(weekModel, Date.AddDays(-i));
                }

                BindingCalendarsDataList = new ObservableCollection<WeekModel<AssignemntModel>>(CalendarsDataList.OrderBy(x => x.Oredr).ToList());
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Puts Date into the WeekModel slot for its weekday. DayName is the day of the month, for
        /// example "14". DataList is a new collection of the assignments whose date part equals
        /// Date's date part, so the time of day is ignored.
        /// </summary>
        public async Task BindWeekModel(WeekModel<AssignemntModel> weekModel, DateTime Date)
        {
            try
            {
                switch (Date.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        {
                            weekModel.Sunday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                    case DayOfWeek.Monday:
                        {
                            weekModel.Monday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                    case DayOfWeek.Tuesday:
                        {
                            weekModel.Tuesday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                    case DayOfWeek.Wednesday:
                        {
                            weekModel.Wednesday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                    case DayOfWeek.Thursday:
                        {
                            weekModel.Thursday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                    case DayOfWeek.Friday:
                        {
                            weekModel.Friday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                    case DayOfWeek.Saturday:
                        {
                            weekModel.Saturday = new DayModel<AssignemntModel>
                            {
                                DayName = Date.Day.ToString(),
                                SetDate = Date,
                                DataList = WeekDataList != null ? new ObservableCollection<AssignemntModel>(WeekDataList.Where(x => x.AssignmentDate.Date == Date.Date).ToList()) : new ObservableCollection<AssignemntModel>()
                            };

                            break;
                        }
                }
            }
            catch (Exception ex) { }
        }

        #endregion

        #region Command

        private Command _WeekCommand;
        public Command WeekCommand
        {
            // Created on first read and then reused. Its parameter is the tapped DayModel;
            // BindWeekDates also calls it directly to make the first selection.
            get { return _WeekCommand ?? (_WeekCommand = new Command<DayModel<AssignemntModel>>(async (model) => await WeekCommandExecute(model))); }
        }

        /// <summary>
        /// Shows the day's assignments and sets the "no data" message from its count. Then it walks
        /// every loaded week and clears IsSelected on each day whose date differs from this one, so
        /// only this date stays highlighted.
        /// </summary>
        private async Task WeekCommandExecute(DayModel<AssignemntModel> dayModel)
        {
            try
            {
                if (dayModel != null)
                {
                    // Starts visible and is then set from the count below; an empty DataList
                    // leaves it shown.
                    NoDataMsgIsVisible = true;

                    dayModel.IsSelected = true;
                    BindingWeekDataList = dayModel.DataList;

                    CurrentSelectedDate = dayModel.SetDate;

                    if (dayModel.DataList.Count > 0)
                    {
                        NoDataMsgIsVisible = false;
                    }
                    else
                    {
                        NoDataMsgIsVisible = true;
                    }
                }

                // Runs after the selection above, because it compares against dayModel's date.
                foreach (var model in BindingCalendarsDataList)
                {
                    if (model.Sunday.SetDate.Date != dayModel.SetDate.Date && model.Sunday.IsSelected == true)
                    {
                        model.Sunday.IsSelected = false;
                    }
                    if (model.Monday.SetDate.Date != dayModel.SetDate.Date && model.Monday.IsSelected == true)
                    {
                        model.Monday.IsSelected = false;
                    }
                    if (model.Tuesday.SetDate.Date != dayModel.SetDate.Date && model.Tuesday.IsSelected == true)
                    {
                        model.Tuesday.IsSelected = false;
                    }
                    if (model.Wednesday.SetDate.Date != dayModel.SetDate.Date && model.Wednesday.IsSelected == true)
                    {
                        model.Wednesday.IsSelected = false;
                    }
                    if (model.Thursday.SetDate.Date != dayModel.SetDate.Date && model.Thursday.IsSelected == true)
                    {
                        model.Thursday.IsSelected = false;
                    }
                    if (model.Friday.SetDate.Date != dayModel.SetDate.Date && model.Friday.IsSelected == true)
                    {
                        model.Friday.IsSelected = false;
                    }
                    if (model.Saturday.SetDate.Date != dayModel.SetDate.Date && model.Saturday.IsSelected == true)
                    {
                        model.Saturday.IsSelected = false;
                    }
                }

                // Returns an already finished task; nothing in this method waits on real
                // asynchronous work.
                await Task.CompletedTask;
            }
            catch (Exception ex) { }
        }

        #endregion
    }
}
