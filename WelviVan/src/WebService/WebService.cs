/*
 * Posts form-encoded requests over HTTPS to a fixed service path on a site host and turns the JSON
 * reply into a typed result. It also interprets the status strings that service returns. GetJSON
 * builds the base address from the prefix, the host and the path, adds the saved login key when
 * asked, and returns default(T) whenever it skips the call or the call fails. CheckStatus maps
 * status text to true or false. For a logged-out status it shows an alert and swaps the main page
 * for the login page, using a saved flag so that repeated calls do not stack alerts.
 */
using WelviVan.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.WebService
{
    public static class WebService
    {

        private static string https = "https://";
        /// <summary>
        /// This path ends in a slash, so the web method name given to GetJSON resolves beneath it;
        /// for example, host plus this path plus the method name.
        /// </summary>
        private static string serviceAddress = "/ZENRETIX/ZENRETIXMobileParentService.asmx/";



        /// <summary>
        /// Returns null without sending anything when the site address or (with useAuth) the login
        /// key is empty, and also on any failure, so callers must check for null. siteUrl, when
        /// given, replaces the saved site address; useAuth false sends no login key.
        /// </summary>
        public static async Task<T> GetJSON<T>(string webmethod, List<KeyValuePair<string, string>> postData, string siteUrl = null, bool useAuth = true)
        {
            T responseData = default;
            using (var client = new HttpClient())
            {
                var SITE_URL = siteUrl ?? Settings.SiteUrlToken.ToString();
                if (!string.IsNullOrEmpty(SITE_URL))
                {
                    String URL = https + SITE_URL + serviceAddress;
                    // The site check repeats the outer one; the added condition is that an
                    // authenticated call needs a non-empty saved login key, while useAuth false
                    // skips that need.
                    if (!string.IsNullOrEmpty(SITE_URL) && (!useAuth || !string.IsNullOrEmpty(Settings.AuthLoginKeyToken)))
                    {
                        String authKey = Settings.AuthLoginKeyToken;

                        client.BaseAddress = new Uri(URL);
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        // The scheme is the literal word Authorization with the raw key as its
                        // parameter, so the header reads "Authorization: Authorization <key>".
                        if (useAuth)
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Authorization", authKey);

                        var content = new FormUrlEncodedContent(postData);
                        // 30000 ms is a 30-second limit; a timeout throws and ends in the catch
                        // below, leaving the result at default.
                        client.Timeout = TimeSpan.FromMilliseconds(30000);
                        try
                        {
                            // Called with no format arguments, the method name passes through
                            // unchanged and is posted relative to the base address.
                            String requestSource = string.Format(webmethod);
                            HttpResponseMessage response = await client.PostAsync(requestSource, content);

                            // A non-success status throws here, so an HTTP error takes the same
                            // alert path as a network failure or a bad JSON reply.
                            response.EnsureSuccessStatusCode();

                            var result = response.Content.ReadAsStringAsync().Result;

                            responseData = JsonConvert.DeserializeObject<T>(result);
                        }
                        catch (Exception ex)
                        {
                            // The alert is sent to the UI thread because this code may resume on
                            // another thread; it is not awaited, so the method returns without
                            // waiting for the user.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage.DisplayAlert("Alert", "There was a problem connecting to the server. Please try again.", "OK");
                            });
                            System.Console.WriteLine(ex);
                        }
                    }
                }
            }
            return responseData;
        }

        /// <summary>
        /// Any text other than the three recognised values counts as success, so only LoggedOut and
        /// Error return false.
        /// </summary>
        public static bool CheckStatus(string StatusCode)
        {
            bool status = false;
            if (StatusCode.Equals("OK"))
            {
                status = true;
            }
            else if (StatusCode.Equals("LoggedOut"))
            {

                status = false;
                // False is returned at once, while the alert and the page switch run later on the
                // UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (string.IsNullOrEmpty(Settings.IsLogginOutToken))
                    {
                        // The flag is set before the alert is awaited, so a second LoggedOut that
                        // arrives while the first alert is open finds it set and does nothing;
                        // nothing here clears it.
                        Settings.IsLogginOutToken = "True";
                        await Application.Current.MainPage.DisplayAlert("Alert", "Your session has timed out. Please log in again.", "OK");
                        Application.Current.MainPage = new NavigationPage(new Views.MainApp.Login.UserLoginPage());
                    }

                });

            }
            else if (StatusCode.Equals("Error"))
            {

                status = false;

            }
            else
            {
                status = true;
            }

            return status;
        }


    }
}
