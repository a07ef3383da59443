/*
 * Shows one school building's map: a name header, then either a PDF viewer or an image, or a "not
 * available" message when there is no map. The public constructor stores the building data, sets a
 * SchoolMapViewModel as binding context, builds the layout and starts LoadSchoolMap without
 * awaiting it. LoadSchoolMap also runs whenever a LoadSchoolMap message arrives. It turns
 * MapFileID into a download URL, and LoaderSchoolMapPDF fetches the file through the REST service
 * and feeds it either to the PDF viewer or to the image. IsBusy keeps these loads from
 * overlapping.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Xamarin.Forms;
using System.Runtime.CompilerServices;

using Telerik.XamarinForms.PdfViewer;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info
{
    using ViewModels.SchoolMap;
    using Models;
    using Helpers;
    using Style;

    public class School_Map_View : ContentView
    {
        /// <summary>
        /// Resolved through DependencyService in the protected constructor, which the public one
        /// chains to first, so it is set before any load uses it.
        /// </summary>
        readonly RESTModel REST;
        StudentDataCommon studentDataCommon;

        WaitingOverlay waitingOverlay;

        Image SchoolMapWebView;
        StackLayout NoRecordStack;
        RadPdfViewer SchoolMapPDF;

        /// <summary>
        /// Set to true only in LoaderSchoolMapPDF, after a PDF loads; InitializeView reads it while
        /// choosing the layout.
        /// </summary>
        bool IsPdf;

        /// <summary>
        /// Null unless BindingContext is a SchoolMapViewModel; the public constructor assigns one
        /// before InitializeView reads SchoolName from it.
        /// </summary>
        public SchoolMapViewModel CurrentViewModel => BindingContext as SchoolMapViewModel;
        BuildingDataCommon MyBuildingData;
        Image _ImageSourcedoc;
        /// <summary>
        /// Guards LoadSchoolMap against re-entry: set at its start and cleared at its end.
        /// </summary>
        public bool IsBusy
        {
            get; private set;
        }

        /// <summary>
        /// Holds the same Image instance as SchoolMapWebView. LoaderSchoolMapPDF sets its Source
        /// for maps that are not PDFs, so the picture shows inside the layout built by
        /// InitializeView.
        /// </summary>
        public Image ImageSourcedoc
        {
            get
            {
                return _ImageSourcedoc;
            }
            set
            {
                _ImageSourcedoc = value;
                OnPropertyChanged("ImageSourcedoc");
            }
        }

       /// <summary>
       /// Order matters: the binding context must exist before InitializeView reads
       /// CurrentViewModel, and SchoolName is set only after the header label has been bound to it.
       /// </summary>
       public School_Map_View(Models.BuildingDataCommon data, Page parentPage) : this()
        {
            MyBuildingData = data;

            BindingContext = new SchoolMapViewModel();

            InitializeView();

            CurrentViewModel.SchoolName = data.SchoolName;

            // Not awaited: the constructor returns at the load's first await and the rest runs
            // later, with any exception left in the discarded task.
            LoadSchoolMap().ConfigureAwait(false);


        }

        protected School_Map_View()
        {
            REST = DependencyService.Get<RESTModel>();
        }

        void InitializeView()
        {

            waitingOverlay = new WaitingOverlay();
            studentDataCommon = new StudentDataCommon();

            SchoolMapWebView = new Image();
            ImageSourcedoc = SchoolMapWebView;

            var SchoolNameLabel = new Label
            {
                Text = CurrentViewModel.SchoolName,
                BackgroundColor = Color.Transparent,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Binds Text to SchoolName on the binding context, which the public constructor fills
            // in right after this method returns.
            SchoolNameLabel.SetBinding(Label.TextProperty, new Binding("SchoolName", BindingMode.OneWay));

            var SchoolNameHeader = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 100 ,

                Children =
                {
                    SchoolNameLabel
                }

            };

            SchoolMapPDF = new RadPdfViewer()
            {
                 HorizontalOptions = LayoutOptions.FillAndExpand,
                 VerticalOptions = LayoutOptions.FillAndExpand,
            };

            SchoolMapPDF.SourceException += SchoolMapPDF_SourceException;

            // Shown instead of the PDF viewer when no map URL can be built; LoadSchoolMap always
            // toggles the two visibilities together.
            NoRecordStack = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new Label {
                        Text = "School Map Not Available",
                        BackgroundColor = Styles.ZENRETIX_White,
                        TextColor = Styles.ZENRETIX_Black,
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                        FontAttributes = FontAttributes.Bold,
                        FontFamily = Styles.ZENRETIXFontFmaily(true),
                    }
                }
            };

            

            // Every instance adds its own handler for this message, with itself as the
            // subscriber.
            MessagingCenter.Subscribe<App>(this, "LoadSchoolMap", async (sender) =>
            {
                await LoadSchoolMap();
            });

            
            // IsPdf is set only inside LoaderSchoolMapPDF, which runs after this method on the
            // constructor path. That path therefore builds the else layout, which holds both the
            // PDF viewer and the image.
            if (IsPdf)
            {
                var SchoolMapStackLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Spacing = 0,
                    BackgroundColor = Styles.ZENRETIX_Gray,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                    SchoolNameHeader,
                    SchoolMapPDF,
                    NoRecordStack,
                    }
                };

                Content = SchoolMapStackLayout;
            }
            else
            {
                try
                {
                    var SchoolMapWVStackLayout = new StackLayout
                    {
                        BackgroundColor = Styles.ZENRETIX_Gray,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                        SchoolMapWebView,
                        },
                    };

                    var SchoolMapStackLayout = new StackLayout
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing = 0,
                        BackgroundColor = Styles.ZENRETIX_Gray,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                        SchoolNameHeader,
                        SchoolMapPDF,
                        SchoolMapWVStackLayout,
                        NoRecordStack,
                        }
                    };

                    SchoolMapWVStackLayout.SetBinding(Image.SourceProperty, new Binding(ImageSourcedoc.ToString(), BindingMode.TwoWay));

                    Content = SchoolMapStackLayout;
                }
                catch (Exception ex)
                {

                }
            }
            
        }

        async Task LoadSchoolMap()
        {
            

            // A request that arrives while a load is running returns at once. For example, the
            // LoadSchoolMap message sent right after this view is created is dropped if the
            // constructor's load is still waiting on the download.
            if (IsBusy)
                return;

            IsBusy = true;

            if (MyBuildingData != null)
            {
               
                string urlString = "";
                // Only an ID that converts to a number above zero yields a URL, built from the
                // site token host, the mobileFiles path and the ID. An ID of 0 leaves urlString
                // empty, so the not-available message is shown.
                if (Convert.ToInt32(MyBuildingData.MapFileID) > 0)
                {
                    urlString = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + MyBuildingData.MapFileID;

                }

                if (string.IsNullOrEmpty(urlString))
                {
                    SchoolMapPDF.IsVisible = false;
                    NoRecordStack.IsVisible = true;
                }
                else
                {
                    // Visibility switches before the download, so the viewer shows empty until
                    // LoaderSchoolMapPDF sets a source; for an image response that method hides
                    // the viewer again.
                    SchoolMapPDF.IsVisible = true;
                    NoRecordStack.IsVisible = false;

                    await LoaderSchoolMapPDF(urlString);
                }

            }
            else
            {

                SchoolMapPDF.IsVisible = false;
                NoRecordStack.IsVisible = true;

            }

            IsBusy = false;
        }

        public async Task LoaderSchoolMapPDF(string urlString)
        {
            // The download and every view update run inside this main-thread call, because the
            // result is written straight into SchoolMapPDF and the Image.
            await Device.InvokeOnMainThreadAsync(async () =>
            {

                var pdfResponse = await REST.GetFileDoc(urlString);
               
                // A null response changes nothing, so the viewer stays visible but empty.
                if (pdfResponse != null)
                {
                    // Only the datatype "application/pdf" goes to the PDF viewer; any other
                    // datatype is decoded and shown as an image.
                    if (pdfResponse.datatype == "application/pdf")
                    {
                        // The data field is Base64 text; malformed text makes FromBase64String
                        // throw out of this method.
                        byte[] dataBuffer = Convert.FromBase64String(pdfResponse.data);

                        int lastNonEmptyIndex = -1;
                        byte[] trimPdfArray;

                        // Scans backward for the last nonzero byte so that trailing zero bytes are
                        // cut off. For example, bytes 10, 20, 0, 0 give lastNonEmptyIndex 1 and a
                        // 2-byte array. An empty or all-zero buffer leaves -1 and yields an empty
                        // array.
                        for (int i = dataBuffer.Length - 1; i >= 0; i--)
                        {
                            if (dataBuffer[i] != 0)
                            {
                                lastNonEmptyIndex = i;
                                break;
                            }
                        }

                        trimPdfArray = new byte[lastNonEmptyIndex + 1];
                        Array.Copy(dataBuffer, trimPdfArray, lastNonEmptyIndex + 1);

                        SchoolMapPDF.Source = new Telerik.XamarinForms.PdfViewer.ByteArrayDocumentSource(trimPdfArray, true);

                        IsPdf = true;


                    }
                    else
                    {


                        // The MemoryStream is created once, and the FromStream delegate returns
                        // that same stream each time the image asks for it.
                        byte[] bytes = Convert.FromBase64String(pdfResponse.data);

                        Stream stream = new MemoryStream(bytes);

                        ImageSource imageSource = ImageSource.FromStream(() => stream);

                        ImageSourcedoc.Source = imageSource;
                        SchoolMapPDF.IsVisible = false;
                    }
                }

            });
        }

        /// <summary>
        /// Errors raised while the viewer loads its source are only written to the console; the
        /// view shows nothing for them.
        /// </summary>
        private void SchoolMapPDF_SourceException(object sender, SourceExceptionEventArgs e)
        {
            Console.WriteLine(e);
        }
    }

}
