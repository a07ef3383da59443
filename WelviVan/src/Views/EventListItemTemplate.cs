/*
 * Builds the list cell for one assignment-style item: an icon and course title on top, the
 * assignment name and a "Due:" date below, and a score line last. Every value is bound by property
 * name, so the item should expose ImageType, CourseInfo, AssignmentName, AssignmentDate and
 * ScoreDisplay. Any other missing property only leaves its view blank, but ScoreDisplay is also
 * read directly by the handler below. That handler rewrites the score text each time the label's
 * binding context changes, adding a "Score: " prefix when the score is not empty.
 */
using Xamarin.Forms;
using WelviVan.Helpers;

namespace WelviVan.Views
{
    public class EventListItemTemplate : ViewCell
    {
        public EventListItemTemplate()
        {
            Image typeImag = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30
            };
            // The icon is a fixed 30 by 30, which sets the width the lower rows indent past.
            typeImag.SetBinding(Image.SourceProperty, "ImageType");

            Label title = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            title.SetBinding(Label.TextProperty, "CourseInfo");

            StackLayout leftStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    typeImag,
                    title
                }
            };

            Label teacherEmail = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            // Shows AssignmentName as the first line under the title.
            teacherEmail.SetBinding(Label.TextProperty, "AssignmentName");

            Label dueLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = Style.SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                Text = "Due: "
            };

            Label assignDate = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = Style.SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold
            };
            // Bound with no format string, so the date appears as the bound value's default string
            // form after the fixed "Due: " label.
            assignDate.SetBinding(Label.TextProperty, "AssignmentDate");

            StackLayout dateStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                dueLabel,
                assignDate
                }
            };

            // A left padding of 32 starts these lines just past the 30-wide icon above, under the
            // title.
            StackLayout bottomStack = new StackLayout
            {
                Padding = new Thickness(32, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    teacherEmail,
                    dateStack
                }
            };

            var lbl_PointsData = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                FontSize = Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            // The handler below overwrites the text this binding sets.
            lbl_PointsData.SetBinding(Label.TextProperty, "ScoreDisplay");
            // Fires whenever the label's binding context changes, which follows the cell's own
            // context as items are assigned.
            lbl_PointsData.BindingContextChanged += (sender, e) =>
            {
                OnBindingContextChanged();
                if (this.BindingContext != null)
                {
                    // Read through dynamic, so any item type with a ScoreDisplay member works. The
                    // member must exist and hold a non-null string, because a missing member
                    // throws at run time and Length is read on the value.
                    string scoreCount = (this.BindingContext as dynamic).ScoreDisplay;
                    // Example: "18/20" becomes "Score: 18/20", while an empty string stays empty
                    // so no bare prefix appears.
                    if (scoreCount.Length > 0)
                    {
                        scoreCount = "Score: " + scoreCount;
                    }
                    lbl_PointsData.Text = scoreCount;
                }
            };

            // The same 32 indent keeps the score in line with the rows above it.
            StackLayout leftStack2 = new StackLayout
            {
                Padding = new Thickness(32, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lbl_PointsData
                }
            };

            StackLayout sl = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    leftStack,
                    bottomStack,
                    leftStack2
                }
            };

            // The outer horizontal stack holds the single vertical stack as the cell's view.
            View = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { sl }
            };
        }
    }
}
