/*
 * Wraps a BuildingDataCommon record as a bindable list item. It exposes the school name, a
 * selection flag with the colors and icon derived from it, and a photo that is fetched in the
 * background. The constructor that takes a record starts the photo request and returns at once.
 * The decoded image arrives later and is published through ImageSource's change notification.
 * ImageDataResponseModel carries that response: a type string and a Base64 payload.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using WelviVan;

namespace WelviVan.Models
{
    public class SchoolItemModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        ImageSource _imageSource;
        /// <summary>
        /// Each assignment raises PropertyChanged, which is how a photo that finishes decoding
        /// after construction reaches bound views.
        /// </summary>
        public ImageSource ImageSource
        {
            get => _imageSource;
            set
            {
                _imageSource = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageSource)));
            }
        }

        /// <summary>
        /// Stays null when the parameterless constructor is used, so SchoolName and the photo fetch
        /// would then throw a NullReferenceException.
        /// </summary>
        public readonly BuildingDataCommon Model;

        /// <summary>
        /// Leaves Model null and starts no photo request.
        /// </summary>
        public SchoolItemModel() { }

        public SchoolItemModel(BuildingDataCommon buildingDataCommon)
        {
            Model = buildingDataCommon;
            GetImageSource();
        }

        bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Four other getters depend on IsSelected, so one change raises five notifications
                // and bound views refresh the colors and icon together.
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedStateImageSource)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundColor)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectionIndicatorColor)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextColor)));
            }
        }

        public string SchoolName
        {
            get => Model.SchoolName;
        }

        public Color SelectionIndicatorColor
        {
            get
            {
                // Resources are looked up by key on every read; an absent key, or a value that is
                // not a Color, makes the lookup or cast throw.
                return (!IsSelected) ? (Color)Application.Current.Resources["SeparatorColor"] : (Color)Application.Current.Resources["TextColor"];
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return (!IsSelected) ? (Color)Application.Current.Resources["BackgroundGray"] : (Color)Application.Current.Resources["orange"];
            }
        }

        public ImageSource SelectedStateImageSource
        {
            get
            {
                return (!IsSelected) ? ImageSource.FromFile("doneicon.png") : ImageSource.FromFile("doneicon.png");
            }
        }

        public Color TextColor
        {
            get
            {
                return (!IsSelected) ? (Color)Application.Current.Resources["DisabledTextColor"] : (Color)Application.Current.Resources["TextColor"];
            }
        }

        #region Private Methods

        /// <summary>
        /// Does nothing when PhotoFileID is null, empty or "0". Otherwise it builds a request
        /// address from the site token and the ID and asks the RESTModel service for the file.
        /// </summary>
        private void GetImageSource()
        {
            if (!string.IsNullOrEmpty(Model.PhotoFileID) && !Model.PhotoFileID.Equals("0"))
            {
                var adjustedUrl = "https://" + WelviVan.Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + Model.PhotoFileID;
                try
                {
                    // The returned task is not awaited. The catch covers only exceptions raised
                    // while getting the service or starting the call; the continuation runs later,
                    // outside it.
                    DependencyService.Get<RESTModel>().GetFileDoc(adjustedUrl).ContinueWith(r =>
                    {
                        ImageDataResponseModel result = r.Result;
                        if (result != null)
                        {
                            var fileStr = result.data;
                            // Throws FormatException if the payload is not valid Base64, and
                            // ArgumentNullException if it is null.
                            var bytes = Convert.FromBase64String(fileStr);
                            if (result.datatype == "image/png")
                            {
                                // Scans back to the last non-zero byte. For example, bytes
                                // 7,8,9,0,0 give lastIndex 2 and a 3-byte copy, and all zeros give
                                // -1 and an empty copy.
                                int lastIndex = -1;
                                for (int i = bytes.Length - 1; i >= 0; i--)
                                {
                                    if (bytes[i] != 0)
                                    { lastIndex = i; break; }
                                }
                                var trimmedArray = new byte[lastIndex + 1];
                                Array.Copy(bytes, trimmedArray, lastIndex + 1);

                                // The factory opens a new MemoryStream over the decoded bytes each
                                // time the image is loaded.
                                ImageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));

                            }
                            else
                                ImageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
                        }
                    });
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Only datatype, which is compared with "image/png", and data, which is Base64-decoded, are
    /// read above.
    /// </summary>
    public class ImageDataResponseModel
    {
        public string status { get; set; }
        public string datatype { get; set; }
        public string data { get; set; }
    }
}
