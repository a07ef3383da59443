/*
 * Shows one activity event as a popup card: a close icon, then the event image beside a column
 * with the date, title and details, and a location block when a location is given. The whole
 * layout is built once in the constructor from the passed values; nothing is kept in fields.
 * Tapping the close icon pops this popup off the navigation stack. Tapping the location text hands
 * the location to OpenLocation, which escapes it into a maps query and opens the platform's maps
 * app on iOS or Android.
 */
using System;
using WelviVan.Helpers;
using WelviVan.Style;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace WelviVan
{
    public class ShowActivityEventDetail : PopupPage
    {
        public ShowActivityEventDetail(string ImageType, DateTime startDate, string Title, string Details, string Location)
        {

            // The card slides in from the bottom over 100 ms with a bouncing ease and leaves
            // toward the top over 200 ms, with the dimmed background animated too.
            MoveAnimation moveAnimation = new MoveAnimation();
            moveAnimation.DurationIn = 100;
            moveAnimation.DurationOut = 200;
            moveAnimation.EasingIn = Easing.BounceOut;
            moveAnimation.EasingOut = Easing.CubicIn;
            moveAnimation.HasBackgroundAnimation = true;
            moveAnimation.PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom;
            moveAnimation.PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Top;
            Animation = moveAnimation;

            Image closeImage = new Image
            {
                Source = ImageSource.FromFile(Styles.CloseDlgIcon),
            };

            // Tapping the close icon runs OnClose, which pops this popup.
            TapGestureRecognizer tgrC = new TapGestureRecognizer();
            tgrC.Tapped += OnClose;

            closeImage.GestureRecognizers.Add(tgrC);



            // EndAndExpand pushes the close icon to the right edge of the card's top row.
            StackLayout HorCloseImage = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3
            };
            HorCloseImage.Children.Add(closeImage);



            // ImageType is used as the file name of the 30 by 30 event icon.
            Image eventImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Source = ImageSource.FromFile(ImageType),
            };

            // DateTime.ToString() with no format uses the current culture's default pattern, so
            // the text includes the time as well as the date.
            Label dateLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = startDate.ToString(),
            };

            Label titleLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Title,
            };

            Label detailLabel = new Label
            {

                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Details,
            };

            Label locationLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "Location:",
            };

            // Holds the location value itself; it is the only part of the location block that
            // reacts to taps.
            Label locationTLable = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = Location,
            };

            // Top padding of 20 separates the location block from the details above it.
            StackLayout locationLayout = new StackLayout()
            {
                Padding = new Thickness(0, 20, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            locationLayout.Children.Add(locationLabel);
            locationLayout.Children.Add(locationTLable);

            // Left padding of 5 keeps the text column off the event icon; rows are stacked with no
            // spacing.
            StackLayout detailLayout = new StackLayout()
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            detailLayout.Children.Add(dateLabel);
            detailLayout.Children.Add(titleLabel);
            detailLayout.Children.Add(detailLabel);

            // Location must not be null because its Length is read; an empty string leaves out the
            // whole location block and its tap handler.
            if (Location.Length > 0)
            {
                // The lambda captures the constructor's Location, so each tap opens the location
                // this page was created with.
                TapGestureRecognizer tgr = new TapGestureRecognizer()
                {
                    Command = new Command(() => OpenLocation(Location)),
                };

                locationTLable.GestureRecognizers.Add(tgr);
                detailLayout.Children.Add(locationLayout);
            }
            

            // Icon on the left, text column on the right.
            StackLayout HorImageDetail = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,

            };

            HorImageDetail.Children.Add(eventImage);
            HorImageDetail.Children.Add(detailLayout);

            // Clipping keeps long text from drawing outside the card.
            StackLayout TextandImage = new StackLayout()
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
            };

            TextandImage.Children.Add(HorCloseImage);
            TextandImage.Children.Add(HorImageDetail);

            // A margin of 15 keeps the white card off the screen edges, and CenterAndExpand
            // centres it vertically in the popup.
            Frame frame = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = TextandImage,
            };

            Content = frame;
        }

        /// <summary>
        /// Builds a maps URL from the escaped location and opens it with the system launcher; on
        /// platforms other than iOS and Android nothing is opened.
        /// </summary>
        async void OpenLocation(string location)
        {
            // Escaping makes the text safe as a query value, e.g. "Main St 5" becomes
            // "Main%20St%205".
            string address = Uri.EscapeDataString(location);

              if (Device.RuntimePlatform == "iOS")
               {
                   await Launcher.OpenAsync("http://maps.apple.com/?q=" + address);
               }
               else if (Device.RuntimePlatform == "Android")
               {
                   // The geo: URI with 0,0 coordinates asks the maps app to search by the query
                   // text instead of a fixed point.
                   await Launcher.OpenAsync("geo:0,0?q=" + address);
               }
        }

        /// <summary>
        /// Removes the top popup from the navigation stack, closing this card.
        /// </summary>
        async void OnClose(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
