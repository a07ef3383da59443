/*
 * Shows one event as a popup page that slides in from the bottom and out through the top. It has a
 * close icon, a row with an image and the event's date, title and details, and a location section
 * that is added only when a location is given. Tapping the location text opens a maps URL built
 * from it through the Essentials launcher, and tapping the close icon pops the popup.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;

using WelviVan.Helpers;

namespace WelviVan.Views
{
    public class ShowEventDetail : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ShowEventDetail(string ImageType, DateTime startDate, FormattedString Title, string Details, string Location)
        {
            // The popup moves in over 100 ms and out over 200 ms, with the background animated as
            // well.
            Animation = new MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom,
                PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Top
            };

            #region Close Button
            // Tapping it runs OnClose, which pops the popup.
            Image closeButton = new Image
            {
                Source = ImageSource.FromFile(Styles.CloseDlgIcon)
            };

            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += OnClose;
            closeButton.GestureRecognizers.Add(closeTap);

            StackLayout closeStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
                Children = { closeButton }
            };
            #endregion
            #region Banner
            // ImageType is used as a file name for the event's image.
            var IconImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Source = ImageSource.FromFile(ImageType)
            };

            // startDate.ToString() uses the current culture's default date and time format.
            var Icon = new Label()
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = startDate.ToString(),
            };

            // The title arrives as a FormattedString, so its spans can keep formatting of their
            // own over the label's settings.
            var Title1 = new Label()
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                FormattedText = Title,
            };

            var Details1 = new Label()
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Details,
            };

            var LocTitle = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "Location:"
            };
            var LocText = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Location
            };

            // The 20-unit top padding separates the location from the details above it.
            var LocationStack = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { LocTitle, LocText }
            };

            var DialogStack = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { Icon, Title1, Details1 }
            };

            // With an empty Location the section is left out and the text gets no tap handler.
            if (Location.Length > 0)
            {
                // Location is appended as is, unescaped, as the saddr value of the maps query.
                string mapsAppLaunch = "https://maps.google.com/maps?saddr=" +Location;
                Uri url = new Uri(mapsAppLaunch);
                LocText.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // The task is not awaited, so the command returns at once and its result
                        // is not read.
                        Xamarin.Essentials.Launcher.TryOpenAsync(url);
                    })

                });
                DialogStack.Children.Add(LocationStack);
            }

            // The image sits to the left of the text column.
            var OuterDialogStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { IconImage, DialogStack }
            };
            #endregion
            #region Dialog
            // The close icon row comes first, so the icon sits above the content, at the right
            // because of EndAndExpand.
            StackLayout FullDisplayStack = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children = { closeStack, OuterDialogStack }
            };
            #endregion
            // The white frame with a margin of 15 is the visible card, centered vertically on the
            // page.
            var DisplayFrame = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = FullDisplayStack
            };

            Content = DisplayFrame;
        }

        /// <summary>
        /// Removes the top popup from the popup stack.
        /// </summary>
        async void OnClose(object sender, EventArgs e)
        {
            // Close the pop-up
            await Navigation.PopPopupAsync();
        }

        async void OpenLocation(object sender, EventArgs e)
        {
            // Close the pop-up
            await Navigation.PopPopupAsync();
        }
    }
}
