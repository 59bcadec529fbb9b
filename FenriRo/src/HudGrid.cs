/*
 * Builds a two-column fee table from a ConsumerHudFeeModel, with a description in the left column
 * and a currency amount in the right. The constructor stores the model and calls CreateHud once.
 * CreateHud defines the rows and columns, then places header bands, numbered fee lines and a total
 * line at fixed row indexes. Fee lines alternate between a light grey and white background.
 * CreateHudCell and CreateHudFeeCell each wrap one label in a padded StackLayout, and the fee cell
 * leaves a null amount blank. Every label gets its text copied from the model while the grid is
 * built, so later changes to the model do not show in cells that already exist.
 */
using Xamarin.Forms;

namespace FenriRo
{
    public class HudGrid : Grid
    {
        /// <summary>
        /// The model that CreateHud reads every amount and description from. Assigning a different
        /// model after construction leaves the built cells as they are.
        /// </summary>
        public ConsumerHudFeeModel HudFees;

        /// <summary>
        /// The light grey used on alternate fee lines, starting with 1101. It alternates with white
        /// down the table.
        /// </summary>
        Color oddColor = Color.FromRgb(245, 245, 245);

        /// <summary>
        /// Stores the model and builds all cells right away, so the grid is complete once the
        /// constructor returns.
        /// </summary>
        public HudGrid(ConsumerHudFeeModel consumerHudFees)
        {
            // This must come before CreateHud, because every fee cell reads HudFees. A null model
            // throws a NullReferenceException at the first access, H1101_FeeAmount.
            HudFees = consumerHudFees;
            // Child views inherit this context. The cells built here do not rely on it, because
            // they copy their values directly.
            BindingContext = consumerHudFees;

            CreateHud();
        }

        /// <summary>
        /// Adds children without clearing the old ones, so it expects to run once for each grid.
        /// Row indexes are fixed: row 0 is a blank band, row 1 holds the section titles, 1101–1104
        /// use rows 3–6, 1109–1117 use rows 11–19, the Endorsements band is row 20, 1118–1125 use
        /// rows 21–28 and the total is row 29. Rows 2 and 7–10 get no children, so as Auto rows
        /// they take no height.
        /// </summary>
        public void CreateHud()
        {
            //Setup Columns and Rows

            RowDefinitionCollection rows = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
            };

            // Centers the table horizontally instead of stretching it, so its width comes from the
            // two columns.
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            RowDefinitions = rows;
            // With zero spacing the cell backgrounds touch, so each line and each header reads as
            // one continuous band of colour.
            ColumnSpacing = 0;
            RowSpacing = 0;

            // Column 0 grows to the widest description. Column 1 has a fixed width of 100 so all
            // amounts line up at the same right edge.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) }); 

            //Add Text to each cell

            #region 1100
            this.Children.Add(new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                     {
                         new Label { Text = "", FontSize = 14, TextColor = Color.White, FontAttributes = FontAttributes.Bold},
                     },
                Spacing = 0,
            }, 0, 2, 0, 1);

