/*
 * A vertical Xamarin.Forms layout that shows a fee breakdown as rows with alternating shading, and
 * can show a buyer/seller toggle above it. The constructor and CreateLayout choose the starting
 * Mode from App.searchModel.SearchNeeds and add the selector row. PopulateFees then adds a header
 * and the fee sections, building a HUDRow from each FeeTypeId group and recording it in
 * AllFeeRows. SwitchMode later updates the header label and the payoff row, and passes the new
 * mode to every recorded row. SwitchMode writes to the header label that PopulateFees creates, so
 * PopulateFees has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using FenriRo.Models;
using FenriRo.Pages;
using Essentials = Xamarin.Essentials;

namespace FenriRo.CustomControls
{
    /// <summary>
    /// Children appear in the order they are added: the selector row from the constructor, then the
    /// header, the main fee container, the informational section and the miscellaneous section from
    /// PopulateFees.
    /// </summary>
    public class HUDContainer : StackLayout 
    {
        /// <summary>
        /// The radio buttons are created before CreateLayout because CreateLayout sets their
        /// Checked state and BuildBuyerSellerSelectorRow places them in the row.
        /// </summary>
        public HUDContainer()
        {
            AllFeeRows = new List<HUDRow>();
            buyerRadio = new CustomRadioButton { BackgroundColor = UIConstants.HUDRowPurple, Text = "Buyer", TextColor = Color.Black , WidthRequest = 90, HorizontalOptions = LayoutOptions.End };
            sellerRadio = new CustomRadioButton { BackgroundColor = UIConstants.HUDRowPurple, Text = "Seller", TextColor = Color.Black, WidthRequest=90, HorizontalOptions = LayoutOptions.End };

            // CreateLayout replaces this hidden placeholder with the built selector row, so the
            // row that ends up in Children starts visible until ShowToggles is set.
            BuyerSellerSelectorRow= new StackLayout { IsVisible = false };
            FeesContainer = new StackLayout();

            // Every fee row overwrites this before it is used, except a payoff row reached outside
            // a seller search, which reuses the last value; with no earlier rows that value is
            // Color.Default.
            BgColor = Color.Default;
            CreateLayout();
        }
              
        private bool _showToggles = false;
        /// <summary>
        /// The setter writes through to the current selector row, so it only works after
        /// CreateLayout has assigned the real row. The getter returns the stored flag and never
        /// reads the row back.
        /// </summary>
        public bool ShowToggles
        {
            get { return _showToggles; }
            set
            {
                _showToggles = value;
                BuyerSellerSelectorRow.IsVisible = _showToggles;
            }
        }
        /// <summary>
        /// Every HUDRow built by PopulateFees, across all sections, so SwitchMode can reach each
        /// one.
        /// </summary>
        private List<HUDRow> AllFeeRows;
        private CustomRadioButton buyerRadio;
        private CustomRadioButton sellerRadio;
        /// <summary>
        /// Null until BuildHUDHeaderRow runs, and only created when SearchNeeds is 1 to 4.
        /// </summary>
        private Label percentLabel;
        private StackLayout BuyerSellerSelectorRow;
        private StackLayout FeesContainer;
        /// <summary>
        /// Kept so SwitchMode can show or hide the payoff row after it is built.
        /// </summary>
        private HUDRow payoffRow;
        /// <summary>
        /// Set aside during the FeeTypeId 3 loop so the payoff row can be placed after all the
        /// other rows in the main container.
        /// </summary>
        private FeeDetail payoffFeeDetail;
        /// <summary>
        /// A running row counter shared by every section and every PopulateFees call. Shading
        /// alternates across section boundaries instead of restarting in each section.
        /// </summary>
        private int index;
        private Color BgColor;


        public bool ReadOnly { get; set; }

        /// <summary>
        /// CreateLayout sets this from SearchNeeds: 1 or 2 gives Buyer, 3 or 4 gives Seller, 5 or 6
        /// gives Borrower. Any other value leaves the enum default. Each HUDRow receives it when it
        /// is built, and SwitchMode replaces it.
        /// </summary>
        public HUDMode Mode { get; set; }

        private void CreateLayout()
        {
            //add based on what user is doing

            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2) //Buyer
            {
                Mode = HUDMode.Buyer;
                // The CheckedChanged handlers are attached later in BuildBuyerSellerSelectorRow,
                // so this first check does not go through OnCheckedChanged.
                buyerRadio.Checked = true;
            }
            else if(App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4) //Seller
            {
                Mode = HUDMode.Seller;
                sellerRadio.Checked = true;
            }
            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6) //Borrower
            {
                // Neither radio is checked for a borrower, and no radios are added to the selector
                // row for this case.
                Mode = HUDMode.Borrower;
            }

            //update spacing to allow for background color to display;
            Spacing = 0;
            BackgroundColor = Color.White;

            //add mode toggle
            BuyerSellerSelectorRow = BuildBuyerSellerSelectorRow();
            Children.Add(BuyerSellerSelectorRow);
          
               
        
        }

        /// <summary>
        /// Fee groups are chosen by FeeTypeId, and only the first group of each id is used. The
        /// main container takes 1, then the included details of 5, then 2, then 3 with the payoff
        /// held to the end. After that come the details of 5 that are not included, and finally 4.
        /// Each call adds a new header and new sections, and keeps adding to AllFeeRows and index.
        /// </summary>
        public void PopulateFees(FenriRoVendorFeeDetail feeModel)
        {
            //add heading 
            Children.Add(BuildHUDHeaderRow());

            // Kept hidden while it is being filled and only made visible just before it is added.
            StackLayout feeDetailContainer = new StackLayout { IsVisible = false,Spacing = 0};

            var allDetails = feeModel.Fees.Where((x) => x.FeeTypeId == 1).FirstOrDefault();
            
            if (allDetails != null)
            {
                if (App.IsManualShowPremium)
                {
                    // This reads the search needs from the fee model rather than from
                    // App.searchModel, which the rest of the class uses.
                    var searchNeeds = feeModel.SearchModel.SearchNeeds;

                    // True only for SearchNeeds 1 or 3.
                    bool isBorBuyer = searchNeeds == 1 || searchNeeds == 3;
                    List<string> lookupCodesToShow = new List<string>();
                    List<string> showTheseChildrenLookupCodes = new List<string>();

                    // When this is false, both lists stay empty and the loop below builds the same
                    // rows as the plain branch.
                    if (isBorBuyer && App.IncludeOP)
                    {
                        lookupCodesToShow.AddRange(new[] { LookupCode.OwnersTitleInsurance,LookupCode.LendersTitleInsurance });
                        showTheseChildrenLookupCodes.AddRange(new[] { LookupCode.OwnersCoveragePremiumLECD, LookupCode.LendersCoveragePremiumLECD });
                    }

                    foreach (var feeDetail in allDetails.Details)
                    {
                        if (lookupCodesToShow.Contains(feeDetail.LookupCode))
                        {
                            // When a parent fee in lookupCodesToShow has an "-A" child, the child
                            // takes the parent's row. The new detail mixes values: BuyerPercent
                            // comes from the parent and everything else from the child.
                            var extraDetail = feeDetail.FeeDetails.FirstOrDefault(d => showTheseChildrenLookupCodes.Contains(d.LookupCode));

                            // When no matching child is found, the code falls through and the
                            // parent gets its own row. For example, a parent OwnersTitleInsurance
                            // with a child OwnersCoveragePremiumLECD gives one row that shows the
                            // child's name and amounts with the parent's BuyerPercent.
                            if (extraDetail != null)
                            {
                                FeeDetail newDetail = new FeeDetail();
                                newDetail.BuyerAmount = extraDetail.BuyerAmount;
                                newDetail.BuyerPercent = feeDetail.BuyerPercent;
                                newDetail.HelpText = extraDetail.HelpText;
                                newDetail.IncludeInFeeEstimate = extraDetail.IncludeInFeeEstimate;
                                newDetail.LookupCode = extraDetail.LookupCode;
                                newDetail.Name = extraDetail.Name;
                                newDetail.RecordID = extraDetail.RecordID;
                                newDetail.SellerAmount = extraDetail.SellerAmount;
                                newDetail.SellerPercent = extraDetail.SellerPercent;
                                // The substituted row is always shown as not editable, whatever
                                // the source details hold.
                                newDetail.IsEditable = false;

                                // The counter picks the shade: index 0 is #eee, 1 is white, 2 is
                                // #eee, and so on. It is then advanced so the next row gets the
                                // other colour.
                                BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                                index++;

                                var row = new HUDRow(newDetail, Mode, BgColor);

                                feeDetailContainer.Children.Add(row);
                                AllFeeRows.Add(row);

                                // Skips the parent's own row, so each parent here gives exactly
                                // one row.
                                continue;
                            
                            }
                        }

                        BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                        index++;

                        var row2 = new HUDRow(feeDetail, Mode, BgColor);

                        feeDetailContainer.Children.Add(row2);
                        AllFeeRows.Add(row2);
                    }
                }
                else
                {
                    foreach (var feeDetail in allDetails.Details)
                    {
                        BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                        index++;

                        var row = new HUDRow(feeDetail, Mode, BgColor);

                        feeDetailContainer.Children.Add(row);
                        AllFeeRows.Add(row);
                    }
                }
            }

            // Only the details included in the estimate go into the main container here. The
            // excluded details of a FeeTypeId 5 group are shown later in the informational
            // section.
            var titleAgentBrokerageDetails = feeModel.Fees.Where((x) => x.FeeTypeId == 5).FirstOrDefault();
            if (titleAgentBrokerageDetails != null)
            {
                foreach (var feeDetail in titleAgentBrokerageDetails.Details)
                {
                    if (feeDetail.IncludeInFeeEstimate)
                    {
                        BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                        index++;
                       
                        var row = new HUDRow(feeDetail, Mode, BgColor);

                        feeDetailContainer.Children.Add(row);
                        AllFeeRows.Add(row);
                    }
                }
            }


            var fenriRoDetails = feeModel.Fees.Where((x) => x.FeeTypeId == 2).FirstOrDefault();
            if (fenriRoDetails != null)
            {
                foreach (var feeDetail in fenriRoDetails.Details)
                {
                    BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                    index++;

                    var row = new HUDRow(feeDetail, Mode, BgColor);

                    feeDetailContainer.Children.Add(row);
                    AllFeeRows.Add(row);
                }
            }

            var fromPreviousPolicy = feeModel.Fees.Where((x) => x.FeeTypeId == 3).FirstOrDefault();
            if (fromPreviousPolicy != null)
            {
                foreach (var feeDetail in fromPreviousPolicy.Details)
                {
                    // Mode still holds the value CreateLayout chose from SearchNeeds 1 or 2. Buyer
                    // searches never get a payoff row, and payoffRow stays null for them.
                    if (feeDetail.LookupCode == LookupCode.PayoffAmount && Mode == HUDMode.Buyer) //only for seller searches
                        continue;

                    // If several payoff details are present, the last one is the one kept.
                    if (feeDetail.LookupCode == LookupCode.PayoffAmount)
                        payoffFeeDetail = feeDetail;
                    else
                    {
                        BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                        index++;

                        var row = new HUDRow(feeDetail, Mode, BgColor);

                        feeDetailContainer.Children.Add(row);
                        AllFeeRows.Add(row);
                    }
                }
            }
            //seller only
            if (payoffFeeDetail != null)
            {
                // Only seller searches (3 or 4) advance the shading. For any other search the
                // payoff row reuses the colour of the row just before it, and the counter is not
                // advanced.
                if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4)
                {
                    BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                    index++;
                }

                // Kept in a field, and also added to AllFeeRows, so SwitchMode both toggles its
                // visibility and switches its mode.
                payoffRow = new HUDRow(payoffFeeDetail, Mode, BgColor);
                feeDetailContainer.Children.Add(payoffRow);
                AllFeeRows.Add(payoffRow);
            }



            feeDetailContainer.IsVisible = true;
            Children.Add(feeDetailContainer);



            //ADD INFORMATIONAL FEES
            var infoLayout = BuildSeparator(5, "Additional fees which may apply", false);
            // The separator above this section uses fee type 5 and has no collapse toggle.
            StackLayout infoFeeDetailContainer = new StackLayout { IsVisible = true, Spacing = 0 };

            // Picks the first FeeTypeId 5 group that has at least one excluded detail. This can be
            // a different group from the one read for the main container if several groups share
            // that id.
            var infoFees = feeModel.Fees.Where((x) => x.FeeTypeId == 5 && x.Details.Any(t => t.IncludeInFeeEstimate == false)).FirstOrDefault();
            if (infoFees != null)
            {
                foreach (var feeDetail in infoFees.Details)
                {
                    if (feeDetail.IncludeInFeeEstimate == false)
                    {
                        BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                        index++;

                        var row = new HUDRow(feeDetail, Mode, BgColor);

                        infoFeeDetailContainer.Children.Add(row);
                        AllFeeRows.Add(row);
                    }
                }

                if (infoFees.Details.Count > 0)
                {
                    Children.Add(infoLayout);
                    Children.Add(infoFeeDetailContainer);
                }
            }


            //ADD misc
            var miscLayout = BuildSeparator(5, "Miscellaneous Fees", false);
            StackLayout miscFeeDetailContainer = new StackLayout { IsVisible = true, Spacing = 0 };

            var misc = feeModel.Fees.Where((x) => x.FeeTypeId == 4).FirstOrDefault();
            if (misc != null)
            {
                foreach (var feeDetail in misc.Details)
                {
                    // Stamps the group id onto each detail before its row is built. This changes
                    // the detail in the fee model itself.
                    feeDetail.FeeType = misc.FeeTypeId;

                    BgColor = ((index) % 2 == 0) ? Color.FromHex("#eee") : Color.White;
                    index++;

                    var row = new HUDRow(feeDetail, Mode, BgColor);

                    miscFeeDetailContainer.Children.Add(row);
                    AllFeeRows.Add(row);
                }

                // The separator and the container are only added when the group has details, so an
                // empty group leaves no heading behind.
                if (misc.Details.Count > 0)
                {
                    Children.Add(miscLayout);
                    Children.Add(miscFeeDetailContainer);
                }
            }
        }

        /// <summary>
        /// The purple bar has extra top padding on iOS (30 against 10). The radios and their
        /// handlers are added only for SearchNeeds 1 to 4. For other searches the bar shows only
        /// its title.
        /// </summary>
        private StackLayout BuildBuyerSellerSelectorRow()
        {
            StackLayout selectorRow = new StackLayout { BackgroundColor = Color.White };

            selectorRow.Spacing = 0;
            StackLayout layout = new StackLayout { BackgroundColor = UIConstants.HUDRowPurple , Orientation = StackOrientation.Horizontal , Padding=Device.RuntimePlatform==Device.iOS ? new Thickness(10,30,10,10) : new Thickness(10)};

            layout.Children.Add(new Label { Text = "Fee Details", TextColor = Color.Black, VerticalOptions = LayoutOptions.CenterAndExpand });

            StackLayout sideLayout = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, Orientation = StackOrientation.Horizontal };

            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2 || App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds ==4)
            {
                buyerRadio.CheckedChanged += OnCheckedChanged;
                sideLayout.Children.Add(buyerRadio);

                sellerRadio.CheckedChanged += OnCheckedChanged;
                sideLayout.Children.Add(sellerRadio);
            }

            layout.Children.Add(sideLayout);

            selectorRow.Children.Add(layout);
            return selectorRow;
        }
        /// <summary>
        /// The percent column is created only for SearchNeeds 1 to 4. It shows "Loading..." until
        /// SwitchMode sets its text. SearchNeeds 5 or 6 get only the amount column, and any other
        /// value gets only the description.
        /// </summary>
        private StackLayout BuildHUDHeaderRow()
        {
            StackLayout headerLayout = new StackLayout { BackgroundColor = UIConstants.HUDRowPurple, Padding = new Thickness(5), Orientation = StackOrientation.Horizontal };

            Label feeDescription = new Label { TextColor = Color.Black, BackgroundColor = Color.Transparent, Text = "Fee Description", WidthRequest = 160, FontSize = App.LabelFontSize , FontAttributes=FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.CenterAndExpand };
            
            // The CR-LF splits the heading over two lines to fit the 55-unit width.
            Label totalFee = new Label { TextColor = Color.Black, BackgroundColor = Color.Transparent, Text = "Fee \r\nAmt", WidthRequest=55, FontSize=App.LabelFontSize, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.EndAndExpand,VerticalOptions=LayoutOptions.CenterAndExpand};

            headerLayout.Children.Add(feeDescription);

            if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2 || App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4)
            {
                percentLabel = new Label { TextColor = Color.Black, BackgroundColor = Color.Transparent,  Text = "Loading...", WidthRequest = 70,HorizontalTextAlignment= TextAlignment.Start, FontSize = App.LabelFontSize , FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

                var totalFeeFields = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.Transparent,
                };

                totalFeeFields.Children.Add(percentLabel);
                totalFeeFields.Children.Add(totalFee);
                headerLayout.Children.Add(totalFeeFields);
            }
            else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6)
            {
                var totalFeeFields = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.Transparent,
                };

                totalFeeFields.Children.Add(totalFee);

                headerLayout.Children.Add(totalFeeFields);
            }




            return headerLayout;
        }
        /// <summary>
        /// Builds a purple bar asking about the percentage, with a NO button that opens the fee
        /// edit page through button_Clicked.
        /// </summary>
        private StackLayout BuildFooterQuestion()
        {
            Label label = new Label { TextColor = Color.Black, Text = "Is this the % you are paying?", VerticalOptions = LayoutOptions.CenterAndExpand };
            Button button = new TCButton { Text = "NO", BackgroundColor = UIConstants.ThirdColor, TextColor = Color.White, CornerRadius = 0, WidthRequest = 60, HorizontalOptions = LayoutOptions.CenterAndExpand };
            button.Clicked += button_Clicked;

            StackLayout fieldLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 70 };
            fieldLayout.Children.Add(button);

            StackLayout layout = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = UIConstants.HUDRowPurple, Padding = new Thickness(10, 5, 0, 5) };

            layout.Children.Add(label);
            layout.Children.Add(fieldLayout);

            return layout;
        }

        /// <summary>
        /// No reference to the amount label is kept, so it shows "$0.00" unless a caller walks the
        /// children to change it.
        /// </summary>
        private StackLayout BuildTotalRow(string totalLabel)
        {
            StackLayout layout = new StackLayout { BackgroundColor = UIConstants.HUDRowPurple, Padding = new Thickness(10), Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };

            Label label = new Label { Text = totalLabel, TextColor = Color.Black};
            Label total = new Label { Text = "$0.00", TextColor = Color.Black, HorizontalOptions = LayoutOptions.EndAndExpand };

            layout.Children.Add(label);
            layout.Children.Add(total);

            return layout;
        }
        /// <summary>
        /// The fee type is stored as BindingContext on both the tap recognizer and the bar, and the
        /// tap handler reads it from the bar. The collapse image is added only when showCollapse is
        /// true.
        /// </summary>
        private StackLayout BuildSeparator(int feeType, string separatorText=null, bool showCollapse=true)
        {
            Label label = new Label { TextColor = Color.Black, Text =  separatorText, LineBreakMode = LineBreakMode.WordWrap, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
            Image toggle = new Image { Source = "Collapse.png", HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

            StackLayout toggleContainer = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            toggleContainer.Children.Add(toggle);

            TapGestureRecognizer tapped = new TapGestureRecognizer();
            tapped.BindingContext = feeType;
            tapped.Tapped += separatorTappedGesture_Tapped;

            StackLayout layout = new StackLayout { BackgroundColor = UIConstants.HUDRowPurple, Padding = new Thickness(10), Orientation = StackOrientation.Horizontal, GestureRecognizers = { tapped }, BindingContext = feeType };

            layout.Children.Add(label);
            if (showCollapse)
            {
                layout.Children.Add(toggleContainer);
            }

            return layout;
        }

        #region Button Actions
        /// <summary>
        /// Unchecking events return early, so only the radio that has just been checked drives the
        /// switch. If SwitchMode unchecking the other radio raises this event again, that call also
        /// stops here.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs<bool> e)
        {
            CustomRadioButton radio = sender as CustomRadioButton;

            if (!radio.Checked)
                return;

            // The mode is matched on the visible button text, so these strings must match the Text
            // set in the constructor.
            if (radio.Text == "Buyer")
                SwitchMode(HUDMode.Buyer);
            if (radio.Text == "Seller")
                SwitchMode(HUDMode.Seller);
        }
        private void button_Clicked(object sender, EventArgs e)
        {
            // Opens the edit page on this view's navigation stack, passing the mode that is
            // current when the button is clicked.
            Navigation.PushAsync(new FeeDetailEditPage(App.vendor, Mode, null));
        }
        void separatorTappedGesture_Tapped(object sender, EventArgs e)
        {
            // The sender is the bar the recognizer is attached to, so this reads the fee type that
            // BuildSeparator stored on it.
            var feeType = (int)((StackLayout)sender).BindingContext;
        }
        #endregion
        #region Helpers Methods
        /// <summary>
        /// Looks at the first direct child that is exactly a StackLayout, then at the first child
        /// inside it that is exactly an Image. This matches the toggle container from
        /// BuildSeparator. When nothing is found it returns a new detached Image instead of null,
        /// so callers can set properties without checking.
        /// </summary>
        Image GetImageView(StackLayout layout)
        {
            var stackLayout = layout.Children.Where(x => x.GetType() == typeof(StackLayout)).Select(x => (StackLayout)x).FirstOrDefault();
            if (stackLayout == null)
                return new Image();

            var image = (Image)stackLayout.Children.Where(x => x.GetType() == typeof(Image)).FirstOrDefault();

            if (image == null)
                return new Image();

            return image;
        }
        #endregion
        /// <summary>
        /// For Borrower or any other mode, only Mode and the rows change. The radios, the percent
        /// label and the payoff row are left as they are.
        /// </summary>
        public void SwitchMode(HUDMode mode)
        {
            Mode = mode; 

           
                if((mode == HUDMode.Buyer))
                {
                    this.sellerRadio.Checked = false;
                    // percentLabel must already exist, which needs PopulateFees to have run with
                    // SearchNeeds 1 to 4.
                    percentLabel.Text = "Buyer " + Environment.NewLine + "Paid %";

                    if (payoffRow != null)
                        payoffRow.IsVisible = false;
                }
                else if(mode == HUDMode.Seller)
                {
                    this.buyerRadio.Checked = false;
                    percentLabel.Text = "Seller " + Environment.NewLine + "Paid %";
                    
                    if (payoffRow != null)
                        payoffRow.IsVisible = true;
                }


                // Every row is switched, including the payoff, informational and miscellaneous
                // rows, so each row re-renders its own values for the new mode.
                foreach (var feeRow in AllFeeRows)
                {
                    feeRow.Switch(this.Mode);
                }

           
        }
       
    }

    /// <summary>
    /// Holds one IHUDRow in a static property, so the same value is shared by every container and
    /// page in the process.
    /// </summary>
    public class HUDRowHelper
    {
        public static IHUDRow Helper { get; set; }
    }
}
