/*
 * Renders one search result as a list cell. The constructor builds the whole view tree once and
 * binds its labels and images to properties of a SearchResultModelV2, so when the list reuses the
 * cell only the binding context changes. OnBindingContextChanged fills in what the bindings alone
 * do not, the star rating, and resets the compare check mark. OnTapped toggles a compare
 * selection, keeping a count in the static SearchResultsPage.CompareCount that every cell shares
 * and capping it at three. Each button handler reads the model from the current binding context
 * and hands it, or its Token, to SearchResultCellHelper.CellFunctions.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using FenriRo.PCL;
using FenriRo.Models;
using FenriRo.Pages;
using Plugin.Messaging;

namespace FenriRo.Cells
{
    public class SearchResultCell3 : ViewCell
    {
        /// <summary>
        /// Created in the constructor before CreateNameLayout runs, which places this same instance
        /// in the name column; OnBindingContextChanged then sets its stars and visibility for each
        /// model.
        /// </summary>
        internal RatingLayout rating;
        /// <summary>
        /// Must be created before CreateNameLayout runs, because that method binds its Source to
        /// the model's CheckImage and adds it beside the total.
        /// </summary>
        internal Image checkImage;

        public SearchResultCell3()
        {
            rating = new RatingLayout(25) { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand };

            checkImage = new Image()
            {
                HorizontalOptions = LayoutOptions.End,
                Source = null,
                IsVisible = true,
            };          

            Image logoImage = new Image()
            {
                HorizontalOptions = LayoutOptions.Start,
            };

            // The logo source is bound and the image sized to 90 by 90, but it starts hidden and
            // nothing in this class makes it visible.
            logoImage.SetBinding(Image.SourceProperty, new Binding("CompanyLogoPath"));
            logoImage.WidthRequest = logoImage.HeightRequest = 90;
            logoImage.IsVisible = false;

            // Builds the name, total, contact and rating column; it uses the rating and checkImage
            // fields, so it must follow their creation above.
            StackLayout nameLayout = CreateNameLayout();

            StackLayout titleLayoutOuter = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children = {
                    logoImage,
                    nameLayout
                },
                Padding = new Thickness(5, 5, 5, 12)
            };

            StackLayout buttonLayout = CreateButtonLayout();

            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Children = {
                    titleLayoutOuter,
                    buttonLayout
                }
            };

            View = stackLayout;
        }

        /// <summary>
        /// Runs each time the cell is given a model, including when a recycled cell gets a new one,
        /// so anything set here must be set for every model or it carries over from the previous
        /// one.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is null) return;
            // The binding context must be a SearchResultModelV2; any other non-null object makes
            // this cast throw.
            SearchResultModelV2 model = (SearchResultModelV2)BindingContext;

            // A negative average matches neither branch, so the rating keeps whatever visibility
            // the previous bind left.
            if (model.RatingAverage > 0)
            {
                // The average is halved and rounded to whole stars; decimal Math.Round rounds
                // halves to the even number, so 7 gives 3.5 and then 4, while 5 gives 2.5 and then
                // 2.
                decimal roundedRating = model.RatingAverage / 2;
                roundedRating = Math.Round(roundedRating);

                rating.SetStars(roundedRating);
                rating.IsVisible = true;
            }
            else if (model.RatingAverage == 0)
            {
                // Hidden for this model only: a recycled cell shows it again for a later rated
                // model.
                rating.IsVisible = false;
            }
            // In compare mode every bind shows an unselected model as unchecked; a selection is
            // kept when this cell rebinds that model, as the shared count still holds it.
            if (model.CompareMode && model.CheckImage != SearchResultModelV2.CheckedImage)
            {
                model.CheckImage = SearchResultModelV2.UncheckedImage;
            }
        }

        /// <summary>
        /// Toggles this result in or out of the compare set, but only while the model is in compare
        /// mode; in normal mode a tap does nothing beyond the base handling.
        /// </summary>
        protected override void OnTapped()
        {
            base.OnTapped();
            SearchResultModelV2 model = (SearchResultModelV2)BindingContext;

            if (model.CompareMode)
            {
                // A null CheckImage is treated the same as the unchecked image.
                if (model.CheckImage == SearchResultModelV2.UncheckedImage || model.CheckImage == null)
                {
                    // At most three results can be selected: with CompareCount at 3, a tap on an
                    // unchecked result leaves both the count and the image unchanged.
                    if (SearchResultsPage.CompareCount < 3)
                    {
                        SearchResultsPage.CompareCount++;
                        model.CheckImage = SearchResultModelV2.CheckedImage;
                    }
                }
                else if (model.CheckImage == SearchResultModelV2.CheckedImage)
                {
                    // Deselecting frees a slot for any other cell, since the count is static and
                    // shared; a CheckImage that matches neither constant is left alone and the
                    // count is not touched.
                    SearchResultsPage.CompareCount--;
                    model.CheckImage = SearchResultModelV2.UncheckedImage;
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            SearchResultModelV2 model = (SearchResultModelV2)BindingContext;
        }

        /// <summary>
        /// Builds the vertical column of name, total with check mark, slogan, rating, phone, email,
        /// address and distance, in that order from top to bottom.
        /// </summary>
        public StackLayout CreateNameLayout()
        {
            Label nameLabel = new Label()
            {
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.FromHex("#000000")
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            Label totalLabel = new Label()
            {
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#000000"),
            };
            // C2 formats Total as currency with two decimals in the current culture, for example
            // 1234.5 as $1,234.50 under en-US.
            totalLabel.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));

            CustomControls.TCLabel sloganLabel = new CustomControls.TCLabel()
            {
                FontSize = 13,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex("#000000"),
                FontAttributes = FontAttributes.None
            };
            sloganLabel.SetBinding(Label.TextProperty, new Binding("CompanySlogan"));


            // The image shows whatever CheckImage holds, so OnTapped and OnBindingContextChanged
            // change what is shown by setting the model property, not the image.
            checkImage.SetBinding(Image.SourceProperty, new Binding("CheckImage"));

            StackLayout totalLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children = {
                    totalLabel,
                    checkImage
                },
                Padding = new Thickness(0, 0, 5, 0)
            };

            CustomControls.TCLabel phoneLabel = new CustomControls.TCLabel()
            {
                TextColor = Color.FromHex("#000000"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = ""
            };

            phoneLabel.SetBinding(Label.TextProperty, new Binding("Phone", stringFormat: "{0}"));

            CustomControls.TCLabel emailLabel = new CustomControls.TCLabel()
            {
                TextColor = Color.FromHex("#000000"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = " "
            };

            emailLabel.SetBinding(Label.TextProperty, new Binding("Email", stringFormat: "{0}"));

            CustomControls.TCLabel addressLabel = new CustomControls.TCLabel()
            {
                TextColor = Color.FromHex("#000000"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Address : "
            };

            // Address feeds two labels: AddressConverter produces the text here and
            // DistanceConverter produces the distance text below.
            addressLabel.SetBinding(Label.TextProperty, new Binding("Address", converter: new AddressConverter()));

            CustomControls.TCLabel distanceLabel = new CustomControls.TCLabel()
            {
                TextColor = Color.FromHex("#000000"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Distance : "
            };

            distanceLabel.SetBinding(Label.TextProperty, new Binding("Address", converter: new DistanceConverter()));

            // rating is the field instance, so the stars set in OnBindingContextChanged appear in
            // this column.
            StackLayout nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children = {
                    nameLabel,
                    totalLayout,
                    sloganLabel,
                    rating,
                    phoneLabel,
                    emailLabel,
                    addressLabel,
                    distanceLabel
                },
                Padding = new Thickness(5, 5, 5, 5)
            };

            return nameLayout;

        }

        /// <summary>
        /// Builds the bottom area: an optional fee panel, then the two half-width buttons, then the
        /// order button and the select button, stacked in that order.
        /// </summary>
        public StackLayout CreateButtonLayout()
        {

            Label feeLabel = new CustomControls.TCLabel()
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "Include Owner's Coverage Premium",
                FontSize = App.LabelFontSize
            };
            Label feeValueLabel = new CustomControls.TCLabel()
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = App.LabelFontSize
            };
            feeValueLabel.SetBinding(Label.TextProperty, new Binding("TitleInsuranceFeeText"));

            StackLayout feeLayout = new StackLayout
            {
                BackgroundColor = UIConstants.PrimaryBackgroundHintColor,
                Padding = new Thickness(10),
                Children = {
                    feeLabel,
                    feeValueLabel
                }
            };

            TCButton moreDetailsButton = new TCButton("Company Details ", UIConstants.PrimaryButtonColor, true)
            {
                TextColor = UIConstants.PrimaryButtonColorText
            };

            // CommandParameter carries the company id, but detailButton_Clicked reads the model
            // from the binding context and passes its Token instead.
            moreDetailsButton.SetBinding(Button.CommandParameterProperty, new Binding("CompanyId"));
            moreDetailsButton.HorizontalOptions = LayoutOptions.FillAndExpand;

            moreDetailsButton.Clicked += detailButton_Clicked;

            TCButton orderButton = new TCButton("Fee Detail & Order", UIConstants.SecondaryButtonColor, true)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = UIConstants.SecondaryButtonColorText
            };

            // As with the details button, this bound parameter is not read; orderButton_Clicked
            // uses the model's Token.
            orderButton.SetBinding(Button.CommandParameterProperty, new Binding("Email"));

            orderButton.Clicked += orderButton_Clicked;

            TCButton rateReviewButton = new TCButton("Rate & Review", UIConstants.PrimaryButtonColor, false)
            {
                TextColor = UIConstants.PrimaryButtonColorText
            };

            rateReviewButton.Clicked += rateReviewButton_Clicked;


            TCButton selectAgentButton = new TCButton("Select this Location", UIConstants.PrimaryButtonColor, false)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = UIConstants.PrimaryButtonColorText
            };

            selectAgentButton.Clicked += selectAgentButton_Clicked;

            RelativeLayout buttons = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The two buttons share one row, each one unit short of half the width to leave a
            // two-unit gap: in a 400-wide parent the first spans 0 to 199 and the second starts at
            // 201 with width 199.
            buttons.Children.Add(moreDetailsButton, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => { return (p.Width / 2) - 1; }));
            buttons.Children.Add(rateReviewButton, Constraint.RelativeToParent(p => { return (p.Width / 2) + 1; }), Constraint.Constant(0), Constraint.RelativeToParent(p => { return (p.Width / 2) - 1; }));

            StackLayout viewStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { }
            };
            // The fee panel is added only for SearchNeeds 1 to 4 while App.IncludeOP is false; the
            // check runs once when the cell is built, so later changes to these App values do not
            // alter existing cells.
            if ((App.searchModel.SearchNeeds == 1 && !App.IncludeOP)
               || (App.searchModel.SearchNeeds == 2 && !App.IncludeOP)
               || (App.searchModel.SearchNeeds == 3 && !App.IncludeOP)
               || (App.searchModel.SearchNeeds == 4 && !App.IncludeOP))
            {
                viewStackLayout.Children.Add(feeLayout);
            }

            viewStackLayout.Padding = new Thickness(10, 10, 10, 10);

            // Added after the optional fee panel, so the fee, when present, sits above the
            // buttons.
            viewStackLayout.Children.Add(buttons);
            viewStackLayout.Children.Add(orderButton);
            viewStackLayout.Children.Add(selectAgentButton);
            return viewStackLayout;
        }

        /// <summary>
        /// Each handler reads the model at click time, so a recycled cell acts on the model it
        /// currently shows.
        /// </summary>
        public void detailButton_Clicked(object sender, EventArgs e)
        {
            SearchResultModelV2 model = this.BindingContext as SearchResultModelV2;
            SearchResultCellHelper.CellFunctions.GetMoreDetails(model.Token);
        }

        public void orderButton_Clicked(object sender, EventArgs e)
        {
            SearchResultModelV2 model = this.BindingContext as SearchResultModelV2;
            SearchResultCellHelper.CellFunctions.PlaceOrder(model.Token);
        }

        public void selectAgentButton_Clicked(object sender, EventArgs e)
        {
            SearchResultModelV2 model = this.BindingContext as SearchResultModelV2;
            SearchResultCellHelper.CellFunctions.SelectAgent(model);
        }

        public void rateReviewButton_Clicked(object sender, EventArgs e)
        {
            SearchResultModelV2 model = this.BindingContext as SearchResultModelV2;
            SearchResultCellHelper.CellFunctions.RateAndReview(model.Token, model.Name);
        }
    }
}