            // The three-argument Add overload takes column and then row, so this title sits in
            // column 0 of row 1, next to the "Fee" header in column 1. The blank band above uses
            // the (left, right, top, bottom) overload to span both columns of row 0.
            this.Children.Add(new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                     {
                         new Label { Text = "1100. Title Charges", FontSize = 12 ,
                             TextColor = Color.White, BackgroundColor = UIConstants.PrimaryColor
                         },
                     },
                Spacing = 0,
            },0,1);

            this.Children.Add(new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                     {
                         new Label { Text = "Fee", FontSize = 12 , HorizontalTextAlignment = TextAlignment.Center,
                             TextColor = Color.White, BackgroundColor = UIConstants.PrimaryColor
                         },
                     },
            },1, 1);

            //H1101
            this.Children.Add(CreateHudCell("1101. Title Services and lender's title insurance", oddColor), 0, 3);
            // Each fee line pairs a description cell in column 0 with an amount cell in column 1
            // on the same row and with the same background. The true argument has no effect in
            // CreateHudFeeCell.
            this.Children.Add(CreateHudFeeCell(HudFees.H1101_FeeAmount, oddColor, true), 1, 3);

            //H1102
            this.Children.Add(CreateHudCell("1102. Settlement, Closing or Escrow Fee", Color.White), 0, 4);
            this.Children.Add(CreateHudFeeCell(HudFees.H1102_FeeAmount, Color.White, true), 1, 4);

            //H1103
            this.Children.Add(CreateHudCell("1103. Owner's title insurance", oddColor), 0, 5);
            this.Children.Add(CreateHudFeeCell(HudFees.H1103_FeeAmount, oddColor, true), 1, 5);

            //H1104
            this.Children.Add(CreateHudCell("1104. Lender's title insurance", Color.White), 0, 6);
            this.Children.Add(CreateHudFeeCell(HudFees.H1104_FeeAmount, Color.White, true), 1, 6);


            
            //H1109
            this.Children.Add(CreateHudCell("1109. " + HudFees.H1109_FeeDescription, oddColor), 0, 11);
            // From 1109 on, the description comes from the model. Concatenating a null description
            // adds nothing, so the cell then shows only "1109. ".
            this.Children.Add(CreateHudFeeCell(HudFees.H1109_FeeAmount, oddColor, true), 1, 11);

            //H1110
            this.Children.Add(CreateHudCell("1110. " + HudFees.H1110_FeeDescription, Color.White), 0, 12);
            this.Children.Add(CreateHudFeeCell(HudFees.H1110_FeeAmount, Color.White, true), 1, 12);

            //H1111
            this.Children.Add(CreateHudCell("1111. " + HudFees.H1111_FeeDescription, oddColor), 0, 13);
            this.Children.Add(CreateHudFeeCell(HudFees.H1111_FeeAmount, oddColor, true), 1, 13);

            //H1112
            this.Children.Add(CreateHudCell("1112. " + HudFees.H1112_FeeDescription, Color.White), 0, 14);
            this.Children.Add(CreateHudFeeCell(HudFees.H1112_FeeAmount, Color.White, true), 1, 14);

            //H1113
            this.Children.Add(CreateHudCell("1113. " + HudFees.H1113_FeeDescription, oddColor), 0, 15);
            this.Children.Add(CreateHudFeeCell(HudFees.H1113_FeeAmount, oddColor, true), 1, 15);

            //H1114
            this.Children.Add(CreateHudCell("1114. " + HudFees.H1114_FeeDescription, Color.White), 0, 16);
            this.Children.Add(CreateHudFeeCell(HudFees.H1114_FeeAmount, Color.White, true), 1, 16);

            //H1115
            this.Children.Add(CreateHudCell("1115. " + HudFees.H1115_FeeDescription, oddColor), 0, 17);
            this.Children.Add(CreateHudFeeCell(HudFees.H1115_FeeAmount, oddColor, true), 1, 17);

            //H1116
            this.Children.Add(CreateHudCell("1116. " + HudFees.H1116_FeeDescription, Color.White), 0, 18);
            this.Children.Add(CreateHudFeeCell(HudFees.H1116_FeeAmount, Color.White, true), 1, 18);

            //H1117
            this.Children.Add(CreateHudCell("1117. " + HudFees.H1117_FeeDescription, oddColor), 0, 19);
            this.Children.Add(CreateHudFeeCell(HudFees.H1117_FeeAmount, oddColor, true), 1, 19);


            #endregion

            #region Endorsements
            // Endorsements header in column 0. It is paired with an empty band in column 1 so that
            // the primary colour spans the full row.
            this.Children.Add(new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                     {
                         new Label { Text = "Endorsements", FontSize = 12 , TextColor = Color.White,
                             BackgroundColor = UIConstants.PrimaryColor},
                     },
                Spacing = 0,
            }, 0, 20);

            // An empty label in primary colour fills column 1 of row 20, so the header band has no
            // white gap.
            this.Children.Add(new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                     {
                         new Label { Text = "", FontSize = 12 , HorizontalTextAlignment = TextAlignment.Center,
                             TextColor = Color.White, BackgroundColor = UIConstants.PrimaryColor},
                     },
            }, 1, 20);

            //H1118
            this.Children.Add(CreateHudCell("1118. " + HudFees.H1118_FeeDescription, Color.White), 0, 21);
            // The background continues the alternation across the band: 1117 was grey, so 1118 is
            // white.
            this.Children.Add(CreateHudFeeCell(HudFees.H1118_FeeAmount, Color.White, true), 1, 21);

            //H1119
            this.Children.Add(CreateHudCell("1119. " + HudFees.H1119_FeeDescription, oddColor), 0, 22);
            this.Children.Add(CreateHudFeeCell(HudFees.H1119_FeeAmount, oddColor, true), 1, 22);

            //H1120
            this.Children.Add(CreateHudCell("1120. " + HudFees.H1120_FeeDescription, Color.White), 0, 23);
            this.Children.Add(CreateHudFeeCell(HudFees.H1120_FeeAmount, Color.White, true), 1, 23);

            //H1121
            this.Children.Add(CreateHudCell("1121. " + HudFees.H1121_FeeDescription, oddColor), 0, 24);
            this.Children.Add(CreateHudFeeCell(HudFees.H1121_FeeAmount, oddColor, true), 1, 24);

            //H1122
            this.Children.Add(CreateHudCell("1122. " + HudFees.H1122_FeeDescription, Color.White), 0, 25);
            this.Children.Add(CreateHudFeeCell(HudFees.H1122_FeeAmount, Color.White, true), 1, 25);

            //H1123
            this.Children.Add(CreateHudCell("1123. " + HudFees.H1123_FeeDescription, oddColor), 0, 26);
            this.Children.Add(CreateHudFeeCell(HudFees.H1123_FeeAmount, oddColor, true), 1, 26);

            //H1124
            this.Children.Add(CreateHudCell("1124. " + HudFees.H1124_FeeDescription, Color.White), 0, 27);
            this.Children.Add(CreateHudFeeCell(HudFees.H1124_FeeAmount, Color.White, true), 1, 27);

            //H1125
            this.Children.Add(CreateHudCell("1125. " + HudFees.H1125_FeeDescription, oddColor), 0, 28);
            this.Children.Add(CreateHudFeeCell(HudFees.H1125_FeeAmount, oddColor, true), 1, 28);


            #endregion

            #region 1400
            // The total line uses the header style, with white text on the primary colour, to set
            // it apart from the fee lines.
            this.Children.Add(new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor,
                Children =
                     {
                         new Label { Text = "1400. Total Estimated Settlement Charges", FontSize = 12 , TextColor = Color.White,
                         BackgroundColor = UIConstants.PrimaryColor},
                     },
                Spacing = 0,
            }, 0, 29);

        // Formats the total with the current culture's currency format, for example 1234.5 becomes
        // "$1,234.50" under en-US. A null total gives an empty cell instead of a zero amount.
        string h1400Text = HudFees.H1400_FeeAmount != null ? string.Format("{0:C}", HudFees.H1400_FeeAmount.Value) : string.Empty;

            // Right-aligned like the fee cells, so the total lines up under the amounts in column
            // 1.
            var h1400Label = new Label { Text = h1400Text, 
            TextColor = Color.White, BackgroundColor = UIConstants.PrimaryColor, FontSize = 12, HorizontalTextAlignment = TextAlignment.End};

            // Goes in column 1 of row 29, beside the total title.
            this.Children.Add(new StackLayout { Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = UIConstants.PrimaryColor, Children = { h1400Label }
            }, 1, 29);


            #endregion
        }

        /// <summary>
        /// formatAsCurrency only switches the text to right alignment. The text itself is never
        /// formatted as money.
        /// </summary>
        public StackLayout CreateHudCell(string text, Color backgroundColor, bool formatAsCurrency = false)
        {
            // Same font size and black text as the fee cells, so both columns look the same.
            var cellLabel = new Label
            {
                Text = text,
                FontSize = 12,
                TextColor = Color.Black,
                HorizontalTextAlignment = formatAsCurrency ? TextAlignment.End : TextAlignment.Start
            };

            // The background sits on the StackLayout rather than on the label, so the 5-unit
            // padding also takes the line's colour.
            return new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = backgroundColor,
                Children =
                     {
                         cellLabel
                     }
            };
        }

        /// <summary>
        /// formatAsCurrency is ignored here; amounts are always right-aligned. A null amount gives
        /// an empty cell rather than $0.00.
        /// </summary>
        public StackLayout CreateHudFeeCell(decimal? amount, Color backgroundColor, bool formatAsCurrency = false)
        {
            // A non-null value is boxed as a decimal, so "{0:C}" applies the current culture's
            // currency format: 250 gives "$250.00" under en-US. A zero amount still shows "$0.00",
            // while null shows nothing.
            var text = amount != null ? string.Format("{0:C}", amount) : string.Empty;

            // Alignment is fixed at End regardless of formatAsCurrency, so amounts line up on the
            // right edge of the 100-wide column.
            var cellLabel = new Label
            {
                Text = text,
                FontSize = 12,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.End
            };

            return new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = backgroundColor,
                Children =
                     {
                         cellLabel
                     }
            };
        }
    }
}
