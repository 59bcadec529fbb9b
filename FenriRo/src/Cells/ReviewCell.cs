/*
 * Lays out one search result as a list cell and connects its buttons and compare-mode tapping back
 * to the page. The two converters turn a bound AddressModelV2 into address text and distance text.
 * SearchResultCell builds all of its views in the constructor. Each time a new BindingContext
 * arrives, it reads the SearchResultModelV2 to set star visibility and to reset unchecked compare
 * marks. Taps toggle CheckImage while keeping a static count on SearchResultsPage at no more than
 * three. Button clicks forward the item's Token to the static CellFunctions hook, which must be
 * assigned before any click.
 */
using System;
using Xamarin.Forms;
using FenriRo.Models;
using FenriRo.Pages;
namespace FenriRo.Cells
{
    public class SearchResultCellHelper
    {
        /// <summary>
        /// This hook is shared by every SearchResultCell. The click handlers call through it, so a
        /// press before it is assigned fails with a null reference.
        /// </summary>
        public static ISearchResultCellFunctions CellFunctions { get; set; }
    }

    public class AddressConverter : IValueConverter
    {
        /// <summary>
        /// A null address yields the fixed virtual-service text. Otherwise the parts are joined, so
        /// Street S, City C, State ST and ZipCode Z give "S, C, ST Z". A value of any other type
        /// makes the cast throw.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AddressModelV2 address = (AddressModelV2)value;
            if (address == null)
            {
                return "Virtual Service - We Come To You!";
            }
            else
            {
                return address.Street + ", " + address.City + ", " + address.State + " " + address.ZipCode;
            }
        }

