/*
 * Represents one fee line with buyer and seller percentages and amounts, plus an optional list of
 * ChildFeeDetail sub-fees that read mode and editability through their Parent. Setters ignore
 * unchanged values and reject percentages above 100, but raise no change notifications themselves.
 * AttachChildren links each child back to this instance and subscribes to its PropertyChanged so
 * that child edits arrive in ChildChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenriRo.CustomControls;

namespace FenriRo.Models
{
    public class FeeDetail : BaseModel, IFeeDetail
    {
        private decimal _BuyerPercent;
        private decimal _SellerPercent;
        private decimal _BuyerAmount;
        private decimal _SellerAmount;
        private decimal _CommissionPercent;

        public FeeDetail()
        {
            // A new instance starts in populating mode, so attached children stay silent until the
            // flag is cleared; Fee.AttachChildren sets it to false after wiring.
            IsPopulating = true;
        }

        public string Name { get; set; }
        public long RecordID { get; set; }
        public string HelpText { get; set; }
        public string FormattedSellerPercent { get; set; }
        public string LookupCode { get; set; }
        public bool IncludeInFeeEstimate { get; set; }
        public int FeeType { get; set; }
        public HUDMode FeeMode { get; set; }
        public bool IsEditable { get; set; }
        public Guid OtherChargeId { get; set; }
        public decimal SalesAmount { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Children read this through their Parent, and while it is true their percent setters skip
        /// notifications.
        /// </summary>
        public bool IsPopulating { get; set; }

        public bool IsEditMode { get; set; }
        public decimal TotalAmount { get; set; }


        public List<ChildFeeDetail> FeeDetails { get; set; }

        public decimal BuyerPercent
        {
            get
            {
                return _BuyerPercent;
            }
            set
            {
                // Unchanged values return early, then anything above 100 is discarded: 100 is
                // accepted, while 100.5 leaves the old value in place.
                if (_BuyerPercent == value)
                {
                    return;
                }

                // Prevent setting a value on this percent that is greater than 100
                if (value > 100m)
                {
                    return;
                }

                _BuyerPercent = value;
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
                if (_SellerPercent == value)
                {
                    return;
                }

                // Prevent setting a value on this percent that is greater than 100
                if (value > 100m)
                {
                    return;
                }

                _SellerPercent = value;
            }
        }

        public decimal BuyerAmount
        {
            get
            {
                return _BuyerAmount;
            }
            set
            {
                // Amounts have no upper bound, only the equality short-circuit.
                if (_BuyerAmount == value)
                {
                    return;
                }

                _BuyerAmount = value;
            }
        }

        public string OptionalFeeAmount { get; set; }

        public decimal SellerAmount
        {
            get
            {
                return _SellerAmount;
            }
            set
            {
                if (_SellerAmount == value)
                {
                    return;
                }

                _SellerAmount = value;
            }
        }

        public decimal CommissionPercent
        {
            get
            {
                return _CommissionPercent;
            }
            set
            {
                if (_CommissionPercent == value)
                {
                    return;
                }

                // Prevent setting a value on this percent that is greater than 100
                if (value > 100m)
                {
                    return;
                }

                _CommissionPercent = value;
            }
        }


        /// <summary>
        /// Can be repeated without stacking handlers: removing before adding leaves each child with
        /// exactly one ChildChanged subscription. A null FeeDetails list is skipped.
        /// </summary>
        internal void AttachChildren()
        {
            if (FeeDetails != null)
            {
                foreach (ChildFeeDetail detail in this.FeeDetails)
                {
                    // Setting Parent first means the child's IsPopulating, IsEditable and FeeMode
                    // now come from this instance.
                    detail.Parent = this;
                    detail.PropertyChanged -= ChildChanged;
                    detail.PropertyChanged += ChildChanged;
                }
            }
        }

        /// <summary>
        /// Receives PropertyChanged from the children subscribed in AttachChildren; null event args
        /// become an empty property name.
        /// </summary>
        public void ChildChanged(object sender, PropertyChangedEventArgs e)
        {
            var feeDetail = sender as ChildFeeDetail;
            var propertyName = e != null ? e.PropertyName : string.Empty;
            if (FeeDetails.Contains(feeDetail))
            {
                string.IsNullOrEmpty(propertyName);
            }
        }
    }
}
