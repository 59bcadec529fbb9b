/*
 * Turns a bound AddressModel into a single display line for Xamarin.Forms bindings, or a fixed
 * virtual-service message when the bound value is null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenriRo
{
    public class AddressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)  {
            // Any non-null value that is not an AddressModel makes this cast throw.
            AddressModel address = (AddressModel)value;
            if (address == null) {
                return "Virtual Service - We Come To You!";
            }
            return address.street + ", " + address.city + ", " + address.state_abrv + " " + address.zip;
        }

        /// <summary>
        /// Only Convert works, so a binding that writes back through this converter will throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
