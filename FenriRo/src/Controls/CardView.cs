using Xamarin.Forms;

namespace FenriRo.Controls
{
    /// <summary>
    /// A card: CardContent drawn on a rounded panel of CardColor, inside the view's own background.
    /// App.xaml's implicit style gives every card its colour and corner radius.
    /// </summary>
    public class CardView : ContentView
    {
        // Made before the base constructors run: they apply App.xaml's implicit style, whose setters reach the card.
        readonly Frame _card = new Frame
        {
            Padding = 0,
            HasShadow = false
        };

        public static readonly BindableProperty CardContentProperty =
            BindableProperty.Create(nameof(CardContent), typeof(View), typeof(CardView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CardView)bindable)._card.Content = (View)newValue);

        public static readonly BindableProperty CardColorProperty =
            BindableProperty.Create(nameof(CardColor), typeof(Color), typeof(CardView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((CardView)bindable)._card.BackgroundColor = (Color)newValue);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(CardView), -1f,
                propertyChanged: (bindable, oldValue, newValue) => ((CardView)bindable)._card.CornerRadius = (float)newValue);

        public CardView()
        {
            Padding = new Thickness(0, 5);
            Content = _card;
        }

        public View CardContent
        {
            get { return (View)GetValue(CardContentProperty); }
            set { SetValue(CardContentProperty, value); }
        }

        public Color CardColor
        {
            get { return (Color)GetValue(CardColorProperty); }
            set { SetValue(CardColorProperty, value); }
        }

        public float CornerRadius
        {
            get { return (float)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
