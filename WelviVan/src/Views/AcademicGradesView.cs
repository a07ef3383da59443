/*
 * Shows a student's grades area as a single content slot (PageTabStack) inside a gray outer stack,
 * starting with a GradeProgressView. After placing that view, the constructor broadcasts
 * "LoadProgressGrades" through MessagingCenter, and any subscriber fills in the data. GradesTabs
 * builds tappable icon-and-label tiles. A tap passes the tile's text to SwitchStack, which empties
 * the slot, puts in the matching content and dims the inactive tab. The loading overlay is shown
 * before that swap and hidden after it.
 */
using WelviVan.Helpers;
using WelviVan.Style;
using WelviVan.Views.MainApp.MainStudentPages.Academics;
using System;
using Xamarin.Forms;

namespace WelviVan.Views
{
    class AcademicGradesView : ContentView
    {

        /// <summary>
        /// Created in the constructor and kept for the view's lifetime.
        /// </summary>
        StudentDataCommon studentDataCommon;
        WaitingOverlay waitingOverlay;
        /// <summary>
        /// PageTabStack is the one slot whose children SwitchStack replaces. tab1Layout and
        /// tab2Layout are the two tiles whose opacity marks which tab is active.
        /// </summary>
        StackLayout PageTabStack, tab1Layout, tab2Layout;
        public AcademicGradesView()
        {
            waitingOverlay = new WaitingOverlay();
            studentDataCommon = new StudentDataCommon();

            this.BackgroundColor = Styles.BackGroundColor;

           
            BoxView lineBreak = new BoxView { HeightRequest = 2, BackgroundColor = Styles.ZENRETIX_Black, HorizontalOptions = LayoutOptions.FillAndExpand };

            PageTabStack = new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0, BackgroundColor = Styles.ZENRETIX_Gray, VerticalOptions = LayoutOptions.StartAndExpand, Orientation = StackOrientation.Vertical };

                        StackLayout yourClassesStack = new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0, BackgroundColor = Styles.ZENRETIX_Gray, VerticalOptions = LayoutOptions.StartAndExpand, Orientation = StackOrientation.Vertical,
                            Children = { PageTabStack },
                        };

            
            // The progress view is added before the message goes out, so anything it subscribes to
            // while being built is in place when "LoadProgressGrades" is sent.
            PageTabStack.Children.Add(new GradeProgressView());
            MessagingCenter.Send((App)Application.Current, "LoadProgressGrades");
        
            this.Content = yourClassesStack;
        }

        /// <summary>
        /// Builds the content for the "CBG" tab: a single bold, centered caption in a gray stack,
        /// with no data behind it.
        /// </summary>
        StackLayout CBGProgressView()
        {
            Label Classes = new Label()
            {
                Text = "CBG Data",
                TextColor = Styles.FamilyHeaderColor,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 8,
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            return new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0, BackgroundColor = Styles.ZENRETIX_Gray, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical, Children = { Classes } };
        }
        /// <summary>
        /// selectedTab is the TabText of the tapped tile, and it is matched exactly and
        /// case-sensitively against "Progress" and "CBG".
        /// </summary>
        void SwitchStack(string selectedTab)
        {
            

            // Clearing first keeps one tab's content in the slot at a time. Without it, each tap
            // would stack another view under the last.
            if (PageTabStack.Children.Count > 0)
            {
                //Clears the contents of the page
                PageTabStack.Children.Clear();
            }


            switch (selectedTab)
            {
                case "Progress":



                    //We add the Content of the Tab
                    PageTabStack.Children.Add(new GradeProgressView());
                    // Only this branch re-sends "LoadProgressGrades". The default branch adds a
                    // GradeProgressView without asking for a reload.
                    MessagingCenter.Send((App)Application.Current, "LoadProgressGrades");
                    // The active tile is drawn at full opacity and the other at half, so
                    // "Progress" gives tab1 1 and tab2 0.5.
                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;



                    break;

                case "CBG":
                    //We add the Content of the Tab
                    PageTabStack.Children.Add(CBGProgressView());

                    tab1Layout.Opacity = 0.5;
                    tab2Layout.Opacity = 1;

                    break;

                // Any text other than the two names, for example "progress" in lower case, falls
                // here and shows the progress view styled as tab 1.
                default:
                    //We add the Content of the Tab
                    PageTabStack.Children.Add(new GradeProgressView());

                    tab1Layout.Opacity = 1;
                    tab2Layout.Opacity = 0.5;

                    break;


            };


        }

        /// <summary>
        /// TabIcon is used directly as the image source. TabText is both the visible caption and
        /// the key SwitchStack switches on, so the two must match the case labels.
        /// </summary>
        public StackLayout GradesTabs(string TabText, string TabIcon)
        {

            Label _Label = new Label()
            {
                Text = TabText,
                FontSize = 10
            };
            _Label.TextColor = Styles.ZENRETIX_Black;
            _Label.FontFamily = Styles.ZENRETIXFontFmaily(true);
            Image _Icon = new Image()
            {
                Source = TabIcon,
                HeightRequest = 25
            };


            StackLayout gradesLayout =  new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(1, 10, 1, 10),
                BackgroundColor = Styles.ZENRETIX_Gray,
                Orientation= StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { _Icon, _Label},
            };

            var gesture = new TapGestureRecognizer();
            // The handler closes over TabText, so each tile always switches to its own tab no
            // matter how many tiles exist.
            gesture.Tapped += (sender, e) =>
            {
                waitingOverlay.ShowLoading();
                SwitchStack(TabText);
                waitingOverlay.HideLoading();

            };
            gradesLayout.GestureRecognizers.Add(gesture);
            return gradesLayout;
        }

    }
}
