/*
 * Builds the row template for the student list, so that each row shows the student's photo as a
 * circle beside their name, with a divider line below. Each row's views are bound to its item's
 * StudentImage and StudentName properties, so the rows follow the list's data without further
 * code.
 */
using System;

using Xamarin.Forms;

using ImageCircle.Forms.Plugin.Abstractions;

using WelviVan.Views.MainApp.Base;

namespace WelviVan.Views.MainApp.NotificationSetting
{
    public partial class NotificationSettingView : BaseContentPage
    {
        /// <summary>
        /// Builds the student list's row template; InitializeComponent calls it once listView
        /// exists.
        /// </summary>
        private void SetStudentTemplate()
        {
            //Data Template
            listView.ItemTemplate = new DataTemplate(() =>
            {
                // The factory runs each time the list needs a new row, so every row gets its own
                // cell and views rather than sharing them.
                var cell = new ViewCell();

                //Main Content
                var mainLayout = new StackLayout
                {
                    Margin = new Thickness(0, 20, 20, 0)
                };
                // The 2:8 star columns split the width 20/80; on a 300-unit-wide grid the photo
                // column gets 60 and the name column 240.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) }
                    }
                };

                var image = new CircleImage
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    HeightRequest = 41,
                    WidthRequest = 41,
                    BorderColor = (Color)Application.Current.Resources["NavigationPrimary"],
                    BorderThickness = 1,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Bindings resolve against the row's item, which the list sets as the cell's
                // binding context.
                image.SetBinding(Image.SourceProperty, new Binding("StudentImage"));
                image.Aspect = Aspect.AspectFill;

                // FontSize and CharacterSpacing are set directly, so they take precedence over any
                // values the CourseInfo style gives them.
                var label = new Label
                {
                    Style = (Xamarin.Forms.Style)Application.Current.Resources["CourseInfo"],
                    FontSize = Convert.ToDouble("20"),
                    CharacterSpacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                label.SetBinding(Label.TextProperty, new Binding("StudentName"));
                // The photo goes in column 0 and the name in column 1, both in row 0.
                grid.Children.Add(image, 0, 0);
                grid.Children.Add(label, 1, 0);

                var divideLine = new Label
                {
                    Style = (Xamarin.Forms.Style)Application.Current.Resources["AlertDetailDivideLine"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 20, 0, 0)
                };

                // The grid is added first so the divider sits under the photo and name.
                mainLayout.Children.Add(grid);
                mainLayout.Children.Add(divideLine);

                cell.View = mainLayout;
                return cell;
            });
        }
    }
}
