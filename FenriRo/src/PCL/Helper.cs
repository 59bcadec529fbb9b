/*
 * Static helpers for phone, address and hours formatting, and for totalling a fee sheet.
 * CalcTotals walks every detail of every fee. It rewrites amounts, percentages and TotalAmount in
 * place, then adds each detail to the buyer, seller and borrower totals. As a result, the sheet
 * passed in comes back changed as well as summed. The formatting methods turn search result models
 * into display text.
 */
using System;
using System.Collections.Generic;
using FenriRo.CustomControls;
using FenriRo.Models;
using Xamarin.Forms;

namespace FenriRo.PCL
{
    public static class Helper
    {
        /// <summary>
        /// Adds the prefix only when it is missing, so "555-0100" becomes "+1-555-0100". A number
        /// that already starts with "+1-", or a null or empty value, is returned unchanged.
        /// </summary>
        public static string FixPhone(string number)
        {
            if (!string.IsNullOrEmpty(number) && !number.StartsWith("+1-"))
                return "+1-" + number;

            return number;
        }

        /// <summary>
        /// The three outputs start at zero and only accumulate. A fee whose Details is null
        /// contributes nothing and is not touched.
        /// </summary>
        public static void CalcTotals(FenriRoVendorFeeDetail feeSheet, out decimal buyerTotal, out decimal sellerTotal, out decimal borrowerTotal)
        {
            buyerTotal = 0.0M;
            sellerTotal = 0.0M;
            borrowerTotal = 0.0M;

            foreach (var fee in feeSheet.Fees)
            {
                if (fee.Details == null)
                {
                    continue;
                }

                foreach (var feeDetail in fee.Details)
                {
                    // For these two codes, the parent's buyer and seller amounts are rebuilt as
                    // the sums of its child details. Each child's split percentages are recomputed
                    // from its own amounts. Without children, the parent's amounts are left as
                    // stored.
                    if (feeDetail.LookupCode == "OTH-LF-P" || feeDetail.LookupCode == "OTH-SSNO")
                    {
                        if (feeDetail.FeeDetails != null && feeDetail.FeeDetails.Count > 0)
                        {
                            feeDetail.BuyerAmount = 0;
                            feeDetail.SellerAmount = 0;

                            foreach (var cfd in feeDetail.FeeDetails)
                            {
                                feeDetail.BuyerAmount += cfd.BuyerAmount;
                                feeDetail.SellerAmount += cfd.SellerAmount;

                                var total = cfd.BuyerAmount + cfd.SellerAmount;
                                if (total > 0)
                                {
                                    // Example: a child with buyer 300 and seller 100 totals 400,
                                    // giving BuyerPercent 75.00 and SellerPercent 25. A child
                                    // whose total is zero or less keeps its old percentages.
                                    cfd.BuyerPercent = Math.Round((cfd.BuyerAmount / total * 100), 2);
                                    cfd.SellerPercent = 100 - cfd.BuyerPercent;
                                }
                            }
                        }
                    }
                    else if (feeDetail.LookupCode == "LTI" || feeDetail.LookupCode == "OTI")
                    {
                        // For these two codes the parent's split is pushed down. Each child keeps
                        // its own total but is redistributed by the parent's percentages. For
                        // example, a child of 200 and 0 under a 50/50 parent becomes 100 and 100.
                        if (feeDetail.FeeDetails != null && feeDetail.FeeDetails.Count > 0)
                        {
                            foreach (var cfd in feeDetail.FeeDetails)
                            {
                                // A child with any negative amount is skipped and keeps its
                                // amounts and percentages.
                                if (cfd.BuyerAmount >= 0 && cfd.SellerAmount >= 0)
                                {
                                    cfd.BuyerPercent = feeDetail.BuyerPercent;
                                    cfd.SellerPercent = feeDetail.SellerPercent;

                                    // The total is captured before either amount is overwritten,
                                    // so the two assignments below can run in either order.
                                    var total = cfd.BuyerAmount + cfd.SellerAmount;
                                    cfd.SellerAmount = total * (cfd.SellerPercent / 100);
                                    cfd.BuyerAmount = total * (cfd.BuyerPercent / 100);
                                }
                            }
                        }
                    }

                    // Every detail except this code gets TotalAmount and both percentages
                    // recomputed from its current amounts. Example: buyer 150 and seller 50 give
                    // TotalAmount 200 and a 75/25 split. When the sum is zero or negative, only
                    // TotalAmount is updated.
                    if (feeDetail.LookupCode != "OTH-RF-P")
                    {
                        var amount = feeDetail.BuyerAmount + feeDetail.SellerAmount;
                        feeDetail.TotalAmount = amount;
                        if (amount > 0)
                        {
                            feeDetail.BuyerPercent = Math.Round((feeDetail.BuyerAmount / amount * 100), 2);
                            // BuyerPercent is rounded to two places and SellerPercent takes the
                            // remainder, so the pair always sums to exactly 100.
                            feeDetail.SellerPercent = 100 - feeDetail.BuyerPercent;
                        }
                    }

                    // Details of fee type 4, and type 5 details not flagged for the estimate,
                    // still have their numbers rewritten above but add nothing to any total.
                    if ((fee.FeeTypeId == 5 && !feeDetail.IncludeInFeeEstimate) ||
                        fee.FeeTypeId == 4)
                    {
                        continue;
                    }

                    // This code is forced to 100% seller, and a positive amount is mirrored so
                    // that BuyerAmount ends up negative. Example: BuyerAmount 500 becomes
                    // SellerAmount 500 and BuyerAmount -500. The totals then change by buyerTotal
                    // -500 and sellerTotal +500. borrowerTotal is not touched.
                    if (feeDetail.LookupCode == "OTH-CS-P")
                    {
                        feeDetail.SellerPercent = 100M;
                        feeDetail.BuyerPercent = 0M;
                        if (feeDetail.BuyerAmount > 0)
                        {
                            feeDetail.SellerAmount = feeDetail.BuyerAmount;
                            feeDetail.BuyerAmount = feeDetail.BuyerAmount * -1;
                        }
                        else if (feeDetail.SellerAmount > 0)
                        {
                            feeDetail.BuyerAmount = feeDetail.SellerAmount * -1;
                        }

                        buyerTotal += feeDetail.BuyerAmount;
                        sellerTotal -= feeDetail.BuyerAmount;
                    }
                    else if (feeDetail.LookupCode == "OTH-CB-P")
                    {
                        // Mirror of the branch above: this code is forced to 100% buyer and
                        // SellerAmount ends negative. Example: SellerAmount 300 becomes
                        // BuyerAmount 300 and SellerAmount -300. The totals change by sellerTotal
                        // -300 and buyerTotal +300, with borrowerTotal untouched.
                        feeDetail.SellerPercent = 0M;
                        feeDetail.BuyerPercent = 100M;
                        if (feeDetail.SellerAmount > 0)
                        {
                            feeDetail.BuyerAmount = feeDetail.SellerAmount;
                            feeDetail.SellerAmount = feeDetail.SellerAmount * -1;
                        }
                        else if (feeDetail.BuyerAmount > 0)
                        {
                            feeDetail.SellerAmount = feeDetail.BuyerAmount * -1;
                        }

                        sellerTotal += feeDetail.SellerAmount;
                        buyerTotal -= feeDetail.SellerAmount;
                    }
                    else
                    {
                        // Ordinary details add each side to its own total, and the borrower total
                        // follows the buyer amounts only.
                        buyerTotal += feeDetail.BuyerAmount;
                        sellerTotal += feeDetail.SellerAmount;
                        borrowerTotal += feeDetail.BuyerAmount;
                    }
                }
            }
        }

