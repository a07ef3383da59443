/*
 * Builds a popup page that shows the currently selected student's photo inside a white frame, with
 * a close icon above it and an empty label below. The photo comes from base64 text in shared App
 * state, and the bundled NoPhoto.png image is used when that text is empty. App.pStudentsOfParent
 * and App.pStuIndex must be set before the page is constructed. Tapping the close icon pops this
 * popup through the popup navigation stack.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using WelviVan.Helpers;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;

namespace WelviVan.Views
{
    public class ShowStuPhoto : PopupPage
    {
        public ShowStuPhoto()
        {
            #region Set Animation
            // The popup slides in from the bottom over 100 ms and out toward the top over 200 ms,
            // and the background is animated too.
            var anim = new MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,

                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top,
            }
            ;
            this.Animation = anim;
            #endregion

            var imgExtPhoto = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("NoPhoto.png")
            };

            // Reads the selected student's picture text, so the index must be in range for the
            // list and PictureData must be non-null, since its Length is read next.
            string Base64Data = App.pStudentsOfParent[App.pStuIndex].PictureData;

            // An empty string keeps the NoPhoto.png placeholder.
            if (Base64Data.Length > 0)
            {
                byte[] photoBytes = Convert.FromBase64String(Base64Data);
                // The bytes are decoded once, and the factory wraps them in a new MemoryStream
                // each time the image asks for a stream.
                imgExtPhoto.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(photoBytes));
            }

            imgExtPhoto.HeightRequest = 400;

            var imgExtClose = new Image { Source = ImageSource.FromFile(Styles.CloseDlgIcon) };
            var tapGestureRecognizer = new TapGestureRecognizer();
            // Tapping the close icon runs OnClose.
            tapGestureRecognizer.Tapped += (this.OnClose);
            imgExtClose.GestureRecognizers.Add(tapGestureRecognizer);

            var gsExit = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
                Children = { imgExtClose }
            };

            // The label starts empty, and nothing in this class sets its text.
            var lblExtPhotoName = new Label
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 28,
                FontAttributes = FontAttributes.None,
                Text = ""
            };

            var gsCollect = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children = { gsExit, imgExtPhoto, lblExtPhotoName }
            };
            var photoFrame = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = gsCollect,
            };

            this.Content = photoFrame;
        }

        private async void OnClose(object sender, EventArgs e)
        {
            // Removes the topmost popup from the popup navigation stack.
            await Navigation.PopPopupAsync();
        }
    }
}
