using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenraRix.Converters
{
    /// <summary>
    /// Turns true into false and false into true, both ways; a value that is not a bool gives true.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
