/*
 * Builds a popup page that shows a title and a details text above a close button, laid out in a
 * fixed-size frame centred on the screen. The page moves in from the bottom and out to the top.
 * Pressing close turns the button off and starts a one-second timer whose callback pops the popup
 * from the navigation stack. GenericPopup derives from it and only passes its arguments through.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;

namespace WelviVan.Helpers
{
    public class ShowGenericPopUp : PopupPage
    {
        public ShowGenericPopUp(string Title, string Details, bool showFullScreen = false)
        {
            // Keeps the frame 20 units from the sides of the page and 45 units from the top and
            // bottom.
            Padding = new Thickness(20, 45, 20, 45);

            BackgroundColor = Styles.ZENRETIX_White;
            // Enters over 100 ms from the bottom with a bounce and leaves over 200 ms toward the
            // top; HasBackgroundAnimation also animates the page background.
            Animation = new MoveAnimation()
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top
            };

            StackLayout stackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 20,
                Children =
                {
            new Label() {
                // The string is converted to a FormattedString, so the label shows it as a single
                // span.
                FormattedText = Title,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Medium),
                TextColor = Styles.ZENRETIX_Black
            },

            new Label() {
                FormattedText = Details,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Regular),
                TextColor = Color.FromRgba(0, 0, 0, 0.54327)
            }
          }
            };

            // The colour comes from the application resource dictionary; the indexer throws if the
            // key is missing, and the cast throws if the value is not a Color.
            Button closeButton = new Button()
            {
                Text = WelviVan.Resources.AppResources.CLOSE,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.None,
                TextColor = (Color)Application.Current.Resources["LinkButtonColor"],
                BackgroundColor = Color.Transparent,
                FontFamily = Styles.ZENRETIXFontFmailyRoboto(FontType.Medium)
            };
            closeButton.Clicked += OnCancel;

            // Right-aligns the close button at the bottom of the content, 40 units below the text.
            StackLayout okBtnStack = new StackLayout()
            {
                Spacing = 20,
                Padding = new Thickness(0, 40, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = {
            closeButton
          }
            };

            StackLayout content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 3,
                Children =
                {
                    stackLayout,
                    okBtnStack
                },
            };


            // The size is fixed at 264 by 280 (12 * 22 = 264), and the inner content clips to its
            // bounds, so long details text can be cut off.
            var frame = new Frame()
            {
                Margin = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["PopUpBorderColor"],
                Content = content,
                HasShadow = false,
                HeightRequest = 12 * 22,
                WidthRequest = 280,
                CornerRadius = 2
            };

            Content = frame;
        }

        /// <summary>
        /// Flipping IsEnabled turns the enabled button off, so further clicks during the one-second
        /// wait are ignored. Any exception, such as one from a sender that is not a Button, is
        /// swallowed.
        /// </summary>
        private async void OnCancel(object sender, EventArgs e)
        {
            try {
                (sender as Button).IsEnabled = !(sender as Button).IsEnabled;
                Device.StartTimer(TimeSpan.FromSeconds(1), ClosePopup);
            } catch (Exception){
            }
        }

        /// <summary>
        /// This is the timer callback. Returning false stops the timer, so it fires only once, and
        /// the pop task is not awaited.
        /// </summary>
        private bool ClosePopup()
        {
            Navigation.PopPopupAsync(true);
            return false;
        }
    }

        /// <summary>
        /// Adds nothing to the base popup, so constructing it builds the same page.
        /// </summary>
        public class GenericPopup : ShowGenericPopUp
        {
        public GenericPopup(string Title, string Details, bool showFullScreen = false) : base(Title, Details, showFullScreen)
        {

        }
    }
}
