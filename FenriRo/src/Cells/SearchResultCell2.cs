/*
 * Builds one list cell for a search result and fills it from a SearchResultModelV2 binding
 * context. The constructor first creates the rating and checkImage fields, because
 * CreateNameLayout places them in the name area, and then stacks that area above the buttons from
 * CreateButtonLayout. Each time the row changes, OnBindingContextChanged sets the star rating and
 * resets the compare tick. In compare mode a tap ticks or unticks the row, with the static
 * SearchResultsPage.CompareCount shared by every cell and capped at three. The button handlers
 * pass the current row's Token, Name or model to SearchResultCellHelper.CellFunctions.
 */
using System;

using Xamarin.Forms;

using FenriRo.Models;

using System.Reactive.Linq;
using FenriRo.ViewModels;
using FenriRo.Pages;
using FenriRo.CustomControls;

namespace FenriRo.Cells
{
	public class SearchResultCell2 : ViewCell
	{
        /// <summary>
        /// Built in the constructor and placed in the name layout; its stars and visibility are set
        /// again for each row in OnBindingContextChanged.
        /// </summary>
        internal RatingLayout rating;
        /// <summary>
        /// Its Source is bound to the model's CheckImage in CreateNameLayout, so changing the
        /// model's CheckImage changes the tick shown here.
        /// </summary>
        internal Image checkImage;

        public SearchResultCell2()
			{
                // Both fields must exist before CreateNameLayout runs, since that method adds them
                // to its layout and binds checkImage.
                rating = new RatingLayout(25) { BackgroundColor=Color.White, HorizontalOptions = LayoutOptions.StartAndExpand };

                checkImage = new Image() { HorizontalOptions = LayoutOptions.End, IsVisible = true,Source=null};

                Image image = new Image { HorizontalOptions = LayoutOptions.Start };
                image.SetBinding(Image.SourceProperty, "CompanyLogoPath");
                // The logo is requested at 90 by 90 but starts hidden, so it takes no space in the
                // header until something makes it visible.
                image.WidthRequest = image.HeightRequest = 90;
                image.IsVisible = false;

                StackLayout nameLayout = CreateNameLayout();


                StackLayout headerLayout = new StackLayout
                {
                    Padding = new Thickness(5, 5, 5, 12),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,

                    Children = {
                            image,
                            nameLayout
                        }
                };

                // The button area reads App state once, when the cell is built, so a cell keeps
                // the insurance panel choice it was built with even after it is reused for other
                // rows.
                StackLayout buttonLayout = CreateButtonLayout();


                var stackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.White,

                    Children = {
                            headerLayout,
                            buttonLayout
                        }
                };

                View = stackLayout;
            }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (this.BindingContext == null)
                return;
            // A binding context of any other type makes this cast throw.
            var model = (SearchResultModelV2)this.BindingContext;

