/*
 * Builds one vendor's comparison card as a vertical stack, all inside the constructor. It sums the
 * included fee details into settlement, government and other subtotals plus a grand total, taking
 * buyer or seller amounts according to the shared App.searchModel.SearchNeeds, and formats them as
 * caption/value rows. It then adds the vendor name, headline price, virtual-service text, a star
 * rating and a fee breakdown container switched to the same side. The public properties hand the
 * labels, buttons and breakdown container to the code that hosts the card. SearchNeeds must
 * already be set when the card is built, because it is read only here and later changes do not
 * update an existing card.
 */
using Xamarin.Forms;
using FenriRo.CustomControls;
using FenriRo.Models;

namespace FenriRo
{
    /// <summary>
    /// Card for one vendor: fee subtotals for the side chosen in App.searchModel.SearchNeeds,
    /// rating, virtual status, a hidden fee breakdown and action buttons.
    /// </summary>
    public class CompareLayout : StackLayout
    {
        /// <summary>
        /// Assigned once in the constructor; the properties stay settable, so the host can swap or
        /// restyle individual parts after construction.
        /// </summary>
        public Label NameLabel { get; set; }
        public Label PriceLabel { get; set; }
        public Label VirtualLabel { get; set; }
        public RatingLayout Rating { get; set; }
        /// <summary>
        /// None of the three buttons gets a Clicked handler in this class, so their behavior comes
        /// entirely from whoever subscribes through these properties.
        /// </summary>
        public TCButton DetailsButton { get; set; }
        public TCButton PlaceOrderButton { get; set; }
        public TCButton MoreInformationButton { get; set; }
        public StackLayout HudLayout { get; set; }

        /// <summary>
        /// Read-only text form of _virtualBranch, used once when VirtualLabel is built, so it
        /// yields "Yes" exactly when the vendor had no address at construction.
        /// </summary>
        public string VirtualBranch
        {
            get
            {
                if (_virtualBranch)
                {
                    return "Yes";
                }
                else
                {
                    return "No";
                }
            }
        }

        /// <summary>
        /// Set only in the constructor and never changed afterward, so VirtualBranch is fixed for
        /// the card's lifetime.
        /// </summary>
        bool _virtualBranch;

