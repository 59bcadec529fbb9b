/*
 * Describes one fee line of a search result, with its mode, text, buyer, seller and total amounts
 * and a hidden flag, plus integer constants that classify fees.
 */
using System.ComponentModel;
using FenriRo.CustomControls;

namespace FenriRo.Models
{
    public class SearchResultFeeDetailViewModel : INotifyPropertyChanged
    {
        public HUDMode FeeMode { get; set; }
        public string Description { get; set; }
        public decimal BuyerAmount { get; set; }
        public decimal SellerAmount { get; set; }
        public decimal Amount { get; set; }
        public bool Hidden { get; set; }
        public string HelpText { get; set; }
        public long SearchResultFeeDetailID { get; set; }
        public int FeeDescriptionLookupID { get; set; }

        public FeeType Type { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The auto-properties never call this, so a binding sees a change only when some caller
        /// raises it.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class FeeType
    {
        public const int SettlementTitle = 1;
        public const int GovernmentRecording = 2;
        public const int Other = 3;
        public const int Optional = 4;
        public const int Endorsements = 5;
        public const int Questions = 100;
        /// <summary>
        /// These reuse the numbers 1 to 5 from the constants above, so a stored value is only
        /// meaningful together with the group it belongs to.
        /// </summary>
        public const int Closing = 1, Title = 2, Misc = 3, Preparatory = 4, Transfer = 5;
    }
}
