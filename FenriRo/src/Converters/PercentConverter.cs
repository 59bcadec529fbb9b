using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenriRo.Converters
{
    /// <summary>
    /// Two-way converter between a decimal (or decimal?) number of percent and text with a
    /// percent sign: 3.5 shows as "3.5%". Zero and null show as an empty box, and an empty box
    /// gives 0 (null for decimal?). Text not yet a whole number, such as "3." while typing, leaves
    /// the value as it was.
    /// </summary>
    public class PercentConverter : IValueConverter
    {
        static readonly CultureInfo UsCulture = CultureInfo.CreateSpecificCulture("en-US");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            decimal percent = System.Convert.ToDecimal(value, UsCulture);
            if (percent == 0)
                return string.Empty;

            return percent.ToString(UsCulture) + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (value as string)?.Replace("%", string.Empty).Trim();
            if (string.IsNullOrEmpty(text) || !CurrencyConverter.HasDigit(text))
                return targetType == typeof(decimal?) ? (object)null : 0m;

            decimal percent;
            if (text.EndsWith(UsCulture.NumberFormat.NumberDecimalSeparator)
                || !decimal.TryParse(text, NumberStyles.Number, UsCulture, out percent))
                return Binding.DoNothing;

            return percent;
        }
    }
}
