using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenriRo.Converters
{
    /// <summary>
    /// Two-way converter between a decimal (or decimal?) amount and the text of an entry, in US
    /// dollars as the results pages show them: 250000 shows as "$250,000" and 1234.5 as
    /// "$1,234.5" (the digits typed after the point are kept). Zero and null show as an empty box,
    /// and an empty box gives 0 (null for decimal?). Text that is not yet a whole number, such as
    /// "12." while typing, leaves the amount as it was.
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        static readonly CultureInfo UsCulture = CultureInfo.CreateSpecificCulture("en-US");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            decimal amount = System.Convert.ToDecimal(value, UsCulture);
            if (amount == 0)
                return string.Empty;

            return amount.ToString("C" + DecimalPlaces(amount), UsCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (value as string)?.Trim();
            if (string.IsNullOrEmpty(text) || !HasDigit(text))
                return targetType == typeof(decimal?) ? (object)null : 0m;

            decimal amount;
            if (text.EndsWith(UsCulture.NumberFormat.CurrencyDecimalSeparator)
                || !decimal.TryParse(text, NumberStyles.Currency, UsCulture, out amount))
                return Binding.DoNothing;

            return amount;
        }

        /// <summary>
        /// The digits after the point that the decimal holds, e.g. 2 for 1.50m.
        /// </summary>
        internal static int DecimalPlaces(decimal amount)
        {
            return (decimal.GetBits(amount)[3] >> 16) & 0xFF;
        }

        internal static bool HasDigit(string text)
        {
            foreach (char c in text)
            {
                if (char.IsDigit(c))
                    return true;
            }
            return false;
        }
    }
}
