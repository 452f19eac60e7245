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

    /// <summary>
    /// Visible when the bound number is above zero.
    /// </summary>
    public class IntToVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int i && i > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Hides the middle four digits of a phone number: 139****0101.
    /// </summary>
    public class PhoneNumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var phone = value as string;
            return phone != null && phone.Length == 11 ? phone.Substring(0, 3) + "****" + phone.Substring(7) : phone;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Bold while a message is unread.
    /// </summary>
    public class BoolToBoldConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool read && read ? FontAttributes.None : FontAttributes.Bold;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True for a number above zero; ConverterParameter True inverts it.
    /// </summary>
    public class IntToBoolWithBoolParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var positive = value is int i && i > 0;
            return bool.TryParse(parameter?.ToString(), out var invert) && invert ? !positive : positive;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Visible when the bound enum's number is the ConverterParameter: one frame of several.
    /// </summary>
    public class EnumVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null && System.Convert.ToInt32(value).ToString() == parameter?.ToString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
