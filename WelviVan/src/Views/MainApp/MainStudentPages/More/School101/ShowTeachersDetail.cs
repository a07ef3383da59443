/*
 * Popup showing one teacher's photo, name and email, built entirely in the constructor from the
 * values passed in. The photo is decoded from base64 text or falls back to a placeholder image.
 * The email row is hidden when the email is empty; tapping it hands the address to the phone's
 * email feature. Tapping the close icon sends "LoadTeachers" so the teacher list reloads, then
 * pops this popup.
 */
using System;
using System.IO;
using WelviVan.Helpers;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101
{
    public class ShowTeachersDetail : PopupPage
    {
        public ShowTeachersDetail(string TeacherPhoto, string TeacherName, string TeacherEmail)
        {


            // Slides in from the bottom over 100 ms with a bounce and leaves toward the top over
            // 200 ms, animating the background as well.
            var animation = new MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom,
                PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Top
            };
            Animation = animation;

            var imgClose = new Image
            {
                Source = ImageSource.FromFile(WelviVan.Helpers.Styles.CloseDlgIcon)
            };
            // The close icon is an image, so a tap recognizer supplies the click that OnClose
            // handles.
            var tapCloseDlg = new TapGestureRecognizer();
            tapCloseDlg.Tapped += OnClose;
            imgClose.GestureRecognizers.Add(tapCloseDlg);

            var headerLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3
            };
            headerLayout.Children.Add(imgClose);


            Image photo = new Image()
            {
                HeightRequest = 95,
            };

            // TeacherPhoto must be non-null; non-empty text must be valid base64, otherwise
            // Convert.FromBase64String throws while the popup is being built.
            if (TeacherPhoto.Length > 0)
            {
                byte[] photoBytes = Convert.FromBase64String(TeacherPhoto);
                // A new stream over the same bytes is opened on each read, so the image can be
                // loaded more than once.
                photo.Source = ImageSource.FromStream(() => { return new MemoryStream(photoBytes); });
            }
            else
            {
                photo.Source = ImageSource.FromFile("NoPhoto.png");
            }

            Label lbl_Name = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Styles.ZENRETIX_Blue,
                FontAttributes = FontAttributes.Bold,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = TeacherName,
            };

            Label lbl_Email = new Label()
            {
                TextColor = Styles.ZENRETIX_Blue,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                Text = TeacherEmail,
            };

            Image ImagEmail = new Image()
            {
                Source = ImageSource.FromFile("emailBlue.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };

            var emailSL = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal
            };
            emailSL.Children.Add(ImagEmail);
            emailSL.Children.Add(lbl_Email);
            // The tap passes the email label itself; OnEmailClicked reads its Text, which is the
            // TeacherEmail given to the constructor.
            emailSL.GestureRecognizers.Add(
                new TapGestureRecognizer((view) =>
                {
                    OnEmailClicked(lbl_Email);
                }));
            // An empty email hides the icon and address together, so there is nothing to tap for a
            // teacher with no address.
            if (TeacherEmail.Length > 0)
            {
                emailSL.IsVisible = true;
            }
            else
            {
                emailSL.IsVisible = false;
            }

            var stackName = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Vertical
            };

            stackName.Children.Add(lbl_Name);
            stackName.Children.Add(emailSL);

            var stackNodes = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };

            stackNodes.Children.Add(stackName);

            var photoednodesTeacher = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };

            photoednodesTeacher.Children.Add(photo);
            photoednodesTeacher.Children.Add(stackNodes);



            var content = new StackLayout()
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3
            };
            content.Children.Add(headerLayout);
            content.Children.Add(photoednodesTeacher);

            // The frame is centred vertically with a 15-unit margin, so the card floats over the
            // popup background.
            var frame = new Frame
            {

                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = content,
            };

            Content = frame;

        }


        private void OnEmailClicked(object sender)
        {
            // The cast holds because the only caller passes lbl_Email.
            Label label = (Label)sender;
            App.PhoneFeatureService.Email(label.Text);
        }

        private async void OnClose(object sender, EventArgs e) //Close btn dlg
        {
            // The message goes out before the popup is popped, so the subscribed list view starts
            // its empty-filter reload as the popup closes.
            MessagingCenter.Send((App)Application.Current, "LoadTeachers");
            await Navigation.PopPopupAsync();
        }
    }
}
