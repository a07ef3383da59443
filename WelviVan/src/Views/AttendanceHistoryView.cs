/*
 * Builds a view that lists the current student's absence and tardy records fetched from a REST
 * service. When there are no records it shows a message, and a floating button opens a hotline
 * popup. The constructor builds the layout and starts LoadAttendancelistView. That method reads
 * the student at App.pStuIndex, awaits LoadStudentAttendance, and then either shows the
 * empty-state message or binds the returned array to the list. LoadStudentAttendance posts the
 * student reference, checks the reply's status through REST.CheckStatus and returns the data array
 * or null. Each row is drawn by ListAttendanceItemTemplate, a card that binds Date and Attendance
 * over a stretched background image.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Style;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WelviVan.Views
{
    public class AttendanceHistoryView : ContentView
    {
        /// <summary>
        /// Shown before the fetch starts and hidden once it ends, whether it succeeded or failed.
        /// </summary>
        WaitingOverlay waitingOverlay;
        readonly RESTModel REST;
        StackLayout noAttendanceLayout; 
        ListView AttendancelistView;
        /// <summary>
        /// Holds the last fetched records; stays null if the fetch throws or LoadStudentAttendance
        /// returns null.
        /// </summary>
        StudentAttendance[] studentAttendanceData;
        

        
        public AttendanceHistoryView()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();  

            // Header
            Label attendanceHistoryLabel = new Label
            {
                Text = "Attendance History",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            AttendancelistView = new ListView
            {
                BackgroundColor = Color.White,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ItemTemplate = new DataTemplate(typeof(ListAttendanceItemTemplate)),
                RowHeight = 130
            };

            AttendancelistView.ItemTemplate.SetBinding(TextCell.TextProperty, new Binding("Date"));
            // The handler clears the selection at once, so rows behave as plain cards and the same
            // row can be tapped again.
            AttendancelistView.ItemSelected += AttendancelistView_ItemSelected;

            // This async void call runs only until its first await and then returns here. The code
            // after that await uses noAttendanceLayout, which is created further down this
            // constructor, so that field must stay assigned before this constructor finishes.
            LoadAttendancelistView();


            SuaveControls.Views.FloatingActionButton fab = new SuaveControls.Views.FloatingActionButton
            {
                VerticalOptions = VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                ImageSource = Styles.AddIcon,
                ButtonColor = Styles.FamilyButtonColor
            };

            // Only iOS and Android get explicit button sizes; other platforms keep the control's
            // defaults.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    fab.WidthRequest = 50;
                    fab.HeightRequest = 50;

                    break;
                case Device.Android:
                    fab.WidthRequest = 80;
                    fab.HeightRequest = 90;
                    break;
            }

            fab.Clicked += async (object sender, EventArgs args) => {

               await Button_Clicked();

            };

            // EndAndExpand pushes the button to the bottom-right corner below the list.
            StackLayout stackLayout = new StackLayout
            {
                Margin = 1,
                VerticalOptions = VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                 fab
                }
            };

            var listLayout = new StackLayout
            {
                Padding = new Thickness(5,0,5,0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,

                BackgroundColor = Styles.ZENRETIX_White,

                Children =
                {
                    AttendancelistView,
                    stackLayout
                }
            };

            var noAttendanceLabel = new Label
            {
                Text = "No absences or tardies for this student.",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold,
            };

            noAttendanceLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 5),
                Spacing = 0,

                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,

                Children =
                {
                    noAttendanceLabel
                }
            };

            // The header, the empty-state message and the list are all always in the tree.
            // LoadAttendancelistView only toggles the message's visibility; when there is no data
            // the list simply has no items.
            StackLayout pageLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 5),
                Spacing = 0,

                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,

                Children =
                {
                    attendanceHistoryLabel,
                    noAttendanceLayout,
                    listLayout
                }
            };



            Content = pageLayout;

        }

        async Task Button_Clicked()
        {
            await PopupNavigation.Instance.PushAsync(new AttendanceHotlinePopUpView());
        }

        /// <summary>
        /// Setting SelectedItem to null raises ItemSelected again with a null item. That call sets
        /// null again, which changes nothing, so the handler does not recurse.
        /// </summary>
        void AttendancelistView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            AttendancelistView.SelectedItem = null;

        }

        /// <summary>
        /// Fetches the records and updates the page. Because it is async void, exceptions thrown
        /// before the try block, such as a bad student index, are not caught here.
        /// </summary>
        async void LoadAttendancelistView()
        {
            // App.pStuIndex must be a valid index into App.pStudentsOfParent; it is read outside
            // the try, so an invalid index is not reported by the alert below.
            string studentRef = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();    

            waitingOverlay.ShowLoading();

            try
            {
                studentAttendanceData = await LoadStudentAttendance(studentRef);
            }
            catch (Exception e)
            {
                // On a failed request the message is shown, and studentAttendanceData keeps its
                // previous value, which is null on the first load.
                await Application.Current.MainPage.DisplayAlert("Error", e.Message, "OK");
            }
            finally
            {
                waitingOverlay.HideLoading();
            }



            // A null result (failed status, missing data or a caught exception) and an empty array
            // both lead to the "no absences" message.
            if (studentAttendanceData != null && studentAttendanceData.Length > 0)
            {
                noAttendanceLayout.IsVisible = false;
                AttendancelistView.ItemsSource = studentAttendanceData;               
            }
            else
            {
                noAttendanceLayout.IsVisible = true;

            }


            waitingOverlay.HideLoading();
        }



        /// <summary>
        /// Sends a single form field, StuRefNum, to the "LoadStudentAttendance" action and
        /// deserializes the reply as AttendanceData.
        /// </summary>
        public async System.Threading.Tasks.Task<StudentAttendance[]> LoadStudentAttendance(string stuRefNum)
        {
            List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>();

            postData.Add(new KeyValuePair<string, string>("StuRefNum", stuRefNum));

            AttendanceData atdata = await REST.GetJSON<AttendanceData>("LoadStudentAttendance", postData);

            // Defaults to "Error" so CheckStatus always receives a string, even when the reply
            // carries no status code.
            string statusCode = "Error";

            if (atdata.statusCode != null)
            {
                statusCode = atdata.statusCode.ToString();
            }

            if (REST.CheckStatus(statusCode))
            {
                if (atdata.dt_Data != null)
                {
                    return atdata.dt_Data;
                }                  
            }

            // Reached when the status check fails or dt_Data is null; the caller treats this the
            // same as an empty list.
            return null;

        }
    }


    /// <summary>
    /// A card row for one StudentAttendance. The Date and Attendance texts sit in a grid that is
    /// layered over a shadow image inside a RelativeLayout.
    /// </summary>
    public class ListAttendanceItemTemplate : ViewCell
    {
        public ListAttendanceItemTemplate()
        {
            #region elements
            var dateLabel = new Label()
            {
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(false),

                TextColor = Styles.ZENRETIX_MediumGrey,
                VerticalOptions = LayoutOptions.Center
            };

            // Binds to the item's Date property, which sits beside a small calendar icon.
            dateLabel.SetBinding(Label.TextProperty, "Date");

            var dateStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,               
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image{
                        HeightRequest = 10,
                        WidthRequest = 10,
                        VerticalOptions = LayoutOptions.Center,

                        Source = Styles.CardStyles.CardIcons.SmallCalendar,
                    },

                    dateLabel
                }
            };

            var attendanceHeaderLabel = new Label()
            {
                FormattedText = "Attendance",
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),

                TextColor = Styles.ZENRETIX_Black
            };

            var attendanceLabel = new Label()
            {
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(false),

                TextColor = Styles.ZENRETIX_MediumGrey,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                
            };

            // Long attendance text is cut to two lines and ends with an ellipsis.
            attendanceLabel.SetBinding(Label.TextProperty, "Attendance");

            var attendanceStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 10, 0, 0),
                Spacing = 0,

                Children =
                {
                    attendanceLabel
                 }
            };


            var verticalLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                Children =
                {
                    dateStackLayout,
                    attendanceHeaderLabel,
                    attendanceStackLayout
                }
            };

            
            

            // Columns are 4, star, 100 and 50 units wide; rows are 70 and 10 units high. The text
            // block is added next at column 1 with right edge 4, so it spans columns 1 to 3 of row
            // 0.
            var parentLayout = new Grid
            {
                Padding = new Thickness(0, 1, 1, 1),
                RowSpacing = 1,
                ColumnSpacing = 1,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,

                //set rows and columns
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) }
                }
            };


            // add all elements in the rows and columns
            parentLayout.Children.Add(verticalLayout, 1, 4, 0, 1);

            #endregion
            #region elemntSetUp
            // The 125-unit height sits inside the list's 130-unit RowHeight.
            RelativeLayout rl = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 125,

                Padding = new Thickness(0, 0, 0, 0)
            };
            #endregion

            var noDriveIcon = new Image()
            {
                Source = Styles.CardStyles.CardIcons.Shadow0240,
                Aspect = Aspect.Fill
            };

            // The shadow image fills the whole cell because its width and height track the parent
            // and Aspect.Fill stretches it.
            rl.Children.Add(
                 noDriveIcon
                ,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height; })
              );

            // The grid is offset by 10 on both axes. Its width is the parent's minus 15, so on a
            // 360-wide cell it runs from x 10 to x 355. Its height equals the parent's full
            // height.
            rl.Children.Add(
                parentLayout,
                Constraint.Constant(10),
                Constraint.Constant(10),
                Constraint.RelativeToParent((parent) => { return parent.Width - 15; }),
                Constraint.RelativeToParent((parent) => { return parent.Height - 0; })
                );

            // The layered RelativeLayout becomes the cell's content.
            View = rl;
        }


    }
}
