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
}
