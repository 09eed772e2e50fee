using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenraRix.Converters
{
    /// <summary>
    /// Shows a double as text and reads typed text back as a double; text that is not a number
    /// reads back as 0.
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double number ? number.ToString(culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.TryParse(value as string, NumberStyles.Any, culture, out var number) ? number : 0d;
        }
    }
}
