using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Row of a company's review list (a ReviewModel): reviewer name and date, the star rating,
    /// then the review text, in white on the list's primary colour. (Cells/ReviewCell.cs holds the
    /// search result cells, hence this file's name.)
    /// </summary>
    public class ReviewCell : ViewCell
    {
        readonly RatingLayout _ratingLayout;

        public ReviewCell()
        {
            var nameLabel = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var dateLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.End
            };
            dateLabel.SetBinding(Label.TextProperty, "DateText");

            // RatingLayout only redraws its stars from SetStars, so the rating is set when the
            // row gets its review rather than through a binding. Reviews are rated out of 10 (the
            // review page sends twice the stars), so the stars are half the rating.
            _ratingLayout = new RatingLayout(15)
            {
                HorizontalOptions = LayoutOptions.Start
            };

            var reviewLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 3
            };
            reviewLabel.SetBinding(Label.TextProperty, "Review");

            View = new StackLayout
            {
                Padding = new Thickness(10, 5),
                Spacing = 2,
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { nameLabel, dateLabel }
                    },
                    _ratingLayout,
                    reviewLabel
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var review = BindingContext as ReviewModel;
            _ratingLayout.SetStars(review != null ? review.Rating / 2m : 0);
        }
    }
}
