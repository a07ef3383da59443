/*
 * Builds the Activities dashboard page, which binds its own ActivitiesViewModel, refreshes the
 * calendar when the page appears and replaces the navigation bar with a custom title view. The
 * title view puts a tappable title and calendar icon beside a row of round student avatar buttons
 * built from App.pStudentsOfParent. Both calendar taps run view model commands with this page's
 * Navigation as the parameter, and they read ViewModel at tap time, so the binding set in the
 * constructor must still be in place then.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard;
using WelviVan.Views.MainApp.Base;
using WelviVan.Views.StudentData;
using System;
using System.Linq;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesView : BaseContentPage
    {

        /// <summary>
        /// Returns null when BindingContext is not an ActivitiesViewModel, which is why OnAppearing
        /// checks it before use.
        /// </summary>
        public ActivitiesViewModel ViewModel => BindingContext as ActivitiesViewModel;

        public ActivitiesView()
        {
            InitializeComponent();

            BindingContext = new ActivitiesViewModel();

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModel != null)
            {
                // The refresh runs only while the view model's current date is today; if another
                // date is selected, returning to the page keeps that date and its data.
                if (ViewModel.CurrentSelectedDate.Date == DateTime.Now.Date)
                {
                    ViewModel.CalendarSelectedDate = DateTime.Now;
                    ViewModel.NewCalendarSelectedDate = DateTime.Now;
                    // Handed over before loading starts, so the view model holds this page's
                    // navigation stack when LoadCalendarData runs.
                    ViewModel.Navigation = Navigation;
                    // Built from year, month and day so the selection has no time part; a visit at
                    // 14:35 selects midnight of the same day.
                    Calendar.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    // The returned task is not awaited, so OnAppearing returns and the next line
                    // rebinds the calendar before loading finishes.
                    ViewModel.LoadCalendarData().ConfigureAwait(false);
                    Calendar.BindingContext = ViewModel;
                }
            }
        }

        /// <summary>
        /// Both arguments are ignored: the base always receives false and an empty title, and the
        /// custom title view built below takes the place of a text title.
        /// </summary>
        public override void ConfigureNavigationView(bool obj, string title)
        {
            base.ConfigureNavigationView(false, "");

            // Column 0 takes the remaining width for the title area, while column 1 sizes itself
            // to the avatar row.
            var grid = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
                VerticalOptions = LayoutOptions.Center

            };

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
                Children =
                {
                    new StackLayout(){
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.Start,
                        Spacing = 10,
                        Children =
                        {
                            new Label(){
                                Text = AppResources.Activities,
                                TextColor = Xamarin.Forms.Color.White,
                                FontSize = Styles.ToolBarFontSize,
                                FontFamily = Styles.ZENRETIXFontFmaily(true)
                            },
                        }
                    },

                    new StackLayout(){
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,

                        Children =
                        {
                            new Image
                            {
                                Source = "whitecalendar.png",
                                HeightRequest = 20,
                                WidthRequest = 20,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                GestureRecognizers = {
                                     new TapGestureRecognizer {
                                            // Tapping the icon runs CalendarIconSelectionCommand,
                                            // passing this page's Navigation as the command
                                            // parameter.
                                            Command = new Command(() => ViewModel.CalendarIconSelectionCommand.Execute(Navigation))
                                        }
                                }

                            }
                        }
                    }
                }
            };

            // A tap on the title area as a whole runs CalendarSelectionCommand, which also
            // receives Navigation.
            stackLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ViewModel.CalendarSelectionCommand.Execute(Navigation))
            });
            grid.Children.Add(stackLayout, 0, 0);


            var profileList = new RelativeLayout();


            // Each student becomes a button model, and every button opens the same StudentListView
            // modally. The StuRefNum is passed as the command parameter, but the action ignores
            // its argument.
            var students = App.pStudentsOfParent
                .Select(t =>
                new NavControlModel
                {
                    Title = string.Empty,
                    Image = t.imageSource,
                    Action = new Command((x) => {
                        Navigation?.PushModalAsync(new StudentListView());
                    }),
                    ActionParam = t.StuRefNum

                })
                .ToList();


            // With no students the loop never runs, and column 1 holds an empty RelativeLayout.
            for (var i = 0; i < students.Count(); i++)
            {
                var item = students[i];
                var imgButton = new RadButton()
                {
                    WidthRequest = Styles.ImageWidth,
                    HeightRequest = Styles.ImageWidth,
                    CornerRadius = Styles.ImageWidth / 2,
                    Command = item.Action,
                    CommandParameter = item.ActionParam,

                    BackgroundImage = item.Image,
                    BorderWidth = 1,
                    BorderColor = Xamarin.Forms.Color.White,
                    VerticalOptions = LayoutOptions.Center
                };

                // Only the first button gets a fixed position and size, and every later button is
                // placed relative to it in a chain.
                if (i == 0)
                {
                    profileList.Children.Add(imgButton,
                               Constraint.RelativeToParent((parent) =>
                                   {
                                       return 0;
                                   }),

                               yConstraint: Constraint.RelativeToParent((parent) =>
                               {
                                   return 0;
                               }),
                                widthConstraint: Constraint.Constant(Styles.ImageWidth),
                                heightConstraint: Constraint.Constant(Styles.ImageWidth));
                }

                else
                {
                    // Buttons are added in list order, so Children[i - 1] is the button from the
                    // previous pass.
                    var prevImageBtn = profileList.Children[i - 1];

                    profileList.Children.Add(imgButton,
                               xConstraint: Constraint.RelativeToView(prevImageBtn, (parent, sibling) =>
                               {
                                   // Each button starts half a width right of the previous one, so
                                   // the avatars overlap by half. With ImageWidth 40, the X
                                   // positions are 0, 20 and 40. The y, width and height
                                   // constraints are left null.
                                   return sibling.X + Styles.ImageWidth / 2;
                               }),

                               yConstraint: null,
                               null, heightConstraint: null);

                }


            }
            grid.Children.Add(profileList, 1, 0);

            var nav = new ContentView()
            {
                HeightRequest = 44,
                Content = grid
            };

            // The 44-high ContentView wrapping the grid becomes the page's navigation bar title
            // view.
            NavigationPage.SetTitleView(this, nav);


        }
    }
}
