/*
 * Maps a bound boolean to one of two settable objects, TrueValue or FalseValue; as a markup
 * extension it returns itself, so it can be declared inline in XAML with both values set.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Helpers
{
    public class BooleanValueConverter : IValueConverter, IMarkupExtension
    {
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }

        public object Convert(object value, Type type, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when the bound value is null or not a boolean.
            if (!(bool)value)
                return FalseValue;
            else
                return TrueValue;
        }

        public object ConvertBack(object value, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
