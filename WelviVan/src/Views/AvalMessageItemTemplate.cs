/*
 * Builds one list cell that shows a fixed envelope icon beside a column of three labels. The
 * labels get their text from bindings to the UpdateDate, title and message properties of the item
 * the cell is bound to, so every item object must expose those names. If a name does not match,
 * that label stays blank instead of raising an error.
 */
using Xamarin.Forms;
using WelviVan.Style;
using WelviVan.Helpers;

namespace WelviVan.Views
{
    public class AvalMessageItemTemplate : Xamarin.Forms.ViewCell
    {
        public AvalMessageItemTemplate()
        {
            var icon = new Xamarin.Forms.Image() { HeightRequest = 30, WidthRequest = 30 };
            icon.Source = ImageSource.FromFile("emailBlue.png");


            var date1_label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),

            };
            // Binding paths are case-sensitive strings, so "UpdateDate" and the lower-case "title"
            // and "message" must match the item's property names exactly.
            date1_label.SetBinding(Label.TextProperty, "UpdateDate");



            var title_label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Helpers.Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),


            };
            title_label.SetBinding(Label.TextProperty, "title");


            var message_label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Helpers.Styles.ZENRETIX_Blue,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                LineBreakMode = LineBreakMode.TailTruncation


            };
            message_label.SetBinding(Label.TextProperty, "message");
            var leftStack = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Children = { date1_label, title_label, message_label },
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical
            };



            // The horizontal stack puts the icon to the left of the text column.
            var layout = new StackLayout
            {
                Children = { icon, leftStack },
                Orientation = StackOrientation.Horizontal
            };

            // Assigning View is what gives the cell its content; without it the row renders empty.
            View = layout;
        }

    }
}
