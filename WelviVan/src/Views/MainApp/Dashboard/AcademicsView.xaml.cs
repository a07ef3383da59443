/*
 * Code-behind for an academics dashboard page with grades, news, teachers and calendar tabs. On
 * each appearance it asks its AcademicsViewModel to fetch data for the selected tab. It then loads
 * calendar data and binds the embedded calendar control to a new CalendarViewModel built from the
 * assignment list. ConfigureNavigationView builds a custom title bar with a title label, a
 * tappable calendar icon and overlapping student avatars. It also subscribes to "SetHeader"
 * messages so each tab can change the label text and the icon's visibility. The static IsLoad flag
 * controls reloading, and when it is false one appearance is skipped.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard.Acadmics;
using WelviVan.Views.MainApp.Dashboard.Academics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcademicsView : Base.BaseContentPage
    {
        /// <summary>
        /// Both are created in ConfigureNavigationView and changed later by the SetHeader handlers,
        /// so they stay null until that method has run.
        /// </summary>
        public Label dateLabel;
        public Image calendarImage;

        /// <summary>
        /// Static, so it is shared by every instance of this page. When it is false, the next
        /// OnAppearing skips all loading and sets it back to true, so a false value suppresses
        /// exactly one reload.
        /// </summary>
        public static bool IsLoad { get; set; }

        /// <summary>
        /// Yields null when the calendar control has no binding context or it is not a
        /// CalendarViewModel.
        /// </summary>
        public CalendarViewModel _calendarViewModel
        {
            get { return CustomCalendarView.BindingContext as CalendarViewModel; }
        }

        public AcademicsViewModel ViewModel
        {
            get { return BindingContext as AcademicsViewModel; }
        }

        public AcademicsView()
        {
            InitializeComponent();

            // The view model is assigned before IsLoad is set, so the first appearance finds both
            // in place and loads.
            BindingContext = new AcademicsViewModel();

            IsLoad = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModel != null && IsLoad)
            {
                // Gives the view model this page's navigation stack so it can push pages itself.
                ViewModel.Navigation = this.Navigation;

                // Exact string comparison: any other value, including null, falls through to the
                // calendar branch.
                if (ViewModel.SelectedTab == "GRADES")
                {
                    await ViewModel.GetGrades();
                }
                else if (ViewModel.SelectedTab == "NEWS")
                {
                    await ViewModel.GetNews();
                }
                else if (ViewModel.SelectedTab == "TEACHERS")
                {
                    await ViewModel.GetTeachers();
                }
                else
                {
                    // Unsubscribing first keeps repeated appearances from registering this handler
                    // more than once.
                    MessagingCenter.Unsubscribe<Object, string>("RefreshWeekDates", "CalendarIconTab");
                    // Resets the calendar model that is currently bound to today with an empty
                    // week list and rebuilds the week dates from the current assignments. Nothing
                    // happens if the control has no CalendarViewModel.
                    MessagingCenter.Subscribe<Object, string>("RefreshWeekDates", "CalendarIconTab", async (obj, val) =>
                    {
                        if (_calendarViewModel != null)
                        {
                            _calendarViewModel.CalendarsDataList = new System.Collections.ObjectModel.ObservableCollection<WeekModel<AssignemntModel>>();
                            _calendarViewModel.WeekDataList = ViewModel.AssignemntModelList;
                            _calendarViewModel.SelectedDate = DateTime.Now;
                            _calendarViewModel.CurrentSelectedDate = DateTime.Now;
                            _calendarViewModel.NoDataMsgIsVisible = false;
                            _calendarViewModel.ChangeIndex = false;
                            await _calendarViewModel.BindWeekDates();
                        }

                    });
                }

                // Runs for every tab after the tab-specific fetch, so AssignemntModelList is
                // filled before the new calendar model receives it.
                await ViewModel.LoadCalendarData();

                CalendarViewModel calendarViewModel = new CalendarViewModel
                {
                    Navigation = this.Navigation,
                    SelectedDate = DateTime.Now,
                    CurrentSelectedDate = DateTime.Now,
                    NoDataMsgIsVisible = false,
                    ChangeIndex = false,
                    SelectedIndex = 0,

                    CalendarsDataList = new System.Collections.ObjectModel.ObservableCollection<WeekModel<AssignemntModel>>(),
                    WeekDataList = ViewModel.AssignemntModelList                    
                };
                // Not awaited, so the control's binding context is assigned while BindWeekDates
                // may still be running.
                calendarViewModel.BindWeekDates();

                CustomCalendarView.BindingContext = calendarViewModel;
            }
            else
            {
                IsLoad = true;
            }
        }


        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // The base is always called with no student selection and an empty title, whatever was
            // passed in, because this method supplies its own title view.
            base.ConfigureNavigationView(false, "");

            // The star column holds the title and icon, and the auto column holds the student
            // avatars on the right.
            Grid stack = new Grid
            {
                ColumnDefinitions =
                {
                   new ColumnDefinition { Width = GridLength.Star },
                   new ColumnDefinition { Width = GridLength.Auto }
                },
                VerticalOptions = LayoutOptions.Center,
            };

            StackLayout titlestack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };

            StackLayout calendarstack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 15, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.Start };

            dateLabel = new Label { Text = AppResources.Academics, TextColor = Color.White, FontSize = Styles.ToolBarFontSize, FontFamily = "Roboto-Medium" };
            calendarstack.Children.Add(dateLabel);

            StackLayout imagestack = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand };

            calendarImage = new Image { Source = "whitecalendar.png", HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.CenterAndExpand };
            imagestack.Children.Add(calendarImage);            

            TapGestureRecognizer calendarTap = new TapGestureRecognizer();
            // Tapping the icon runs whatever command named CalendarIconSelectionCommand the image
            // stack's binding context provides.
            calendarTap.SetBinding(TapGestureRecognizer.CommandProperty, "CalendarIconSelectionCommand");
            imagestack.GestureRecognizers.Add(calendarTap);

            titlestack.Children.Add(calendarstack);
            titlestack.Children.Add(imagestack);

            stack.Children.Add(titlestack, 0, 0);

            RelativeLayout relativeLayout = new RelativeLayout();

            List<NavControlModel> NavController = new List<NavControlModel>();
            // Builds one entry per student of the parent. Every entry's command opens the same
            // StudentListView modally.
            NavController = App.pStudentsOfParent.Select(t => new NavControlModel
            {
                Title = string.Empty,
                Image = t.imageSource,
                Action = new Command<object>(x => { Navigation?.PushModalAsync(new StudentData.StudentListView()); }),
                ActionParam = t.StuRefNum,
            }).ToList();

            for (int i = 0; i < NavController.Count; i++)
            {
                var navItem = NavController[i];

                RadButton radButton = new RadButton
                {
                    WidthRequest = Styles.ImageWidth,
                    HeightRequest = Styles.ImageWidth,
                    CornerRadius = Styles.ImageWidth / 2,
                    Command = navItem.Action,
                    CommandParameter = navItem.ActionParam,
                    BackgroundImage = navItem.Image,
                    BorderWidth = 1,
                    BorderColor = Color.White,
                    VerticalOptions = LayoutOptions.Center
                };

                // The first avatar is pinned at the origin with an explicit square size.
                if (i == 0)
                {
                    relativeLayout.Children.Add(radButton,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.Constant(Styles.ImageWidth),
                    Constraint.Constant(Styles.ImageWidth));
                }
                else
                {
                    // Each later avatar is positioned only by X, at the previous child's X plus
                    // half an image width, so the avatars overlap by half. With ImageWidth 40, the
                    // avatars sit at X = 0, 20, 40 and so on.
                    var theView = relativeLayout.Children[i - 1];
                    relativeLayout.Children.Add(radButton,
                    Constraint.RelativeToView(theView, (Parent, sibling) => ((sibling.X) + (Styles.ImageWidth / 2))));
                }
            }

            stack.Children.Add(relativeLayout, 1, 0);

            // The title view is fixed at a height of 44.
            NavigationPage.SetTitleView(this, new ContentView { HeightRequest = 44, Content = stack });

            // Each header subscription is removed before it is re-added, so repeated calls replace
            // the handler instead of stacking it. The teachers tab shows its own title and hides
            // the calendar icon.
            MessagingCenter.Unsubscribe<Object, MessagingCenterModel>("SetHeader", "TEACHERS");
            MessagingCenter.Subscribe<Object, MessagingCenterModel>("SetHeader", "TEACHERS", async (obj, val) =>
            {
                dateLabel.Text = AppResources.School_Teachers;
                calendarImage.IsVisible = false;
            });

            // News and grades restore the academics title and keep the icon hidden.
            MessagingCenter.Unsubscribe<Object, MessagingCenterModel>("SetHeader", "NEWS");
            MessagingCenter.Subscribe<Object, MessagingCenterModel>("SetHeader", "NEWS", async (obj, val) =>
            {
                dateLabel.Text = AppResources.Academics;
                calendarImage.IsVisible = false;
            });

            MessagingCenter.Unsubscribe<Object, MessagingCenterModel>("SetHeader", "GRADES");
            MessagingCenter.Subscribe<Object, MessagingCenterModel>("SetHeader", "GRADES", async (obj, val) =>
            {
                dateLabel.Text = AppResources.Academics;
                calendarImage.IsVisible = false;
            });

            // Only the calendar tab makes the calendar icon visible.
            MessagingCenter.Unsubscribe<Object, MessagingCenterModel>("SetHeader", "CALENDAR");
            MessagingCenter.Subscribe<Object, MessagingCenterModel>("SetHeader", "CALENDAR", async (obj, val) =>
            {
                dateLabel.Text = AppResources.Academics;
                calendarImage.IsVisible = true;
            });
        }
    }
}
