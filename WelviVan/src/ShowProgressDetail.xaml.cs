/*
 * Builds, entirely in code, a popup that shows a course's progress report. The card holds a close
 * icon, the course and teacher text, a tappable teacher e-mail row and an HTML report in a
 * WebView, all inside a white Frame. The constructor does all of this work and wires two taps back
 * to this class: one sends the label's text to App.PhoneFeatureService.Email, and the other pops
 * the popup through Rg.Plugins.Popup navigation. The only state kept is the HtmlWebViewSource
 * given to the WebView, exposed through WebviewSource.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace WelviVan
{
    public class ShowProgressDetail : PopupPage
    {
        HtmlWebViewSource _webviewSource;
        public HtmlWebViewSource WebviewSource
        {
            set
            {
                _webviewSource = value;
            }
            get
            {
                return _webviewSource;
            }
        }
        /// <summary>
        /// TeacherEmail must not be null, because its Length decides whether the e-mail row shows.
        /// reportHTML may be null, since concatenating null into the HTML shell gives an empty
        /// body.
        /// </summary>
        public ShowProgressDetail(string ImageType, string CourseInfo, string TeacherName, string TeacherEmail, string reportHTML)
        {
            // The popup slides in from the bottom over 100 ms with a bounce and leaves toward the
            // top over 200 ms, with the background animated as well.
            Animation = new MoveAnimation
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top
            };


            Image img_close = new Image
            {
                Source = Helpers.Styles.CloseDlgIcon
            };

            //Attach event to dialog close
            var img_close_tap = new TapGestureRecognizer();
            // Tapping the close icon runs OnPageClose, which awaits PopPopupAsync to take this
            // page off the popup stack.
            img_close_tap.Tapped += OnPageClose;
            img_close.GestureRecognizers.Add(img_close_tap);

            // EndAndExpand pushes the close icon to the far end of its row.
            StackLayout stackImageCourse = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3
            };

            stackImageCourse.Children.Add(img_close);

            Label lbl_CourseInfo = new Label
            {
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Helpers.Styles.ZENRETIXFontFmaily(),
            };
            lbl_CourseInfo.TextColor = Helpers.Styles.ZENRETIX_Black;
            lbl_CourseInfo.Text = CourseInfo;


            // The teacher name is capped at two lines and cut at the end if it is longer.
            Label lbl_Teacher = new Label
            {
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Helpers.Styles.ZENRETIXFontFmaily(),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            lbl_Teacher.TextColor = Helpers.Styles.ZENRETIX_MediumGrey;
            lbl_Teacher.Text = TeacherName;

            Label lbl_Email = new Label
            {
                TextColor = Helpers.Styles.ZENRETIX_Link_Color,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                Text = TeacherEmail
            };

            Image img_TeacherEmail = new Image
            {
                Source = "emailBlue.png",
                Aspect = Aspect.AspectFit
            };
            img_TeacherEmail.HeightRequest = 20;
            img_TeacherEmail.WidthRequest = 20;

            StackLayout stackEmail = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    img_TeacherEmail,
                    lbl_Email
                }
            };

            // The tap covers the whole icon-plus-address row. The lambda ignores the gesture's own
            // sender and passes the label itself, so the handler can read its Text.
            var teacherEmailTap = new TapGestureRecognizer();
            teacherEmailTap.Tapped += (s,e) => OnPageEmailClicked(lbl_Email);
            stackEmail.GestureRecognizers.Add(teacherEmailTap);

            // An empty address hides both the icon and the text, so no dead tap target appears.
            if (TeacherEmail.Length > 0)
            {
                stackEmail.IsVisible = true;
            }
            else
            {
                stackEmail.IsVisible = false;
            }

            StackLayout stackTeacherAndEmail = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Vertical,
                Children =
                {
                   lbl_CourseInfo,
                   lbl_Teacher,
                   stackEmail
                }
            };

            // The 400 by 500 request gives the WebView a size to lay out with, and FillAndExpand
            // lets it grow when the parent has room.
            WebView webView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                HeightRequest = 400,
                WidthRequest = 500
            };

            if (WebviewSource == null)
            {
                // The report fragment is wrapped in a bare html/body shell. For example,
                // reportHTML "<p>B+</p>" becomes "<html><body><p>B+</p></body></html>".
                WebviewSource = new HtmlWebViewSource
                {
                    Html = "<html><body>" + reportHTML + "</body></html>",
                };
            }
            else
            {
                WebviewSource = new HtmlWebViewSource
                {
                    Html = "<html><body>" + "No published progress report."+ "</body></html>",
                };
            }

            // The built string is loaded directly with no BaseUrl set.
            webView.Source = WebviewSource;

            StackLayout stackProgressScrollData = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 3,
                Children =
                {
                    webView
                }
            };

            ScrollView scrollViewProgressReport = new ScrollView
            {
                Content = stackProgressScrollData
            };

            StackLayout stackProfileScroll2 = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    stackTeacherAndEmail,
                    stackProgressScrollData
                }
            };


            // This outer column puts the close-icon row on top and the content beneath it.
            // IsClippedToBounds keeps children from drawing outside it.
            StackLayout stackProfileClose = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3
            };
            stackProfileClose.Children.Add(stackImageCourse);
            stackProfileClose.Children.Add(stackProfileScroll2);

            Frame ShowProgress = new Frame
            {
                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = stackProfileClose
            };
            Content = ShowProgress;
        }

        /// <summary>
        /// This is called only from the constructor's lambda, with the e-mail Label as sender. Any
        /// other sender would make the cast throw InvalidCastException. The label's Text goes to
        /// the mail feature unchanged.
        /// </summary>
        void OnPageEmailClicked(object sender)
        {
            var lbl = (Label)sender;
            App.PhoneFeatureService.Email(lbl.Text);
        }

        /// <summary>
        /// The method is async void because it is an event handler, so exceptions from
        /// PopPopupAsync surface on the synchronization context rather than at a caller.
        /// </summary>
        async void OnPageClose(object sender,EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
