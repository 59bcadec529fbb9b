using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Entry with a hint colour, an inner text alignment and an optional value format. With a
    /// format other than None, every text change is checked: characters the format does not allow
    /// are dropped, digits past MaxDecimalPlace are cut, and a value above MaxAmount puts the
    /// previous text back.
    /// </summary>
    public class TCEntry : Entry
    {
        ValueFormat _format = ValueFormat.None;
        InnerTextAlign _textAlign;

        public TCEntry()
        {
            TextChanged += OnFormatTextChanged;
        }

        /// <summary>
        /// Colour of the placeholder text.
        /// </summary>
        public Color HintColor
        {
            get { return PlaceholderColor; }
            set { PlaceholderColor = value; }
        }

        /// <summary>
        /// Currency allows digits, group separators, one decimal point and a leading minus; Number
        /// and Percent allow the same without group separators. None leaves the text alone.
        /// </summary>
        public ValueFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public InnerTextAlign TextAlign
        {
            get { return _textAlign; }
            set
            {
                _textAlign = value;
                HorizontalTextAlignment = value == InnerTextAlign.Right ? TextAlignment.End : TextAlignment.Start;
            }
        }

        /// <summary>
        /// Digits allowed after the decimal point; a negative value means no limit.
        /// </summary>
        public int MaxDecimalPlace { get; set; } = -1;

        /// <summary>
        /// Highest value the text may hold; null means no limit.
        /// </summary>
        public decimal? MaxAmount { get; set; }

        void OnFormatTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            if (_format == ValueFormat.None || string.IsNullOrEmpty(text))
                return;

            var numberFormat = CultureInfo.CurrentCulture.NumberFormat;
            var decimalSeparator = numberFormat.NumberDecimalSeparator;
            var groupSeparator = numberFormat.NumberGroupSeparator;

            var cleaned = new System.Text.StringBuilder();
            bool hasDecimalSeparator = false;
            int decimalPlaces = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsDigit(c))
                {
                    if (hasDecimalSeparator)
                    {
                        if (MaxDecimalPlace >= 0 && decimalPlaces >= MaxDecimalPlace)
                            continue;
                        decimalPlaces++;
                    }
                    cleaned.Append(c);
                }
                else if (c == '-' && cleaned.Length == 0)
                {
                    cleaned.Append(c);
                }
                else if (string.CompareOrdinal(text, i, decimalSeparator, 0, decimalSeparator.Length) == 0
                    && !hasDecimalSeparator && MaxDecimalPlace != 0)
                {
                    hasDecimalSeparator = true;
                    cleaned.Append(decimalSeparator);
                    i += decimalSeparator.Length - 1;
                }
                else if (_format == ValueFormat.Currency && !hasDecimalSeparator
                    && string.CompareOrdinal(text, i, groupSeparator, 0, groupSeparator.Length) == 0)
                {
                    cleaned.Append(groupSeparator);
                    i += groupSeparator.Length - 1;
                }
            }

            var result = cleaned.ToString();
            if (IsAboveMaxAmount(result))
            {
                // The previous text is put back, or nothing if it was too large as well.
                result = IsAboveMaxAmount(e.OldTextValue) ? string.Empty : e.OldTextValue;
            }

            if (result != text)
                Text = result;
        }

        bool IsAboveMaxAmount(string text)
        {
            decimal amount;
            return MaxAmount.HasValue
                && decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount)
                && amount > MaxAmount.Value;
        }
    }
}
