/*
 * Negates a bool for bindings both ways, Convert and ConvertBack alike; a null or non-bool value
 * throws on the cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenriRo.Utility
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
