using System;
using Xamarin.Forms;

namespace FenriRo.CustomControls
{
    /// <summary>
    /// Radio button drawn as one label: a filled or empty circle before the text. Tapping it checks
    /// it; only code unchecks it (a BindableRadioGroup, or a page keeping two radios exclusive).
    /// CheckedChanged is raised on every change of Checked, whether from a tap or from code.
    /// </summary>
    public class CustomRadioButton : ContentView
    {
        const string CheckedMark = "\u25C9 ";
        const string UncheckedMark = "\u25CB ";

        readonly Label _label;

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CustomRadioButton), false,
                BindingMode.TwoWay, propertyChanged: OnCheckedPropertyChanged);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomRadioButton), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRadioButton)bindable).UpdateLabel());

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CustomRadioButton), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRadioButton)bindable)._label.TextColor = (Color)newValue);

        public event EventHandler<EventArgs<bool>> CheckedChanged;

        public CustomRadioButton()
        {
            _label = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Checked = true;
            // On the whole button, so a touch anywhere on it (not only on the text) checks it.
            GestureRecognizers.Add(tap);

            Content = _label;
            UpdateLabel();
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// The option's position in its group (or any id the page gives it).
        /// </summary>
        public int PrimaryId { get; set; }

        static void OnCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var radio = (CustomRadioButton)bindable;
            radio.UpdateLabel();
            radio.CheckedChanged.Invoke(radio, (bool)newValue);
        }

        void UpdateLabel()
        {
            _label.Text = (Checked ? CheckedMark : UncheckedMark) + Text;
        }
    }
}
