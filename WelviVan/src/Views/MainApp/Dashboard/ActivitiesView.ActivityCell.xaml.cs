/*
 * Builds, in code, the list cell for the activities page. Each cell is a card: the left column
 * holds a bound title and detail, the right column holds a horizontal image stack bound to the
 * item's student list, and a divider line sits below. Styles are found by key, first in the page
 * resources and then in the application resources. A missing key throws, so the cell fails to
 * build instead of showing unstyled.
 */
using System.Collections.Generic;
using WelviVan.CustomControl;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.Dashboard
{
    public partial class ActivitiesView : BaseContentPage
    {
        /// <summary>
        /// Bindings are path strings resolved against the BindingContext the cell receives, so a
        /// renamed item property leaves the control empty without raising an error.
        /// </summary>
        private ViewCell CreateActivityCell()
        {
            var cardLayout = new StackLayout
            {
                Margin = new Thickness(20, 20, 20, 0)
            };

            var cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The 8:2 star widths give the text 80% of the row and the images 20%; for example, a
            // 300-unit row splits into 240 and 60.
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var textLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0),
                Spacing = 2
            };
            Grid.SetColumn(textLayout, 0);

            var titleLabel = new CustomMultiLineLabel();
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.Style = FindStyle("CardTitleStyle");
            titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
            titleLabel.MaxLines = 1;
            textLayout.Children.Add(titleLabel);

            var detailLabel = new CustomMultiLineLabel();
            detailLabel.SetBinding(Label.TextProperty, "Detail");
            detailLabel.Style = FindStyle("dashboarCardDetail");
            detailLabel.HorizontalTextAlignment = TextAlignment.Start;
            detailLabel.MaxLines = 2;
            detailLabel.LineBreakMode = LineBreakMode.TailTruncation;
            detailLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            textLayout.Children.Add(detailLabel);

            cardGrid.Children.Add(textLayout);

            var studentImages = new CustomImageStack();
            Grid.SetColumn(studentImages, 1);
            studentImages.SetBinding(CustomImageStack.ItemsSourceProperty, "StuRefNumModels");
            studentImages.HorizontalOptions = LayoutOptions.CenterAndExpand;
            studentImages.VerticalOptions = LayoutOptions.StartAndExpand;
            studentImages.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            cardGrid.Children.Add(studentImages);

            cardLayout.Children.Add(cardGrid);

            var divideLine = new Label();
            divideLine.Style = FindStyle("AlertDetailDivideLine");
            divideLine.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The card's bottom margin is 0, so this 20-unit top margin is the only space between
            // the content and the divider.
            divideLine.Margin = new Thickness(0, 20, 0, 0);
            cardLayout.Children.Add(divideLine);

            return new ViewCell { View = cardLayout };
        }

        private Xamarin.Forms.Style FindStyle(string key)
        {
            // A key found in the page resources takes priority over the same key in the
            // application resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // The cast throws InvalidCastException if the key holds a resource that is not a
                // Style.
                return (Xamarin.Forms.Style)value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (Xamarin.Forms.Style)value;
            }

            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
