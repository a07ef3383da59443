/*
 * Shows a student's class room news as a list. When the app sends the LoadStudentClassNews
 * message, the view fetches news through Academic_Common and marks each item as new by comparing
 * its publish date with the saved last-read token. It then binds the result to the list, or shows
 * a placeholder label when there is nothing to show. Tapping an item opens a popup with its
 * details, can move the last-read token, and clears the selection. The constructor only builds the
 * layout, so the list stays empty until that message arrives.
 */
using System;
using WelviVan.Helpers;
using WelviVan.Style;
using WelviVan.Views.MainApp.MainStudentPages.Academics;
using static WelviVan.Views.MainApp.MainStudentPages.Academics.Academic_Common;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace WelviVan.Views
{
    class AcademicClassNewsView : ContentView
    {
        /// <summary>
        /// Placeholder made visible by LoadStudentClassNews when the fetch gives no items or fails.
        /// </summary>
        Label lbl_NoItems;
        WaitingOverlay waitingOverlay;
        ListView ClassNewsListView;
        /// <summary>
        /// After any load this is non-null: it falls back to an empty array when the fetch throws
        /// or returns null.
        /// </summary>
        public ClassNewsEvents[] ClassNewsData;
        public AcademicClassNewsView()
        {
            waitingOverlay = new WaitingOverlay();
            BackgroundColor = Styles.BackGroundColor;
            ClassNewsListView = new ListView
            {
                BackgroundColor = Color.White,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Header = new Label { },
                ItemTemplate = new DataTemplate(typeof(ClassNewsEventItemTemplate)),
                RowHeight = 130,
                
                Footer = new Label { },
            };

            // Applies a binding of TextCell.Text to PublishDate on each cell the template creates.
            ClassNewsListView.ItemTemplate.SetBinding(TextCell.TextProperty, "PublishDate");
            ClassNewsListView.ItemSelected += OnItemSelected;

            // Data loads only through this subscription, and only for messages whose sender is the
            // App type.
            MessagingCenter.Subscribe<App>(this, "LoadStudentClassNews", (App sender) =>
            {
                LoadStudentClassNews();
            });

            lbl_NoItems = new Label
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "No Class Room News published.",
            };

            Label headerLbl = new Label
            {
                Text = "Class Room News",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            StackLayout leftStack = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    lbl_NoItems,
                    ClassNewsListView
                }
            };

            var scrollView = new ScrollView { Content = leftStack };

            StackLayout stackSWDetail = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    headerLbl,
                    scrollView
                }
            };

            // Both width and height must pass the large-screen threshold to get 150-high rows; a
            // wide but short screen keeps 130.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                ClassNewsListView.RowHeight = 150;
            }
                        

            Content = stackSWDetail;
        }

        /// <summary>
        /// Runs on every selection change, including the one raised when the selection is cleared
        /// at the end of this method; that change carries a null item and leaves through the early
        /// return.
        /// </summary>
        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            waitingOverlay.ShowLoading();
            var classNews = e.SelectedItem as ClassNewsEvents;
            if (classNews == null)
            {
                waitingOverlay.HideLoading();
                return;
            }
            // The token is set to six hours before now, not to the item's date. Example: with the
            // token at 08:00, an item published at 10:00 and a tap at 17:00, the token becomes
            // 11:00, so that item is not marked new on the next load.
            if (classNews.PublishDate > Settings.LastReadClassNewsDateToken)
            {
                Settings.LastReadClassNewsDateToken = DateTime.Now.AddHours(-6);
            }
            // Only the push is awaited, not the popup's closing, so the overlay hides and the
            // selection clears while the popup is still open.
            await PopupNavigation.Instance.PushAsync(new ShowClassNewsEventDetail(classNews.ImageType, classNews.PublishDate, classNews.CourseInfo, classNews.TeacherName, classNews.TeacherEmail, classNews.ClassNews), true);
            waitingOverlay.HideLoading();
            // Clearing the selection lets the same row be tapped again to reopen it.
            ClassNewsListView.SelectedItem = null;
        }

        private async void LoadStudentClassNews()
        {
            // The current student is picked by App.pStuIndex, and its reference and building
            // numbers are passed to the final fetch as strings.
            long selectedStudent = App.pStudentsOfParent[App.pStuIndex].StuRefNum;
            string sturefNum = selectedStudent.ToString();
            selectedStudent = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber;
            string BuildingNum = selectedStudent.ToString();

            waitingOverlay.ShowLoading();

            // Reset first, so a thrown fetch leaves null and sends the code below into the empty
            // branch.
            ClassNewsData = null;
            try
            {
                foreach (var stu in App.SelectedStudents)
                {
                    var getRefNbr = stu.StuRefNum;
                    var getBlNbr = stu.DbBuildingNumber;
                    await Academic_Common.GetStudentClassNews(getRefNbr.ToString(), getBlNbr.ToString());
                }
                // The array kept and shown comes from this call for the current student.
                ClassNewsData = await Academic_Common.GetStudentClassNews(sturefNum, BuildingNum);
            }
            catch (Exception ex)
            {
                // Errors are shown in an alert and not rethrown; the finally block still hides the
                // overlay.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                waitingOverlay.HideLoading();
            }
            if (ClassNewsData != null)
            {
                foreach (var item in ClassNewsData)
                {
                    // Only a date strictly later than the token counts as new: with the token at
                    // 08:00, an item published at 08:00 is not new but one at 08:01 is.
                    if (item.PublishDate > Settings.LastReadClassNewsDateToken)
                    {
                        item.IsNew = true;
                    } else
                    {
                        item.IsNew = false;
                    }
                }
                // An empty array shows the placeholder and still binds, which clears any rows left
                // from earlier.
                if (ClassNewsData.Length == 0)
                {
                    lbl_NoItems.IsVisible = true;
                }
                else
                {
                    lbl_NoItems.IsVisible = false;
                }
                ClassNewsListView.ItemsSource = ClassNewsData;
            } else
            {
                // A failed fetch or null result binds an empty array, so the list drops any
                // earlier items.
                lbl_NoItems.IsVisible = true;
                ClassNewsData = new ClassNewsEvents[0];
                ClassNewsListView.ItemsSource = ClassNewsData;
            }
        }
    }
}
