/*
 * Shows the details of one academic event in a popup page from the Rg.Plugins.Popup library. It
 * lists a date, course, teacher with an optional email row, assignment name and points, plus score
 * and teacher-note rows that appear only when their text is non-empty. All values arrive as
 * strings through the constructor and are written once into label texts; nothing is bound, so the
 * page does not change after it is built. Tapping the close icon pops the popup, and tapping the
 * email row passes the displayed address to PhoneFeatureService.Email. The constructor reads
 * Length on TeacherEmail, score and scoreNote and calls ToString on startDate, so none of these
 * may be null.
 */
using WelviVan.Style;
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using WelviVan.Helpers;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Animations;
using static WelviVan.App;

namespace WelviVan
{
    /// <summary>
    /// Popup page whose whole layout is built in the constructor; after it is shown, its only
    /// behaviour comes from the two private tap handlers.
    /// </summary>
    public class ShowAcademicEventDetail : PopupPage
    {
        /// <summary>
        /// ImageType is used as a file name for the event icon; every other argument is shown as
        /// text exactly as given.
        /// </summary>
        public ShowAcademicEventDetail(

            string ImageType,
            string startDate,
            string Title,
            string Details,
            string courseInfo,
            string AssigmentName,
            string AssignmentPoints,
            string score,
            string scoreNote,
            string TeacherName,
            string TeacherEmail)
        {
            // Slides in from the bottom in 100 milliseconds with a bounce, and leaves toward the
            // top in 200 milliseconds with an accelerating ease. HasBackgroundAnimation also
            // animates the backdrop behind the card.
            Animation = new MoveAnimation()
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top,
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true
            };
            var imgClose = new Image
            {
                Source = ImageSource.FromFile(Styles.CloseDlgIcon),
            };

            // The tap recognizer goes on the close image only, so only taps on the icon itself
            // close the popup.
            var tapCustomer = new TapGestureRecognizer();
            tapCustomer.Tapped += OnClose;

            imgClose.GestureRecognizers.Add(tapCustomer);
            // EndAndExpand pushes this stack, and the close icon in it, to the right end of the
            // card's top row.
            StackLayout leftStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
                Children = {
                    imgClose,
                }
            };

            // The ImageType file is drawn at 30x30 to the left of the detail column.
            var imgHW1 = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Source = ImageSource.FromFile(ImageType)
            };

            // startDate is already a string, so ToString returns it unchanged but still throws if
            // it is null.
            var txt_Date = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = startDate.ToString(),
            };


            var lbl_CourseInfo = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = courseInfo,
            };

            // Padding of 10 units above and below sets the course name apart from the date and the
            // teacher block.
            var courseInfoFrame = new StackLayout()
            {
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_CourseInfo
                }
            };

            // Same style as the course label except that false is passed to ZENRETIXFontFmaily.
            var lbl_Teacher = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                Text = TeacherName,
            };


            var lbl_Email = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                Text = TeacherEmail
            };
            // The email icon comes from a fixed file name rather than from Styles.
            var emailIcon = new Image
            {
                Source = ImageSource.FromFile("emailBlue.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20
            };

            var emailTapGrid = new TapGestureRecognizer();
            // The lambda passes lbl_Email itself rather than the gesture's sender, which would be
            // the row stack. OnPageEmailClicked casts its argument to Label and would fail if
            // given the row.
            emailTapGrid.Tapped += (s, e) =>
            {
                OnPageEmailClicked(lbl_Email);
            };

            var emailStateH = new StackLayout()
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                Children = {
                        emailIcon,
                        lbl_Email
                }
            };
            // The recognizer is on the whole row, so tapping either the icon or the address starts
            // the email.
            emailStateH.GestureRecognizers.Add(emailTapGrid);


            // An empty TeacherEmail hides the row, while teacherFrame still holds it; the teacher
            // block then shows only the name.
            if (TeacherEmail.Length > 0)
                emailStateH.IsVisible = true;
            else
                emailStateH.IsVisible = false;


            var teacherFrame = new StackLayout()
            {
                Padding = new Thickness(0, 0, 0, 10),
                Orientation = StackOrientation.Vertical,
                Children = {
                    lbl_Teacher,
                    emailStateH
                }
            };


            // Each detail line below pairs a caption label with a value label in a horizontal
            // stack. The caption passes true to ZENRETIXFontFmaily and the value passes false; all
            // other settings match.
            var lbl_Title = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "Assignment: ",
            };

            var lbl_Title2 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                Text = AssigmentName,
            };

            var titleFrame = new StackLayout()
            {
                Padding = new Thickness(0, 5, 0, 5),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_Title,
                    lbl_Title2
                }
            };

            var lbl_Points1 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "Total Points: ",
            };

            var lbl_Point2 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                Text = AssignmentPoints,
            };

            var pointFrame = new StackLayout()
            {
                Padding = new Thickness(0, 5, 0, 5),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_Points1,
                    lbl_Point2
                }
            };

            var lbl_Score1 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),    
                Text = "Score: ",
            };

            var lbl_Score2 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                Text = score,
            };

            var scoreFrame = new StackLayout()
            {
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_Score1,
                    lbl_Score2
                }
            };
          
            // The caption reads "Teacher Note: " and the value is scoreNote; this row is added to
            // the column only when scoreNote is non-empty.
            var lbl_Status1 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "Teacher Note: ",
            };

            var lbl_Status2 = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                Text = scoreNote,
            };

            var scoreNoteFrame = new StackLayout()
            {
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_Status1,
                    lbl_Status2
                }
            };

            // These rows are always shown, in this order. The score and note rows can only follow
            // the points row, because Children.Add appends them at the end.
            var rightStackView = new StackLayout()
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    txt_Date,
                    courseInfoFrame,
                    teacherFrame,
                    titleFrame,
                    pointFrame,
                }
            };
            // An empty score leaves out the whole Score row, caption included. For example, score
            // "" with scoreNote "Late" puts the note row directly under the points row.
            if (score.Length > 0)
                rightStackView.Children.Add(scoreFrame);

            if (scoreNote.Length > 0)
                rightStackView.Children.Add(scoreNoteFrame);

            // The icon and the detail column sit side by side, icon first.
            var mainStackView = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    imgHW1,
                    rightStackView,
                }
            };

            // Clipping keeps children from drawing outside this stack. The close-icon row comes
            // before the icon and details, so it sits at the top of the card.
            var clickFilterCell = new StackLayout()
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children = {
                    leftStack,
                    mainStackView
                }
            };

            // A margin of 15 keeps the white card inset from every edge of the page, so the popup
            // backdrop shows around it.
            var frame = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = clickFilterCell
            };

            this.Content = frame;
        }

        #region
        /// <summary>
        /// Receives the email label directly, not a gesture sender; the cast throws
        /// InvalidCastException for any other type. The label's text, exactly as shown, is passed
        /// to PhoneFeatureService.Email.
        /// </summary>
        private void OnPageEmailClicked(object sender)
        {
            Label email = (Label)sender;
            PhoneFeatureService.Email(email.Text);
        }


        /// <summary>
        /// Declared async void because it is an event handler. PopPopupAsync removes the topmost
        /// popup, which is this page while it is on top.
        /// </summary>
        private async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
        #endregion
    }
}
