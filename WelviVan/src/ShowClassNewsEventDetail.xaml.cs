/*
 * Builds a popup page in code that shows one class news item: the publish date, the course, the
 * teacher's name, an optional teacher email row and the news text. The constructor builds the
 * whole view tree. A close icon row sits at the top, and below it are the date row, the course and
 * teacher block and a scrollable notice, all wrapped in a white Frame that becomes the page
 * Content. Tapping the close icon runs OnClose, which sends a reload message and pops the popup.
 * Tapping the email row passes the email label to OnEmailClicked, which hands its text to the
 * app's phone feature service.
 */
using WelviVan.Helpers;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;

public class ShowClassNewsEventDetail : Rg.Plugins.Popup.Pages.PopupPage
{
    public ShowClassNewsEventDetail(string ImageType, DateTime PublishDate, string CourseInfo, string TeacherName, string TeacherEmail, string ClassNews)
    {
            
            // The card slides in from the bottom over 100 ms with a bounce easing and leaves
            // toward the top over 200 ms, and the dimmed background is animated along with it.
            MoveAnimation animation = new MoveAnimation()
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top,
            }; this.Animation = animation;

            Image fiximage = new Image {Source = ImageSource.FromFile(Styles.CloseDlgIcon) ,};
            TapGestureRecognizer closeRecognizer = new TapGestureRecognizer();
            // Tapping this icon is the only route to OnClose that the page sets up itself.
            closeRecognizer.Tapped += OnClose;
            fiximage.GestureRecognizers.Add(closeRecognizer);

            // EndAndExpand pushes the single close icon to the right-hand edge of the card.
            StackLayout closeiconlayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Spacing = 3,
                Children = { fiximage },

            };

            // ToString() with no format uses the current culture's general pattern, so both the
            // date and the time of PublishDate are shown.
            Label lbl_Date = new Label { Text = PublishDate.ToString(), FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Small), FontFamily = Styles.ZENRETIXFontFmaily(false),TextColor =Styles.ZENRETIX_MediumGrey, VerticalOptions = LayoutOptions.Center };

            StackLayout lbl_datsLayout = new StackLayout {VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions= LayoutOptions.StartAndExpand, HeightRequest=20, Padding = new Thickness(0), Orientation = StackOrientation.Horizontal,
                Children = { new Image
{
HeightRequest = 10,
WidthRequest = 10,
VerticalOptions = LayoutOptions.Center,
Source = Styles.CardStyles.CardIcons.SmallCalendar,
},lbl_Date

                }
            };

            Label lbl_Course = new Label { FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large), FontFamily = Styles.ZENRETIXFontFmaily(false),TextColor = Styles.ZENRETIX_Black, Text = CourseInfo };
            // Long teacher names are cut to at most two lines, with an ellipsis at the end.
            Label lbl_Teacher = new Label { FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium), FontFamily = Styles.ZENRETIXFontFmaily(false), TextColor = Styles.ZENRETIX_MediumGrey, MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation, Text = TeacherName};

            Label lbl_Email = new Label { TextColor = Styles.ZENRETIX_Link_Color, HorizontalTextAlignment = TextAlignment.Start, FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium), FontAttributes = Xamarin.Forms.FontAttributes.Bold, Text = TeacherEmail };

            Image mailImage = new Image
            {
                Source = Xamarin.Forms.ImageSource.FromFile("emailBlue.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
            };

            

            StackLayout lyt_Email = new StackLayout { Spacing =10, Orientation = StackOrientation.Horizontal, Children = { mailImage, lbl_Email } };


            TapGestureRecognizer emailRecognizer = new TapGestureRecognizer();
            // The lambda captures lbl_Email, so the handler reads the label's Text when the tap
            // happens rather than a copy of the TeacherEmail argument.
            emailRecognizer.Tapped += (s, e) =>
            {
                OnEmailClicked(lbl_Email);
            };

            emailRecognizer.NumberOfTapsRequired = 1;
            // The recognizer sits on the whole row, so a tap on either the envelope icon or the
            // address text starts the email action.
            lyt_Email.GestureRecognizers.Add(emailRecognizer);
            // An empty string hides the row, so there is nothing to tap. A null TeacherEmail makes
            // Length throw a NullReferenceException, and the page is never built.
            if (TeacherEmail.Length>0)
            {
                lyt_Email.IsVisible = true;
            }
            else {
                lyt_Email.IsVisible = false;
            }        

            StackLayout courseNameLayout = new StackLayout
            {
                Padding = new Thickness(0,10,0,10),
                Orientation = StackOrientation.Vertical,
                Children = { lbl_Course, lbl_Teacher,lyt_Email}
            };

            Label lbl_notice = new Label {  FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium), FontFamily = Styles.ZENRETIXFontFmaily(false), TextColor =Styles.ZENRETIX_MediumGrey,Text = ClassNews };

            StackLayout scrview = new StackLayout { Spacing = 0, Padding = new Thickness(0,5,0,0), VerticalOptions=LayoutOptions.CenterAndExpand, Children = { lbl_notice } };

            // Only the news text scrolls, while the date, course and teacher rows stay fixed above
            // it.
            ScrollView scrvw = new ScrollView { Content = scrview};

            StackLayout layout = new StackLayout { Padding = new Thickness(5,0,0,0), Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, Orientation = StackOrientation.Vertical, Children = {  lbl_datsLayout, courseNameLayout, scrvw} };

            // IsClippedToBounds keeps oversized children from drawing outside this layout.
            StackLayout datLayout = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children = { closeiconlayout, layout }
            };

            Frame content = new Frame
            {
                Margin=0,

                HorizontalOptions = LayoutOptions.FillAndExpand ,
                VerticalOptions = LayoutOptions.CenterAndExpand ,
               BackgroundColor = Styles.ZENRETIX_White,
                Content = datLayout,
            };

            Content = content;
    }

    /// <summary>
    /// The caller must pass the email Label itself. Any other object makes the cast throw an
    /// InvalidCastException, and the label's Text is handed to the phone feature service unchanged
    /// as the address.
    /// </summary>
    private void OnEmailClicked(object sender)
    {
        Label clickedLabel = (Label)sender;
        WelviVan.App.PhoneFeatureService.Email(clickedLabel.Text);
    }

    private async void OnClose(object sender,EventArgs e)
    {
        // The message goes out before the popup is popped, so the class news list is asked to
        // reload even if closing fails; Application.Current is cast to WelviVan.App, so this
        // throws if the running application is of another type.
        Xamarin.Forms.MessagingCenter.Send((WelviVan.App)Xamarin.Forms.Application.Current, "LoadStudentClassNews");
         await Navigation.PopPopupAsync();
    }
}
