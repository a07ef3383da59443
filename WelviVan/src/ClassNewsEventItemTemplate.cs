/*
 * Builds the layout for one class-news row in a list. The row has a header line (calendar icon,
 * publish date and a flag image), then course, teacher and news text. Each label and the flag are
 * bound by property name to the cell's binding context, so their values come from whatever item
 * the list assigns to the cell. The text column sits in a relative layout on top of a stretched
 * background image, and the finished layout becomes the cell's View.
 */
using Xamarin.Forms;
using Styles = WelviVan.Helpers.Styles;
using SizeHelper = WelviVan.Style.SizeHelper;

namespace WelviVan
{
    /// <summary>
    /// A cell template with no members besides its constructor; all layout is built while each cell
    /// instance is created.
    /// </summary>
    public class ClassNewsEventItemTemplate : ViewCell
    {
        public ClassNewsEventItemTemplate()
        {


            // Binding by the string path "PublishDate" means a missing or misspelled property on
            // the item leaves the label empty instead of throwing.
            var lbl_Publishdate = new Label
            {
                TextColor = Styles.ZENRETIX_MediumGrey,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                VerticalOptions = LayoutOptions.Center,
            };
            lbl_Publishdate.SetBinding(Label.TextProperty, "PublishDate");


            // Wrapper around the flag image; EndAndExpand gives it the leftover width of the
            // header row, which pushes the image to the right end.
            var imgNew = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
                Children = {
                    new Image
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Source = Styles.CloseDlgIcon
                    },
                }
            };
            // Visibility follows the item's IsNew value; because the binding is on the wrapper,
            // the image inside is hidden with it when IsNew is false.
            imgNew.SetBinding(VisualElement.IsVisibleProperty, "IsNew");

            // The header row has a fixed height of 20 units, so the 10x10 calendar icon, the date
            // and the flag stay on one short line above the larger course text.
            var leftStackView = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Children = {
                        new Image
                        {
                            HeightRequest = 10,
                            WidthRequest = 10,
                            VerticalOptions = LayoutOptions.Center,
                            Source = Styles.CardStyles.CardIcons.SmallCalendar
                        },
                        lbl_Publishdate,
                        imgNew,
                    }
            };

            // Course text uses the Large named size so it stands out over the grey Medium teacher
            // and news lines.
            var lbl_CourseInfo = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false)
            };
            lbl_CourseInfo.SetBinding(Label.TextProperty, "CourseInfo");

            // Teacher names longer than two lines are cut with an ellipsis at the end instead of
            // making the row taller.
            var lbl_Teacher = new Label
            {
                TextColor = Styles.ZENRETIX_MediumGrey,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lbl_Teacher.SetBinding(Label.TextProperty, "TeacherName");

            var lbl_ClassNews = new Label
            {
                TextColor = Styles.ZENRETIX_MediumGrey,
                FontSize = SizeHelper.sizeFont(Xamarin.Forms.NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lbl_ClassNews.SetBinding(Label.TextProperty, "ClassNews");

            // The news label is wrapped so it gets 5 units of top padding below the teacher line,
            // and CenterAndExpand lets the wrapper take spare vertical space.
            var lbl_InnerStack = new StackLayout
            {
                Padding = new Thickness(0, 5, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    lbl_ClassNews
                }
            };

            // Vertical column of header, course, teacher and news with zero spacing between them;
            // its 5-unit left padding adds to the 10-unit x offset it is given below.
            var rightStackView = new StackLayout()
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    leftStackView,
                    lbl_CourseInfo,
                    lbl_Teacher,
                    lbl_InnerStack,
                }
            };

            // The 120-unit height request is the height that the background image and text column
            // are sized against through their parent-relative constraints.
            var layout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 120,
                Padding = new Thickness(0),
            };

            // Added first so it is drawn beneath the text column. Its constraints stretch it to
            // the layout's full width and height, and Aspect.Fill stretches the image to fit
            // instead of cropping it.
            layout.Children.Add(new Image
            {
                Source = Styles.CardStyles.CardIcons.Shadow0240,
                Aspect = Aspect.Fill
            },
            Constraint.Constant(0),
            Constraint.Constant(0),
            Constraint.RelativeToParent((parent) => { return parent.Width; }),
            Constraint.RelativeToParent((parent) => { return parent.Height; })
            );
            // Placed at (10,10) with width parent.Width - 15. For a 400-wide cell the column spans
            // x=10 to x=395, leaving 10 units on the left and 5 on the right.
            layout.Children.Add(rightStackView,
            Constraint.Constant(10),
            Constraint.Constant(10),
            Constraint.RelativeToParent((parent) => { return parent.Width - 15; }),
            Constraint.RelativeToParent((parent) => { return parent.Height - 0; })
            );

            View = layout;
        }
    }
}
