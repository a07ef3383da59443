/*
 * Lists the teachers of the currently selected student and opens a detail popup when one is
 * tapped. Loading is driven by the "LoadStudentsTeachers" message. The handler reads the selected
 * student from App.pStudentsOfParent at App.pStuIndex, fetches that student's teachers, and binds
 * the result to the ListView. It toggles a "No Teachers published." label based on the count.
 * Selecting a row pushes a ShowTeacherDetail popup and then clears the selection so the same row
 * can be chosen again.
 */
using WelviVan.Helpers;
using WelviVan.Style;
using WelviVan.Views.MainApp.MainStudentPages.Academics;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using System;

namespace WelviVan.Views
{
    class AcademicTeachersView : ContentView
    {
       
        Label lbl_NoItems;

        WaitingOverlay waitingOverlay;

        ListView TeacherListView;
       /// <summary>
       /// Replaced on every load. It is null while a fetch is in progress and afterwards holds
       /// either the fetched array or an empty one.
       /// </summary>
       public Academic_Common.Teachers[] TeacherData;

        public AcademicTeachersView()
        {
           
            waitingOverlay = new WaitingOverlay();
            this.BackgroundColor = Styles.BackGroundColor;

            TeacherListView = new ListView()
            {
                BackgroundColor = Color.White,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Header = new Label(),
                ItemTemplate = new DataTemplate(typeof(TeacherItemTemplate)),
                RowHeight = 105,
                Footer = new Label()
            };
            // The binding is set on the template, so each cell it creates gets its TextCell text
            // bound to the item's TeacherName.
            TeacherListView.ItemTemplate.SetBinding(TextCell.TextProperty, "TeacherName");

            TeacherListView.ItemSelected += OnItemSelected;
            // Every instance subscribes itself, held weakly, and none unsubscribes, so each view
            // still alive reloads on this message.
            MessagingCenter.Subscribe<App>(this, "LoadStudentsTeachers", (sender) =>
            {

                LoadStudentsTeachers();
            });

            Label pageLabel = new Label
            {
                Text = "Teachers",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes=FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            lbl_NoItems = new Label
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "No Teachers published.",
            };

            StackLayout TeachersStack = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 0),
                Spacing = 0,
                BackgroundColor =Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { lbl_NoItems, TeacherListView}
            };
            var scrollView = new ScrollView { Content = TeachersStack };
            var stackLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { pageLabel, scrollView }
            };

            // Rows grow from 105 to 150 only when both width and height exceed
            // SizeHelper.LargeScreen.
            if (App.ScreenWidth > WelviVan.Style.SizeHelper.LargeScreen && App.ScreenHeight > WelviVan.Style.SizeHelper.LargeScreen)
            {
                TeacherListView.RowHeight = 150;
            }
            
            this.Content = stackLayout;
        }


        /// <summary>
        /// Setting SelectedItem to null at the end raises ItemSelected again with a null item. The
        /// null check turns that second call into a show-and-hide of the overlay with no popup.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            waitingOverlay.ShowLoading();
            var item = e.SelectedItem as Academic_Common.Teachers;
            if (item == null)
            {
                waitingOverlay.HideLoading();
                return;
            }
            // The overlay stays up until the popup has been pushed.
            await PopupNavigation.Instance.PushAsync(new ShowTeacherDetail(item.TeacherPhoto, item.CourseInfo, item.TeacherName, item.TeacherEmail));

            waitingOverlay.HideLoading();
            TeacherListView.SelectedItem = null;
        }
        async void LoadStudentsTeachers()
        {
            // Both keys come from the student at App.pStuIndex and are converted to strings before
            // the call.
            var pDefaultStudentRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            var pDefaultDBBuildingNumber = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();
            waitingOverlay.ShowLoading();
            // Reset before the fetch so that a failed call leaves it null and the empty-array
            // branch below runs.
            TeacherData = null;
            try
            {

                TeacherData = await Academic_Common.GetStudentsTeachers(pDefaultStudentRefNum, pDefaultDBBuildingNumber);
            }
            catch(Exception ex)
            {
                // The finally block runs only after this awaited alert completes, so the overlay
                // is hidden once the error alert has been dismissed.
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                waitingOverlay.HideLoading();
            }
           

            // With 3 teachers the empty-list label is hidden, and with 0 it is shown. After a
            // failed fetch an empty array is bound, and the label keeps whatever visibility it had
            // before.
            if (TeacherData != null)
            {
                if (TeacherData.Length > 0)
                {
                    lbl_NoItems.IsVisible = false;
                }
                else
                {
                    lbl_NoItems.IsVisible = true;
                }


                TeacherListView.ItemsSource = TeacherData;
            }
            else
            {
                TeacherData = new Academic_Common.Teachers[0];
                TeacherListView.ItemsSource = TeacherData;
            }
        }
    }
}
