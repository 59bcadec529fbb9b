using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Linq;
using Newtonsoft.Json;
using FenriRo.CustomControls;
using Xamarin.Forms;

namespace FenriRo.Models
{
    /// <summary>
    /// One fee row whose combined amount is split between buyer and seller by percent. Setting
    /// BuyerAmount or SellerAmount directly neither recalculates nor raises change notification.
    /// </summary>
    public class SearchResultFeeViewModel : INotifyPropertyChanged
    {
        // Response Fields

        /// <summary>
        /// This is the parent <PK></PK> of the "HUD-Row" | "Fee"
        /// </summary>
        public int? FeeDescriptionLookupID
        {
            get; set;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }
        

        public string Description { get; set; }

        public HUDMode FeeMode{get;set;}
        public SearchResultFeeViewModel()
        {
            // Children start as an empty list rather than null.
            SearchResultFeeChildren = new List<SearchResultFeeDetailViewModel>();
        }

        private decimal _BuyerPercent;
        private decimal _SellerPercent;
        private decimal _BuyerAmount;
        private decimal _SellerAmount;

        /// <summary>
        /// Splits the current buyer plus seller total by _BuyerPercent and gives the seller the
        /// remainder. Example: amounts 60 and 40 with buyer percent 25 give a total of 100, buyer
        /// 25, seller percent 75 and seller 75. In seller mode the buyer percent is first taken
        /// as 100 minus the seller percent, so the seller's entry is kept.
        /// </summary>
        void Recalc()
        {
            if (FeeMode == HUDMode.Seller)
                _BuyerPercent = 100 - _SellerPercent;
 
            // The total has to be read before the backing amounts are overwritten below, because
            // it is built from their current values.
            decimal amountToSplit = BuyerAmount + SellerAmount;
            decimal buyerShare = _BuyerPercent;
            if (buyerShare != 0)
            {
                buyerShare /= 100;
            }
            _BuyerAmount = buyerShare * amountToSplit;

            // The seller percent is always 100 minus the buyer percent, so a buyer percent above
            // 100 leaves the seller with a negative share.
            _SellerPercent = 100 - (buyerShare * 100);
            // reverse it back to store 

            decimal sellerShare = _SellerPercent;
            if (sellerShare != 0)
            {
                sellerShare /= 100;
            }
            _SellerAmount = sellerShare * amountToSplit;

            if (SearchResultFeeChildren != null && SearchResultFeeChildren.Count > 0)
            {

                foreach (var item in SearchResultFeeChildren)
                {
                }
            }
        }
        public decimal BuyerPercent
        {
            get
            {
                return _BuyerPercent;
            }
            set
            {
                _BuyerPercent = value;
                // The split is only recalculated when the row is in buyer mode. In any other mode
                // the percent is stored and the amounts are left as they are.
                if (FeeMode == HUDMode.Buyer)
                {
                    Recalc();
                    // Recalc writes the backing fields and not the properties, so the amount
                    // changes and the seller percent are announced here.
                    OnPropertyChanged("BuyerAmount");
                    OnPropertyChanged("SellerAmount");
                    OnPropertyChanged("SellerPercent");
                    // The shared helper may be null, and the running total is refreshed only when
                    // it is set.
                    if (CustomControls.HUDRowHelper.Helper != null)
                    {
                   CustomControls.HUDRowHelper.Helper.ReCalcTotal ();
                    }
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
                _SellerPercent = value;
                // The split is only recalculated when the row is in seller mode. In any other mode
                // the percent is stored and nothing else changes.
                if (FeeMode == HUDMode.Seller)
                {
                    Recalc();
                    OnPropertyChanged("SellerAmount");
                    OnPropertyChanged("BuyerAmount");
                    OnPropertyChanged("BuyerPercent");
                    if ((CustomControls.HUDRowHelper.Helper != null))
                    {
                        CustomControls.HUDRowHelper.Helper.ReCalcTotal();
                    }
                }
            }
        }


        public decimal BuyerAmount
        {
            get
            {
                
                return _BuyerAmount;
            }
            set {
                _BuyerAmount = value;
            }
        }
        public decimal SellerAmount
        {
            get
            {
                return _SellerAmount;
            }
            set {
               
                _SellerAmount = value;
            }
        }

        public decimal Amount { get; set; }
        public FeeType FeeType { get; set; }
        public string HelpText { get; set; }
        public List<SearchResultFeeDetailViewModel> SearchResultFeeChildren { get; set; }

        /// <summary>
        /// Knowing this will give me a reference on where to put these items in the layout
        /// </summary>
        public int ProductID { get; set; }

        /// <summary>
        /// This lets me read back data that the user had entered in during search preferences
        /// </summary>
        public string OptionalFeeValue { get; set; }

        /// <summary>
        /// code field. this is what we insert back into bundle that server tracks
        /// </summary>
        public string LookupCode { get; set; } 
    }
}
