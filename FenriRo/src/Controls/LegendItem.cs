using System.Globalization;
using Xamarin.Forms;

namespace FenriRo.Controls
{
    /// <summary>
    /// One row of a chart legend: a coloured box, the entry's text and its amount in dollars.
    /// Color paints the text and amount, BoxViewColor the box; ShowBoldValue makes the amount bold.
    /// </summary>
    public class LegendItem : StackLayout
    {
        readonly BoxView _box;
        readonly Label _textLabel;
        readonly Label _valueLabel;
        float _value;

        public LegendItem()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 8;

            _box = new BoxView
            {
                WidthRequest = 15,
                HeightRequest = 15,
                VerticalOptions = LayoutOptions.Center
            };
            _textLabel = new Label
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            _valueLabel = new Label
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Value = 0;

            Children.Add(_box);
            Children.Add(_textLabel);
            Children.Add(_valueLabel);
        }

        public string Text
        {
            get { return _textLabel.Text; }
            set { _textLabel.Text = value; }
        }

        /// <summary>
        /// Shown as US dollars, as the results pages show their amounts.
        /// </summary>
        public float Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _valueLabel.Text = ((decimal)value).ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            }
        }

        public Color Color
        {
            get { return _textLabel.TextColor; }
            set
            {
                _textLabel.TextColor = value;
                _valueLabel.TextColor = value;
            }
        }

        public Color BoxViewColor
        {
            get { return _box.Color; }
            set { _box.Color = value; }
        }

        public bool ShowBoldValue
        {
            get { return _valueLabel.FontAttributes == FontAttributes.Bold; }
            set { _valueLabel.FontAttributes = value ? FontAttributes.Bold : FontAttributes.None; }
        }
    }
}
