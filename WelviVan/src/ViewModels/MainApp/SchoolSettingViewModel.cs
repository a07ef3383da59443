/*
 * Verifies a four-digit school PIN with two lookups and stores the school's details. The
 * constructor splits a saved PIN into the four bindable digit properties. VerifyCommand joins the
 * digits and asks the directory URL in Settings for the matching site. It then asks that site for
 * the school's name, address and client number. Settings are written and the main page becomes the
 * login page only after both lookups succeed. OpenPinCommand opens a help popup.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Views.MainApp.Login;
using Xamarin.Forms;

namespace WelviVan.ViewModels.MainApp
{
    /// <summary>
    /// The school PIN screen: the district directory turns the four digits into the school's
    /// site, which is saved before the login page opens.
    /// </summary>
    public class SchoolSettingViewModel : BaseViewModel
    {
        /// <summary>
        /// A saved PIN fills the four boxes, so the page's automatic Verify checks it again.
        /// </summary>
        public SchoolSettingViewModel(Page page) : base(page)
        {
            // Only a saved PIN of exactly four characters is split. With any other length all four
            // boxes stay null, so Verify stops at its alert.
            string pin = Settings.SchoolPinToken;
            if (pin.Length == 4)
            {
                // A saved "4821" gives the boxes "4", "8", "2" and "1".
                FirstNum = pin.Substring(0, 1);
                SecondNum = pin.Substring(1, 1);
                ThirdNum = pin.Substring(2, 1);
                FourthNum = pin.Substring(3, 1);
            }
        }

        string _FirstNum;
        public string FirstNum
        {
            get { return _FirstNum; }
            set
            {
                _FirstNum = value;
                // Raised on every set, even when the value has not changed.
                OnPropertyChanged(nameof(FirstNum));
            }
        }

        string _SecondNum;
        public string SecondNum
        {
            get { return _SecondNum; }
            set
            {
                _SecondNum = value;
                OnPropertyChanged(nameof(SecondNum));
            }
        }

        string _ThirdNum;
        public string ThirdNum
        {
            get { return _ThirdNum; }
            set
            {
                _ThirdNum = value;
                OnPropertyChanged(nameof(ThirdNum));
            }
        }

        string _FourthNum;
        public string FourthNum
        {
            get { return _FourthNum; }
            set
            {
                _FourthNum = value;
                OnPropertyChanged(nameof(FourthNum));
            }
        }

        Command _verifyCommand;
        public Command VerifyCommand
        {
            get
            {
                // Created on first access and then reused. Execute starts the async lambda and
                // returns before the lookups finish.
                return _verifyCommand ?? (_verifyCommand = new Command(async () => await ExecuteVerifyCommand()));
            }
        }

        /// <summary>
        /// A missing digit or a PIN the directory does not know shows an alert and stays; a
        /// failed connection has already shown its own alert.
        /// </summary>
        async Task ExecuteVerifyCommand()
        {
            // A null or empty box stops here, before any request is sent.
            if (string.IsNullOrEmpty(FirstNum) || string.IsNullOrEmpty(SecondNum) || string.IsNullOrEmpty(ThirdNum) || string.IsNullOrEmpty(FourthNum))
            {
                await Page.DisplayAlert("Alert", "Please enter the 4 digit school PIN code.", "OK");
                return;
            }
            // Boxes "1", "2", "3" and "4" give "1234". The same siteCode pair is sent in both
            // requests.
            string pin = FirstNum + SecondNum + ThirdNum + FourthNum;
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("siteCode", pin));

            RESTModel rest = DependencyService.Get<RESTModel>();
            ReturnSiteCodeData siteCodeData = await rest.GetJSON_No_Auth<ReturnSiteCodeData>("ReturnSiteCodeData", postData, Settings.DirectoryUrlToken);
            if (siteCodeData == null)
                return;
            // Any status other than "OK" counts as not found, and so does an "OK" reply with no
            // rows.
            if (siteCodeData.statusCode != "OK" || siteCodeData.dt_Data.Length == 0)
            {
                await Page.DisplayAlert("Alert", "The school PIN code was not found. Please check it and try again.", "OK");
                return;
            }

            // Only the first matching row is used, and its ClientURL receives the second request.
            string siteUrl = siteCodeData.dt_Data[0].ClientURL;
            ReturnSiteData siteData = await rest.GetJSON_No_Auth<ReturnSiteData>("ReturnSiteData", postData, siteUrl);
            if (siteData == null)
                return;

            // Nothing is saved until both requests have succeeded, so a failed lookup keeps the
            // previously saved school.
            Settings.SiteUrlToken = siteUrl;
            Settings.SchoolPinToken = pin;
            Settings.SchoolNameToken = siteData.lic_Name;
            Settings.SchoolAddressToken = siteData.lic_Address;
            Settings.SchoolCSZToken = siteData.lic_CSZ;
            Settings.ClientNumberToken = siteData.lic_ClientNum.ToString();

            // Replacing MainPage rather than pushing a page leaves no navigation stack that leads
            // back to the PIN screen.
            Application.Current.MainPage = new UserLoginPage();
        }

        Command _openPinCommand;
        public Command OpenPinCommand
        {
            get
            {
                // Built once, like VerifyCommand. Each execution pushes a new help popup.
                return _openPinCommand ?? (_openPinCommand = new Command(async () => await PopupNavigation.Instance.PushAsync(new PinHelpPopupPage())));
            }
        }
    }
}
