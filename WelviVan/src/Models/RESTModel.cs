using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WelviVan.Helpers;
using WelviVan.ViewModels.SchoolInformation;
using Xamarin.Forms;

[assembly: Dependency(typeof(WelviVan.Models.RESTModel))]

namespace WelviVan.Models
{
    /// <summary>
    /// The app's web client, fetched through DependencyService. Service calls go through
    /// WebService.WebService; only the payment gateway and the file downloads are plain requests.
    /// </summary>
    public class RESTModel
    {
        public Task<T> GetJSON<T>(string webMethod, List<KeyValuePair<string, string>> postData)
        {
            return WebService.WebService.GetJSON<T>(webMethod, postData);
        }

        /// <summary>
        /// Calls made before login, without the key; host replaces the site's (the district
        /// directory).
        /// </summary>
        public Task<T> GetJSON_No_Auth<T>(string webMethod, List<KeyValuePair<string, string>> postData, string host = null)
        {
            return WebService.WebService.GetJSON<T>(webMethod, postData, host, false);
        }

        public Task<T> GetJSONLunchMenu<T>(string webMethod)
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("famRefNum", App.pFamRefNum));
            return GetJSON<T>(webMethod, postData);
        }

        public bool CheckStatus(string statusCode)
        {
            return WebService.WebService.CheckStatus(statusCode);
        }

        /// <summary>
        /// Logs the family in; on success the key is kept for every later call and the children
        /// are kept in App.pStudentsOfParent.
        /// </summary>
        public async Task<LoginReturn> GetAccessToken(string userName, string password)
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("userName", userName));
            postData.Add(new KeyValuePair<string, string>("password", password));

            LoginReturn loginReturn = await GetJSON_No_Auth<LoginReturn>("FamilyLogin", postData);
            if (loginReturn.loggedIn != 0)
            {
                Settings.AuthLoginKeyToken = loginReturn.AuthKey;
                Settings.IsLogginOutToken = string.Empty;
                App.pStudentsOfParent = loginReturn.dt_StudentsOfParent;
            }
            return loginReturn;
        }

        public async Task UpdateDeviceToken()
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("famRefNum", App.pFamRefNum));
            postData.Add(new KeyValuePair<string, string>("deviceToken", App.DeviceToken));
            postData.Add(new KeyValuePair<string, string>("oldDeviceToken", App.OldDeviceToken));
            await GetJSON<TokenUpdate>("UpdateDeviceToken", postData);
        }

        /// <summary>
        /// Up to date when the service's MobileVersion equals App.Mobile_API_Ver.
        /// </summary>
        public async Task<ReturnVersionData> CheckVersion()
        {
            ReturnVersion version = await GetJSON<ReturnVersion>("ReturnVersion", new List<KeyValuePair<string, string>>());
            return new ReturnVersionData
            {
                isUptodate = Convert.ToDouble(version.MobileVersion) == App.Mobile_API_Ver,
                Message = "Please update the app to version " + version.MobileVersion + "."
            };
        }

        /// <summary>
        /// Posts the values as a form to an outside URL (the payment gateway) and reads the JSON
        /// reply, error replies included.
        /// </summary>
        public async Task<T> SendJSON<T>(string url, Dictionary<string, string> values)
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(values));
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }

        public Task<ImageDataResponseModel> GetFileDoc(string url)
        {
            return new SchoolInformationViewModel().GetFileDoc(url);
        }

        public async Task<byte[]> GetFileAsync(string url)
        {
            return Convert.FromBase64String((await GetFileDoc(url)).data);
        }
    }
}
