/*
 * Shows a school's calendar as a PDF under a heading with the school name, or a gray "School Cal
 * Not Available" panel when no calendar can be shown. The two-argument constructor stores the
 * building data, sets a SchoolCalenderViewModel, builds the layout in InitializeView, then starts
 * LoadSchoolCal without awaiting it. LoadSchoolCal also runs on each "LoadSchoolCal" message from
 * App. It fetches building data if none is held, builds the calendar URL and passes it to
 * LoaderSchoolCalPDF, which downloads the bytes into the viewer.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Style;
using WelviVan.ViewModels.SchoolCalender;
using System;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101
{
    public class SchoolCalView : ContentView
    {
        readonly RESTModel REST;
        StudentDataCommon studentDataCommon;
        /// <summary>
        /// Null when BindingContext is not a SchoolCalenderViewModel, as after the parameterless
        /// constructor alone.
        /// </summary>
        public SchoolCalenderViewModel CurrentViewModel => BindingContext as SchoolCalenderViewModel;
        WaitingOverlay waitingOverlay;
        RadPdfViewer SchoolCalPDF;

        public bool IsBusy { get; private set; }

        /// <summary>
        /// Shares grid row 1 with SchoolCalPDF; every path that ends a load shows one of the two
        /// and hides the other.
        /// </summary>
        StackLayout NoRecordStack;
        /// <summary>
        /// Cached building record; once set, LoadSchoolCal does not fetch it again.
        /// </summary>
        private BuildingDataCommon MyBuildingData;
        BuildingCommon.ReturnFullUrlData MySiteUrl { get; set; }

        /// <summary>
        /// Only resolves REST; the layout, overlay and message subscription come from
        /// InitializeView, which this constructor does not call.
        /// </summary>
        public SchoolCalView()
        {
            REST = DependencyService.Get<RESTModel>();
        }

        public SchoolCalView(BuildingDataCommon data,Page parentPage) : this()
        {
            MyBuildingData = data;
            BindingContext = new SchoolCalenderViewModel();
            InitializeView();
            // Set after InitializeView, which reads CurrentViewModel, so it needs a
            // SchoolCalenderViewModel as BindingContext before this point.
            CurrentViewModel.SchoolName = data.SchoolName;
            // The returned task is not awaited, so the constructor returns while the calendar is
            // still loading.
            LoadSchoolCal().ConfigureAwait(false);

        }

        /// <summary>
        /// LoadSchoolCal uses waitingOverlay, SchoolCalPDF and NoRecordStack created here, so this
        /// must run before any load.
        /// </summary>
        void InitializeView()
        {
            waitingOverlay = new WaitingOverlay();
            studentDataCommon = new StudentDataCommon();

            var stackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 100
            };

            Label campusName = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = CurrentViewModel.SchoolName,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // The binding reads SchoolName from the view's BindingContext, which the label
            // inherits, and replaces the Text set just above.
            campusName.SetBinding(Label.TextProperty, new Binding("SchoolName", BindingMode.OneWay));

            stackLayout.Children.Add(campusName);

            SchoolCalPDF = new RadPdfViewer()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            Label NoRecordLabel = new Label
            {
                BackgroundColor = Styles.ZENRETIX_Gray,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "School Cal Not Available",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            NoRecordStack = new StackLayout()
            {
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };
            NoRecordStack.Children.Add(NoRecordLabel);       

            // Every view that runs InitializeView subscribes itself to this message, held weakly,
            // and never unsubscribes. Each "LoadSchoolCal" message therefore reaches every such
            // view still alive.
            MessagingCenter.Subscribe<App>(this, "LoadSchoolCal", async (App sender) =>
            {
                await LoadSchoolCal();
            });

            // A newly created RadPdfViewer is visible by default, so at construction this branch
            // builds the grid: an Auto header row and a Star row in which the PDF and the
            // no-record panel overlap.
            if (SchoolCalPDF.IsVisible)
            {
                var newStack = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Styles.ZENRETIX_Gray,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                newStack.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                newStack.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                newStack.Children.Add(stackLayout, 0, 0);
                newStack.Children.Add(SchoolCalPDF, 0, 1);
                newStack.Children.Add(NoRecordStack, 0, 1);

                this.Content = newStack;
            }
            else
            {
                var newStack = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Styles.ZENRETIX_Gray,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                newStack.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                newStack.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                newStack.Children.Add(stackLayout, 0, 0);
                newStack.Children.Add(NoRecordStack, 0, 1);

                this.Content = newStack;
            }
        }

        /// <summary>
        /// IsBusy turns overlapping calls into no-ops, but the finally block resets it before the
        /// URL and PDF steps, so the guard covers only the building-data fetch.
        /// </summary>
        async System.Threading.Tasks.Task LoadSchoolCal()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            waitingOverlay.ShowLoading();

            try
            {

                // A failed fetch is logged and leaves MyBuildingData null, which leads to the
                // no-record panel below.
                if (MyBuildingData == null)
                {
                    MyBuildingData = await BuildingCommon.LoadStudentsBuildingData();
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            if (MyBuildingData != null)
            {
                String urlString = "";

                // IsCalendarURL is converted to an integer and any nonzero value counts as true: 1
                // gives true, 0 gives false. True means SchoolCalendar already holds a full URL.
                if (Convert.ToBoolean(Convert.ToInt32(MyBuildingData.IsCalendarURL)))
                {
                    if (MyBuildingData.SchoolCalendar.Length > 0)
                    {
                        urlString = MyBuildingData.SchoolCalendar;
                    }
                }
                else
                {
                    if (MyBuildingData.SchoolCalendar.Length > 0)
                    {
                        urlString = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + MyBuildingData.SchoolCalendar;
                    }
                }

                
                // An empty SchoolCalendar leaves urlString empty in either branch, so the
                // no-record panel is shown.
                if (String.IsNullOrEmpty(urlString))
                {
                    SchoolCalPDF.IsVisible = false;
                    NoRecordStack.IsVisible = true;                    
                }
                else
                {
                    // The viewer is made visible before the download; if it throws, the catch
                    // switches back to the no-record panel.
                    SchoolCalPDF.IsVisible = true;
                    NoRecordStack.IsVisible = false;
                    try
                    {
                        await LoaderSchoolCalPDF(urlString);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        SchoolCalPDF.IsVisible = false;
                        NoRecordStack.IsVisible = true;
                    }
                }
            }
            else
            {
                SchoolCalPDF.IsVisible = false;
                NoRecordStack.IsVisible = true;
            }
        }

        /// <summary>
        /// Downloads the file at urlString through REST.GetFileAsync and gives the bytes to the
        /// viewer as a ByteArrayDocumentSource.
        /// </summary>
        public async System.Threading.Tasks.Task LoaderSchoolCalPDF(string urlString)
        {
            // Failures here propagate to the caller.
            byte[] bytes = await REST.GetFileAsync(urlString);
            SchoolCalPDF.Source = new ByteArrayDocumentSource(bytes, true);
        }

    }
}
