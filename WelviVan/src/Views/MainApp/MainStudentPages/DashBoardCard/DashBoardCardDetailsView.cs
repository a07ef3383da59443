/*
 * Builds the text block of a dashboard card from a Card: a small due-date row with a calendar
 * icon, then the title, then the description, stacked with no spacing between them. All values are
 * read from the Card once, in the constructor, by plain assignment with no bindings.
 * DashBoardCardView places this view in row 0 of its grid, across columns 1 to 3, above a 10-unit
 * empty row.
 */
using Xamarin.Forms;
using static WelviVan.Helpers.Styles;
using WelviVan.Helpers;
using WelviVan.Style;
using Xamarin.Essentials;

namespace WelviVan.Views.MainApp.MainStudentPages.DashBoardCard
{
    public class DashboardCardDetailsView : ContentView
    {
        public DashboardCardDetailsView(Card card)
        {
            // ToShortDateString follows the current culture, so the order and separators of the
            // date change with the device's regional settings.
            StackLayout dateLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    new Image {
                        // The 10x10 calendar icon sits vertically centered in the 20-high date
                        // row.
                        HeightRequest = 10,
                        WidthRequest = 10,
                        VerticalOptions = LayoutOptions.Center,
                        Source = CardStyles.CardIcons.SmallCalendar
                    },
                    new Label {
                        Text = card.DueDate.ToShortDateString(),
                        FontSize = SizeHelper.sizeFont(NamedSize.Small),
                        TextColor = Styles.ZENRETIX_MediumGrey,
                        VerticalOptions = LayoutOptions.Center,
                        FontFamily = Styles.ZENRETIXFontFmaily(false)
                    }
                }
            };

            // Title is set through FormattedText, not Text, so any per-span styling in card.Title
            // is kept; the label's black colour, large size and font apply only where a span sets
            // none.
            Label lblTitle = new Label
            {
                FormattedText = card.Title,
                TextColor = Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false)

            };

            // The description is set the same way, but in medium grey and one named size smaller
            // than the title, so it reads as secondary text.
            Label lblDescription = new Label
            {
                FormattedText = card.Description,
                TextColor = Styles.ZENRETIX_MediumGrey,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(false)
            };

            // The description gets its own layout only to add 10 units of space above it,
            // separating it from the title.
            StackLayout bottomStackLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0,10,0,0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    lblDescription
                }
            };

            // Children stack in the order date, title, description. The 10-unit left padding keeps
            // the text off the card's left edge.
            StackLayout cardInfoStackLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10,0,0,0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    dateLayout,
                    lblTitle,
                    bottomStackLayout
                }
            };
            Content = cardInfoStackLayout;
        }
    }
}
