/*
 * Backs an academics dashboard screen with four tabs (calendar, grades, news and teachers), where
 * the SelectedTab string drives every color and visibility property the view binds to. Each tab
 * command switches the tab, broadcasts a SetHeader message through MessagingCenter and loads that
 * tab's data for every student in App.SelectedStudents. It calls WebService.GetJSON per student
 * (and per term for grades) and merges the results into one bound collection. Grades loading
 * shares the fields _gradeList, Sem and _gpadatalist between GetGrades and GetLoadStudentTermGPA,
 * so each term's GPA call must follow that term's grade fetch. Selecting a news item, teacher or
 * GPA entry pushes a detail page and clears the selection. Opening unread news saves a row in the
 * local database, which GetNews consults to mark items read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using WelviVan.Helpers;
using WelviVan.Models;

namespace WelviVan.ViewModels.Dashboard.Acadmics
{
    public class AcademicsViewModel : BaseViewModel
    {
        /// <summary>
        /// Must be assigned before any selection property below is set, since those setters call
        /// Navigation.PushAsync on it.
        /// </summary>
        public INavigation Navigation { get; set; }

        public AcademicsViewModel()
        {
            // REST is resolved through the Xamarin.Forms DependencyService, so a RESTModel
            // implementation has to be registered there before this view model is constructed.
            REST = DependencyService.Get<RESTModel>();
            waitingOverlay = new WaitingOverlay();
        }
        #region Local Variable Decleration
        private readonly RESTModel REST;
        WaitingOverlay waitingOverlay = null;
        /// <summary>
        /// One shared instance is sent as the argument of every SetHeader message raised by the tab
        /// commands.
        /// </summary>
        MessagingCenterModel messagingCenterModel = new MessagingCenterModel();

        /// <summary>
        /// Backing value for SelectedTab; starting at "CALENDAR" makes the calendar tab highlighted
        /// and its content visible before any tab is tapped.
        /// </summary>
        string SelectedTabResult = "CALENDAR";
        #endregion

        #region Property
        private ObservableCollection<AssignemntModel> _AssignemntModelList;
        public ObservableCollection<AssignemntModel> AssignemntModelList
        {
            get { return _AssignemntModelList; }
            set { SetProperty(ref _AssignemntModelList, value, "AssignemntModelList"); }
        }

        private EventModel _eventInfo;
        public EventModel EventInfo
        {
            get
            {
                return _eventInfo;
            }

            // Any non-null assignment is stored and announced, then immediately replaced by null
            // through a recursive set. The nested call stores null, raises EventInfo again and
            // stops at the null check. The getter therefore reads null after every assignment, and
            // bindings see the value only during the first notification.
            set
            {
                _eventInfo = value;
                OnPropertyChanged("EventInfo");
                if (value == null)
                {
                    return;
                }
                else
                {
                    EventInfo = null;
                }
            }
        }

        public string SelectedTab
        {
            get { return SelectedTabResult; }
            // Every tab-dependent property below is computed from SelectedTab with no backing
            // field, so this setter must raise a change for each of them. A new tab-dependent
            // property needs its name added here, or the view will not refresh it. The
            // notifications are raised even when the value is unchanged.
            set
            {
                SelectedTabResult = value;
                OnPropertyChanged("SelectedTab");
                OnPropertyChanged("CalendarIsSelectedTextColor");
                OnPropertyChanged("CalendarIsSelectedBoxColor");
                OnPropertyChanged("GradesIsSelectedTextColor");
                OnPropertyChanged("GradesIsSelectedBoxColor");
                OnPropertyChanged("NewsIsSelectedTextColor");
                OnPropertyChanged("NewsIsSelectedBoxColor");
                OnPropertyChanged("TeacherIsSelectedTextColor");
                OnPropertyChanged("TeacherIsSelectedBoxColor");
                OnPropertyChanged("CalendarContentIsVisible");
                OnPropertyChanged("GradesContentIsVisible");
                OnPropertyChanged("NewsContentIsVisible");
                OnPropertyChanged("TeacherContentIsVisible");
            }
        }
        /// <summary>
        /// Tab strings are compared exactly and case-sensitively against what the commands set:
        /// "CALENDAR", "GRADES", "NEWS" and "TEACHERS". Any other value leaves every tab white with
        /// no content visible.
        /// </summary>
        public Color CalendarIsSelectedTextColor
        {
            get
            {
                return SelectedTab == "CALENDAR" ? Styles.ZENRETIX_Yellow : Color.White;
            }
        }

        public Color CalendarIsSelectedBoxColor
        {
            get
            {
                return SelectedTab == "CALENDAR" ? Styles.ZENRETIX_Yellow : Color.Transparent;
            }
        }

        public bool CalendarContentIsVisible
        {
            get
            {
                return SelectedTab == "CALENDAR" ? true : false;
            }
        }

        public Color GradesIsSelectedTextColor
        {
            get
            {
                return SelectedTab == "GRADES" ? Styles.ZENRETIX_Yellow : Color.White;
            }
        }

        public Color GradesIsSelectedBoxColor
        {
            get
            {
                return SelectedTab == "GRADES" ? Styles.ZENRETIX_Yellow : Color.Transparent;
            }
        }

        public bool GradesContentIsVisible
        {
            get
            {
                return SelectedTab == "GRADES" ? true : false;
            }
        }

        /// <summary>
        /// SelectedNews edits this collection in place, while GetNews swaps in a fresh collection
        /// through NewsList on each load.
        /// </summary>
        public ObservableCollection<NewsModel> _newsList = new ObservableCollection<NewsModel>();
        public ObservableCollection<NewsModel> NewsList
        {
            get
            {
                return _newsList;
            }
            set
            {
                SetProperty(ref _newsList, value, "NewsList");
            }
        }

        /// <summary>
        /// GetNews keeps NoIsNewsList and IsNewsList opposite, so the view shows either the list or
        /// an empty message.
        /// </summary>
        private bool _NoIsNewsList;
        public bool NoIsNewsList
        {
            get
            {
                return _NoIsNewsList;
            }

            set
            {
                SetProperty(ref _NoIsNewsList, value, "NoIsNewsList");
            }
        }

        private bool _IsNewsList;
        public bool IsNewsList
        {
            get
            {
                return _IsNewsList;
            }

            set
            {
                SetProperty(ref _IsNewsList, value, "IsNewsList");
            }
        }

        public Color NewsIsSelectedTextColor
        {
            get
            {
                return SelectedTab == "NEWS" ? Styles.ZENRETIX_Yellow : Color.White;
            }
        }

        public Color NewsIsSelectedBoxColor
        {
            get
            {
                return SelectedTab == "NEWS" ? Styles.ZENRETIX_Yellow : Color.Transparent;
            }
        }

        public bool NewsContentIsVisible
        {
            get
            {
                return SelectedTab == "NEWS" ? true : false;
            }
        }

        public Color TeacherIsSelectedTextColor
        {
            get
            {
                return SelectedTab == "TEACHERS" ? Styles.ZENRETIX_Yellow : Color.White;
            }
        }

        public Color TeacherIsSelectedBoxColor
        {
            get
            {
                return SelectedTab == "TEACHERS" ? Styles.ZENRETIX_Yellow : Color.Transparent;
            }
        }

        public bool TeacherContentIsVisible
        {
            get
            {
                return SelectedTab == "TEACHERS" ? true : false;
            }
        }

        /// <summary>
        /// Starts true so an empty-data state is not shown before the first grades load; GetGrades
        /// later sets it from whether any GPA entry was built.
        /// </summary>
        private bool _hasGradesData = true;
        public bool HasGradesData
        {
            get { return _hasGradesData; }
            set
            {
                SetProperty(ref _hasGradesData, value, "HasGradesData");
            }
        }

        /// <summary>
        /// Starts true for the same reason; GetTeachers sets it from whether any grouped teacher
        /// was produced.
        /// </summary>
        private bool _hasTeachersData = true;
        public bool HasTeachersData
        {
            get { return _hasTeachersData; }
            set
            {
                SetProperty(ref _hasTeachersData, value, "HasTeachersData");
            }
        }
        private NewsModel _SelectedNews;
        public NewsModel SelectedNews
        {
            get { return _SelectedNews; }
            // Opening an unread item moves it to the end of the list. It is removed, marked read,
            // saved as a SaveNewsModel row so that later GetNews calls mark it read again, and
            // then re-added. Example: with items A, B, C and only B unread, selecting B leaves A,
            // C, B with B read. Items already read keep their position and are not saved again.
            set
            {
                _SelectedNews = value;
                OnPropertyChanged("SelectedNews");
                if (value == null)
                {
                    return;
                }

                if (value != null)
                {
                    if (value.IsRead == false)
                    {
                        _newsList.Remove(value);
                        value.IsRead = true;

                        if (value.IsRead == true)
                        {
                            // create model to store in sqlite database
                            SaveNewsModel saveNewsModel = new SaveNewsModel();
                            saveNewsModel.StuRefNum = value.StuRefNum;
                            saveNewsModel.CourseInfo = value.CourseInfo;
                            saveNewsModel.TeacherName = value.TeacherName;
                            saveNewsModel.TeacherEmail = value.TeacherEmail;
                            saveNewsModel.ClassNews = value.ClassNews;
                            saveNewsModel.PublishDate = value.PublishDate;
                            saveNewsModel.IsRead = value.IsRead;
                            // The row copies the five text fields plus PublishDate that GetNews
                            // later matches against, so changing which fields are copied here
                            // changes which items GetNews treats as read.
                            App.Database.SaveNews(saveNewsModel);

                            _newsList.Add(value);
                            // Assigning the same instance back keeps the bound collection; the
                            // remove and add above have already raised the collection changes.
                            NewsList = _newsList;
                        }
                    }
                }

                Views.MainApp.Dashboard.AcademicsView.IsLoad = false;

                // The push is started without awaiting it, so the code below runs without waiting
                // for navigation to finish. Clearing re-enters this setter with null, which stores
                // null, raises SelectedNews and returns before any navigation, letting the same
                // item be tapped again.
                Navigation.PushAsync(new Views.MainApp.Dashboard.NewsInfoView(value));
                // deselect
                SelectedNews = null;
            }
        }

        private TeacherData _SelectedTeacher;
        public TeacherData SelectedTeacher
        {
            get { return _SelectedTeacher; }
            // A non-null value is never stored: the setter opens the teacher's detail page with it
            // and then clears. The nested null assignment returns at once. Because
            // _SelectedTeacher is never assigned in this class, the getter always yields null. The
            // explicit notification tells the bound list that its selection is empty, so the same
            // teacher can be tapped again.
            set
            {
                if (value == null)
                {
                    return;
                }

                Views.MainApp.Dashboard.AcademicsView.IsLoad = false;
                Navigation.PushAsync(new Views.MainApp.Dashboard.TeacherInfoView(value));

                // deselect
                SelectedTeacher = null;
                OnPropertyChanged("SelectedTeacher");
            }
        }

        ObservableCollection<UpdateGPADataModel> _GPADataList;
        public ObservableCollection<UpdateGPADataModel> GPADataList
        {
            get
            {
                return _GPADataList;
            }
            set
            {
                SetProperty(ref _GPADataList, value, "GPADataList");
            }
        }

        private UpdateGPADataModel _SelectedGPADataList;
        public UpdateGPADataModel SelectedGPADataList
        {
            get { return _SelectedGPADataList; }
            // Works like SelectedTeacher: the chosen GPA entry is handed to GradeInfoView without
            // being stored, and the notification that follows reports the null getter value back
            // to the list.
            set
            {
                if (value == null)
                {
                    return;
                }

                Views.MainApp.Dashboard.AcademicsView.IsLoad = false;
                Navigation.PushAsync(new Views.MainApp.Dashboard.GradeInfoView(value));

                // deselect
                SelectedGPADataList = null;
                OnPropertyChanged("SelectedGPADataList");
            }
        }

        ObservableCollection<TeacherData> _teacherStudentList;
        public ObservableCollection<TeacherData> TeacherStudentList
        {
            get { return _teacherStudentList; }
            set
            {
                SetProperty(ref _teacherStudentList, value, "TeacherStudentList");
            }
        }

        #endregion

        #region ICommands
        Command _CalendarIconSelectionCommand = null;
        public Command CalendarIconSelectionCommand
        {
            // Built on first read and cached, so every binding gets the same instance; each tab
            // command below uses the same lazy pattern.
            get { return _CalendarIconSelectionCommand ?? (_CalendarIconSelectionCommand = new Command(() => CalendarIconSelectionCommandExicute())); }
        }
        void CalendarIconSelectionCommandExicute()
        {
            // The string "RefreshWeekDates" is passed as the sender, "CalendarIconTab" as the
            // message name and "Tap" as the argument. A receiver must subscribe with sender type
            // object, argument type string and message "CalendarIconTab".
            MessagingCenter.Send<object, string>("RefreshWeekDates", "CalendarIconTab", "Tap");
        }

        Command _CalendarTabTGR = null;
        public Command CalendarTabTGR
        {
            get { return _CalendarTabTGR ?? (_CalendarTabTGR = new Command(() =>
            {
                // Unlike the other tabs, switching to the calendar loads nothing here; calendar
                // data comes only from the public LoadCalendarData.
                SelectedTab = "CALENDAR";
                // Header messages use the literal "SetHeader" as sender and the tab name as the
                // message name, and they carry the shared messagingCenterModel.
                MessagingCenter.Send<object, MessagingCenterModel>("SetHeader", "CALENDAR", messagingCenterModel);
            })); }
        }

        Command _NewsTabTGR = null;
        public Command NewsTabTGR
        {
            get { return _NewsTabTGR ?? (_NewsTabTGR = new Command(async () => await NewsTabTGRExicute())); }
        }

        /// <summary>
        /// The tab switches before the loading dialog appears, and the finally block hides the
        /// dialog even if a step fails. Exceptions are caught and discarded, so a failed load shows
        /// no error.
        /// </summary>
        async Task NewsTabTGRExicute()
        {
            try
            {
                SelectedTab = "NEWS";

                UserDialogs.Instance.ShowLoading();

                MessagingCenter.Send<object, MessagingCenterModel>("SetHeader", "NEWS", messagingCenterModel);

                await GetNews();
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        Command _GradesTabTGR = null;
        public Command GradesTabTGR
        {
            get { return _GradesTabTGR ?? (_GradesTabTGR = new Command(async () => await GradesTabTGRExicute())); }
        }

        /// <summary>
        /// Same sequence as the news tab. GetGrades shows no dialog of its own, so this wrapper is
        /// what keeps the loading indicator up for the whole per-term fetch.
        /// </summary>
        async Task GradesTabTGRExicute()
        {
            try
            {
                SelectedTab = "GRADES";

                UserDialogs.Instance.ShowLoading();

                MessagingCenter.Send<object, MessagingCenterModel>("SetHeader", "GRADES", messagingCenterModel);

                await GetGrades();
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        Command _TeacherTabTGR = null;
        public Command TeacherTabTGR
        {
            get { return _TeacherTabTGR ?? (_TeacherTabTGR = new Command(async () => await TeacherTabTGRExicute())); }
        }

        /// <summary>
        /// Here the loading dialog is shown before the tab changes, the reverse of the news and
        /// grades commands; the finally block still hides it whatever GetTeachers does.
        /// </summary>
        async Task TeacherTabTGRExicute()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();

                SelectedTab = "TEACHERS";

                MessagingCenter.Send<object, MessagingCenterModel>("SetHeader", "TEACHERS", messagingCenterModel);

                await GetTeachers();
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        #region Load Grades Task
        /// <summary>
        /// Sem holds the description of the term most recently given grades in GetGrades, and
        /// _gradeList holds that term's grades. GetLoadStudentTermGPA reads both to label and fill
        /// the GPA entry it builds, so they act as hidden parameters between the two methods.
        /// </summary>
        private string Sem = string.Empty;
        ObservableCollection<GradesModel> _gradeList = new ObservableCollection<GradesModel>();
        /// <summary>
        /// Accumulates GPA entries across all students and terms; GPADataList ends up pointing at
        /// this same instance.
        /// </summary>
        ObservableCollection<UpdateGPADataModel> _gpadatalist = new ObservableCollection<UpdateGPADataModel>();

        /// <summary>
        /// Fetches assignments for each selected student in turn and publishes them only after
        /// every request finishes, so an exception partway through keeps the previous
        /// AssignemntModelList.
        /// </summary>
        public async Task LoadCalendarData()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                ObservableCollection<AssignemntModel> resultList = new ObservableCollection<AssignemntModel>();

                foreach (var selItem in App.SelectedStudents)
                {
                    List<KeyValuePair<string, string>> jsonValues = new List<KeyValuePair<string, string>>();

                    var stuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
                    var bldgNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();

                    jsonValues.Add(new KeyValuePair<string, string>("stuRefNum", selItem.StuRefNum.ToString()));
                    jsonValues.Add(new KeyValuePair<string, string>("bldgNum", selItem.DbBuildingNumber.ToString()));

                    // Each request sends that student's own reference number and building number.
                    // A null response or a failing status skips the student without stopping the
                    // loop.
                    var response = await WebService.WebService.GetJSON<ResponseModel<List<AssignemntModel>>>("LoadStudentAssignments", jsonValues);
                    if (response != null)
                    {
                        // A missing statusCode becomes "Error", so CheckStatus still receives a
                        // string.
                        string status = "Error";

                        if (response.statusCode != null)
                            status = response.statusCode.ToString();

                        if (WebService.WebService.CheckStatus(status))
                        {
                            if (response.dt_Data != null)
                            {
                                foreach (var item in response.dt_Data)
                                {
                                    // Merges assignments shared by several students. The student
                                    // reference number is not among the eight compared fields,
                                    // which lets entries for different students match. A matching
                                    // item is not added again; its StuRefNum is appended to the
                                    // first occurrence's StuRefNumModels instead. Example: two
                                    // siblings with the same assignment yield one entry holding
                                    // both reference numbers. The search scans resultList once per
                                    // item.
                                    var current = resultList.FirstOrDefault(t =>
                                    t.AssignmentDate == item.AssignmentDate &&
                                    t.AssignmentName == item.AssignmentName &&
                                    t.AssignmentPoints == item.AssignmentPoints &&
                                    t.CourseInfo == item.CourseInfo &&
                                    t.ScoreDisplay == item.ScoreDisplay &&
                                    t.ScoreNote == item.ScoreNote &&
                                    t.TeacherEmail == item.TeacherEmail &&
                                    t.TeacherName == item.TeacherName);

                                    if (current is null)
                                    {
                                        item.StuRefNumModels.Add(new StuRefNumModel() { StuRefNum = item.StuRefNum });

                                        resultList.Add(item);
                                    }
                                    else
                                    {
                                        current.StuRefNumModels.Add(new StuRefNumModel() { StuRefNum = item.StuRefNum });
                                    }
                                }
                            }
                        }
                    }
                }

                var grp = resultList.GroupBy(t => t.StuRefNum);

                // A new collection replaces the bound one rather than being edited in place.
                AssignemntModelList = resultList;
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        public async Task GetGrades()
        {
            try
            {
                // Both shared collections are emptied first. After an earlier load, GPADataList
                // holds this same _gpadatalist instance, so the bound list empties immediately and
                // refills as entries are added below.
                _gpadatalist.Clear();
                _gradeList.Clear();
                foreach (var selItem in App.SelectedStudents)
                {
                    // A null term list, which LoadGradeTerms returns on any failure, skips that
                    // student.
                    List<TermItemsModel> terms = await LoadGradeTerms(selItem);
                    if (terms != null)
                    {
                        foreach (TermItemsModel TermItem in terms)
                        {
                            // A fresh collection per term is required because the GPA entry built
                            // for the previous term keeps a reference to the old _gradeList;
                            // clearing it instead would empty grades already attached to earlier
                            // entries.
                            _gradeList = new ObservableCollection<GradesModel>();
                            List<KeyValuePair<string, string>> jsonValues = new List<KeyValuePair<string, string>>();
                            jsonValues.Add(new KeyValuePair<string, string>("stuRefNum", selItem.StuRefNum.ToString()));
                            jsonValues.Add(new KeyValuePair<string, string>("bldgNum", selItem.DbBuildingNumber.ToString()));
                            jsonValues.Add(new KeyValuePair<string, string>("termCode", TermItem.TermCodeValue));

                            var response = await WebService.WebService.GetJSON<ResponseModel<List<GradesModel>>>("LoadStudentProgressGrades", jsonValues);
                            if (response != null)
                            {
                                string status = "Error";

                                if (response.statusCode != null)
                                    status = response.statusCode.ToString();

                                if (WebService.WebService.CheckStatus(status))
                                {
                                    if (response.dt_Data != null && response.dt_Data.Any())
                                    {
                                        foreach (var item in response.dt_Data)
                                        {
                                            // Each grade is tagged with its term description, and
                                            // Sem takes the same text for the GPA entry's label.
                                            item.Sem = TermItem.TermCodeDesc;
                                            Sem = TermItem.TermCodeDesc;
                                            _gradeList.Add(item);
                                        }
                                        // Runs only when the term returned at least one grade, and
                                        // only after _gradeList and Sem are filled, because the
                                        // GPA method reads both. A term with no grades gets no GPA
                                        // entry. Example: two students with three graded terms
                                        // each produce up to six entries, in student order and
                                        // then term order.
                                        await GetLoadStudentTermGPA(selItem, TermItem.TermCodeValue);
                                    }
                                }
                            }
                        }
                    }
                }

                GPADataList = _gpadatalist;
                // False when no entry was built, which lets the view show its empty state.
                HasGradesData = GPADataList?.Any() ?? false;
            }
            catch (Exception ex)
            {
                // An exception leaves the entries added so far in _gpadatalist, and they stay
                // visible through the bound collection.
                string exception = ex.Message;
            }
        }

        /// <summary>
        /// Builds at most one GPA entry for the given student and term and appends it to
        /// _gpadatalist, pairing it with whatever _gradeList and Sem currently hold. Callers other
        /// than GetGrades get the values those fields were last set to.
        /// </summary>
        public async Task GetLoadStudentTermGPA(StudentsOfParent selItem, string termCodeValue)
        {
            try
            {
                List<KeyValuePair<string, string>> jsonValues = new List<KeyValuePair<string, string>>();
                jsonValues.Add(new KeyValuePair<string, string>("stuRefNum", selItem.StuRefNum.ToString()));
                jsonValues.Add(new KeyValuePair<string, string>("bldgNum", selItem.DbBuildingNumber.ToString()));
                jsonValues.Add(new KeyValuePair<string, string>("termCode", termCodeValue));

                var finalresult = await WebService.WebService.GetJSON<GPADataModel>("LoadStudentTermGPA", jsonValues);

                // The full entry is built only when a response arrived with a non-empty termGPA; a
                // null response or an empty termGPA falls through to the placeholder branch below.
                if (finalresult != null && !string.IsNullOrEmpty(finalresult.termGPA))
                {
                    string status = "Error";
                    if (finalresult.statusCode != null)
                        status = finalresult.statusCode.ToString();

                    if (WebService.WebService.CheckStatus(status))
                    {
                        List<string> results = finalresult.termGPA.Split('\n').ToList();
                        UpdateGPADataModel model = new UpdateGPADataModel();
                        // Each GPA value falls back to "-" when empty, and the show flags come
                        // straight from the response. With Sem set to a term description D the
                        // label becomes "(D)"; an empty Sem gives no label.
                        model.Term = !string.IsNullOrEmpty(finalresult.termGPA) ? finalresult.termGPA : "-";
                        model.Cumulative = !string.IsNullOrEmpty(finalresult.CumGPA) ? finalresult.CumGPA : "-";
                        model.YearGPA = !string.IsNullOrEmpty(finalresult.YearGPA) ? finalresult.YearGPA : "-";
                        model.IsCum = finalresult.showCumGPA;
                        model.IsTerm = finalresult.showTermGPA;
                        model.IsYear = finalresult.showYearGPA;
                        // The label is the student's first name followed by "'s GPA".
                        model.name = selItem.FirstName.ToString() + "'s GPA";
                        model.imageSource = selItem.imageSource;
                        model.gradeList = _gradeList;

                        model.Sem = !string.IsNullOrEmpty(Sem) ? "(" + Sem + ")" : "";

                        _gpadatalist.Add(model);
                    }
                }
                else // if no results are found then we put empty statements
                {
                    // finalresult may be null here, hence the null-conditional read; the status
                    // then stays "Error" for CheckStatus. When accepted, the entry shows "-" for
                    // all three values with every show flag on. Sem is wrapped in parentheses
                    // directly, so an empty Sem yields "()".
                    string status = "Error";
                    if (finalresult?.statusCode != null)
                        status = finalresult.statusCode.ToString();

                    if (WebService.WebService.CheckStatus(status))
                    {
                        UpdateGPADataModel model = new UpdateGPADataModel();
                        model.Term = "-";
                        model.Cumulative = "-";
                        model.YearGPA = "-";
                        model.IsCum = true;
                        model.IsTerm = true;
                        model.IsYear = true;
                        model.name = selItem.FirstName.ToString() + "'s GPA";
                        model.imageSource = selItem.imageSource;
                        model.gradeList = _gradeList;
                        model.Sem = "(" + Sem + ")";

                        _gpadatalist.Add(model);
                    }
                }

                // Reassigned after each call so the bound list reflects the entries as they
                // accumulate during GetGrades.
                GPADataList = _gpadatalist;
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
        }

        /// <summary>
        /// Terms are requested by building number alone, so students in the same building receive
        /// the same term list. Every failure path, including a thrown exception, returns null
        /// rather than an empty list, and GetGrades treats null as no terms.
        /// </summary>
        public async Task<List<TermItemsModel>> LoadGradeTerms(StudentsOfParent selItem)
        {
            try
            {
                List<KeyValuePair<string, string>> jsonValues = new List<KeyValuePair<string, string>>();
                jsonValues.Add(new KeyValuePair<string, string>("bldgNum", selItem.DbBuildingNumber.ToString()));

                var response = await WebService.WebService.GetJSON<ResponseModel<List<TermItemsModel>>>("LoadGradeTerms", jsonValues);
                if (response != null)
                {
                    string status = "Error";

                    if (response.statusCode != null)
                        status = response.statusCode.ToString();

                    if (WebService.WebService.CheckStatus(status))
                    {
                        if (response.dt_Data != null)
                        {
                            return response.dt_Data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
                return null;
            }
        }
        #endregion

        #region Load News Task
        /// <summary>
        /// Collects class news for each selected student into a new collection and marks items that
        /// match a saved SaveNewsModel row as read. It then replaces NewsList and sets the two
        /// visibility flags.
        /// </summary>
        public async Task GetNews()
        {
            try
            {
                ObservableCollection<NewsModel> resultList = new ObservableCollection<NewsModel>();
                foreach (var selItem in App.SelectedStudents)
                {
                    var stuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
                    var bldgNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();

                    List<KeyValuePair<string, string>> jsonValues = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("stuRefNum", selItem.StuRefNum.ToString()),
                        new KeyValuePair<string, string>("bldgNum", selItem.DbBuildingNumber.ToString())
                    };
                    var response = await WebService.WebService.GetJSON<ResponseModel<List<NewsModel>>>("GetStudentClassNews", jsonValues);

                    if (response != null)
                    {
                        string status = "Error";

                        if (response.statusCode != null)
                            status = response.statusCode.ToString();

                        if (WebService.WebService.CheckStatus(status))
                        {
                            if (response.dt_Data != null)
                            {
                                foreach (var item in response.dt_Data)
                                {
                                    item.StuRefNum = item.StuRefNum?.ToString();

                                    // Items without a student reference number get an empty image
                                    // source; the others show the photo of the student whose
                                    // request returned them.
                                    if (!String.IsNullOrEmpty(item.StuRefNum))
                                    {
                                        item.imageSource = selItem.imageSource;

                                    }
                                    else
                                    {
                                        item.imageSource = "";
                                    }

                                    // For every item, the whole saved-news table is read by
                                    // blocking on ToListAsync().Result and then filtered in
                                    // memory, so the cost grows with items times saved rows. A
                                    // match needs equal StuRefNum, CourseInfo, TeacherName,
                                    // TeacherEmail and ClassNews ignoring case, plus an equal
                                    // PublishDate, which are the fields SelectedNews saves. A null
                                    // in one of the four text fields other than StuRefNum throws;
                                    // the outer catch absorbs it and NewsList stays as it was.
                                    var checkNews = App.Database != null ? Helpers.Database._database.Table<SaveNewsModel>().ToListAsync().Result.
                                    Where(a => a.StuRefNum?.ToLower() == item.StuRefNum?.ToLower() &&
                                    a.CourseInfo.ToLower() == item.CourseInfo.ToLower() &&
                                    a.TeacherName.ToLower() == item.TeacherName.ToLower() &&
                                    a.TeacherEmail.ToLower() == item.TeacherEmail.ToLower() &&
                                    a.ClassNews.ToLower() == item.ClassNews.ToLower() &&
                                    a.PublishDate == item.PublishDate).FirstOrDefault() : null;

                                    if (checkNews != null)
                                    {
                                        // Only ever sets IsRead to true; an unmatched item keeps
                                        // the IsRead value the response gave it.
                                        item.IsRead = true;
                                    }

                                    resultList.Add(item);
                                }
                            }
                        }
                    }
                }

                // News from all students is appended in request order with no merging of
                // duplicates, unlike the calendar and teacher loads.
                NewsList = resultList;

                // The flags are set after NewsList is assigned, so they agree with the list just
                // published.
                if (NewsList.Count > 0)
                {
                    IsNewsList = true;
                    NoIsNewsList = false;
                }
                else
                {
                    IsNewsList = false;
                    NoIsNewsList = true;
                }


            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
        }
        #endregion

        #region Load Teachers Task
        /// <summary>
        /// Gathers teacher records for every selected student, then groups them by teacher name
        /// into one entry per teacher for TeacherStudentList, while App.TeachersList keeps the
        /// ungrouped records.
        /// </summary>
        public async Task GetTeachers()
        {
            try
            {
                List<TeacherData> mainTeacherList = new List<TeacherData>();
                foreach (var selItem in App.SelectedStudents)
                {
                    List<KeyValuePair<string, string>> jsonValues = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("stuRefNum", selItem.StuRefNum.ToString()),
                        new KeyValuePair<string, string>("bldgNum", selItem.DbBuildingNumber.ToString())
                    };
                    // A null response, a failing status or null TeacherData skips that student.
                    var response = await WebService.WebService.GetJSON<AcademicsTeacherModel>("GetStudentTeachers", jsonValues);
                    if (response != null)
                    {
                        string status = "Error";

                        if (response.statusCode != null)
                            status = response.statusCode.ToString();

                        if (WebService.WebService.CheckStatus(status))
                        {
                            if (response.TeacherData != null)
                            {
                                List<TeacherData> teacherLists = response.TeacherData.ToList();
                                mainTeacherList.AddRange(teacherLists);
                            }
                        }
                    }
                }

                // Grouping is by exact TeacherName only, and photo and email come from the group's
                // first record. StuRefNumModels gets one entry per record, so a teacher listed
                // twice for the same student shows that student twice.
                var groupResult = mainTeacherList.GroupBy(t => t.TeacherName).Select(t =>
                {
                    TeacherData teacher = new TeacherData
                    {
                        TeacherName = t.Key,
                        StuRefNumModels = t.Select(x => new StuRefNumModel(x.StuRefNum)).ToList(),
                        TeacherPhoto = t.FirstOrDefault().TeacherPhoto,
                        TeacherEmail = t.FirstOrDefault().TeacherEmail,
                    };

                    // Course lists from all records in the group are flattened, and the distinct
                    // course names decide the subjects. Example: courses Math, Math and Science
                    // give two distinct names, so Subject1 is Math and Subject2 is Science; any
                    // third name is dropped. With one distinct name only Subject1 is set, and with
                    // none both stay unset.
                    var courses = t.SelectMany(i => i.CourseInfo);
                    if (courses != null && courses.Any())
                    {
                        var courseNames = courses.Select(x => x.CourseName).Distinct();
                        if (courseNames.Count() > 1)
                        {
                            teacher.Subject1 = courseNames.FirstOrDefault();
                            teacher.Subject2 = courseNames.ToArray()[1];
                        }
                        if (courseNames.Count() == 1)
                        {
                            teacher.Subject1 = courses.FirstOrDefault().CourseName;
                        }
                    }

                    return teacher;
                });

                // groupResult is a lazy query; building the collection here runs the grouping and
                // the subject selection once.
                TeacherStudentList = new ObservableCollection<TeacherData>(groupResult);
                App.TeachersList = new ObservableCollection<TeacherData>(mainTeacherList);

                // False when no teacher was returned for any student, which lets the view show its
                // empty state.
                HasTeachersData = TeacherStudentList?.Any() ?? false;
            }
            catch (Exception ex)
            {
                string exception = ex.Message;
            }
        }
        #endregion
    }
}
