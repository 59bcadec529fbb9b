/*
 * Builds the rows of a fee table. HUDRow shows one FeeDetail as a name, an optional percent column
 * and an amount, with hidden HUDRowHelp and HUDRowChild rows beneath it that a tap on the name
 * shows or hides. Each row's BindingContext is its fee object. Switch points the percent and
 * amount labels at the buyer or seller properties of that object for the chosen HUDMode, and
 * HUDRow passes the mode on to each child row. A HUDRowChild can carry its own help row with its
 * own tap toggle, and TCLabel is the label type used for the tappable names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenriRo.Models;
using Xamarin.Forms;

namespace FenriRo.CustomControls
{
    /// <summary>
    /// Layout tree: this &gt; feeRow &gt; feeContainer, which holds the name label and then
    /// feePercentContainer with the percent and amount columns. Inside feeRow, feeContainer is
    /// followed by the help row and then the child rows in fee order.
    /// </summary>
    public class HUDRow : StackLayout
    {
        /// <summary>
        /// Expanded state, flipped by a tap on the name; it starts false to match the help and
        /// child rows, which are created hidden.
        /// </summary>
        public bool ChildrenVisible = false;
        /// <summary>
        /// Background for this row, feeContainer and each child row; it is assigned before
        /// CreateLayout runs so that InitializeComponent sees it.
        /// </summary>
        public Color BgColor = Color.Default;
        HUDMode rowType;
        /// <summary>
        /// Help rows and child rows are collected here so that ExpandOrCollapseChildren can show or
        /// hide them together.
        /// </summary>
        List<HUDRowChild> allRows = new List<HUDRowChild>();
        List<HUDRowHelp> allHelpRows = new List<HUDRowHelp>();

        /// <summary>
        /// A single recognizer shared by feeLabel for both help text and child fees; CreateLayout
        /// attaches it at most once.
        /// </summary>
        TapGestureRecognizer feeTapped = new TapGestureRecognizer();
        internal StackLayout feePercentContainer, feeRow, feeContainer, amountLayout, percentLayout;
        internal Label percentLabel, amountValue;
        internal TCLabel feeLabel;

        public HUDRow(FeeDetail fee, HUDMode rowType, Color bgColor)
        {
            feePercentContainer = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(0, 0, 10, 0) };
            feeRow = new StackLayout { Spacing = 0 };
            feeContainer = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(10, 5, 0, 5), Spacing = 0 };
            amountLayout = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 85 };
            percentLayout = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 75 };

            // Labels show "Loading..." until their bindings supply text once BindingContext is
            // set.
            percentLabel = new Label { BackgroundColor = Color.Transparent, TextColor = Color.Black, Text = "Loading...", HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = App.LabelFontSize - 2 };
            amountValue = new Label { BackgroundColor = Color.Transparent, TextColor = Color.Black, Text = "Loading...", HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = App.LabelFontSize - 2 };

            feeLabel = new TCLabel { TextColor = Color.Black, Text = "Loading...", FontSize = App.LabelFontSize - 2, WidthRequest = 165, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

            // Both values are stored before CreateLayout, which reads rowType to pick the columns
            // and BgColor inside InitializeComponent.
            this.rowType = rowType;

            BgColor = bgColor;
            CreateLayout(fee);
        }

        void CreateLayout(FeeDetail fee)
        {
            // Must run first: it puts feeLabel at the front of feeContainer and places the labels
            // in their column layouts before the branches below add those columns.
            InitializeComponent();

            // Buyer and Seller modes get the column layouts; Borrower mode places amountValue
            // directly in feePercentContainer with no percent column.
            if (rowType != HUDMode.Borrower)
            {
                // The percent column is dropped for payoff-amount fees and for fee type 4; for
                // type 4, Switch also binds the amount to OptionalFeeAmount.
                if (fee.LookupCode != LookupCode.PayoffAmount && fee.FeeType != 4)
                {
                    feePercentContainer.Children.Add(percentLayout);
                }
                feePercentContainer.Children.Add(amountLayout);
                feeContainer.Children.Add(feePercentContainer);
            }
            else
            {
                feePercentContainer.Children.Add(amountValue);
                feeContainer.Children.Add(feePercentContainer);
            }

            feeRow.Children.Add(feeContainer);
            // Help text makes the name underlined and tappable; the help row goes right under
            // feeContainer, before any child rows.
            if (!string.IsNullOrWhiteSpace(fee.HelpText))
            {
                feeLabel.IsUnderline = true;
                feeLabel.GestureRecognizers.Add(feeTapped);

                HUDRowHelp helpRow = new HUDRowHelp(fee);
                helpRow.IsVisible = false;
                feeRow.Children.Add(helpRow);
                allHelpRows.Add(helpRow);
            }

            if (fee.FeeDetails != null && fee.FeeDetails.Count > 0)
            {
                // Skips the add when the help-text branch has already attached the shared
                // recognizer, so it is not in the collection twice.
                if (feeLabel.GestureRecognizers.Count == 0)
                {
                    feeLabel.GestureRecognizers.Add(feeTapped);
                }
                feeLabel.IsUnderline = true;

                foreach (ChildFeeDetail childFee in fee.FeeDetails)
                {
                    HUDRowChild row = new HUDRowChild(childFee);
                    row.IsVisible = false;
                    row.BackgroundColor = BgColor;

                    allRows.Add(row);
                    feeRow.Children.Add(row);
                }
            }

            // BindingContext must be set before Switch, which reads it and returns early on null;
            // it also resolves the Name and BuyerPercent bindings made in InitializeComponent.
            this.Children.Add(feeRow);
            this.BindingContext = fee;

            Switch(rowType);
        }        

        /// <summary>
        /// Flips ChildrenVisible and applies it; the first tap on a collapsed row shows its help
        /// row and every child row.
        /// </summary>
        void feeTapped_Tapped(object sender, EventArgs e)
        {
            if (ChildrenVisible)
            {
                ChildrenVisible = false;
            }
            else
            {
                ChildrenVisible = true;
            }
            ExpandOrCollapseChildren(ChildrenVisible);
        }

        /// <summary>
        /// Help rows that belong to child rows are not touched here; each keeps its own state and
        /// toggles only from that child's tap.
        /// </summary>
        void ExpandOrCollapseChildren(bool showChildren)
        {
            foreach(HUDRowHelp row in allHelpRows)
            {
                row.IsVisible = showChildren;
            }

            foreach (HUDRowChild row in allRows)
            {                
                row.IsVisible = showChildren;
            }
        }
        
        /// <summary>
        /// Records the mode on the fee and rebinds the labels to that mode's properties. Example: a
        /// Seller row with SellerPercent 2.5 and SellerAmount 1500 shows "2.5%" and, in a US
        /// culture, "$1,500.00". Any mode other than these three leaves the label bindings as they
        /// were.
        /// </summary>
        public void Switch(HUDMode rowType)
        {
            FeeDetail fee = (FeeDetail)this.BindingContext;
            if (fee == null) return;

            // Stores the mode on the bound fee object itself, not only in this view.
            fee.FeeMode = rowType;
            

            if (rowType == HUDMode.Buyer)
            {
                if (this.percentLabel != null)
                {
                    this.percentLabel.SetBinding(Label.TextProperty, new Binding("BuyerPercent", BindingMode.Default, null, null, "{0}%"));
                }

                if (this.amountValue != null)
                {
                    this.amountValue.SetBinding(Label.TextProperty, new Binding("BuyerAmount", BindingMode.Default, null, null, "{0:C2}"));
                }
            }
            else if (rowType == HUDMode.Seller)
            {
                if (this.percentLabel != null)
                {
                    this.percentLabel.SetBinding(Label.TextProperty, new Binding("SellerPercent", BindingMode.Default, null, null, "{0}%"));
                }

                if (this.amountValue != null)
                {
                    this.amountValue.SetBinding(Label.TextProperty, new Binding("SellerAmount", BindingMode.Default, null, null, "{0:C2}"));
                }
            }
            else if (rowType == HUDMode.Borrower)
            {
                // Borrower rows have no percent column, so only the amount is rebound, and it uses
                // the buyer amount.
                if (this.amountValue != null)
                {
                    this.amountValue.SetBinding(Label.TextProperty, new Binding("BuyerAmount", BindingMode.Default, null, null, "{0:C2}"));
                }
            }

            // Runs after the mode branches, so for fee type 4 this unformatted OptionalFeeAmount
            // binding replaces whichever amount binding was set above, in every mode.
            if (fee.FeeType == 4)
            {
                this.amountValue.SetBinding(Label.TextProperty, new Binding("OptionalFeeAmount", BindingMode.Default, null, null, null));
            }

            // Passes the mode on so that child amounts and percents follow the parent row.
            foreach (HUDRowChild row in allRows)
            {
                row.Switch(rowType);
            }
        }
        /// <summary>
        /// Called once, at the start of CreateLayout. The percent binding made here has no format
        /// and is replaced by a formatted one when Switch runs in Buyer or Seller mode.
        /// </summary>
        void InitializeComponent()
        {
            this.BackgroundColor = BgColor;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Padding = 0;
            this.Spacing = 0;

            feeLabel.SetBinding(Label.TextProperty, "Name", BindingMode.Default, null, null);
            percentLabel.SetBinding(Label.TextProperty, new Binding("BuyerPercent", BindingMode.Default, null, null, null));
            percentLayout.Children.Add(percentLabel);
            amountLayout.Children.Add(amountValue);
            feeContainer.BackgroundColor = BgColor;
            feeContainer.Children.Add(feeLabel);
            feeTapped.Tapped += feeTapped_Tapped;
        }
    }
    /// <summary>
    /// One indented child fee line: the name, an optional percent and the amount side by side, with
    /// an optional help row beneath that the child's own tap toggles.
    /// </summary>
    public class HUDRowChild : StackLayout
    {
        internal TapGestureRecognizer feeTapped = new TapGestureRecognizer();
        internal Label amountValue, percentLabel;
        internal StackLayout feeRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
        public bool ChildrenVisible = false;
        List<HUDRowHelp> allHelpRows = new List<HUDRowHelp>();
        
        public HUDRowChild(ChildFeeDetail fee)
        {
            CreateLayout(fee);
        }
        void CreateLayout(ChildFeeDetail fee)
        {
            feeTapped.Tapped += feeTapped_Tapped;
            TCLabel feeLabel = new TCLabel { TextColor = UIConstants.CornflowerBlue, Text = fee.Name, WidthRequest = 165, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = App.LabelFontSize };
            feeLabel.SetBinding(Label.TextProperty, "Name", BindingMode.Default, null, null);

            StackLayout amountLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 85 };
            // amountValue has no binding until Switch runs; HUDRow calls Switch for every child at
            // the end of its own CreateLayout.
            amountValue = new Label { BackgroundColor = Color.Transparent, TextColor = UIConstants.CornflowerBlue, Text = "Loading...", HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = App.LabelFontSize };

            StackLayout percentLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 85 };
            percentLabel = new Label { BackgroundColor = Color.Transparent, TextColor = UIConstants.CornflowerBlue, Text = "Loading...", HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = App.LabelFontSize };
            percentLabel.SetBinding(Label.TextProperty, new Binding("BuyerPercent", BindingMode.Default, null, null, "{0}%"));

            // When SearchNeeds is 5 or 6 the percent column is left out of the row, though
            // percentLabel is still created and rebound by Switch.
            if (App.searchModel.SearchNeeds != 5 && App.searchModel.SearchNeeds != 6)
            {
                percentLayout.Children.Add(percentLabel);
            }
            amountLayout.Children.Add(amountValue);

            feeRow.Children.Add(feeLabel);
            if (App.searchModel.SearchNeeds != 5 && App.searchModel.SearchNeeds != 6)
            {
                feeRow.Children.Add(percentLayout);
            }
            feeRow.Children.Add(amountLayout);

            this.Children.Add(feeRow);

            // Help text underlines the name and attaches this child's recognizer; the help row is
            // stacked below feeRow and starts hidden.
            if (!string.IsNullOrWhiteSpace(fee.HelpText))
            {
                feeLabel.IsUnderline = true;
                feeLabel.GestureRecognizers.Add(feeTapped);

                HUDRowHelp helpRow = new HUDRowHelp(fee);
                helpRow.IsVisible = false;
                this.Children.Add(helpRow);
                allHelpRows.Add(helpRow);
            }

            this.Padding = new Thickness(10, 5, 10, 5);
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Spacing = 0;
            // Set last, so the Name and BuyerPercent bindings resolve against this child fee.
            this.BindingContext = fee;
        }

        /// <summary>
        /// Toggles only this child's help row, independently of the parent's ChildrenVisible.
        /// </summary>
        void feeTapped_Tapped(object sender, EventArgs e)
        {
            if (ChildrenVisible)
            {
                ChildrenVisible = false;
            }
            else
            {
                ChildrenVisible = true;
            }
            ExpandOrCollapseChildren(ChildrenVisible);
        }

        void ExpandOrCollapseChildren(bool showChildren)
        {
            foreach (HUDRowHelp row in allHelpRows)
            {
                row.IsVisible = showChildren;
            }
        }

        /// <summary>
        /// Uses the same mode mapping as HUDRow.Switch, but without the fee type 4 override and
        /// without recording the mode on the fee. Borrower rebinds only the amount, and
        /// percentLabel keeps its earlier binding.
        /// </summary>
        public void Switch(HUDMode rowType)
        {
            ChildFeeDetail fee = (ChildFeeDetail)this.BindingContext;
            if (fee == null) return;

            if (rowType == HUDMode.Buyer)
            {
                this.amountValue.SetBinding(Label.TextProperty, new Binding("BuyerAmount", BindingMode.Default, null, null, "{0:C2}"));
                percentLabel.SetBinding(Label.TextProperty, new Binding("BuyerPercent", BindingMode.Default, null, null, "{0}%"));

            }
            else if (rowType == HUDMode.Seller)
            {
                this.amountValue.SetBinding(Label.TextProperty, new Binding("SellerAmount", BindingMode.Default, null, null, "{0:C2}"));
                percentLabel.SetBinding(Label.TextProperty, new Binding("SellerPercent", BindingMode.Default, null, null, "{0}%"));
            }
            else if (rowType == HUDMode.Borrower)
            {
                this.amountValue.SetBinding(Label.TextProperty, new Binding("BuyerAmount", BindingMode.Default, null, null, "{0:C2}"));
            }
            this.BindingContext = fee;
        }
    }

    /// <summary>
    /// Help line shown under a fee: a 15 by 15 image followed by the fee's HelpText. Both
    /// constructors build the same layout, and the overload is chosen by the static type of the fee
    /// passed in.
    /// </summary>
    public class HUDRowHelp : StackLayout
    {
        public HUDRowHelp(FeeDetail fee)
        {
            CreateLayout(fee);
        }
        
        public HUDRowHelp(ChildFeeDetail fee)
        {
            CreateLayout(fee);
        }

        void CreateLayout(ChildFeeDetail fee)
        {
            Image helpImg = new Image { HeightRequest = 15, WidthRequest = 15 };
            Label lblHelpText = new Label { BackgroundColor = Color.Transparent, TextColor = Color.Black, Text = "Loading...", HorizontalOptions = LayoutOptions.Fill, FontSize = App.LabelFontSize };
            // Text comes from the HelpText property of the fee set as BindingContext at the end of
            // the method.
            lblHelpText.SetBinding(Label.TextProperty, "HelpText", BindingMode.Default, null, null);
            this.Children.Add(helpImg);
            this.Children.Add(lblHelpText);
            this.Orientation = StackOrientation.Horizontal;
            this.BackgroundColor = Color.Transparent;
            this.Padding = new Thickness(10);
            this.Orientation = StackOrientation.Horizontal;
            this.Spacing = 0;
            this.BindingContext = fee;
        }

        void CreateLayout(FeeDetail fee)
        {
            Image helpImg = new Image { HeightRequest = 15, WidthRequest = 15 };
            Label lblHelpText = new Label { BackgroundColor = Color.Transparent, TextColor = Color.Black, Text = "Loading...", HorizontalOptions = LayoutOptions.Fill, FontSize = App.LabelFontSize };
            lblHelpText.SetBinding(Label.TextProperty, "HelpText", BindingMode.Default, null, null);
            this.Children.Add(helpImg);
            this.Children.Add(lblHelpText);
            this.Orientation = StackOrientation.Horizontal;
            this.BackgroundColor = Color.Transparent;
            this.Padding = new Thickness(10);
            this.Orientation = StackOrientation.Horizontal;
            this.Spacing = 0;
            this.BindingContext = fee;
        }        
    }

    /// <summary>
    /// Label with a fixed light font family. The three flags are plain properties without change
    /// notification; IsUnderline is set by HUDRow and HUDRowChild when a name becomes tappable.
    /// </summary>
    public class TCLabel : Label
    {
        public TCLabel()
        {
            FontFamily = "Helvetica-Light";
        }

        public bool IsBold { get; set; }
        public bool IsUnderline { get; set; }
        public bool IsStrikeThrough { get; set; }
    }
}
