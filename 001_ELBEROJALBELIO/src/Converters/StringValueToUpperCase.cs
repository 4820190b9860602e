/*
 * A one-way converter that upper-cases a value's ToString text using the binding's culture. A null
 * value stays null, and ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Converters
{
    /// <summary>
    /// Shows a text in upper case.
    /// </summary>
    public class StringValueToUpperCase : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToUpper(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