        public static decimal ReCalcSearchTotal(SearchResultModelV2 item, bool includeOTI)
        {
            // The result is simply the item's fee total plus its tax total.
            return item.FeesTotal + item.TaxTotal;
        }

        /// <summary>
        /// Phone and email lines are always written. After them comes either the virtual-service
        /// line or, only for a physical branch, the address and distance. A branch marked virtual
        /// never shows an address, even if it is also marked physical.
        /// </summary>
        public static string FormatShortDescription(SearchResultModel model)
        {
            var text = new System.Text.StringBuilder();

            text.AppendLine("Phone: " + model.Phone);
            text.AppendLine("Email: " + model.Email);
            if (model.VirtualBranch)
            {
                text.AppendLine("Virtual Service - We Come To You!");
            }
            else if (model.PhysicalBranch)
            {
                text.AppendLine(FormatAddress(model));
                text.AppendLine("Distance: " + model.MileProximity.ToString());
            }

            return text.ToString();
        }

        public static string FormatAddress(SearchResultModel model)
        {
            // Single-line labelled form joined with commas. The overload below puts the street on
            // its own line instead.
            return "Address: " + model.Address + ", " + model.City + ", " + model.State + " " + model.ZipCode;
        }

        public static string FormatAddress(string address, string city, string state, string zip)
        {
            return address + "\n" + city + ", " + state + " " + zip;
        }

        /// <summary>
        /// Each entry is read as "Day,Hours", and only the text between the first and second comma
        /// is kept. Unrecognised day names are ignored, and a later entry for the same day
        /// overwrites an earlier one. An entry naming a day but lacking a comma throws, because
        /// parts[1] does not exist.
        /// </summary>
        public static HoursModel CreateHoursModel(List<string> hours)
        {
            var model = new HoursModel();

            foreach (var hour in hours)
            {
                var parts = hour.Split(',');
                switch (parts[0])
                {
                    case "Monday":
                        model.Monday = parts[1];
                        break;
                    case "Tuesday":
                        model.Tuesday = parts[1];
                        break;
                    case "Wednesday":
                        model.Wednesday = parts[1];
                        break;
                    case "Thursday":
                        model.Thursday = parts[1];
                        break;
                    case "Friday":
                        model.Friday = parts[1];
                        break;
                    case "Saturday":
                        model.Saturday = parts[1];
                        break;
                    case "Sunday":
                        model.Sunday = parts[1];
                        break;
                }
            }

            return model;
        }
    }
}
