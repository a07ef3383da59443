/*
 * Fetches a file from a URL and picks how to display it, and raises the property-change
 * notifications that views bind to. LoadData awaits GetFileData, which downloads the response body
 * and asks GetDataType whether it looks like HTML. If it does not, the body is deserialized into
 * an ImageDataResponseModel; otherwise a record marking the URL as a web page is built. LoadData
 * then fills the PDF, HTML or URL source and sets exactly one of IsPdf, IsImage, IsWebPage and
 * IsNoFile to true, with any failure landing in the no-file state. Some properties go through
 * SetProperty, which skips equal values, while others call OnPropertyChanged directly on every
 * set.
 */
using WelviVan.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Forms;

namespace WelviVan.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        #region Feilds
        private bool _IsPdf;
        private bool _IsImage;
        private bool _IsNoFile;
        private bool _isWebPage;
        private bool _isSchoolCal;
        private DocumentSource _RadPdfSource;
        private ImageSource _ImageSourceUri;
        private string _webSourceUrl;
        private bool _hasData;
        private double _ImageHeight;
        private double _ImageWidth;
        private HtmlWebViewSource _webviewReport;
        #endregion

        /// <summary>
        /// The Web name, read through ToString, is the datatype marker that GetFileData writes and
        /// LoadData compares against, so renaming Web changes both sides together.
        /// </summary>
        public enum DataType
        {
            Web,
            Image,
            PDF
        }

        /// <summary>
        /// HasData starts true, and no shown code changes it afterwards.
        /// </summary>
        public BaseViewModel()
        {
            this.HasData = true;
        }

        /// <summary>
        /// These setters call OnPropertyChanged directly, so bindings are notified even when the
        /// new value equals the old one, unlike the SetProperty-backed properties below.
        /// </summary>
        public bool IsPdf
        {
            get { return _IsPdf; }
            set { _IsPdf = value; OnPropertyChanged("IsPdf"); } 
        }
        public bool IsImage
        {
            get { return _IsImage; }
            set { _IsImage = value; OnPropertyChanged("IsImage"); }
        }
        public bool IsNoFile
        {
            get { return _IsNoFile; }
            set { _IsNoFile = value; OnPropertyChanged("IsNoFile"); }
        }

        public bool IsWebPage
        {
            get { return _isWebPage; }
            set { _isWebPage = value; OnPropertyChanged("IsWebPage"); }
        }
        public bool IsSchoolCal
        {
            get { return _isSchoolCal; }
            set { _isSchoolCal = value; OnPropertyChanged("IsSchoolCal"); }
        }
        public DocumentSource RadPdfSource
        {
            get { return _RadPdfSource; }
            set { _RadPdfSource = value; OnPropertyChanged("RadPdfSource"); }
        }

        public ImageSource ImageSourceUri
        {
            get { return _ImageSourceUri; }
            set { _ImageSourceUri = value; OnPropertyChanged("ImageSourceUri"); }
        }
        public string WebSourceURL
        {
            get { return _webSourceUrl; }
            set { _webSourceUrl = value; OnPropertyChanged("WebSourceURL"); }
        }

        public bool HasData
        {
            get { return _hasData; }
            set { SetProperty(ref _hasData, value, "HasData"); }
        }
        public double ImageHeight
        {
            get { return _ImageHeight; }
            set { _ImageHeight = value; OnPropertyChanged("ImageHeight"); }
        }
        public double ImageWidth
        {
            get { return _ImageWidth; }
            set { _ImageWidth = value; OnPropertyChanged("ImageWidth"); }
        }
        public HtmlWebViewSource webviewReport
        {
            get { return _webviewReport; }
            set { _webviewReport = value; OnPropertyChanged("webviewReport"); }
        }

        /// <summary>
        /// Set only by the Page constructor; it stays null when the parameterless constructor is
        /// used.
        /// </summary>
        public readonly Page Page;
        public const string TitlePropertyName = "Title";
        public const string SubtitlePropertyName = "Subtitle";
        private string icon;

        /// <summary>
        /// Chaining to this() makes HasData true here as well.
        /// </summary>
        public BaseViewModel(Page page) : this()
        {
            this.Page = page;
        }

        private string title = string.Empty;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value, TitlePropertyName);
            }
        }

        private string subTitle = string.Empty;
        public string Subtitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value, SubtitlePropertyName); }
        }

        public const string IconPropertyName = "Icon";
        public string Icon
        {
            get { return icon; }
            set { SetProperty(ref icon, value, IconPropertyName); }
        }

        bool isBusy = false;
        public const string IsBusyPropertyName = "IsBusy";
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value, IsBusyPropertyName); }
        }
        bool canLoadMore = true;
        public const string CanLoadMorePropertyName = "CanLoadMore";
        public bool CanLoadMore
        {
            get
            {
                return canLoadMore;
            }
            set
            {
                SetProperty(ref canLoadMore, value, CanLoadMorePropertyName);
            }
        }
        /// <summary>
        /// Raises only PropertyChanged, never PropertyChanging; CallerMemberName fills in the
        /// calling property's name when none is passed.
        /// </summary>
        protected void SetObservableProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;

            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Equal values return at once with no callbacks or events. Otherwise the order is:
        /// onChanging with the new value, PropertyChanging, the store, onChanged, then
        /// PropertyChanged. There is no CallerMemberName here, so callers pass the name themselves.
        /// </summary>
        protected void SetProperty<T>(ref T familyStore, T value, string propertyName = "", Action onChanged = null, Action<T> onChanging = null)
        {
            if (EqualityComparer<T>.Default.Equals(familyStore, value))
                return;

            onChanging?.Invoke(value);
            OnPropertyChanging(propertyName);

            familyStore = value;

            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Uses the Xamarin.Forms changing types rather than System.ComponentModel ones; it is
        /// raised only through SetProperty.
        /// </summary>
        public event Xamarin.Forms.PropertyChangingEventHandler PropertyChanging;

        public void OnPropertyChanging(string propertyName)
        {
            if (PropertyChanging is null)
                return;

            PropertyChanging(this, new Xamarin.Forms.PropertyChangingEventArgs(propertyName));
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check covers the case where nothing has subscribed yet.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Feilds
        private string _schoolName = string.Empty;
        #endregion

        #region Public Prpoerties
        /// <summary>
        /// Virtual so derived view models can replace it; the setter notifies on every assignment.
        /// </summary>
        public virtual string SchoolName
        {
            get { return _schoolName; }
            set { _schoolName = value; OnPropertyChanged("SchoolName"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Branches on the datatype string of the fetched record: a PDF MIME type, a JPEG or PNG
        /// MIME type, the Web marker, or anything else.
        /// </summary>
        public async Task LoadData(string urlString)
        {
            try
            {
                ImageDataResponseModel fileData = await GetFileData(urlString);
                if (fileData != null)
                {
                    if (fileData.datatype == "application/pdf")
                    {
                        byte[] pdfByte = Convert.FromBase64String(fileData.data);
                        // Scans backwards for the last nonzero byte so trailing zero padding is
                        // cut off. For example, bytes [5, 9, 0, 0] give lastNonZeroIndex 1 and a
                        // two-byte copy. If every byte is zero or the array is empty, the index
                        // stays -1 and the copy is empty.
                        var lastNonZeroIndex = -1;
                        for (var i = pdfByte.Length - 1; i >= 0; i--)
                        {
                            if (pdfByte[i] != 0)
                            {
                                lastNonZeroIndex = i;
                                break;
                            }
                        }

                        byte[] trimmedArray = new byte[lastNonZeroIndex + 1];
                        Array.Copy(pdfByte, trimmedArray, lastNonZeroIndex + 1);

                        this.RadPdfSource = new ByteArrayDocumentSource(trimmedArray, true);
                        this.IsPdf = true;
                        this.IsImage = false;
                        this.IsNoFile = false;
                        this.IsWebPage = false;
                        // IsSchoolCal is true whenever some content is shown and false in both
                        // no-file states.
                        this.IsSchoolCal = true;
                    }
                    else if (fileData.datatype == "image/jpeg" || fileData.datatype == "image/png")
                    {
                        // The image is not sent through ImageSourceUri. Its base64 data is
                        // embedded as a data URI in an HTML page shown in a web view, and
                        // ImageHeight and ImageWidth are left untouched.
                        var htmlSource = new HtmlWebViewSource();
                        htmlSource.Html = @"<!DOCTYPE html><html><head><style>html, body {height: 100 %;margin: 0;padding: 0;}img {padding: 0;display: block;margin: 0 auto;max - height: 100 %;max - width: 100 %;</style></head><body><body><img src='data:" + fileData.datatype + ";base64, " + fileData.data + "' style='width: 100%; height: 100%;'/></body></html>";
                        this.webviewReport = htmlSource;
                        this.IsImage = true;
                        this.IsPdf = false;
                        this.IsNoFile = false;
                        this.IsWebPage = false;
                        this.IsSchoolCal = true;
                    }
                    else if (fileData.datatype == DataType.Web.ToString())
                    {
                        this.WebSourceURL = urlString;
                        this.IsPdf = false;
                        this.IsImage = false;
                        this.IsNoFile = false;
                        this.IsWebPage = true;
                        this.IsSchoolCal = true;
                    }
                    else
                    {
                        // Any other datatype, including a missing one after deserialization, falls
                        // here.
                        this.IsPdf = false;
                        this.IsImage = false;
                        this.IsNoFile = true;
                        this.IsWebPage = false;
                        this.IsSchoolCal = false;
                    }
                }
                else
                {
                    // A null record means GetFileData caught an exception, for example from a
                    // malformed URL or a failed request.
                    this.IsWebPage = false;
                    this.IsPdf = false;
                    this.IsImage = false;
                    this.IsNoFile = true;
                    this.IsSchoolCal = false;
                }
            }
            catch (Exception)
            {
                // Reached when the code above throws, for example when Convert.FromBase64String
                // rejects malformed base64 with a FormatException.
                this.IsWebPage = false;
                this.IsPdf = false;
                this.IsImage = false;
                this.IsNoFile = true;
                this.IsSchoolCal = false;
            }

        }

        /// <summary>
        /// A new HttpClient is created on each call. The Uri constructor throws on a malformed
        /// string; that exception is caught below, and null is returned.
        /// </summary>
        private async Task<ImageDataResponseModel> GetFileData(string file_url)
        {
            try
            {
                HttpClient client = new HttpClient();
                Uri uri = new Uri(file_url);
                HttpResponseMessage response = await client.GetAsync(uri);
                // The body is read before the status is checked, so error pages are read too and
                // then classified by their text.
                string content = response.Content.ReadAsStringAsync().Result;
                // Deserialization happens only for a 200 response whose body GetDataType does not
                // classify as Web. Any other status, or an HTML body, produces the marker record
                // below.
                if (response?.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK && GetDataType(content) != DataType.Web)
                {
                    return JsonConvert.DeserializeObject<ImageDataResponseModel>(content);
                }
                else
                {
                    // LoadData ignores data here and uses its own urlString, so data only mirrors
                    // the URL.
                    return new ImageDataResponseModel { datatype = DataType.Web.ToString(), data = file_url };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// These are ordered, case-sensitive substring checks, and the first match wins. For
        /// example, a body with "&lt;html" is Web even if it also mentions "application/pdf". A
        /// body such as {"datatype":"image/png",...} has no "&lt;html" and no "application/pdf" but
        /// contains "image/", so it is Image. Text matching none of the checks defaults to Web, so
        /// only bodies mentioning a PDF or image type get deserialized.
        /// </summary>
        private DataType GetDataType(string content)
        {
            if (content.Contains("<html"))
            {
                return DataType.Web;
            }
            else if (content.Contains("application/pdf"))
            {
                return DataType.PDF;
            }
            else if (content.Contains("image/"))
            {
                return DataType.Image;
            }
            else
            {
                return DataType.Web;
            }
        }
        #endregion
    }
}
