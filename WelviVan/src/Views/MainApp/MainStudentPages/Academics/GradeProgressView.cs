/*
 * Builds a student's grade-progress screen with a GPA banner, a term picker and a list of course
 * grades drawn as cards. The constructor builds the layout, starts the GPA fetch and fills the
 * picker from App.DefaultTerms. Choosing a term stores its code in App.SelectedTermCode and
 * reloads the grade rows for the student at App.pStuIndex. Reloads also arrive through the
 * "LoadProgressGrades" message, which the view listens for while it has a parent and sends itself
 * after a row's detail popup opens. ProgressGradesItemTemplate lays out each row's course info,
 * letter grade and percentage over a shadow image.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Resources;

using Xamarin.Forms;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Forms;
using static WelviVan.Views.MainApp.MainStudentPages.Academics.Academic_Common;
using WelviVan.Helpers;
using static WelviVan.Helpers.Styles;
using WelviVan.Models;
using WelviVan.Style;

namespace WelviVan.Views.MainApp.MainStudentPages.Academics
{
    public class GradeProgressView : ContentView
    {
        private Label lbl_GPA;
        private StackLayout GPALayout;
        private ListView ProgressGradesListView;
        private StudentDataCommon studentDataCommon;
        private WaitingOverlay waitingOverlay;
        private readonly RESTModel REST;
        /// <summary>
        /// Rows from the last load; a failed fetch leaves this field unchanged, so the list is
        /// refilled with the previous rows rather than cleared.
        /// </summary>
        private GradesModel[] ProgressGradesData;
        /// <summary>
        /// Two string properties, statusCode and termGPA, so any number arrives as text and is not
        /// parsed here.
        /// </summary>
        public class GPAData
        {
            public string statusCode { get; set; }
            public string termGPA { get; set; }
        }
        private Picker TermPicker;
        
        /// <summary>
        /// The order of steps matters: lbl_GPA must exist before GetStudentGPAs runs, and the
        /// picker's handler is attached before LoadTerms sets the picker's index.
        /// </summary>
        public GradeProgressView()
        {
            waitingOverlay = new WaitingOverlay();
            studentDataCommon = new StudentDataCommon();
            BackgroundColor = WelviVan.Helpers.Styles.BackGroundColor;

            REST = DependencyService.Get<RESTModel>(DependencyFetchTarget.GlobalInstance);

            Label title = new Label
            {
                Text = "Grade Progress",
                BackgroundColor = FamilyHeaderColor,
                TextColor = WelviVan.Helpers.Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true)
            };

            Label gpaLbl = new Label
            {
                TextColor = WelviVan.Helpers.Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 50.0,
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true),
                Text="GPA"
            };

            lbl_GPA = new Label
            {
                TextColor = WelviVan.Helpers.Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true)
            };
            // Not awaited, so the constructor goes on building GPALayout and the rest of the
            // layout while the GPA request is pending; when the request completes, GetStudentGPAs
            // shows or hides GPALayout.
            GetStudentGPAs();

            GPALayout = new StackLayout
            {
                Padding = new Thickness(0.0, 0, 0, 0),
                Spacing = 0.0,
                BackgroundColor = FamilyHeaderColor,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { gpaLbl, lbl_GPA }
            };

            ProgressGradesListView = new ListView
            {
                BackgroundColor = Color.White,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Empty labels give the list a blank header and footer row around the grade rows.
            ProgressGradesListView.Header = new Label();
            ProgressGradesListView.ItemTemplate = new DataTemplate(typeof(ProgressGradesItemTemplate));
            ProgressGradesListView.RowHeight = 72;
            ProgressGradesListView.ItemTemplate.SetBinding(TextCell.TextProperty, "CourseNum");
            ProgressGradesListView.ItemSelected += OnItemSelected;
            ProgressGradesListView.Footer = new Label();
            // OnParentSet removes and re-adds this same subscription, so the view ends up with at
            // most one handler for the message.
            MessagingCenter.Subscribe<App>(this, "LoadProgressGrades", sender =>
            {
                LoadProgressGrades();
            });

            TermPicker = new Picker
            {
                Title = "Please select current term:",
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true)
            };
            // Attached before LoadTerms, so the index LoadTerms sets fires this handler, and that
            // is what loads the first grade list.
            TermPicker.SelectedIndexChanged += TermPicker_SelectedIndexChanged;
            LoadTerms();

            ScrollView scrollView = new ScrollView()
            {
                Content = ProgressGradesListView
            };

            StackLayout stack =
                new StackLayout()
                {
                    Padding = new Thickness(0.0, 0, 0, 0),
                    Spacing = 0.0,
                    BackgroundColor = WelviVan.Helpers.Styles.ZENRETIX_Gray,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Children = { GPALayout, TermPicker, scrollView }
                };
            this.Content = stack;
        }

        /// <summary>
        /// Drops the "LoadProgressGrades" subscription whenever the parent changes and subscribes
        /// again only when there is a new parent. A detached view stops reloading, and a
        /// re-attached one never holds two handlers.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            MessagingCenter.Unsubscribe<App>(this, "LoadProgressGrades");
            if (Parent != null)
                MessagingCenter.Subscribe<App>(this, "LoadProgressGrades", sender => LoadProgressGrades());
        }

        /// <summary>
        /// Rebuilds the picker items from App.DefaultTerms in their list order and selects the
        /// flagged default term. When there are no terms, it shows an alert and leaves the picker
        /// empty, so no grades are loaded.
        /// </summary>
        private async void LoadTerms()
        {
            waitingOverlay.ShowLoading();
            if (App.DefaultTerms != null)
            {
                // Starts at 0, so the first term is chosen when no term is flagged as selected.
                int DefaultTermsindex = 0;
                int i = 0;

                TermPicker.Items.Clear();
                foreach (TermData term in App.DefaultTerms)
                {
                    TermPicker.Items.Add(term.TermCodeDesc);
                    // A later flagged term overwrites an earlier one. For flags false, true, true
                    // the index ends at 2.
                    if (Convert.ToBoolean(term.SelectedTerm))
                        DefaultTermsindex = i;
                    i = i + 1;
                }
                TermPicker.SelectedIndex = DefaultTermsindex;
            }
            else
                await Application.Current.MainPage.DisplayAlert("Alert", "Grading terms are not yet available.", "OK");
            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Turns the picker position into a term code and reloads the grades. Because
        /// LoadProgressGrades is async void, this handler reaches HideLoading as soon as that
        /// method hits its first await, not when the fetch finishes.
        /// </summary>
        private void TermPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            waitingOverlay.ShowLoading();
            int index = Convert.ToInt16(TermPicker.SelectedIndex);
            // The picker index lines up with App.DefaultTerms because LoadTerms adds the items in
            // the same order. App.SelectedTermCode is set before the reload starts, so code run
            // during the reload sees the new term.
            App.SelectedTermCode = Convert.ToInt16(App.DefaultTerms[index].TermCodeValue);
            LoadProgressGrades();
            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// A null selection (the selection being cleared) is ignored. Otherwise the chosen
        /// GradesModel's icon, course, teacher and report HTML are passed to a ShowProgressDetail
        /// popup.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            waitingOverlay.ShowLoading();
            GradesModel prg = e.SelectedItem as GradesModel;
            await PopupNavigation.Instance.PushAsync
                        (new ShowProgressDetail(prg.Icon, prg.CourseInfo, prg.TeacherName, prg.TeacherEmail, prg.reportHTML));
            // Sent after PushAsync completes, so every subscribed view, this one included, reloads
            // its grade list while the popup is showing.
            MessagingCenter.Send<App>((App)Application.Current, "LoadProgressGrades");
            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Fetches the current student's progress rows and puts them in the list. The overlay is
        /// hidden in the finally block whether or not the fetch throws. A thrown error is shown in
        /// an alert, not passed on.
        /// </summary>
        private async void LoadProgressGrades()
        {
            // App.pStuIndex picks the current child from App.pStudentsOfParent. Its reference and
            // building numbers are passed to GetStudentProgress as strings.
            string refNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString(); //current student
            string buildNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();
            waitingOverlay.ShowLoading();
            try
            {
                try
                {
                    ProgressGradesData = await GetStudentProgress(refNum, buildNum);
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                }
            }
            finally
            {
                waitingOverlay.HideLoading();
            }

            // A null result becomes an empty array, so the list shows no rows and
            // ProgressGradesData is never null after this point.
            if (ProgressGradesData != null)
            {
                foreach (GradesModel pg in ProgressGradesData)
                {
                    // Each row's Icon is overwritten with the same image name. The row template
                    // binds this property, and OnItemSelected passes it to the detail popup.
                    pg.Icon = "LogsIcon.png";
                }
                ProgressGradesListView.ItemsSource = ProgressGradesData;
            }
            else
            {
                ProgressGradesData = new GradesModel[0];
                ProgressGradesListView.ItemsSource = ProgressGradesData;
            }
        }

        /// <summary>
        /// Clears the GPA text, then awaits LoadStudentTermGPA. Any non-empty result, for example
        /// "3.45", is shown and the GPA block made visible. An empty string hides the whole block.
        /// </summary>
        public async Task GetStudentGPAs()
        {
            lbl_GPA.Text = "";
            string result = await LoadStudentTermGPA();
            if (result.Length > 0)
            {
                lbl_GPA.Text = result;
                GPALayout.IsVisible = true;
            }
            else
            {
                GPALayout.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// A list cell whose labels bind to CourseInfo, PresentGrade and PresentPercentage on each
    /// GradesModel. The labels sit in a grid drawn over a stretched shadow image.
    /// </summary>
    public class ProgressGradesItemTemplate : ViewCell
    {
        public ProgressGradesItemTemplate()
        {

            Image im = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30
            };
            im.SetBinding(Image.SourceProperty, "Icon");

            Label lbl_name = new Label
            {
                TextColor = WelviVan.Helpers.Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lbl_name.SetBinding(Label.TextProperty, "CourseInfo");
            StackLayout name = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Spacing = 0.0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { lbl_name }
            };

            Label lbl_letterGrade = new Label
            {
                TextColor = WelviVan.Helpers.Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true)
            };
            lbl_letterGrade.SetBinding(Label.TextProperty, "PresentGrade");

            Label lbl_grade = new Label
            {
                TextColor = WelviVan.Helpers.Styles.ZENRETIX_Black,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = WelviVan.Helpers.Styles.ZENRETIXFontFmaily(true)
            };
            lbl_grade.SetBinding(Label.TextProperty, "PresentPercentage");

            StackLayout grade = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Spacing = 0.0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { lbl_letterGrade, lbl_grade }
            };

            // Row 0 is a fixed 10-unit spacer and row 1 holds the 30-unit line of text. The
            // columns are fixed at 250, 50 and 50 units for the name, letter grade and percentage.
            Grid grid = new Grid
            {
                Padding = new Thickness(0.0, 1.0, 1.0, 1.0),
                RowSpacing = 1,
                ColumnSpacing = 1,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                // [row, columns]
                RowDefinitions =
                {
                    new RowDefinition { Height=new Xamarin.Forms.GridLength(10, Xamarin.Forms.GridUnitType.Absolute)},
                    new RowDefinition { Height=new Xamarin.Forms.GridLength(30, Xamarin.Forms.GridUnitType.Absolute)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width=new Xamarin.Forms.GridLength(250, Xamarin.Forms.GridUnitType.Absolute)},
                    new ColumnDefinition { Width=new Xamarin.Forms.GridLength(50, Xamarin.Forms.GridUnitType.Absolute)},
                    new ColumnDefinition { Width=new Xamarin.Forms.GridLength(50, Xamarin.Forms.GridUnitType.Absolute)}
                }
            };
            // Grid.Children.Add takes column then row, so all three labels go in row 1, across
            // columns 0, 1 and 2.
            grid.Children.Add(lbl_name, 0, 1);
            grid.Children.Add(lbl_letterGrade, 1, 1);
            grid.Children.Add(lbl_grade, 2, 1);

            RelativeLayout rl = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                Padding = new Thickness(0)
            };
            // The shadow image starts at the corner and takes the cell's full width and height, so
            // it stays behind the grid as a card background.
            rl.Children.Add(new Image
            {
                Source = CardStyles.CardIcons.Shadow0240,
                Aspect = Aspect.Fill
            }
            , Constraint.Constant(0)
            , Constraint.Constant(0)
            , Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Width; })
            , Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Height; }));

            // Added after the image so it draws on top. It is offset 10 units right and down, with
            // a width 15 less than the cell; in a 400-wide cell it gets 385 units.
            rl.Children.Add(grid
                , Constraint.Constant(10)
                , Constraint.Constant(10)
                , Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Width - 15; })
                , Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Height - 0; }));

            View = rl;
        }
    }
}
