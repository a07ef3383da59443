/*
 * Backs one school's information entry. The constructor that takes a page and a record stores the
 * building record, and LoadSchoolInformationCommand copies its address, name, website and phone
 * into bindable properties and then downloads its photo. GetFileDoc fetches the photo as JSON
 * holding base64 data and a MIME type; the data is decoded and exposed as SchoolImage. IsSelected
 * drives the highlight colours and re-raises the dependent property notifications. Three more
 * commands pass a website, a phone number or a URL-encoded address to App.PhoneFeatureService.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Web;

namespace WelviVan.ViewModels.SchoolInformation
{
    public class SchoolInformationViewModel : BaseViewModel
    {

        /// <summary>
        /// Set only by the constructor that takes a page. The parameterless constructor leaves it
        /// null, and LoadSchoolInformationCommand needs it to be non-null.
        /// </summary>
        public readonly BuildingDataCommon Model;

        public SchoolInformationViewModel()
        {

        }

        public SchoolInformationViewModel(Page page,BuildingDataCommon data = null) : base(page)
        {
            Model = data;
        }

        bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // Raising notifications for the name, the image and both colours makes bindings
                // re-read them each time selection changes.
                OnPropertyChanged(nameof(SchoolName));
                OnPropertyChanged(nameof(SchoolImage));
                OnPropertyChanged(nameof(IsSelectedTextColor));
                OnPropertyChanged(nameof(IsSelectedBoxColor));

            }
        }

    

       /// <summary>
       /// Both colours are computed from IsSelected on every read, so the view sees a change only
       /// through the notifications the IsSelected setter raises.
       /// </summary>
       public Color IsSelectedTextColor => (IsSelected)?Styles.ZENRETIX_Yellow: Color.White;

        public Color IsSelectedBoxColor => (IsSelected) ? Styles.ZENRETIX_Yellow : Color.Transparent;

        public ImageSource _SchoolImage;
        public ImageSource SchoolImage
        {
            get { return _SchoolImage; }
            set
            {
                _SchoolImage = value;
                OnPropertyChanged(nameof(SchoolImage));
            }
        }

        string _Address;
        public string Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        string _Phone;
        public string Phone
        {
            get { return _Phone; }
            set
            {
                _Phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        string _Website;
        public string Website
        {
            get { return _Website; }
            set
            {
                _Website = value;
                OnPropertyChanged(nameof(Website));
            }
        }



        Command _loadSchoolInformationCommand;
        public ICommand LoadSchoolInformationCommand =>
            _loadSchoolInformationCommand ?? (_loadSchoolInformationCommand = new Command(async () =>
            {

                var Building = Model;

                // For example, Address "1 Main St", City "Springfield", State "IL" and Zip "62701"
                // give "1 Main St" on one line and "Springfield, IL 62701" on the next.
                Address = Building.Address + Environment.NewLine + Building.City + ", " + Building.State + " " + Building.Zip;
                SchoolName = Building.SchoolName;
                Website = Building.WebSite;
                Phone = Building.Phone;

                // An empty ID or "0" means no photo, and SchoolImage keeps whatever value it had.
                if (!String.IsNullOrEmpty(Building.PhotoFileID) && !Building.PhotoFileID.Equals("0"))
                {

                    string image = $"https://{Settings.SiteUrlToken.ToString()}/ZENRETIX/mobileFiles/{Building.PhotoFileID}";

                    try
                    {
                        var responseModel = await GetFileDoc(image);
                        if (responseModel != null)
                        {
                            // The file arrives as base64 text in data; text that is not valid
                            // base64 throws, and the catch below leaves SchoolImage unchanged.
                            Byte[] bytes = Convert.FromBase64String(responseModel.data);

                            if (responseModel.datatype == "image/png")
                            {
                                int endIndex = -1;
                                for (int i = bytes.Length - 1; i >= 0; i--)
                                {
                                    if (bytes[i] != 0)
                                    {
                                        endIndex = i;
                                        break;
                                    }
                                }
                                var result = new byte[endIndex + 1];
                                Array.Copy(bytes, result, endIndex + 1);
                                // The stream factory creates a fresh MemoryStream over the decoded
                                // bytes each time the image source is opened.
                                SchoolImage = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
                            }
                            else
                            {                               
                               
                                SchoolImage = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
                                
                            }

                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }


            }));


        /// <summary>
        /// Sends a GET request to file_url and deserializes the body as an ImageDataResponseModel
        /// only on HTTP 200. Any other status, or any exception (an invalid URI, a network failure
        /// or malformed JSON), gives null. The body is read for every response before the status is
        /// checked.
        /// </summary>
        public async Task<ImageDataResponseModel> GetFileDoc(string file_url)
        {
            try
            {
                // A new HttpClient is created on each call.
                HttpClient client = new HttpClient();
                Uri uri = new Uri(file_url);
                var Getinfo = await client.GetAsync(uri);
                var content = Getinfo.Content.ReadAsStringAsync().Result;
                if (Getinfo != null && Getinfo.Content != null && Getinfo.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var responseModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ImageDataResponseModel>(content);
                    return responseModel;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        Command _launchWebsiteCommand;
        public ICommand LaunchWebSite
        {
            get
            {
                return _launchWebsiteCommand ?? (_launchWebsiteCommand = new Command<string>((x) =>
                {
                    // The command's string parameter is passed to Browse unchanged.
                    App.PhoneFeatureService.Browse(x);

                }));
            }
        }

        Command _callPhoneCommand;
        public ICommand CallNumber
        {
            get
            {
                return _callPhoneCommand ?? (_callPhoneCommand = new Command<string>((x) =>
                {
                    // The command's string parameter is passed to Call unchanged.
                    App.PhoneFeatureService.Call(x);

                }));
            }
        }

        Command _launchMapCommand;
        public ICommand LaunchMap
        {
            get
            {
                return _launchMapCommand ?? (_launchMapCommand = new Command<string>((x) =>
                {
                    // The address is URL-encoded before it is handed to the map service; for
                    // example "A & B" becomes "A+%26+B".
                    string address = HttpUtility.UrlEncode(x);
                    App.PhoneFeatureService.OpenMap(address);

                }));
            }
        }

    }   
    
}