            if (model.RatingAverage > 0)
            {
                // Halving and rounding gives whole stars, e.g. 7 gives 3.5, which rounds to 4,
                // while 5 gives 2.5, which rounds to 2 because Math.Round on a decimal rounds
                // midpoints to the even number.
                decimal roundedRating = model.RatingAverage / 2;
                roundedRating = Math.Round(roundedRating);
                rating.SetStars(roundedRating);
                rating.IsVisible = true;
            }
            else if (model.RatingAverage == 0) //If not rated, hide rating
            {
                // Cells can be reused for other rows, so the rated branch above shows the rating
                // again.
                rating.IsVisible = false;
            }
            // In compare mode an unticked row shows as unticked each time the binding context
            // changes; a ticked row keeps its tick, as CompareCount still counts it.
            if (model.CompareMode ==  true && model.CheckImage != SearchResultModelV2.CheckedImage)
            {
                // Any value other than the checked image, null included, is replaced, so the tap
                // handler always sees one of the two known images.
                model.CheckImage = SearchResultModelV2.UncheckedImage;
            } 


        }

        protected override void OnTapped()
        {
            base.OnTapped();
            // Outside compare mode a tap does nothing beyond the base handling.
            var model = (SearchResultModelV2)this.BindingContext;
            if (model.CompareMode == true)
            {
                // A null image counts as unticked, so a row whose CheckImage was never set can
                // still be ticked.
                if(model.CheckImage ==SearchResultModelV2.UncheckedImage || model.CheckImage == null)
                {
                    // The count is static and shared by all cells, so once three rows are ticked,
                    // a tap on a fourth leaves it unticked; unticking any row brings the count
                    // back to two and frees a slot.
                    if (SearchResultsPage.CompareCount < 3)
                    {
                    SearchResultsPage.CompareCount++;
                    model.CheckImage = SearchResultModelV2.CheckedImage;
                    }
                }
                else if (model.CheckImage == SearchResultModelV2.CheckedImage)
                {
                    // This decrement pairs with the increment above, which keeps the count equal
                    // to the number of ticked rows as long as ticks change only through taps.
                    SearchResultsPage.CompareCount--;
                    model.CheckImage = SearchResultModelV2.UncheckedImage;
                }
            }
        }


        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            var model = (SearchResultModelV2)this.BindingContext;
        }

        public StackLayout CreateNameLayout()
        {
            Label nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand, 
                TextColor = Color.FromHex("#000000"),

            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            Label premiumTotalLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#000000"),
            };
            // The C2 format writes the total as currency with two decimals in the current culture,
            // e.g. 1234.5 becomes "$1,234.50" under en-US.
            premiumTotalLabel.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));

            Label slogan = new TCLabel
            {
                FontSize = 13,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#000000"),

            };
            slogan.SetBinding(Label.TextProperty, "CompanySlogan");
            // The binding is set here rather than in the constructor, which works only because the
            // constructor created checkImage before calling this method.
            checkImage.SetBinding(Image.SourceProperty, "CheckImage");

            StackLayout totalLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children = {
                    premiumTotalLabel,checkImage
                }
            };

            Label phoneLabel = new TCLabel
            {
                TextColor = Color.FromHex("#000000"),

                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "",
            };

            // The "{0}" format passes the value through as text, and once the binding applies it
            // replaces the empty initial Text.
            phoneLabel.SetBinding(Label.TextProperty, new Binding("Phone", stringFormat: "{0}"));

            Label emailLabel = new TCLabel
            {
                TextColor = Color.FromHex("#000000"),

                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = " ",
            };

            emailLabel.SetBinding(Label.TextProperty, new Binding("Email", stringFormat: "{0}"));

            Label addressLabel = new TCLabel
            { TextColor = Color.FromHex("#000000"),

                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Address : ",
            };

            // The address and distance labels both bind to the same Address property, and their
            // converters decide the text, so the "Address : " and "Distance : " initial texts show
            // only until a context is bound.
            addressLabel.SetBinding(Label.TextProperty, new Binding("Address", converter: new AddressConverter()));
            Label distanceLabel = new TCLabel
            {
                TextColor = Color.FromHex("#000000"),

                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Distance : ",
            };
            distanceLabel.SetBinding(Label.TextProperty, new Binding("Address", converter: new DistanceConverter()));

            // The order of the children sets the top-to-bottom order: name, total with tick,
            // slogan, stars, phone, email, address, distance.
            StackLayout nameLayout = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,

                Children = {
                    nameLabel,totalLayout,slogan,
                    rating,
                    phoneLabel,
                    emailLabel,
                    addressLabel,
                    distanceLabel
                }
            };

            return nameLayout;
        }

        public StackLayout CreateButtonLayout()
        {

            //Include Owner's Coverage Premium
            Label feeLabel = new TCLabel
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "Include Owner's Coverage Premium",
                FontSize = App.LabelFontSize,

            };

            Label feeValueLabel = new TCLabel
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = App.LabelFontSize
            };

            // Only the fee value comes from the row; the caption above it is fixed text.
            feeValueLabel.SetBinding(Label.TextProperty, new Binding("TitleInsuranceFeeText"));

            StackLayout insuranceLayout = new StackLayout()
            {
                BackgroundColor = UIConstants.PrimaryBackgroundHintColor,
                Padding = new Thickness(10),
                Children = {
                    feeLabel,
                    feeValueLabel,
                }
            };

            TCButton detailButton = new TCButton("Company Details ", UIConstants.PrimaryButtonColor, true)
            {
                TextColor = UIConstants.PrimaryButtonColorText
            };
            detailButton.SetBinding(Button.CommandParameterProperty, "CompanyId");


            detailButton.HorizontalOptions = LayoutOptions.FillAndExpand;

            // Each handler reads BindingContext at click time, so a reused cell acts on the row it
            // currently shows and not on the row it was built for.
            detailButton.Clicked += detailButton_Clicked;

            TCButton orderButton = new TCButton("Fee Detail & Order", UIConstants.SecondaryButtonColor, true);
            orderButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            orderButton.TextColor = UIConstants.SecondaryButtonColorText;
            orderButton.SetBinding(Button.CommandParameterProperty, "Email");
            orderButton.Clicked += orderButton_Clicked;


            // The relative layout below places this button in the right half, beside the details
            // button.
            TCButton rateButton = new TCButton("Rate & Review", UIConstants.PrimaryButtonColor, false);
            rateButton.TextColor = UIConstants.PrimaryButtonColorText;
            rateButton.Clicked += rateReviewButton_Clicked;

            TCButton selectAgentButton = new TCButton("Select this Agent", UIConstants.PrimaryButtonColor, false);
            selectAgentButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            selectAgentButton.TextColor = UIConstants.PrimaryButtonColorText;
            selectAgentButton.Clicked += selectAgentButton_Clicked;

            //Horizontal Layout that will hold the two buttons
            RelativeLayout buttonLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            //Add horizontal buttons
            buttonLayout.Children.Add(detailButton,
            Constraint.Constant(0),
            Constraint.Constant(0), //Remove 2 pixels to add a line between the two buttons
            Constraint.RelativeToParent((parent) => { return parent.Width / 2 - 1; }));

            // With a parent width of 300, the details button spans 0 to 149 and this one spans 151
            // to 300, leaving a two-unit gap between them.
            buttonLayout.Children.Add(rateButton,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 + 1; }),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - 1; }));

            StackLayout outerButtonLayout = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Because && binds tighter than ||, this reduces to SearchNeeds being 1, 2, 3 or 4
            // while IncludeOP is false; e.g. SearchNeeds 2 with IncludeOP false shows the panel,
            // and SearchNeeds 5 never does.
            if (App.searchModel.SearchNeeds == 1 && !App.IncludeOP || App.searchModel.SearchNeeds == 2 && !App.IncludeOP || App.searchModel.SearchNeeds == 3 && !App.IncludeOP || App.searchModel.SearchNeeds == 4 && !App.IncludeOP)
            {
                outerButtonLayout.Children.Add(insuranceLayout);
            }

            // This sets the final order: the optional insurance panel, the details and rate row,
            // the order button, then the select agent button.
            outerButtonLayout.Children.Add(buttonLayout);
            outerButtonLayout.Children.Add(orderButton);
            outerButtonLayout.Children.Add(selectAgentButton);

            return outerButtonLayout;
        }

        public void detailButton_Clicked(object sender, EventArgs e)
        {
            var model = this.BindingContext as SearchResultModelV2;

            // Only the row's Token goes to the helper, not the CompanyId bound to the button's
            // CommandParameter.
            SearchResultCellHelper.CellFunctions.GetMoreDetails(model.Token);

        }
        public void orderButton_Clicked(object sender, EventArgs e)
        {

            var model = this.BindingContext as SearchResultModelV2;

            // The order action also receives the Token, not the Email bound to this button's
            // CommandParameter.
            SearchResultCellHelper.CellFunctions.PlaceOrder(model.Token);
        }
        public void selectAgentButton_Clicked(object sender, EventArgs e)
        {

            var model = this.BindingContext as SearchResultModelV2;
            // Unlike the other handlers, this one passes the whole model rather than a token.
            SearchResultCellHelper.CellFunctions.SelectAgent(model);
        }
        public void rateReviewButton_Clicked(object sender, EventArgs e)
        {

            var model = this.BindingContext as SearchResultModelV2;
            // The rating action needs both the Token and the Name of the current row.
            SearchResultCellHelper.CellFunctions.RateAndReview(model.Token, model.Name);
        }

    }
}
