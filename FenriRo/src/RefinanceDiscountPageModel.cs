/*
 * Keeps the refinance discount inputs as three parallel sets of amount, age and unpaid balance in
 * separate fields, not a collection. Adding a fourth policy therefore means adding three more
 * fields and properties. Each notifying setter only stores the value and raises OnPropertyChanged
 * under its own name. No setter derives anything from another field, so the order of assignment
 * never matters here. The class does no validation or calculation, and nothing links NumOfLoans to
 * how many of the three sets are filled.
 */
namespace FenriRo
{
    /// <summary>
    /// Prior title-policy inputs for a refinance discount, with up to three prior policies held in
    /// the unsuffixed, 2 and 3 property sets.
    /// </summary>
    public class RefinanceDiscountPageModel : BaseViewModel
    {
        /// <summary>
        /// Nullable so that an empty entry can be told apart from a zero amount or age.
        /// </summary>
        private decimal? _priorPolicyAmount;
        /// <summary>
        /// Whole numbers only; like the amounts it is nullable, so it stays null until entered.
        /// </summary>
        private int? _ageOfPriorPolicy;
        private decimal? _unpaidBalanceAmount;
        /// <summary>
        /// Not nullable, so it reads false until set; unlike the inputs, it cannot record "not
        /// answered".
        /// </summary>
        private bool _isEligibleForReissue;
        /// <summary>
        /// These two flags are independent of each other and of StateAbbreviation. Nothing here
        /// clears one when the other is set, so both can be true at once.
        /// </summary>
        private bool _isEligibleForFLDiscountVisible;
        private bool _isEligibleForTXDiscountVisible;


        public decimal? PriorPolicyAmount
        {
            get
            {
                return _priorPolicyAmount;
            }
            set
            {
                _priorPolicyAmount = value;
                OnPropertyChanged(nameof(PriorPolicyAmount));
            }
        }

        public int? AgeOfPriorPolicy
        {
            get
            {
                return _ageOfPriorPolicy;
            }
            set
            {
                _ageOfPriorPolicy = value;
                OnPropertyChanged(nameof(AgeOfPriorPolicy));
            }
        }

        public decimal? UnpaidBalanceAmount
        {
            get
            {
                return _unpaidBalanceAmount;
            }
            set
            {
                _unpaidBalanceAmount = value;
                OnPropertyChanged(nameof(UnpaidBalanceAmount));
            }
        }

        public bool IsEligibleForReissue
        {
            get
            {
                return _isEligibleForReissue;
            }
            set
            {
                _isEligibleForReissue = value;
                OnPropertyChanged(nameof(IsEligibleForReissue));
            }
        }

        /// <summary>
        /// Plain property without change notification; views bound to it will not refresh when it
        /// is set from code.
        /// </summary>
        public int NumOfLoans { get; set; }

        public bool IsEligibleForFLDiscountVisible
        {
            get
            {
                return _isEligibleForFLDiscountVisible;
            }
            set
            {
                _isEligibleForFLDiscountVisible = value;
                OnPropertyChanged(nameof(IsEligibleForFLDiscountVisible));
            }
        }

        public bool IsEligibleForTXDiscountVisible
        {
            get
            {
                return _isEligibleForTXDiscountVisible;
            }
            set
            {
                _isEligibleForTXDiscountVisible = value;
                OnPropertyChanged(nameof(IsEligibleForTXDiscountVisible));
            }
        }

        /// <summary>
        /// Plain property with no notification; a bound view will not see it change when set from
        /// code.
        /// </summary>
        public string StateAbbreviation { get; set; }
        /// <summary>
        /// Sets nothing, so every amount and age starts null, every flag false, NumOfLoans 0 and
        /// StateAbbreviation null.
        /// </summary>
        public RefinanceDiscountPageModel()
        {

        }

        /// <summary>
        /// The second and third sets mirror the first. Each backing field is declared beside its
        /// property instead of at the top with the first set.
        /// </summary>
        private decimal? _priorPolicyAmount2;
        public decimal? PriorPolicyAmount2
        {
            get
            {
                return _priorPolicyAmount2;
            }
            set
            {
                _priorPolicyAmount2 = value;
                OnPropertyChanged(nameof(PriorPolicyAmount2));
            }
        }

        private int? _ageOfPriorPolicy2;
        public int? AgeOfPriorPolicy2
        {
            get
            {
                return _ageOfPriorPolicy2;
            }
            set
            {
                _ageOfPriorPolicy2 = value;
                OnPropertyChanged(nameof(AgeOfPriorPolicy2));
            }
        }

        private decimal? _unpaidBalanceAmount2;
        public decimal? UnpaidBalanceAmount2
        {
            get
            {
                return _unpaidBalanceAmount2;
            }
            set
            {
                _unpaidBalanceAmount2 = value;
                OnPropertyChanged(nameof(UnpaidBalanceAmount2));
            }
        }

        /// <summary>
        /// The third set has no count or flag of its own; whether it is in use can only be told by
        /// whether its values are non-null.
        /// </summary>
        private decimal? _priorPolicyAmount3;
        public decimal? PriorPolicyAmount3
        {
            get
            {
                return _priorPolicyAmount3;
            }
            set
            {
                _priorPolicyAmount3 = value;
                OnPropertyChanged(nameof(PriorPolicyAmount3));
            }
        }

        private int? _ageOfPriorPolicy3;
        public int? AgeOfPriorPolicy3
        {
            get
            {
                return _ageOfPriorPolicy3;
            }
            set
            {
                _ageOfPriorPolicy3 = value;
                OnPropertyChanged(nameof(AgeOfPriorPolicy3));
            }
        }

        private decimal? _unpaidBalanceAmount3;
        public decimal? UnpaidBalanceAmount3
        {
            get
            {
                return _unpaidBalanceAmount3;
            }
            set
            {
                _unpaidBalanceAmount3 = value;
                OnPropertyChanged(nameof(UnpaidBalanceAmount3));
            }
        }
    }
}
