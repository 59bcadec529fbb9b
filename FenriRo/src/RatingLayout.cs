/*
 * Shows five star images in a row, with the number of gold stars following a decimal Rating.
 * Setting Rating, whether directly or through a binding, triggers OnRatingChanged, which rebuilds
 * the images through SetStars. The constructor that takes a rating calls SetStars directly, so
 * Rating keeps its default of 0 there.
 */
using Xamarin.Forms;

namespace FenriRo
{
    public class RatingLayout : StackLayout
    {
        public static readonly BindableProperty RatingProperty = 
            BindableProperty.Create<RatingLayout, decimal>(x => x.Rating, 0, propertyChanged: OnRatingChanged);

        public decimal Rating
        {
            get
            {
                return (decimal)GetValue(RatingProperty);
            }
            set
            {
                // The change callback redraws the stars, also for values set by a binding or a
                // style.
                SetValue(RatingProperty, value);
            }
        }

        static void OnRatingChanged(BindableObject bindable, decimal oldValue, decimal newValue)
        {
            ((RatingLayout)bindable).SetStars(newValue);
        }
        public int Size { get; set; }

        public const decimal StarCount = 5;

        public const string StarWhitePath = "starwhite.png";
        public const string StarGoldPath = "stargold.png";

        public RatingLayout(int size = 50)
        {
            // Size must be set before any stars are drawn, because each image reads it when it is
            // created. Changing Size later does not resize existing images.
            Size = size;

            BackgroundColor = UIConstants.PrimaryColor;
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            Spacing = 1;
        }

        public RatingLayout(decimal rating, int size = 50) : this(size)
        {
            SetStars(rating);
        }

        /// <summary>
        /// Stars stay gold while their position is at most rating. Once one position exceeds it,
        /// the path switches to white and stays white. For 3.5, stars 1–3 are gold and stars 4 and
        /// 5 are white, so fractions round down. A rating of 0 or less gives all white, and 5 or
        /// more gives all gold.
        /// </summary>
        public void SetStars(decimal rating)
        {
            string starPath = StarGoldPath;

            // Clearing first means repeated calls replace the five images instead of adding to
            // them.
            this.Children.Clear();

            for (decimal i = 1; i <= StarCount; i++)
            {
                if (i > rating)
                {
                    starPath = StarWhitePath;
                }

                var image = new Image
                {
                    Source = starPath,
                    WidthRequest = Size,
                    HeightRequest = Size
                };

                this.Children.Add(image);
            }
        }

    }
}
