/*
 * Builds a list cell that shows a teacher as a card: a photo on the left, with the name, email and
 * course text stacked beside it, all over a stretched shadow image. Each element binds to a
 * property of the item: TeacherPhoto, TeacherName, TeacherEmail or CourseInfo. Two handlers then
 * replace the bound photo and course text whenever the binding context changes. The photo is
 * decoded from a base64 string, and a file image is used when it is missing. The course text is
 * cut short after its second line break.
 */
using System;
using WelviVan.Style;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Helpers;
using WelviVan.Services;
using FFImageLoading.Forms;

public class TeacherItemTemplate : ViewCell
{
    public TeacherItemTemplate()
    {
        Image photo = new Image() { WidthRequest = 65, };
        photo.SetBinding(Image.SourceProperty, "TeacherPhoto");

        // Inside these lambdas, BindingContext is the cell's own context, captured from the
        // constructor, and base.OnBindingContextChanged calls the ViewCell method for this cell.
        photo.BindingContextChanged += (sender, e) =>
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                // The dynamic lookup fails at run time if the item has no TeacherPhoto property. A
                // string that is not valid base64 makes Convert.FromBase64String throw a
                // FormatException.
                string teacherPhoto = ((dynamic)BindingContext).TeacherPhoto;
                if (!string.IsNullOrEmpty(teacherPhoto))
                {
                    Byte[] photoBytes = Convert.FromBase64String(teacherPhoto);
                    // The factory opens a new MemoryStream over the same decoded bytes each time
                    // the source is read, so the array must stay unchanged.
                    photo.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(photoBytes));
                }
                else
                {
                    // An empty or null photo string shows the placeholder file instead.
                    photo.Source = ImageSource.FromFile("NoPhoto.png");
                }
            }
            else
            {
                // With no item bound, the placeholder is shown as well.
                photo.Source = ImageSource.FromFile("NoPhoto.png");
            }
        };

        Label lblTeacherName = new Label
        {
            FontSize = SizeHelper.sizeFont(NamedSize.Small),
            FontFamily = Styles.ZENRETIXFontFmaily(),
                TextColor = Styles.ZENRETIX_MediumGrey,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
,
        };

        lblTeacherName.SetBinding(Label.TextProperty, "TeacherName");

        Label lblTeacherEmail = new Label()
        {
            TextColor = Styles.ZENRETIX_Link_Color,
            FontSize = SizeHelper.sizeFont(NamedSize.Small),
            FontFamily = Styles.ZENRETIXFontFmaily(),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
        };
        lblTeacherEmail.SetBinding(Label.TextProperty, "TeacherEmail");

        Label lbl_CourseInfo = new Label
        {
            FontSize = SizeHelper.sizeFont(NamedSize.Small),
            FontFamily = Styles.ZENRETIXFontFmaily(),
                TextColor = Styles.ZENRETIX_Blue,
                LineBreakMode = LineBreakMode.TailTruncation
        };

        lbl_CourseInfo.SetBinding(Label.TextProperty, "CourseInfo");

        lbl_CourseInfo.BindingContextChanged += (sender, e) =>
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                // Reads CourseInfo through dynamic, so the bound item only needs a property of
                // that name, checked at run time. A null value is treated as empty text.
                string courseInfo = ((dynamic)BindingContext).CourseInfo ?? string.Empty;
                // Finds the second line break by searching again one character past the first. For
                // "A\nB\nC" the first break is at 1 and the second at 3, so the text becomes
                // "A\nB...". For "A\nB" the second search returns -1, and the text is kept whole.
                int secondBreak = courseInfo.IndexOf("\n", courseInfo.IndexOf("\n") + 1);
                // Zero cannot be a second break, because the search starts past the first one. The
                // check only separates a real match from -1.
                if (secondBreak > 0)
                {
                    courseInfo = courseInfo.Substring(0, secondBreak) + "...";
                }
                lbl_CourseInfo.Text = courseInfo;
            }
        };

        StackLayout slContent = new StackLayout()
        {
            Spacing = 0,
            Padding = new Thickness(0, 5, 0, 0),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Children =
            {
                lbl_CourseInfo,
            }
        };

        StackLayout slContent2 = new StackLayout
        {
            Spacing = 0,
            Padding = new Thickness(5, 0, 0, 0),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Children =
            {
                lblTeacherName,
                lblTeacherEmail,
                slContent
            }
        };

        StackLayout slhorCardBodys = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Children =
            {
                photo,
                slContent2
            }
        };

        // One fixed row of 90 and columns of 4, 65 and 280. The photo and text stack is added with
        // left 1, right 4, top 0 and bottom 1.
        Grid headerAchieveCard = new Grid
        {
            Padding = new Thickness(0, 1, 1, 1),
            RowSpacing = 1,
            ColumnSpacing = 1,
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength( 90, GridUnitType.Absolute) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength( 4, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength( 65, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength( 280, GridUnitType.Absolute) }
            },
            Children =
            {
                { slhorCardBodys, 1, 4 , 0, 1 },
            },
        };

        // The shadow image fills the whole layout, which has a height request of 125. The grid is
        // inset 10 from the left and the top, and is the parent's width minus 15: a 360-wide
        // parent gives a 345-wide grid.
        var cardLayout = new RelativeLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HeightRequest = 125,
            Padding = new Thickness(0),
            Children =
            {
                { new Image { Source=Styles.CardStyles.CardIcons.Shadow0240 , Aspect=Aspect.Fill},
                    Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToParent(parent => parent.Height)},
                { headerAchieveCard,
                    Constraint.Constant(10), Constraint.Constant(10),Constraint.RelativeToParent(parent => (parent.Width - 15 ) ), Constraint.RelativeToParent(parent => (parent.Height - 0 ) ) },
            }
        };

        View = cardLayout;
    }
}
