/*
 * Binding converter that turns a bound string into a boolean and returns itself when used as a
 * markup extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Helpers
{
    public class DataVisibilityConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type type, object parameter, CultureInfo culture)
        {
            // Null or empty gives false; a value that is not a string makes the cast throw.
            return (!string.IsNullOrEmpty((string)value));
        }

        public object ConvertBack(object value, Type type, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
