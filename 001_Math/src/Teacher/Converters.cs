using System;
using System.Globalization;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// Visible when the bound value is false.
    /// </summary>
    public class BoolToNoVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// Visible when the bound value is true, or false with ConverterParameter False.
    /// </summary>
    public class VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = value is bool b && b;
            return bool.TryParse(parameter?.ToString(), out var expected) ? visible == expected : visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }
}
