/*
 * Page shown when an app update is required. It stacks a tappable settings icon, a logo and the
 * caller's formatted message vertically, and tapping the icon opens the school settings page
 * modally.
 */
using WelviVan.Helpers;
using WelviVan.Style;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;

namespace WelviVan.Views
{
    public class AppUpdateRequired : BaseContentPage
    {
        readonly WaitingOverlay waitingOverlay;
        public AppUpdateRequired(FormattedString message)
        {
            waitingOverlay = new WaitingOverlay();
            // Children are added below in order, so the settings icon sits at top-left, then the
            // centered logo, then the message.
            var mainLayout = new StackLayout
            {
                Padding = new Thickness(10, 30, 10, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Styles.BackGroundColor
            };
            // The command passes its parameter to SettingsClick. None is set on the recognizer, so
            // sender arrives as null.
            Image settingsImage = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("Settings.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 52,
                WidthRequest = 52,
                GestureRecognizers = { new TapGestureRecognizer { Command = new Command(SettingsClick) } }
            };

            // A Scale of 0.75 shrinks the logo as drawn after layout, while the space it is
            // measured to take stays unchanged.
            Image ZENRETIXImage = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("Main_logo2.png"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Scale = 0.75
            };
            Label label = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Start,
                FormattedText = message,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)

            };

            mainLayout.Children.Add(settingsImage);
            mainLayout.Children.Add(ZENRETIXImage);
            mainLayout.Children.Add(label);
            Content = mainLayout;
        }
        void SettingsClick(object sender)
        {

            // Returns without awaiting the push, so the settings page opens modally over this page
            // after the handler has finished.
            Navigation.PushModalAsync(new MainApp.Settings.SchoolSettingPage());
        }
    }
}
