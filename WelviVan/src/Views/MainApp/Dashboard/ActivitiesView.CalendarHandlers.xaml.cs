/*
 * Keeps a Telerik calendar, a week carousel and a list of days and appointments showing the same
 * date. The constructor attaches the handlers. Calendar_Appearing runs once per page instance: it
 * caches the view model and then calls SetSelectedDate, which moves the carousel to the current
 * week and selects today. A selected-date change either pages the calendar one month toward the
 * new date or sends the carousel's current week to the view model. While the page is on screen, a
 * MessagingCenter message from the view model triggers the same resync to today.
 */
using Acr.UserDialogs;
using CarouselView.FormsPlugin.Abstractions;
using WelviVan.Constant;
using WelviVan.CustomControl;
using WelviVan.Models;
using WelviVan.Services;
using WelviVan.Services.Provider.AzureFunction;
using WelviVan.ViewModels.Dashboard;
using WelviVan.ViewModels.MainApp.Dashboard;
using WelviVan.Views.MainApp.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesView : BaseContentPage
    {
        #region Private Members
        /// <summary>
        /// Get vm.
        /// </summary>
        private ActivitiesViewModel vm;

        #endregion

        #region Constructor
        /// <summary>
        /// The constructor.
        /// </summary>
        public ActivitiesView()
        {
            InitializeComponent();
            this.BackgroundColor = (Color)App.Current.Resources["BackgroundColorWhite"];
            this.Title = AppResources.ActivityNavTitle;

            try
            {
                // Calendar_Appearing removes itself after its first run, so the handlers left
                // attached are the tap and selection handlers.
                this.listView.ItemTapped += ListView_ItemTapped;
                this.Calendar.Appearing += Calendar_Appearing;
                this.Calendar.SelectedDateChanged += Calendar_SelectedDateChanged;
                this.Calendar.Tapped += Calendar_Tapped;
            }
            catch (Exception ex)
            {
                // Each handler logs its exception message and stack trace instead of rethrowing,
                // so a failure leaves the page displayed.
                LogService logService = new LogService();
                logService.LogMessage("Activities View exception: " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Indicates what to do when the page appears on the screen.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnDisappearing unsubscribes this message, so each appearance leaves only one
            // callback registered.
            MessagingCenter.Subscribe<ActivitiesViewModel>(this, Constants.MCSyncSelectedDate, sender =>
            {
                this.SetSelectedDate();
            });
        }

        /// <summary>
        /// Indicates what to do when the page disappears from the screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Passes true to the platform auto-lock service, resolved through DependencyService,
            // as the page leaves the screen.
            DependencyService.Get<IAutoLockService>().SetScreenAutoLock(true);
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<ActivitiesViewModel>(this, Constants.MCSyncSelectedDate);
        }

        /// <summary>
        /// Sets the selected date.
        /// </summary>
        private void SetSelectedDate()
        {
            try
            {
                // Resyncs only when the visible range starts on or before today. If the user is
                // viewing a month that begins after today, the selection and carousel are left as
                // they are.
                if (this.Calendar.VisibleDateRange.StartDate > DateTime.Today)
                    return;

                // ChangeDateToIndex returns 0 when no week contains the date, so the carousel then
                // falls back to its first item.
                this.CarouselViewControl.Position = Convert.ToInt32(ChangeDateToIndex(DateTime.Now));
                this.Calendar.SelectedDate = DateTime.Today;

                //Fix the calendar displayed page when current date first jump to a previous page and back
                if (this.Calendar.BoundPageIndex > 1)
                {
                    // The page index is moved one step away and then back to redisplay the page
                    // holding the new selection. Above index 1 the step goes back first.
                    int monthInterval = 1;
                    this.Calendar.BoundPageIndex = this.Calendar.BoundPageIndex - monthInterval;
                    this.Calendar.BoundPageIndex = this.Calendar.BoundPageIndex + monthInterval;
                }
                else
                {
                    // At index 0 or 1 the step goes forward first, so the intermediate index is
                    // never lower than the current one.
                    this.Calendar.BoundPageIndex = this.Calendar.BoundPageIndex + 1;
                    this.Calendar.BoundPageIndex = this.Calendar.BoundPageIndex - 1;
                }                    
            }
            catch (Exception ex)
            {
                LogService logService = new LogService();
                logService.LogMessage("Activities View exception(SetSelectedDate): " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the event when Calendar appearing, if it is appearing the first time, delay it to avoid ANR.
        /// </summary>
        private async void Calendar_Appearing(object sender, EventArgs e)
        {
            try
            {
                // This is the only assignment of vm; the other handlers read it after this has
                // run.
                this.vm = (ActivitiesViewModel)this.BindingContext;

                // On the first calendar load in the app, the flag is false. The month title is
                // restyled, the flag is set, and selection waits 2000 ms. Later loads skip the
                // style and the wait.
                if (!App.IsCalendarFirstLoad)
                {
                    this.CurrentMonthText.StyleId = "belmevelTextTitleFont";
                    this.CurrentMonthText.TextTransform = TextTransform.Uppercase;
                    this.CurrentMonthText.TextColor = (Color)App.Current.Resources["BackgroundColorWhite"];
                    App.IsCalendarFirstLoad = true;
                    await Task.Delay(2000);
                }

                this.SetSelectedDate();
                // Stores the position that SetSelectedDate just gave the carousel.
                this.vm.CarouselWeekItemIndex = this.CarouselViewControl.Position;
            }
            catch (Exception ex)
            {
                LogService logService = new LogService();
                logService.LogMessage("Activities View exception: " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace);
            }

            // Sits outside the try, so the handler detaches even when the body throws.
            this.Calendar.Appearing -= Calendar_Appearing;
        }

        /// <summary>
        /// Handles the event when selected date is changed.
        /// </summary>
        private async void Calendar_SelectedDateChanged(object sender, EventArgs e)
        {
            try
            {
                var calendar = (RadCalendar)sender;

                // A selection outside the visible range pages the calendar one month toward it.
                // Example: with days 1 to 31 of a month visible, selecting day 2 of the next month
                // calls NavigateForward(1).
                if (!this.Calendar.VisibleDateRange.Contains(calendar.SelectedDate.Value))
                {
                    if (this.Calendar.VisibleDateRange.StartDate > calendar.SelectedDate.Value)
                    {
                        this.Calendar.NavigationBehavior.NavigateBack(1);
                    }
                    else
                    {
                        this.Calendar.NavigationBehavior.NavigateForward(1);
                    }
                }
                else if (this.vm.IsNeedUpdateCarouselWeek)
                {
                    // On iOS the carousel's CurrentItem is used and the update is skipped while it
                    // is null. Other platforms look up the item at Position in ItemsSource.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (this.CarouselViewControl.CurrentItem != null)
                        {
                            this.vm.CarouselWeekItemIndex = this.CarouselViewControl.Position;
                            this.vm.UpdateWeekDayDataCommand.Execute(this.CarouselViewControl.CurrentItem);
                        }
                    }
                    else
                    {
                        var currentItem = this.CarouselViewControl.ItemsSource.Cast<object>().ElementAt(this.CarouselViewControl.Position);
                        this.vm.CarouselWeekItemIndex = this.CarouselViewControl.Position;
                        this.vm.UpdateWeekDayDataCommand.Execute(currentItem);
                    }
                }
                else
                {
                    // A false flag suppresses the carousel update for one change only; it is reset
                    // here so the next change updates again.
                    this.vm.IsNeedUpdateCarouselWeek = true;
                }

                // Restyles the calendar against the page's binding context after every handled
                // change.
                this.Calendar.SetStyle(BindingContext);

                await Task.Delay(100); //Delay 100 ms to avoid the date selecting will crash errors
                UpdateListViewCurrentDisplayDate(sender);
            }
            catch (Exception ex)
            {
                LogService logService = new LogService();
                logService.LogMessage("Activities View exception: " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Indicates what to do while ListView item is being tapped.
        /// </summary>
        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Taps are ignored while the view model reports an interaction in progress.
                if (this.vm != null && this.vm.IsPerformingInteraction())
                    return;

                this.vm.HideNoDataMessage();
                var list = (ListView)sender;
                var currentDateData = (CalendarSource)(e.Item);

                // An appointment row first syncs the calendar to its date, then awaits navigation
                // to the detail page, and only then sends the appointment over MessagingCenter.
                // Any other row moves the calendar to the row's date.
                if (currentDateData is CommonAppointment commonAppointment)
                {
                    if (commonAppointment.WeekDate != this.Calendar.SelectedDate)
                        this.Calendar.SelectedDate = commonAppointment.WeekDate;

                    await Shell.Current.GoToAsync($"{Constants.ActivityDetailPage}");
                    MessagingCenter.Send(this, Constants.MCSyncCalendarNavigation, commonAppointment);
                }
                else
                {
                    this.ChangedDayToAnotherMonthDay(currentDateData.WeekDate);
                }
            }
            catch (Exception ex)
            {
                LogService logService = new LogService();
                logService.LogMessage("Activities View exception: " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handles
        /// <summary>
        /// Indicates what to do while calendar is being tapped.
        /// </summary>
        private void Calendar_Tapped(object sender, EventArgs e)
        {
            if (this.vm != null && this.vm.IsPerformingInteraction())
                return;

            // If today is not in the visible range, SetSelectedDate moves the carousel and
            // calendar back to today. Otherwise selecting today is enough.
            if (!this.Calendar.VisibleDateRange.Contains(DateTime.Today))
            {
                this.SetSelectedDate();
            }
            else
            {
                this.Calendar.SelectedDate = DateTime.Today;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Updates list view current display date.
        /// </summary>
        private void UpdateListViewCurrentDisplayDate(object sender)
        {
            try
            {
                // Acts only when the sender is a list cell whose date is the selected date and
                // also the date of the first item in the week list.
                if (sender is BaseViewCell baseViewCell)
                {
                    if (this.vm.BindingWeekDataList.Count > 0 && 
                        this.Calendar.SelectedDate.Value == baseViewCell.WeekDate &&
                        this.Calendar.SelectedDate.Value == this.vm.BindingWeekDataList.FirstOrDefault().WeekDate)
                    {
                        // The scroll runs only when the cell's height is 0. It is not animated and
                        // brings the cell to the top of the list.
                        if (baseViewCell.Height == 0)
                            this.listView.ScrollTo(baseViewCell, ScrollToPosition.Start, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService logService = new LogService();
                logService.LogMessage("Activities View exception: " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Converts the date to carousel view index.
        /// </summary>
        private int ChangeDateToIndex(DateTime currentDateTime)
        {
            DateTime startEvent;
            DateTime endEvent;
            int current = 0;
            // DayOfWeek value 0 is Sunday.
            int dayOfWeek = (int)currentDateTime.DayOfWeek;

            for (int i = 0; i < ActivitiesViewModel.BindingExcludeCalendarDataList.Count; i++)
            {
                var CalendarWeekDataItem = ActivitiesViewModel.BindingExcludeCalendarDataList[i];

                // Weeks without a day list cannot be matched and are skipped.
                if (CalendarWeekDataItem.WeekDaysDataList == null)
                    continue;

                // Each week's day list is read as seven entries, with index 0 the first day and
                // index 6 the last.
                startEvent = CalendarWeekDataItem.WeekDaysDataList[0].WeekDate;
                endEvent = CalendarWeekDataItem.WeekDaysDataList[6].WeekDate;

                // && binds tighter than ||. A match is a Sunday equal to the week's first day, or
                // any date from the first to the last day inclusive. Example: for a week covering
                // days 7 to 13, day 10 matches and its index is returned. The first match stops
                // the loop.
                if (currentDateTime.Date == startEvent && dayOfWeek == 0 ||
                    (currentDateTime.Date <= endEvent && currentDateTime.Date >= startEvent))
                {
                    current = i;
                    break;
                }
            }

            return current;
        }

        /// <summary>
        /// Indicates what to do when the selected day is another month day.
        /// </summary>
        private void ChangedDayToAnotherMonthDay(DateTime newCalendarAppointment)
        {
            // Year and month are compared together, and the calendar moves at most one month. For
            // example, going from March to April steps forward once.
            int newMonthIndex = newCalendarAppointment.Date.Year * 12 + newCalendarAppointment.Date.Month;
            int previousMonthIndex = this.vm.PreviousSelectedCalendarAppointment.Date.Year * 12 + this.vm.PreviousSelectedCalendarAppointment.Date.Month;
            // Example: December of year Y gives 12Y+12 and January of Y+1 gives 12Y+13, so the
            // calendar steps forward once. Two dates in the same month give equal values and no
            // paging.
            if (newMonthIndex > previousMonthIndex)
                this.Calendar.NavigationBehavior.NavigateForward(1);
            else if (newMonthIndex < previousMonthIndex)
                this.Calendar.NavigationBehavior.NavigateBack(1);

            // The selection is set after any paging, so Calendar_SelectedDateChanged sees the
            // calendar already moved.
            this.Calendar.SelectedDate = newCalendarAppointment.Date;
        }
        #endregion
    }
}
