/*
 * Builds in code a popup card that shows a teacher. It holds a close icon, a photo decoded from
 * base64 text or a fallback image, the name, a tappable e-mail row and the course info. The
 * constructor lays out every view and wires two actions. A Command on the e-mail row passes the
 * label to OnEmailClicked for App.PhoneFeatureService.Email. A close tap first sends a
 * LoadStudentsTeachers message through MessagingCenter and then pops the popup.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan
{
    public class ShowTeacherDetail : PopupPage
    {
        /// <summary>
        /// TeacherPhoto and TeacherEmail must not be null, because the Length of each is read. An
        /// empty photo string falls back to NoPhoto.png, and an empty address hides the e-mail row.
        /// </summary>
        public ShowTeacherDetail(string TeacherPhoto, string CourseInfo, string TeacherName,string TeacherEmail)
        {
            // The popup enters from the bottom in 100 ms with a bounce and leaves toward the top
            // in 200 ms.
            Animation = new MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top
            };

            Image img_close = new Image
            {
                Source = Helpers.Styles.CloseDlgIcon
            };

            //Attach event to dialog close
            var img_close_tap = new TapGestureRecognizer();
            img_close_tap.Tapped += OnClose;
            img_close.GestureRecognizers.Add(img_close_tap);

            // StartAndExpand places the close icon at the leading edge, with 20 units of padding
            // below it before the profile row.
            StackLayout stackImageCourse = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 20),
                Spacing = 3,
                Children =
                {
                    img_close
                }
            };

            // Only the height is requested, so the width follows the picture's proportions.
            Image imgTeacher = new Image
            {
                HeightRequest = 65
            };

            string myBase64=TeacherPhoto;
            if (myBase64.Length>0)
            {
                // Invalid base64 throws FormatException here and stops construction. The stream
                // factory makes a new MemoryStream over the same decoded bytes on each call, so a
                // reload never reuses a stream that was already read.
                byte[] photoBytes = Convert.FromBase64String(myBase64);
                imgTeacher.Source = ImageSource.FromStream(() => new MemoryStream(photoBytes));
            }
            else
            {
                imgTeacher.Source = "NoPhoto.png";
            }

            Label lbl_TeacherName = new Label
            {
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Helpers.Styles.ZENRETIXFontFmaily()
            };
            lbl_TeacherName.TextColor = Helpers.Styles.ZENRETIX_Black;
            // The string converts implicitly to a FormattedString with one span; the e-mail and
            // course labels below are set the same way.
            lbl_TeacherName.FormattedText = TeacherName;

            Label lbl_Email = new Label
            {
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Helpers.Styles.ZENRETIXFontFmaily()
            };
            lbl_Email.TextColor = Helpers.Styles.ZENRETIX_Link_Color;
            lbl_Email.FormattedText = TeacherEmail;

            Image img_TeacherEmail = new Image
            {
                Source = "emailBlue.png",
                Aspect = Aspect.AspectFit
            };
            img_TeacherEmail.HeightRequest = 20;
            img_TeacherEmail.WidthRequest = 20;

            StackLayout stackEmail = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    img_TeacherEmail,
                    lbl_Email
                }
            };

            // Here the row's tap goes through a Command. Its lambda captures lbl_Email and passes
            // it as the sender that OnEmailClicked casts back to a Label.
            var teacherEmail = new TapGestureRecognizer
            {
                Command = new Command(() => OnEmailClicked(lbl_Email)),
                NumberOfTapsRequired = 1
            };
            stackEmail.GestureRecognizers.Add(teacherEmail);

            // An empty address hides the icon and the address together, so no empty tap target
            // remains.
            if (TeacherEmail.Length > 0)
            {
                stackEmail.IsVisible = true;
            }
            else
            {
                stackEmail.IsVisible = false;
            }

            StackLayout stackTeacherNameEmail = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10)
            };
            stackTeacherNameEmail.Orientation = StackOrientation.Vertical;
            stackTeacherNameEmail.Children.Add(lbl_TeacherName);
            stackTeacherNameEmail.Children.Add(stackEmail);

            Label lbl_CourseInfo = new Label
            {
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Helpers.Styles.ZENRETIXFontFmaily()
            };
            lbl_CourseInfo.TextColor = Helpers.Styles.ZENRETIX_Black;
            lbl_CourseInfo.FormattedText = CourseInfo;

            StackLayout stackCourseInfo = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };
            stackCourseInfo.Children.Add(stackTeacherNameEmail);
            stackCourseInfo.Children.Add(lbl_CourseInfo);

            // The photo sits on the left, with a column of name, e-mail row and course info to its
            // right.
            StackLayout stackProfileStudent = new StackLayout
            {
                Orientation= StackOrientation.Horizontal,
            };

            stackProfileStudent.Children.Add(imgTeacher);
            stackProfileStudent.Children.Add(stackCourseInfo);

            StackLayout stackProfileClose = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children =
                {
                    stackImageCourse,
                    stackProfileStudent
                }
            };

            // The card is white, has a 15-unit margin and is centered vertically in the popup.
            Frame ShowProgress = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = stackProfileClose
            };
            Content = ShowProgress;
        }

        /// <summary>
        /// The sender must be a Label; its text, set through FormattedText, is handed to the phone's mail feature.
        /// </summary>
        void OnEmailClicked(System.Object sender)
        {
            var lbl = (Label)sender;
            App.PhoneFeatureService.Email(lbl.Text ?? lbl.FormattedText?.ToString());
        }

        /// <summary>
        /// The message is sent before the pop. Send calls subscribers synchronously, so any handler
        /// registered for LoadStudentsTeachers from App runs while this popup is still on screen.
        /// Application.Current must be an App, or the cast throws InvalidCastException.
        /// </summary>
        async void OnClose(object sender,EventArgs e)
        {
            MessagingCenter.Send<App>((App)Application.Current, "LoadStudentsTeachers");
            await Navigation.PopPopupAsync();
        }
    }
}
