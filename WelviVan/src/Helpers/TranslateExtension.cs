/*
 * Lets XAML use a resource key as Text and get the localized string, looked up in the culture
 * named by App.LanguagePreference or in "en" when that is null.
 */
using WelviVan.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            CultureInfo ci = new System.Globalization.CultureInfo("en");
            if (Text == null) { return null; }

            if (App.LanguagePreference != null)
            {
                ci = new System.Globalization.CultureInfo(App.LanguagePreference);
            }

            return AppResources.ResourceManager.GetString(Text, ci);
        }
    }
}
