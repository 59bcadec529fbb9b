/*
 * Groups a vendor's fees with the questions, search, user and estimate dates that go with them,
 * and edits the fee details nested inside Fees in place.
 */
using System;
using System.Collections.Generic;

namespace FenriRo.Models
{
    public class FenriRoVendorFeeDetail
    {
        public List<ErnstResponseViewModel> ErnstQuestions { get; set; }

        public List<Fee> Fees { get; set; }

        public FenriRoVendor Vendor { get; set; }

        public SearchModel SearchModel { get; set; }

        public User User { get; set; }

        public string FeeEstimateValidDates { get; set; }

        /// <summary>
        /// Removes a FeeDetail from the first fee whose Details holds it, or a ChildFeeDetail from
        /// the first detail's FeeDetails list that holds it; returns false when Fees or item is
        /// null, when item is neither type, or when nothing matched.
        /// </summary>
        internal bool RemoveFeeDetail(IFeeDetail item)
        {
            ChildFeeDetail childFeeDetail = item as ChildFeeDetail;
            FeeDetail feeDetail = item as FeeDetail;
            if (Fees != null && item != null)
                foreach (var fee in Fees)
                    if (feeDetail != null)
                    {
                        if (fee.Details.Remove(feeDetail))
                        {
                            return true;
                        }
                    }
                    else if (childFeeDetail != null)
                    {
                        foreach (var detail in fee.Details)
                            if (detail.FeeDetails != null && detail.FeeDetails.Remove(childFeeDetail))
                            {
                                return true;
                            }
                    }


            return false;
        }

        /// <summary>
        /// Appends a FeeDetail to the first fee whose FeeTypeId equals item.FeeType; a
        /// ChildFeeDetail with such a fee throws NotImplementedException, and when no fee matches
        /// the method returns false.
        /// </summary>
        internal bool AddFeeDetail(IFeeDetail item)
        {
            ChildFeeDetail childFeeDetail = item as ChildFeeDetail;
            FeeDetail feeDetail = item as FeeDetail;
            if (Fees != null && item != null)
                foreach (var fee in Fees)
                    if (fee.FeeTypeId == item.FeeType)
                    {
                        if (feeDetail != null)
                        {
                            fee.Details.Add(feeDetail);
                            return true;
                        }
                        else if (childFeeDetail != null)
                        {
                            throw new NotImplementedException("Cannot add ChildFeeDetails.");
                        }
                    }
            return false;
        }
    }


}