        /// <summary>
        /// Only source-to-target conversion is supported, and any write back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DistanceConverter : IValueConverter
    {
        /// <summary>
        /// Distance is rounded to two places, so 3.14159 gives "Distance : 3.14 mi". A null address
        /// gives an empty string, which leaves the label blank.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AddressModelV2 address = (AddressModelV2)value;
            if (address == null)
            {
                return "";
            }
            else
            {
                return "Distance : " + Math.Round(address.Distance, 2) + " mi";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class SearchResultCell : ViewCell
    {
        /// <summary>
        /// Displays the item's CheckImage file. Its Source binding is attached in CreateNameLayout,
        /// not here.
        /// </summary>
        internal Image checkImage;
        internal RatingLayout rating;
        /// <summary>
        /// rating and checkImage are created first because CreateNameLayout binds checkImage and
        /// places both fields in its layout. If it ran earlier, it would receive null fields.
        /// </summary>
        public SearchResultCell()
        {
            rating = new RatingLayout(25)
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            checkImage = new Image { HorizontalOptions = LayoutOptions.End, IsVisible = true, Source = (string)null };

            Image image = new Image { HorizontalOptions = LayoutOptions.Start };
           
            image.SetBinding(Image.SourceProperty, new Binding("CompanyLogoPath"));
            image.WidthRequest = image.HeightRequest = 90;
            // The logo binding stays in place, but the image is hidden, so it takes no space in
            // the row.
            image.IsVisible = false;
            StackLayout nameLayout = CreateNameLayout();

            var imageAndNameLabel = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children = { image, nameLayout }
            };

            StackLayout buttonLayout = CreateButtonLayout();

            View = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Children = { imageAndNameLabel, buttonLayout }
            };
        }
        /// <summary>
        /// Runs each time an item is attached to the cell and recomputes the per-item star state. A
        /// null context is skipped before the cast.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext == null)
            {
                return;
            }

            SearchResultModelV2 result = (SearchResultModelV2)BindingContext;

            if (result.RatingAverage > 0)
            {
                // The average is halved to give a star count and then rounded. Decimal Math.Round
                // sends midpoints to the even value, so 7 becomes 3.5 and then 4 stars, while 5
                // becomes 2.5 and then 2.
                decimal ratingStar = result.RatingAverage / 2;
                ratingStar = Math.Round(ratingStar);
                rating.SetStars(ratingStar);
                rating.IsVisible = true;
            }
            else if (result.RatingAverage == 0)
            {
                rating.IsVisible = false;
            }
            // In compare mode an unmarked result shows as unchecked each time the context is set;
            // a checked one stays checked, as the shared count still holds it.
            if (result.CompareMode && result.CheckImage != "checked.png")
            {
                result.CheckImage = "unchecked.png";
            }
        }
        /// <summary>
        /// Taps only matter in compare mode. Marks that are null or unchecked count as unchecked,
        /// and any other CheckImage value is left alone.
        /// </summary>
        protected override void OnTapped()
        {
            base.OnTapped();
            SearchResultModelV2 result = (SearchResultModelV2)BindingContext;
            if (result.CompareMode)
            {
                if (result.CheckImage == "unchecked.png" || result.CheckImage == null)
                {
                    // The shared count caps selections at three across all cells. With two
                    // checked, a tap brings the count to 3, and a further tap on an unchecked item
                    // returns without change.
                    if (SearchResultsPage.CompareCount < 3)
                    {
                        SearchResultsPage.CompareCount++;
                        result.CheckImage = "checked.png";
                       
                    }
                    else
                    {
                        return;
                    }
                }
                else if (result.CheckImage == "checked.png")
                {
                    // The count and the mark change together, so the shared count follows the
                    // items this handler has checked.
                    SearchResultsPage.CompareCount--;
                    result.CheckImage = "unchecked.png";
                }
            }
        }
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            SearchResultModelV2 result = (SearchResultModelV2)BindingContext;
         }
        /// <summary>
        /// Builds the text column, which holds the name, a row with the currency price and the
        /// check mark, the slogan, the stars, and the phone, email, address and distance lines.
        /// </summary>
        public StackLayout CreateNameLayout()
        {
            Label nameLabel = new Label
            {
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor =  Color.FromHex("#000000")
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            Label priceLabel = new Label
            {
                FontSize=15,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#000000")
            };
            // Total is formatted as two-decimal currency in the current culture, so 1234.5 shows
            // as $1,234.50 under a US culture.
            priceLabel.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));

            var sloganLabel = new CustomControls.TCLabel
            {
                FontSize=13,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#000000")
            };
            sloganLabel.SetBinding(Label.TextProperty, new Binding("CompanySlogan"));

            // The mark image follows the item's CheckImage. Changes made in OnTapped therefore
            // reach the picture if the model raises property-change notifications.
            checkImage.SetBinding(Image.SourceProperty, "CheckImage");
            StackLayout nameLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children = { priceLabel, checkImage}
            };
            CustomControls.TCLabel phoneLabel = new CustomControls.TCLabel
            {
                TextColor =Color.FromHex("#000000") ,
                FontSize=13,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                Text=""
            };
            phoneLabel.SetBinding(Label.TextProperty, new Binding("Phone",stringFormat: "{0}"));
             CustomControls.TCLabel emailLabel = new CustomControls.TCLabel
            {
                TextColor =Color.FromHex("#000000"),
                FontSize=13,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                Text =" "
            };
            emailLabel.SetBinding(Label.TextProperty, new Binding("Email", stringFormat: "{0}"));
            CustomControls.TCLabel addressLabel = new CustomControls.TCLabel
            {
                TextColor =Color.FromHex("#000000"),
                FontSize=13,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                Text="Address : "
            };
            // The initial "Address : " text is replaced once the binding supplies a value. The
            // converter output has no such prefix, unlike the distance text, which adds its own.
            addressLabel.SetBinding(Label.TextProperty, new Binding("Address", converter: new AddressConverter()));
            
            CustomControls.TCLabel distanceLabel = new CustomControls.TCLabel
            {
                TextColor =Color.FromHex("#000000"),
                FontSize=13,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                Text = "Distance : "
            };
            distanceLabel.SetBinding(Label.TextProperty, new Binding("Address", converter: new DistanceConverter()));
            return new StackLayout
            {
                Margin = new Thickness(5, 5, 5, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Children = { nameLabel, nameLayout, sloganLabel, rating, phoneLabel, emailLabel, addressLabel,distanceLabel }
            };
        }
        /// <summary>
        /// Builds a hidden-by-default fee hint, a row holding the details and rate buttons, and the
        /// order button beneath them.
        /// </summary>
        public StackLayout CreateButtonLayout()
        {
            var estimatedLabel = new CustomControls.TCLabel { TextColor = Color.Black, HorizontalOptions = LayoutOptions.CenterAndExpand, Text = "Include Owner's Coverage Premium", FontSize = App.LabelFontSize };
            var estimatedValueLabel = new CustomControls.TCLabel { TextColor = Color.Black, HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = App.LabelFontSize };
            estimatedValueLabel.SetBinding(Label.TextProperty, new Binding("TitleInsuranceFeeText"));
            StackLayout estimatedLayout = new StackLayout { BackgroundColor = UIConstants.PrimaryBackgroundHintColor, Children = { estimatedLabel, estimatedValueLabel } };

            var detailButton = new TCButton("Company Details ", UIConstants.PrimaryButtonColor, true);
            detailButton.TextColor = UIConstants.PrimaryButtonColorText;

            // CommandParameter is bound to CompanyId here and to Email on the order button. The
            // click handlers, however, read Token from the BindingContext instead.
            detailButton.SetBinding(Button.CommandParameterProperty, "CompanyId");
            detailButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            detailButton.Clicked += detailButton_Clicked;

            var orderButton = new TCButton("Fee Detail & Order", UIConstants.SecondaryButtonColor, true);
            orderButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            orderButton.TextColor = UIConstants.SecondaryButtonColorText;
            orderButton.SetBinding(Button.CommandParameterProperty, "Email");
            orderButton.Clicked += orderButton_Clicked;

            TCButton rateButton = new TCButton("Rate & Review", UIConstants.PrimaryButtonColor, false);
            rateButton.Clicked += rateReviewButton_Clicked;
            rateButton.TextColor = UIConstants.PrimaryButtonColorText;

            RelativeLayout relativeButton = new RelativeLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            // Each button gets half the parent width minus 1, and the second starts at half plus
            // 1, which leaves a 2-unit gap. At width 300, the details button spans 0 to 149 and
            // the rate button 151 to 300.
            relativeButton.Children.Add(detailButton, Constraint.Constant(0), Constraint.Constant(0), 
                Constraint.RelativeToParent(p => p.Width / 2 - 1));
            relativeButton.Children.Add(rateButton, Constraint.RelativeToParent(p => p.Width / 2 + 1), Constraint.Constant(0), 
                Constraint.RelativeToParent(p => p.Width / 2 - 1));

            StackLayout buttonLayout = new StackLayout { Margin = new Thickness(10, 10, 10, 10), HorizontalOptions = LayoutOptions.FillAndExpand, Children = { estimatedLayout, relativeButton, orderButton } };

            // This is read once from static App state when the cell is built, so later changes to
            // SearchNeeds or IncludeOP do not affect cells that already exist. The hint shows only
            // for SearchNeeds of 1, 2, 3 or 4 while IncludeOP is false.
            estimatedLayout.IsVisible = false;
            if ((App.searchModel.SearchNeeds == 1 && !App.IncludeOP) || (App.searchModel.SearchNeeds == 2 && !App.IncludeOP) || (App.searchModel.SearchNeeds == 3 && !App.IncludeOP) || (App.searchModel.SearchNeeds == 4 && !App.IncludeOP))
            {
                estimatedLayout.IsVisible = true;
            }

            return buttonLayout;
        }

        /// <summary>
        /// Each handler sends the current item's Token through the shared CellFunctions hook. It
        /// needs both a SearchResultModelV2 context and an assigned hook.
        /// </summary>
        public void detailButton_Clicked(object sender, EventArgs e)
        {
            var result = (base.BindingContext as SearchResultModelV2);
            SearchResultCellHelper.CellFunctions.GetMoreDetails(result.Token);
        }

        public void orderButton_Clicked(object sender, EventArgs e)
        {
            var result = (base.BindingContext as SearchResultModelV2);
            SearchResultCellHelper.CellFunctions.PlaceOrder(result.Token);
        }

        public void rateReviewButton_Clicked(object sender, EventArgs e)
        {
            var result = (base.BindingContext as SearchResultModelV2);
            // Unlike the other two handlers, this one passes the item's Name along with its Token.
            SearchResultCellHelper.CellFunctions.RateAndReview(result.Token, result.Name);
        }
    }
}
