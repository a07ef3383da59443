/*
 * Shows one message's date, title and full text in a white framed popup, with a close image at the
 * end of the top row. The constructor takes the three strings directly instead of using bindings.
 * It builds the same icon-and-labels layout as the list cell and sets a move animation that enters
 * from the bottom and leaves toward the top. Tapping the close image runs OnClose, which pops the
 * topmost popup off the navigation stack.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using SQLite;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using WelviVan.Style;
using WelviVan.Resources;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using WelviVan.Helpers;

namespace WelviVan.Views
{
    public class ShowMessageDetail : PopupPage
    {

        /// <summary>
        /// startDate must not be null, because calling ToString on it below throws. A null Title or
        /// Details only leaves that label empty.
        /// </summary>
        public ShowMessageDetail(string startDate, string Title, string Details)
        {
            // Durations are in milliseconds: 100 in and 200 out, so the popup arrives faster than
            // it leaves. HasBackgroundAnimation also animates the dimmed backdrop.
            this.Animation = new MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top,
            };

            var closeImg = new Xamarin.Forms.Image
            {
                Source = ImageSource.FromFile(Helpers.Styles.CloseDlgIcon),
            };
            // An Image has no click event of its own, so a tap recognizer is attached to make it
            // act as the close button.
            var Tapclose = new TapGestureRecognizer();
            Tapclose.Tapped += OnClose;
            closeImg.GestureRecognizers.Add(Tapclose);


            // EndAndExpand pushes this one-item stack, and with it the close image, to the end of
            // the row.
            var topButtoms = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,

                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
            };
            topButtoms.Children.Add(closeImg);



            var icon = new Xamarin.Forms.Image() { HeightRequest = 30, WidthRequest = 30 };
            icon.Source = ImageSource.FromFile("emailBlue.png");


            var date1_label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = startDate.ToString()

            };




            var title_label = new Label
            {

                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Helpers.Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Title

            };



            // No LineBreakMode is set here, unlike the list cell, so the label uses its default
            // wrapping and the full message spans as many lines as it needs.
            var message_label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Helpers.Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Details

            };
            var leftStack = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Children = { date1_label, title_label, message_label },
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };

            var stack = new StackLayout
            {
                Children = { icon, leftStack },
                Orientation = StackOrientation.Horizontal
            };

            // IsClippedToBounds stops children that draw beyond this stack from spilling outside
            // the frame.
            var outerstack = new StackLayout
            {

                Children = { topButtoms, stack },
                Spacing = 3,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                Orientation = StackOrientation.Vertical
            };

            // A margin of 15 on every side keeps the frame away from the popup edges, and
            // CenterAndExpand centres it vertically.
            var frame = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = outerstack
            };



            this.Content = frame;
        }

        /// <summary>
        /// async void matches the Tapped handler signature, and the awaited call removes the popup
        /// that is currently on top.
        /// </summary>
        async void OnClose(object sender, EventArgs e)
        {

            await Navigation.PopPopupAsync();
        }
    }
}
