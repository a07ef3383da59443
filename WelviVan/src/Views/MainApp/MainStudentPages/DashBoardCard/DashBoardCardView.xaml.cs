/*
 * Builds a dashboard card by layering a grid over a shadow image in a relative layout that is 125
 * units high. The grid hosts a DashboardCardDetailsView for the given card.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static WelviVan.Helpers.Styles;
using WelviVan.Helpers;
using WelviVan.Style;
using WelviVan.Models;


namespace WelviVan.Views.MainApp.MainStudentPages.DashBoardCard
{
    public class DashBoardCardView : ContentView
    {
        public DashBoardCardView(Card card)
        {
            Grid grid = new Grid
            {
                Padding = new Thickness(0, 1, 1, 1),
                RowSpacing = 1,
                ColumnSpacing = 1,

                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(70, GridUnitType.Absolute) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(4, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Absolute) });

            // The arguments are left, right, top and bottom, with exclusive ends, so the details
            // view covers columns 1–3 of row 0. That leaves the 4-wide column 0 and the 10-high
            // row 1 empty.
            grid.Children.Add(new DashboardCardDetailsView(card), 1, 4, 0, 1);

            RelativeLayout relativeLayout = new RelativeLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 125, Padding = new Thickness(0) };
            // The shadow is added first so it is drawn beneath the grid, and it stretches to the
            // layout's full size.
            relativeLayout.Children.Add(new Image(){Source = CardStyles.CardIcons.Shadow0240, Aspect = Aspect.Fill},
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));
            // The grid is offset 10 right and 10 down and is 15 narrower than the parent. In a
            // 300-wide layout it spans x 10–295 and keeps the parent's full height.
            relativeLayout.Children.Add(grid,
                Constraint.Constant(10),
                Constraint.Constant(10),
                Constraint.RelativeToParent(parent => parent.Width - 15),
                Constraint.RelativeToParent(parent => parent.Height - 0));
            
            Content = relativeLayout;
        }
    }
}
