/*
 * Represents a sub-fee row nested under a FeeDetail. Mode, populating state and editability are
 * read from Parent, and their setters do nothing, so a child follows whichever FeeDetail attached
 * it. Percent setters drop values above 100 and raise PropertyChanged through BaseModel unless the
 * parent is mid-population.
 */
using System;
using Newtonsoft.Json;
using FenriRo.CustomControls;

namespace FenriRo.Models
{
    public class ChildFeeDetail : BaseModel, IFeeDetail
    {
        private decimal _BuyerPercent;
        private decimal _SellerPercent;

        /// <summary>
        /// Kept out of JSON because the parent's FeeDetails list already holds this child, so
        /// serializing it would loop back.
        /// </summary>
        [JsonIgnore]
        public FeeDetail Parent { get; set; }

        public string Name { get; set; }
        public long RecordID { get; set; }
        public string HelpText { get; set; }
        public string FormattedSellerPercent { get; set; }
        public string LookupCode { get; set; }
        public bool IncludeInFeeEstimate { get; set; }
        public int FeeType { get; set; }

        public HUDMode FeeMode 
        { 
            // Always get the parent FeeMode
            get { return Parent?.FeeMode ?? HUDMode.Buyer; }
            set{}
        }

        /// <summary>
        /// Reads false when detached, so a child without a parent always raises change
        /// notifications.
        /// </summary>
        public bool IsPopulating
        {
            get { return Parent != null ? Parent.IsPopulating : false; }
            set { }
        }

        public bool IsEditable
        {
            get { return Parent != null ? Parent.IsEditable : false; }
            set { }
        }

        public Guid OtherChargeId { get; set; }

        public decimal BuyerPercent
        {
            get
            {
                return _BuyerPercent;
            }
            // Values above 100 are discarded without error: setting 150 after 40 leaves 40.
            set
            {
                // Prevent setting a value on this percent that is greater than 100
                if (value > 100m)
                {
                    return;
                }

                _BuyerPercent = value;
                // While the parent is populating, the value is stored silently so that loading
                // data does not trigger change handlers.
                if (!IsPopulating)
                {
                    OnPropertyChanged();
                }
            }
        }

        public decimal SellerPercent
        {
            get
            {
                return _SellerPercent;
            }
            set
            {
                // Prevent setting a value on this percent that is greater than 100
                if (value > 100m)
                {
                    return;
                }

                _SellerPercent = value;
                if (!IsPopulating)
                {
                    OnPropertyChanged();
                }
            }
        }

        public decimal BuyerAmount { get; set; }
        public decimal SellerAmount { get; set; }
        public decimal SalesAmount { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Commission does not apply to child rows: it reads as zero and assignments are discarded.
        /// </summary>
        public decimal CommissionPercent { get { return 0m; } set { } }
        public bool IsNewOtherCharge { get { return false; } }
    }
}
