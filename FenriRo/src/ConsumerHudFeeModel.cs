/*
 * Holds one set of fees as a flat record: a few identifying fields, 26 nullable decimal amounts
 * and 17 free-text descriptions. Amounts are keyed by number, 1101 through 1125 plus 1400.
 * Descriptions exist only for 1109 through 1125. The constructor gives every amount and
 * description a starting value, so a freshly built model never reads back null for them.
 */
namespace FenriRo
{
    public class ConsumerHudFeeModel
    {
        #region [ -- Constructor -- ]
        /// <summary>
        /// The defaults only hold until a caller assigns a property. The setters accept null for
        /// the amounts and for the descriptions.
        /// </summary>
        public ConsumerHudFeeModel()
        {
            // Sets the amount to decimal zero instead of leaving the nullable at null, so summing
            // or displaying a fresh model yields 0. H1101 through H1125 and H1400 are all set this
            // way.
            H1101_FeeAmount = new decimal(0.0);
            H1102_FeeAmount = new decimal(0.0);
            H1103_FeeAmount = new decimal(0.0);
            H1104_FeeAmount = new decimal(0.0);
            H1105_FeeAmount = new decimal(0.0);
            H1106_FeeAmount = new decimal(0.0);
            H1107_FeeAmount = new decimal(0.0);
            H1108_FeeAmount = new decimal(0.0);
            H1109_FeeAmount = new decimal(0.0);
            H1110_FeeAmount = new decimal(0.0);
            H1111_FeeAmount = new decimal(0.0);
            H1112_FeeAmount = new decimal(0.0);
            H1113_FeeAmount = new decimal(0.0);
            H1114_FeeAmount = new decimal(0.0);
            H1115_FeeAmount = new decimal(0.0);
            H1116_FeeAmount = new decimal(0.0);
            H1117_FeeAmount = new decimal(0.0);
            H1118_FeeAmount = new decimal(0.0);
            H1119_FeeAmount = new decimal(0.0);
            H1120_FeeAmount = new decimal(0.0);
            H1121_FeeAmount = new decimal(0.0);
            H1122_FeeAmount = new decimal(0.0);
            H1123_FeeAmount = new decimal(0.0);
            H1124_FeeAmount = new decimal(0.0);
            H1125_FeeAmount = new decimal(0.0);
            H1400_FeeAmount = new decimal(0.0);

            // Each description starts as its own line number followed by a period and a space. For
            // example, H1109_FeeDescription begins as "1109. ", so any text stored later without
            // the prefix loses that numbering.
            H1109_FeeDescription = "1109. ";
            H1110_FeeDescription = "1110. ";
            H1111_FeeDescription = "1111. ";
            H1112_FeeDescription = "1112. ";
            H1113_FeeDescription = "1113. ";
            H1114_FeeDescription = "1114. ";
            H1115_FeeDescription = "1115. ";
            H1116_FeeDescription = "1116. ";
            H1117_FeeDescription = "1117. ";
            H1118_FeeDescription = "1118. ";
            H1119_FeeDescription = "1119. ";
            H1120_FeeDescription = "1120. ";
            H1121_FeeDescription = "1121. ";
            H1122_FeeDescription = "1122. ";
            H1123_FeeDescription = "1123. ";
            H1124_FeeDescription = "1124. ";
            H1125_FeeDescription = "1125. ";
        }
        #endregion [ -- Constructor -- ]

        #region [ -- Properties -- ]

        /// <summary>
        /// Name and Amount are plain strings with no link to the decimal fee properties; nothing
        /// here keeps them consistent.
        /// </summary>
        public string Name { get; set; }
        public string Amount { get; set; }
        public int SearchResultFeeID { get; set; }
        public int SearchResultID { get; set; }
        public int CompanyID { get; set; }
        public int CompanyTitleFeeScheduleID { get; set; }
        public int TitleProductTypeID { get; set; }

        /// <summary>
        /// Zeroed by the constructor but still nullable, so code reading these must handle a null
        /// that a caller assigns later.
        /// </summary>
        public decimal? H1101_FeeAmount { get; set; }
        public decimal? H1102_FeeAmount { get; set; }
        public decimal? H1103_FeeAmount { get; set; }
        public decimal? H1104_FeeAmount { get; set; }
        public decimal? H1105_FeeAmount { get; set; }
        public decimal? H1106_FeeAmount { get; set; }
        public decimal? H1107_FeeAmount { get; set; }
        public decimal? H1108_FeeAmount { get; set; }
        public decimal? H1109_FeeAmount { get; set; }
        public decimal? H1110_FeeAmount { get; set; }
        public decimal? H1111_FeeAmount { get; set; }
        public decimal? H1112_FeeAmount { get; set; }
        public decimal? H1113_FeeAmount { get; set; }
        public decimal? H1114_FeeAmount { get; set; }
        public decimal? H1115_FeeAmount { get; set; }
        public decimal? H1116_FeeAmount { get; set; }
        public decimal? H1117_FeeAmount { get; set; }
        public decimal? H1118_FeeAmount { get; set; }
        public decimal? H1119_FeeAmount { get; set; }
        public decimal? H1120_FeeAmount { get; set; }
        public decimal? H1121_FeeAmount { get; set; }
        public decimal? H1122_FeeAmount { get; set; }
        public decimal? H1123_FeeAmount { get; set; }
        public decimal? H1124_FeeAmount { get; set; }
        public decimal? H1125_FeeAmount { get; set; }
        public decimal? H1400_FeeAmount { get; set; }

        public string H1109_FeeDescription { get; set; }
        public string H1110_FeeDescription { get; set; }
        public string H1111_FeeDescription { get; set; }
        public string H1112_FeeDescription { get; set; }
        public string H1113_FeeDescription { get; set; }
        public string H1114_FeeDescription { get; set; }
        public string H1115_FeeDescription { get; set; }
        public string H1116_FeeDescription { get; set; }
        public string H1117_FeeDescription { get; set; }
        public string H1118_FeeDescription { get; set; }
        public string H1119_FeeDescription { get; set; }
        public string H1120_FeeDescription { get; set; }
        public string H1121_FeeDescription { get; set; }
        public string H1122_FeeDescription { get; set; }
        public string H1123_FeeDescription { get; set; }
        public string H1124_FeeDescription { get; set; }
        public string H1125_FeeDescription { get; set; }

        #endregion [ -- Properties -- ]
    }
}
