/*
 * Shows one school's bell schedule as a PDF, or a "not available" message when there is none. The
 * public constructor stores the building data, creates a SchoolBellScheduleViewModel as the
 * binding context, builds the layout, then starts LoadSchoolBellSchedule without awaiting it. The
 * load builds a download address from the building's bell file ID, fetches the file through
 * RESTModel and hands the bytes to the PDF viewer. A "LoadSchoolBellSchedule" message from App
 * runs the same load again, and the IsBusy flag keeps two loads from overlapping.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.ViewModels.SchoolBellSchedule;
using WelviVan.Style;

using Telerik.XamarinForms.PdfViewer;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info
{
    public class School_BellView : ContentView
    {
        private readonly RESTModel REST;
        WaitingOverlay waitingOverlay;
        StackLayout NoRecordStack;

        private RadPdfViewer SchoolBellPDF;

        BuildingDataCommon MyBuildingData;
        /// <summary>
        /// Returns null whenever BindingContext is anything other than a
        /// SchoolBellScheduleViewModel.
        /// </summary>
        public SchoolBellScheduleViewModel CurrentViewModel => BindingContext as SchoolBellScheduleViewModel;

        public Boolean IsBusy { get; private set; }

        
        /// <summary>
        /// Every public construction chains to this constructor, so REST is resolved before any
        /// load can use it.
        /// </summary>
        protected School_BellView()
        {
            REST = DependencyService.Get<RESTModel>();
        }
        public School_BellView(BuildingDataCommon data, Page parentPage)
            : this()
        {
            MyBuildingData = data;
            // This must come before IntializeView, which reads CurrentViewModel.SchoolName; with
            // no view model there, CurrentViewModel would be null and that read would throw.
            BindingContext = new SchoolBellScheduleViewModel();
            IntializeView();
            CurrentViewModel.SchoolName = data.SchoolName;
            // The task is not awaited, so the constructor returns while the download is still
            // running, and any error is handled inside the load itself.
            LoadSchoolBellSchedule().ConfigureAwait(false);
        }


        void IntializeView()
        {
            waitingOverlay = new WaitingOverlay();
            BackgroundColor = Styles.ZENRETIX_White;

            //header
            StackLayout HeaderLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
               HeightRequest = 100,
        };
            Label HeaderLabel = new Label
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
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            // SchoolName is assigned only after the layout is built, so the initial Text is empty
            // and the label shows the name through this binding, provided the view model reports
            // the change.
            HeaderLabel.SetBinding(Label.TextProperty, new Binding("SchoolName", BindingMode.OneWay));

            HeaderLayout.Children.Add(HeaderLabel);

            // SchoolBellPDF Add
            SchoolBellPDF = new RadPdfViewer
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 1000,
                WidthRequest = 1000,
                Visual = new Xamarin.Forms.VisualMarker.MaterialVisual(),
                IsClippedToBounds = true,
            };

            Label NoRecord = new Label
            {
                Text = "School Bell Schedule Not Available",
                BackgroundColor = Styles.ZENRETIX_White,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            NoRecordStack = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    NoRecord
                }
            };

            // Each message reloads the schedule, but a message that arrives while a load is
            // running is dropped by the IsBusy check.
            MessagingCenter.Subscribe<App>(this, "LoadSchoolBellSchedule", async (sender) =>
            {
                await LoadSchoolBellSchedule();
            });

            // Build the page.
            StackLayout BellPageStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    HeaderLayout,
                    SchoolBellPDF,
                    NoRecordStack
                }
            };

            this.Content = BellPageStack;
        }

        private async Task LoadSchoolBellSchedule()
        {
            // A repeated call while a load is in progress returns at once without waiting for that
            // load to finish.
            if (IsBusy) return;
            IsBusy = true;
            waitingOverlay.ShowLoading();

            try
            {
                if (MyBuildingData != null)
                {
                    var myUrl = "";
                    // A null ID converts to 0 and is treated as "no file". Non-numeric text
                    // throws, and the catch below handles it. For example, "0" leaves myUrl empty,
                    // while "42" produces an address ending in "/42".
                    if(Convert.ToInt32(MyBuildingData.BellFileID) > 0)
                    {
                        myUrl = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + MyBuildingData.BellFileID;
                    }

                    // Until the first load reaches one of these branches, the PDF viewer and the
                    // message are both visible.
                    if (string.IsNullOrEmpty(myUrl))
                    {
                        SchoolBellPDF.IsVisible = false;
                        NoRecordStack.IsVisible = true;
                    }
                    else
                    {
                        SchoolBellPDF.IsVisible = true;
                        NoRecordStack.IsVisible = false;

                        await LoaderSchoolBellPDF(myUrl);
                    }

                }
                else
                {
                    SchoolBellPDF.IsVisible = false;
                    NoRecordStack.IsVisible = true;
                }
            }
            catch (Exception)
            {
                // A failed conversion or download shows the "not available" message instead of
                // letting the error escape from the view.
                SchoolBellPDF.IsVisible = false;
                NoRecordStack.IsVisible = true;
            }
            finally
            {
                // This runs even after an error, so the busy flag and the overlay are always reset
                // and later messages can load again.
                IsBusy = false;
                waitingOverlay.HideLoading();
            }



        }

        public async Task LoaderSchoolBellPDF(String urlString)
        {
            // Any exception thrown here propagates to the caller, and the viewer's Source is
            // assigned only after the bytes have arrived.
            var supplyPagefileData = await REST.GetFileAsync(urlString);

            SchoolBellPDF.Source = new ByteArrayDocumentSource(supplyPagefileData, true);
        }
    }
}
