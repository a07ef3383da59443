/*
 * Drives a page for entering a new absence: it creates its own NewAbsenceViewModel as binding
 * context and, each time it appears, gives that view model the page's navigation, asks it to load
 * student info, and shows the selected student or a placeholder. Tapping the start or end frame
 * records which end is being edited in CheckOnStartDate, then opens one shared date picker. When
 * that picker closes, a partial-day absence moves on to the time picker. Otherwise, and when the
 * time picker closes, the picked value becomes the start date, or it becomes the end date if it is
 * not earlier than the start.
 */
using WelviVan.ViewModels.Attendance;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAbsenceView : Base.BaseContentPage
    {
        /// <summary>
        /// Yields null whenever BindingContext is not a NewAbsenceViewModel, so handlers test it
        /// before use.
        /// </summary>
        public NewAbsenceViewModel viewModel => BindingContext as NewAbsenceViewModel;
        public NewAbsenceView()
        {
            InitializeComponent();
            Title = "New Absence";
            BindingContext = new NewAbsenceViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel != null)
            {
                // Assigned before loading so the view model can push or pop pages from this page.
                viewModel._navigation = Navigation;
                viewModel.GetStudentInfoList();

               if(viewModel.SelectedStudent!=null)
                {
                    SelectedStudenttxt.Text = viewModel.SelectedStudent;
                }
               else
                {
                    SelectedStudenttxt.Text = "Select Student";
                }
            }
        }
   
        private void StudentTGR_Tapped(object sender, EventArgs e)
        {
            StudentPicker.Focus();
        }



        private void StartDateTimeFrameTGT_Tapped(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                // One DatePicker serves both ends of the range; this flag tells the unfocus
                // handlers which value to write.
                viewModel.CheckOnStartDate = true;
                DatePicker.Focus();
            }
          
        }

        private void EndDateTimeFrameTGT_Tapped(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.CheckOnStartDate = false;
                DatePicker.Focus();
            }
        }

        private void DatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            // For partial-day absences nothing is stored yet; TimePicker_Unfocused builds the full
            // value from both pickers.
            if (!viewModel.FullDayAbsence)
            {
                TimePicker.IsEnabled = true;
                TimePicker.Focus();
                return;
            }
            if (viewModel != null)
            {
                // Editing the start always goes ahead; editing the end goes ahead only when
                // StartDate is non-null.
                if (viewModel.StartDate != null || viewModel.CheckOnStartDate)
                {
                 if(viewModel.CheckOnStartDate)
                    {
                        viewModel.StartDate = new DateTime(DatePicker.Date.Year, DatePicker.Date.Month, DatePicker.Date.Day);
                    }
                 else
                    {
                       // Despite its name this is the candidate end date, cut to midnight. With a
                       // start of 3 May 00:00, picking 3 May is equal and is kept as the end,
                       // while picking 2 May raises the alert and leaves EndDate unchanged.
                       var startDate = new DateTime(DatePicker.Date.Year, DatePicker.Date.Month, DatePicker.Date.Day);
                        if (startDate >= viewModel.StartDate)
                        {
                            viewModel.EndDate = startDate;
                        }
                        else
                        {
                          // The alert is not awaited, so the handler returns while the dialog is
                          // still showing.
                          Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Please select an end date after the start date.");
                            return;
                        }
                    }
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Please select a start date.");
                }
            }
        }

        private void TimePicker_Unfocused(object sender, FocusEventArgs e)
        {
            if (viewModel != null)
            {
                if (viewModel.StartDate != null || viewModel.CheckOnStartDate)
                {
                  if(viewModel.CheckOnStartDate)
                    {
                        // Joins the day from DatePicker with the time from TimePicker. For
                        // example, 3 May with 08:30:00 gives 3 May 08:30:00.
                        viewModel.StartDate = new DateTime(DatePicker.Date.Year, DatePicker.Date.Month, DatePicker.Date.Day, TimePicker.Time.Hours, TimePicker.Time.Minutes, TimePicker.Time.Seconds);
                    }
                  else
                    {
                        var startDate = new DateTime(DatePicker.Date.Year, DatePicker.Date.Month, DatePicker.Date.Day, TimePicker.Time.Hours, TimePicker.Time.Minutes, TimePicker.Time.Seconds);

                        // The comparison includes the time of day. With a start of 3 May 08:30, an
                        // end of 3 May 08:00 is rejected.
                        if (startDate >= viewModel.StartDate)
                        {
                            viewModel.EndDate = startDate;
                        }
                        else
                        {
                            Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Please select an end date after the start date.");
                            return;
                        }
                    }
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Please select a start date.");
                }
            }
        }

        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // The caller's title is always replaced by the localized NewAbsence resource, so the
            // argument passed in has no effect.
            title = WelviVan.Resources.AppResources.NewAbsence;
            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
