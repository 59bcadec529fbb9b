using Xamarin.Forms;

namespace FenriRo.CustomControls
{
    /// <summary>
    /// Check box drawn as one label: a ticked or empty box before the text. Each tap flips Checked.
    /// The text is CheckedText or UncheckedText for the current state, or DefaultText when that
    /// one is empty. UseDarkCheckbox draws box and text in black for light backgrounds, otherwise
    /// in white.
    /// </summary>
    public class CheckBox : ContentView
    {
        const string CheckedMark = "\u2611 ";
        const string UncheckedMark = "\u2610 ";

        readonly Label _label;
        string _checkedText, _uncheckedText, _defaultText;
        bool _useDarkCheckbox;

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false,
                BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateLabel());

        public CheckBox()
        {
            _label = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Checked = !Checked;
            _label.GestureRecognizers.Add(tap);

            Content = _label;
            UpdateLabel();
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string CheckedText
        {
            get { return _checkedText; }
            set { _checkedText = value; UpdateLabel(); }
        }

        public string UncheckedText
        {
            get { return _uncheckedText; }
            set { _uncheckedText = value; UpdateLabel(); }
        }

        public string DefaultText
        {
            get { return _defaultText; }
            set { _defaultText = value; UpdateLabel(); }
        }

        public bool UseDarkCheckbox
        {
            get { return _useDarkCheckbox; }
            set
            {
                _useDarkCheckbox = value;
                _label.TextColor = value ? Color.Black : Color.White;
            }
        }

        public double FontSize
        {
            get { return _label.FontSize; }
            set { _label.FontSize = value; }
        }

        void UpdateLabel()
        {
            var text = Checked ? _checkedText : _uncheckedText;
            if (string.IsNullOrEmpty(text))
                text = _defaultText;

            _label.Text = (Checked ? CheckedMark : UncheckedMark) + text;
        }
    }
}
