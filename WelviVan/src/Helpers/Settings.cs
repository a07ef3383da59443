/*
 * Persists app state in the platform settings store reached through CrossSettings.Current: device
 * IDs, server and directory hosts, school details, login data, biometric flags and timestamps.
 * Every public property follows one pattern. A key constant names the stored entry, the getter
 * returns the stored value or a default when the key is absent, and the setter writes the value
 * back under the same key. Defaults come from private static fields or literals that this class
 * never writes, so they only apply until the first set. UserCredentials also stores its object,
 * but as JSON text.
 */
using WelviVan.Models;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;

namespace WelviVan.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Resolved on each access rather than cached, so every getter and setter goes to whatever
        /// store CrossSettings.Current holds at that moment.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants


        /// <summary>
        /// Key strings are what identify stored entries, so renaming one makes previously saved
        /// values unreachable and the getter falls back to its default.
        /// </summary>
        const string IsLogginOutKey = "IsLogginOut_Key";


        private static string isLogginOutToken = string.Empty;

        #region User and Device
        /// <summary>
        /// true = we're in the Logout process; false = Regular login
        /// </summary> 

        public static string IsLogginOutToken
        {
            // Stored as a string, not a bool, so any true/false meaning depends on the text
            // callers write; before the first set the getter yields isLogginOutToken.
            get { return AppSettings.GetValueOrDefault(IsLogginOutKey, isLogginOutToken); }
            set { AppSettings.AddOrUpdateValue(IsLogginOutKey, value); }
        } 
        #endregion

        #region Server Config
        /// <summary>
        /// Kept under a separate key from deviceIDTokenKey, so the original and current device IDs
        /// are stored independently and can differ once either is set.
        /// </summary>
        const string origDeviceIDTokenKey = "OrigDeviceIDToken_Key";

        private static string origDeviceIDToken = string.Empty;

        #region User and Device
        public static string OrigDeviceIDToken
        {
            get { return AppSettings.GetValueOrDefault(origDeviceIDTokenKey, origDeviceIDToken); }
            set { AppSettings.AddOrUpdateValue(origDeviceIDTokenKey, value); }
        }
        #endregion

        const string deviceIDTokenKey = "DeviceIDToken_Key";

        private static string deviceIDToken = string.Empty;

        #region User and Device
        public static string DeviceIDToken
        {
            get { return AppSettings.GetValueOrDefault(deviceIDTokenKey, deviceIDToken); }
            set { AppSettings.AddOrUpdateValue(deviceIDTokenKey, value); }
        }
        #endregion

        const string SiteUrlKey = "SiteUrl_Key";

        /// <summary>
        /// Private default fields like this one are read only by their getter, so changing an
        /// initializer changes what an unset key returns but never overwrites a stored value.
        /// </summary>
        private static string siteUrlToken = string.Empty;

        #region User and Device
        public static string SiteUrlToken
        {
            get { return AppSettings.GetValueOrDefault(SiteUrlKey, siteUrlToken); }
            set { AppSettings.AddOrUpdateValue(SiteUrlKey, value); }
        }
        #endregion

        const string DirectoryUrlKey = "DirectoryUrl_Key";

        /// <summary>
        /// Host of the district directory that turns a school PIN into the site's host; a bare
        /// host like SiteUrlToken.
        /// </summary>
        private static string directoryUrlToken = string.Empty;

        public static string DirectoryUrlToken
        {
            get { return AppSettings.GetValueOrDefault(DirectoryUrlKey, directoryUrlToken); }
            set { AppSettings.AddOrUpdateValue(DirectoryUrlKey, value); }
        }

        const string PaymentGatewayUrlKey = "PaymentGatewayUrl_Key";

        /// <summary>
        /// Full URL of the payment gateway's token call.
        /// </summary>
        private static string paymentGatewayUrlToken = "https://api.paymentspring.com/api/v1/tokens/jsonp";

        /// <summary>
        /// The full gateway URL is the default here, so unlike the host settings this one works
        /// before anything is stored; setting it replaces that default for every later read.
        /// </summary>
        public static string PaymentGatewayUrlToken
        {
            get { return AppSettings.GetValueOrDefault(PaymentGatewayUrlKey, paymentGatewayUrlToken); }
            set { AppSettings.AddOrUpdateValue(PaymentGatewayUrlKey, value); }
        }

        const string ClientNumberKey = "ClientNumber_Key";

        private static string clientNumberToken = string.Empty;

        #region Dist Config  
        public static string ClientNumberToken
        {
            get { return AppSettings.GetValueOrDefault(ClientNumberKey, clientNumberToken); }
            set { AppSettings.AddOrUpdateValue(ClientNumberKey, value); }
        }
        #endregion

        const string SchoolNameKey = "SchoolName_Key";

        private static string schoolNameToken = string.Empty;

        public static string SchoolNameToken
        {
            get { return AppSettings.GetValueOrDefault(SchoolNameKey, schoolNameToken); }
            set { AppSettings.AddOrUpdateValue(SchoolNameKey, value); }
        }

        const string SchoolAddressKey = "SchoolAddress_Key";

        private static string schoolAddressToken = string.Empty;

        public static string SchoolAddressToken
        {
            get { return AppSettings.GetValueOrDefault(SchoolAddressKey, schoolAddressToken); }
            set { AppSettings.AddOrUpdateValue(SchoolAddressKey, value); }
        }

        const string SchoolCSZKey = "SchoolCSZ_Key";

        private static string schoolCSZToken = string.Empty;

        public static string SchoolCSZToken
        {
            get { return AppSettings.GetValueOrDefault(SchoolCSZKey, schoolCSZToken); }
            set { AppSettings.AddOrUpdateValue(SchoolCSZKey, value); }
        }

        /// <summary>
        /// Unlike most keys in this class, this one has no _Key suffix; its text must stay exactly
        /// as is to keep reading values already saved under it.
        /// </summary>
        const string ReplyToKey = "ReplyToAddress";

        private static string replyToToken = string.Empty;

        public static string ReplyToToken
        {
            get { return AppSettings.GetValueOrDefault(ReplyToKey, replyToToken); }
            set { AppSettings.AddOrUpdateValue(ReplyToKey, value); }
        }
        #endregion

        #region Settings Key
        const string RememberMeKey = "RememberMeKey_Key";
        /// <summary>
        /// Public, unlike the other key constants, so code outside this class can address the
        /// stored user name entry by its key directly.
        /// </summary>
        public const string UserNameKey = "username_key";
        const string AuthLoginKey = "Auth_Key";

        #endregion

        #region Settings Variables

        private static bool rememberMeToken = false;
        private static string userNameToken = string.Empty;
        private static string authLoginKeyToken = string.Empty;

        #endregion

        #region Login/Authorization Variables
        /// <summary>
        /// Uses the bool overloads of the settings store, so the entry is saved as a boolean rather
        /// than as text.
        /// </summary>
        public static bool RememberMeToken
        {
            get { return AppSettings.GetValueOrDefault(RememberMeKey, rememberMeToken); }
            set { AppSettings.AddOrUpdateValue(RememberMeKey, value); }
        }

        public static string UserNameToken
        {
            get { return AppSettings.GetValueOrDefault(UserNameKey, userNameToken); }
            set { AppSettings.AddOrUpdateValue(UserNameKey, value); }
        }

        public static string AuthLoginKeyToken
        {
            get { return AppSettings.GetValueOrDefault(AuthLoginKey, authLoginKeyToken); }
            set { AppSettings.AddOrUpdateValue(AuthLoginKey, value); }
        }
        #endregion

        const string LastReadClassNews_Key = "LastReadClassNews_Key";
        private static DateTime LastReadClassNewsToken = new DateTime(1900, 1, 1);
        /// <summary>
        /// Returns the DateTime in LastReadClassNewsToken until a value is saved, giving callers a
        /// fixed early default to compare news timestamps against.
        /// </summary>
        public static DateTime LastReadClassNewsDateToken
        {
            get { return AppSettings.GetValueOrDefault(LastReadClassNews_Key, LastReadClassNewsToken); }
            set { AppSettings.AddOrUpdateValue(LastReadClassNews_Key, value); }
        }

        const string LastStudentKey = "LastStudentKey";

        private static int lastStudentKeyToken = 0;

        /// <summary>
        /// Holds the last Student selected
        /// </summary>
        public static int LastStudentIndexToken
        {
            // Before any student is chosen the getter returns 0, the same value as a saved 0, so a
            // caller cannot tell an unset entry from one set to 0.
            get { return AppSettings.GetValueOrDefault(LastStudentKey, lastStudentKeyToken); }
            set { AppSettings.AddOrUpdateValue(LastStudentKey, value); }
        }

        #region Timestamp Dates
        const string RecentPushKey = "RecentPushKey";

        private static string recentPushToken = string.Empty;
        public static string RecentPushToken
        {
            get { return AppSettings.GetValueOrDefault(RecentPushKey, recentPushToken); }
            set { AppSettings.AddOrUpdateValue(RecentPushKey, value); }
        }

        #endregion
        //School Pin for Biometrics

        #region School Pin
        const string SchoolPinKey = "SchoolPinKey";
        private static string _schoolPinkey = string.Empty;
        public static string SchoolPinToken
        {
            get { return AppSettings.GetValueOrDefault(SchoolPinKey, _schoolPinkey); }
            set { AppSettings.AddOrUpdateValue(SchoolPinKey, value); }
        }

        const string IsEnrolledInBioMetricsKey = "IsEnrolledInBioMetricsKey";
        /// <summary>
        /// The biometric flags pass false as a literal default rather than through a field, so an
        /// unset key reads as false.
        /// </summary>
        public static bool IsEnrolledInBiometrics
        {
            get { return AppSettings.GetValueOrDefault(IsEnrolledInBioMetricsKey, false); }
            set { AppSettings.AddOrUpdateValue(IsEnrolledInBioMetricsKey, value); }
        }

        const string ShouldShowBioMetricPromptKey = "ShouldShowBioMetricPromptKey";
        public static bool ShouldShowBioMetricPrompt
        {
            get { return AppSettings.GetValueOrDefault(ShouldShowBioMetricPromptKey, false); }
            set { AppSettings.AddOrUpdateValue(ShouldShowBioMetricPromptKey, value); }
        }

        const string UserCredentialsKey = "UserCredentialsKey";
        public static UserCredentials UserCredentials
        {
            // Reads the stored JSON text, with an empty string as the default when nothing was
            // saved, and parses it with Json.NET into a UserCredentials object.
            get { return JsonConvert.DeserializeObject<UserCredentials>(AppSettings.GetValueOrDefault(UserCredentialsKey, string.Empty)); }
            // Writes the text from value.ToJson(); the getter parses that same text back, so both
            // sides must agree on the JSON field names.
            set { AppSettings.AddOrUpdateValue(UserCredentialsKey, value.ToJson()); }
        }

        const string BiometricsPromptKey = "BiometricsPromptKey";
        public static bool BiometricsPrompt
        {
            get { return AppSettings.GetValueOrDefault(BiometricsPromptKey, false); }
            set { AppSettings.AddOrUpdateValue(BiometricsPromptKey, value); }
        }
        #endregion


        #region General Settings
        /// <summary>
        /// Public so other code can refer to the raw key for the general settings entry.
        /// </summary>
        public const string SettingsKey = "settings_key";
        /// <summary>
        /// Declared static readonly rather than const but used the same way: it is the value
        /// GeneralSettings returns until something is stored under SettingsKey.
        /// </summary>
        static readonly string SettingsDefault = string.Empty;

        public static string GeneralSettings
        {
            get { return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault); }
            set { AppSettings.AddOrUpdateValue(SettingsKey, value); }
        }
        #endregion
        #endregion
    }
}
