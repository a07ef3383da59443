/*
 * Shows the building's student handbook as a PDF, or "Handbook Not Available" when there is none.
 * Nothing loads at construction: loading starts only when the App sends the
 * "LoadSchoolStuHandbook" message. LoadSchoolStuHandbook fetches the building data and builds a
 * file URL from the site token and handbook file ID. It then calls LoaderSchoolStudentHandbookPDF,
 * which downloads the bytes through the REST service and gives them to the Telerik PDF viewer.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info
{
    public class School_Student_Handbook_View : ContentView
    {
        /// <summary>
        /// REST service resolved from the Xamarin.Forms DependencyService; used to download the
        /// handbook file bytes.
        /// </summary>
        private readonly RESTModel REST;
        private StudentDataCommon studentDataCommon;
        private WaitingOverlay waitingOverlay;

        private StackLayout NoRecordStack;

        /// <summary>
        /// PDF viewer with a 1000×1000 size request; its visibility is always set opposite to
        /// NoRecordStack.
        /// </summary>
        private RadPdfViewer SchoolStuHandbookPDF;
        private BuildingDataCommon MyBuildingData;

        public bool IsBusy { get; private set; }

        public School_Student_Handbook_View()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();

            studentDataCommon = new StudentDataCommon();
            BackgroundColor = Styles.ZENRETIX_White;

            var line = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var listHeader = new Label
            {
                Text = "Student Handbook",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            SchoolStuHandbookPDF = new RadPdfViewer()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1000,
                WidthRequest = 1000
            };

            var listNoRecordFound = new Label
            {
                Text = "Handbook Not Available",
                BackgroundColor = Styles.ZENRETIX_White,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            NoRecordStack = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { listNoRecordFound }
            };


            // Registers this view for the App's "LoadSchoolStuHandbook" message; each message
            // triggers a fresh load.
            MessagingCenter.Subscribe<App>(this, "LoadSchoolStuHandbook", async sender =>
            {
                await LoadSchoolStuHandbook();
            });

            var stack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    	listHeader,
                        SchoolStuHandbookPDF,
                        NoRecordStack
                }
            };
            Content = stack;

        }

        /// <summary>
        /// Chooses between the PDF and the empty message: no building data, a file ID of zero or
        /// less, or a failed download all show the message.
        /// </summary>
        async Task LoadSchoolStuHandbook()
        {
            // A message that arrives while a load is running is dropped rather than queued.
            if (IsBusy) return;

            IsBusy = true;
            waitingOverlay.ShowLoading();

            try
            {
                MyBuildingData = await BuildingCommon.LoadStudentsBuildingData();
            }
            catch (Exception ext)
            {
                Console.WriteLine(ext);

            }
            finally
            {

                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            if (MyBuildingData != null)
            {
                string pdfHandbookUrlString = "";
                if (Convert.ToInt32(MyBuildingData.HandBookFileID) > 0)
                {
                    pdfHandbookUrlString = $"https://{Helpers.Settings.SiteUrlToken.ToString()}/ZENRETIX/mobileFiles/{MyBuildingData.HandBookFileID}";
                }

                if (string.IsNullOrEmpty(pdfHandbookUrlString))
                {
                    SchoolStuHandbookPDF.IsVisible = false;
                    NoRecordStack.IsVisible = true;
                }
                else
                {
                    SchoolStuHandbookPDF.IsVisible = true;
                    NoRecordStack.IsVisible = false;
                    // Download errors are caught here so a failed fetch falls back to the "not
                    // available" message.
                    try
                    {
                        await LoaderSchoolStudentHandbookPDF(pdfHandbookUrlString);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        SchoolStuHandbookPDF.IsVisible = false;
                        NoRecordStack.IsVisible = true;
                    }
                }
            }
            else
            {
                SchoolStuHandbookPDF.IsVisible = false;
                NoRecordStack.IsVisible = true;
            }
        }


        /// <summary>
        /// Downloads the file at urlString and sets it as the viewer's document; any exception from
        /// the download reaches the caller.
        /// </summary>
        public async Task LoaderSchoolStudentHandbookPDF(string urlString)
        {
            var fileBytes = await REST.GetFileAsync(urlString);
            SchoolStuHandbookPDF.Source = (DocumentSource)new ByteArrayDocumentSource(fileBytes, true);
        }
    }
}