        /// <summary>
        /// model, model.Vendor, model.Fees and every fee's Details must be non-null; a foreach over
        /// a null collection or a member access on a null Vendor throws NullReferenceException
        /// before any child view is added.
        /// </summary>
        public CompareLayout(FenriRoVendorFeeDetail model)
        {

            // A vendor with no address is shown as offering virtual service.
            _virtualBranch = model.Vendor.Address == null;

            // FillAndExpand lets the card take the full width of its parent, with 5 units of
            // padding on all sides.
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Padding = 5;
            BackgroundColor = Color.White;

            NameLabel = new Label
            {
                Text = model.Vendor.Name,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18
            };

            // All four sums use decimal, so money adds without binary rounding; with an empty Fees
            // list every row and the headline show zero in the current currency format.
            decimal settlement = 0;
            decimal government = 0;
            decimal otherCharges = 0;
            decimal total = 0;

            // Subtotals by FeeTypeId: 1 and 5 go to the "Total Settlement" row, 2 to "Total Gov
            // Fee" and 3 to "Other Charges". Any other type counts only toward the grand total.
            foreach (var fee in model.Fees)
            {
                // SettlementTitle and Endorsements both add into settlement, so the card has no
                // separate endorsements row.
                if (fee.FeeTypeId == FeeType.SettlementTitle)
                {
                    // A detail with IncludeInFeeEstimate false is left out of both its subtotal
                    // and the grand total below.
                    foreach (var fd in fee.Details)
                    {
                        if (fd.IncludeInFeeEstimate)
                        {
                            // SearchNeeds 1-2 take buyer amounts, 3-4 take seller amounts, and 5-6
                            // also take buyer amounts. Any other value adds nothing, so every
                            // figure stays 0.
                            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
                            {
                                settlement += fd.BuyerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
                            {
                                settlement += fd.SellerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Refinance
                            {
                                // Refinance reads BuyerAmount just like the buyer case;
                                // SellerAmount is used only when SearchNeeds is 3 or 4.
                                settlement += fd.BuyerAmount;
                            }
                        }
                    }
                }
                else if (fee.FeeTypeId == FeeType.Endorsements)
                {
                    foreach (var fd in fee.Details)
                    {
                        if (fd.IncludeInFeeEstimate)
                        {
                            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
                            {
                                settlement += fd.BuyerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
                            {
                                settlement += fd.SellerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Refinance
                            {
                                settlement += fd.BuyerAmount;
                            }
                        }
                    }
                }
                else if (fee.FeeTypeId == FeeType.GovernmentRecording)
                {
                    // GovernmentRecording is the only type that feeds the "Total Gov Fee" row.
                    foreach (var fd in fee.Details)
                    {
                        if (fd.IncludeInFeeEstimate)
                        {
                            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
                            {
                                government += fd.BuyerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
                            {
                                government += fd.SellerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Refinance
                            {
                                government += fd.BuyerAmount;
                            }
                        }
                    }
                }
                else if (fee.FeeTypeId == FeeType.Other)
                {
                    // Other feeds the "Other Charges" row.
                    foreach (var fd in fee.Details)
                    {
                        if (fd.IncludeInFeeEstimate)
                        {
                            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
                            {
                                otherCharges += fd.BuyerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
                            {
                                otherCharges += fd.SellerAmount;
                            }
                            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Refinance
                            {
                                otherCharges += fd.BuyerAmount;
                            }
                        }
                    }
                }
            }

            // The grand total is a second pass over all fees of every type, with the same
            // IncludeInFeeEstimate and side rules. Example: type 1 = 100, type 2 = 50, type 4 = 25
            // gives subtotals 100 / 50 / 0 and a total of 175.
            foreach (var fee in model.Fees)
            {
                // Because this pass ignores FeeTypeId, the grand total equals settlement +
                // government + otherCharges only when every fee has one of the four types matched
                // above; any other type makes the total larger than the visible rows add up to.
                foreach (var fd in fee.Details)
                {
                    if (fd.IncludeInFeeEstimate)
                    {
                        if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
                        {
                            total += fd.BuyerAmount;
                        }
                        else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
                        {
                            total += fd.SellerAmount;
                        }
                        else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Refinance
                        {
                            total += fd.BuyerAmount;
                        }
                    }
                }
            }


            // The trailing space in each caption separates it from its value when both sit in one
            // horizontal row.
            var settlementLabel = new Label
            {
                Text = "Total Settlement: ",
                TextColor = Color.Black,
               
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var governmentLabel = new Label
            {
                Text = "Total Gov Fee: ",
                TextColor = Color.Black,
               
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var otherChargesLabel = new Label
            {
                Text = "Other Charges: ",
                TextColor = Color.Black,
               
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // The captions use StartAndExpand, so each caption takes the spare width of its row
            // and pushes the value label toward the right edge.
            var totalLabel = new Label
            {
                Text = "Grand Total: ",
                TextColor = Color.Black,
                
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // The "C" format follows the current culture, so the currency symbol and separators
            // depend on the device locale.
            var settlementValueLabel = new Label
            {
                Text = string.Format("{0:C}", settlement),
                TextColor = Color.Black,
                
                FontAttributes = FontAttributes.None,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.End
            };

            // The value labels use End alignment, which with the expanding captions lines up all
            // four amounts on the right.
            var governmentValueLabel = new Label
            {
                Text = string.Format("{0:C}", government),
                TextColor = Color.Black,
                
                FontAttributes = FontAttributes.None,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.End
            };

            var otherChargesValueLabel = new Label
            {
                Text = string.Format("{0:C}", otherCharges),
                TextColor = Color.Black,
                
                FontAttributes = FontAttributes.None,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.End
            };

            var totalValueLabel = new Label
            {
                Text = string.Format("{0:C}", total),
                TextColor = Color.Black,
                
                FontAttributes = FontAttributes.None,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.End
            };

            // Each row pairs a caption with its value horizontally; the four rows are added to the
            // card in settlement, government, other, total order.
            var settlementLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    settlementLabel,
                    settlementValueLabel

                }
            };

            var governmentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    governmentLabel,
                    governmentValueLabel

                }
            };

            var otherChargesLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    otherChargesLabel,
                    otherChargesValueLabel

                }
            };

            var totalLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    totalLabel,
                    totalValueLabel

                }
            };

            // The headline price repeats the grand total, not a subtotal.
            PriceLabel = new Label
            {
                Text = string.Format("{0:C}", total),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20,

            };

            // The text is built once from VirtualBranch, giving "Virtual Service: Yes" for a
            // vendor with a null Address.
            VirtualLabel = new Label
            {
                Text = $"Virtual Service: {VirtualBranch}",
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };

            // The number of stars shown is set separately through SetStars below.
            Rating = new RatingLayout(25);
            int stars = 0;
            // Skipping an exact zero does not change the result, since 0 divided by 2 is also 0
            // stars; the check only avoids the division.
            if (model.Vendor.RatingAverage != 0.00M)
            {
                // The cast binds tighter than the division, so the average is truncated first and
                // then halved by integer division. Example: 7.9 becomes 7, then 3 stars. Averages
                // below 2 give 0 stars.
                stars = (int)model.Vendor.RatingAverage / 2;
            }
            // stars always holds a value at this point: 0 when the average is zero, otherwise the
            // truncated and halved average.
            Rating.SetStars(stars);
            Rating.BackgroundColor = Color.White;

            // DetailsButton shares PrimaryColor with MoreInformationButton, while PlaceOrderButton
            // alone uses ThirdColor.
            DetailsButton = new TCButton("Fees Detail", UIConstants.PrimaryColor);

            // The breakdown holds all fees, shown for the same side as the totals. If SearchNeeds
            // is outside 1-6, SwitchMode is never called.
            HUDContainer hud = new HUDContainer();
            hud.ShowToggles = true;
            // The breakdown is filled from the same model as the totals, so it lists the same
            // fees, including detail rows that the sums above leave out.
            hud.PopulateFees(model);

            // The mode mirrors the side used for the sums: 1-2 Buyer, 3-4 Seller, 5-6 Borrower.
            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
            {
                hud.SwitchMode(HUDMode.Buyer);
            }
            else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
            {
                hud.SwitchMode(HUDMode.Seller);
            }
            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Refinance
            {
                // Refinance switches the breakdown to Borrower mode, while the subtotals above
                // read BuyerAmount in this case.
                hud.SwitchMode(HUDMode.Borrower);
            }

            // Hidden at first; other code is expected to toggle its visibility, for example from
            // DetailsButton.
            HudLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                Children =
                {
                    hud
                }
            };

            // Place Order gets the third color, which sets it apart from the two primary-colored
            // buttons.
            PlaceOrderButton = new TCButton("Place Order", UIConstants.ThirdColor);
            // The vendor token rides on BindingContext so click handlers can tell which vendor the
            // button belongs to.
            PlaceOrderButton.BindingContext = model.Vendor.Token;

            MoreInformationButton = new TCButton("Company Details", UIConstants.PrimaryColor);
            // It carries the same token as PlaceOrderButton, so handlers on either button resolve
            // the same vendor.
            MoreInformationButton.BindingContext = model.Vendor.Token;

            // This order sets the on-screen order, with the hidden breakdown placed right under
            // its Details button.
            Children.Add(NameLabel);
            // The four fee rows come directly after the name and before the headline price.
            Children.Add(settlementLayout);
            Children.Add(governmentLayout);
            Children.Add(otherChargesLayout);
            Children.Add(totalLayout);
            Children.Add(PriceLabel);
            Children.Add(VirtualLabel);
            Children.Add(Rating);
            Children.Add(DetailsButton);
            Children.Add(HudLayout);
            // Company Details is added before Place Order, which makes Place Order the last item
            // on the card.
            Children.Add(MoreInformationButton);
            Children.Add(PlaceOrderButton);
        }
    }
}
