/*
 * A one-way binding converter. A DateTime goes through Humanizer's Humanize extension, and any
 * other value, null included, comes back unchanged. ConvertBack always throws, so a two-way
 * binding cannot use it.
 */
using System;
using System.Globalization;
using Humanizer;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Converters
{
    /// <summary>
    /// Shows a date relative to now, e.g. "3 hours ago".
    /// </summary>
    public class DateToHumanizer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.Humanize() : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
