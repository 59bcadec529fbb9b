/*
 * Holds the inputs for one estimate as properties that store a value and raise OnPropertyChanged
 * under their own name, so any bound view picks up the change. Three setters, for the paid-through
 * date, the down payment and the loan amount, also derive a visibility flag from fields already
 * stored at that moment. The result depends on the order of assignment, not only on the final
 * values. The constructor fills defaults and the picker lists from App.Settings. Clone builds a
 * fresh instance through that constructor and then reassigns a chosen subset through the same
 * setters, so the derived flags are recomputed along the way.
 */
using System;
using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Holds the inputs for one sale or refinance estimate; setters raise change notifications so
    /// bound views refresh, and some setters also recompute visibility flags from other fields.
    /// </summary>
    public class PropertyInfoPageModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields default to 0 until set. The derived-flag checks treat 0 as "not entered"
        /// through their &gt; 0 tests rather than as a real amount.
        /// </summary>
        private decimal _salePriceAmount, _mortgagePayoffAmount, _annualTaxAmount, _commissionPercent, _commissionFlatAmount,
            _downPaymentAmount, _interestRate, _homeInsuranceRate, _privateMortgageInsuranceRate, _loanAmount, _originalLoanAmount,
            _unpaidBalanceAmount, _homeEquityLoanAmount, _considerationAmount;

        /// <summary>
        /// Both dates start as DateTime.MinValue until the constructor assigns them. The
        /// tax-authority check compares only their .Date parts, so the time of day never affects
        /// the flag.
        /// </summary>
        private DateTime _closingDate, _taxesPaidThroughDate;
        /// <summary>
        /// Null until assigned; nothing in this class checks or trims the address.
        /// </summary>
        private string _propertyAddress;
        /// <summary>
        /// The two derived flags are written straight to these fields by other setters. The last
        /// four are changed only through their own setters and are never computed here.
        /// </summary>
        private bool _isPayingTaxAuthorityVisible, _isPrivateMortgageInsuranceVisible, _isOriginalLoanAmountVisible,
            _isUnpaidBalanceAmountVisible, _isDeedRequired, _isConsiderationAmountVisible;

        /// <summary>
        /// Loan term in whole years; the constructor sets 30 and Clone copies it.
        /// </summary>
        private int _years;

        /// <summary>
        /// Holds the enum's default value only until the constructor sets ConvARM.
        /// </summary>
        private Enums.MortgageType _mortgageType;

        /// <summary>
        /// Fee names are public constants so other code can match fee lines by exact text; changing
        /// the wording breaks those matches.
        /// </summary>
        public const string TaxAuthorityFeeName = "Property Taxes Due to Taxing Authority";
        /// <summary>
        /// The month counts appear only in these labels; no code in this class computes these fee
        /// amounts.
        /// </summary>
        public const string PropertyTaxesFeeName = "Property Taxes (2 mo. total)";
        public const string HomeOwnersInsuranceFeeName = "Homeowner's Insurance (14 mo. total)";

        /// <summary>
        /// Setting the price does not re-run the mortgage-insurance check, although both the
        /// DownPaymentAmount and LoanAmount checks divide by it. Set the price first, or that flag
        /// stays based on the old price.
        /// </summary>
        public decimal SalePriceAmount
        {
            get
            {
                return _salePriceAmount;

            }
            set
            {
                _salePriceAmount = value;
                // No equality check is made, so assigning the same value again still raises the
                // event; this holds for every notifying setter here.
                OnPropertyChanged(nameof(SalePriceAmount));
            }
        }

        public decimal MortgagePayoffAmount
        {
            get
            {
                return _mortgagePayoffAmount;
            }
            set
            {
                _mortgagePayoffAmount = value;
                OnPropertyChanged(nameof(MortgagePayoffAmount));
            }
        }

        /// <summary>
        /// A zero annual tax keeps the tax-authority row hidden whatever the two dates are.
        /// </summary>
        public decimal AnnualTaxAmount
        {
            get
            {
                return _annualTaxAmount;
            }
            set
            {
                _annualTaxAmount = value;
                OnPropertyChanged(nameof(AnnualTaxAmount));
            }
        }

        /// <summary>
        /// Plain auto-properties like this raise no change notification, so a bound view will not
        /// refresh when they are set from code.
        /// </summary>
        public decimal CreditToSeller { get; set; }
        public decimal CreditToBuyer { get; set; }

        /// <summary>
        /// Null until assigned; Clone copies it, and since strings are immutable the two models
        /// cannot affect each other through it.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Both commission values are stored and cloned whatever this flag says. The constructor
        /// starts it as true with a percent of 6.
        /// </summary>
        public bool IsCommissionPercent { get; set; }

        public decimal CommissionFlatAmount
        {
            get
            {
                return _commissionFlatAmount;

            }
            set
            {
                _commissionFlatAmount = value;
                OnPropertyChanged(nameof(CommissionFlatAmount));
            }
        }

        public decimal CommissionPercent
        {
            get
            {
                return _commissionPercent;
            }
            set
            {
                _commissionPercent = value;
                OnPropertyChanged(nameof(CommissionPercent));
            }
        }

        /// <summary>
        /// The time of day is kept but ignored by the tax-authority check, which uses .Date.
        /// </summary>
        public DateTime ClosingDate
        {
            get
            {
                return _closingDate;
            }
            set
            {
                _closingDate = value;
                OnPropertyChanged(nameof(ClosingDate));
            }
        }

        public DateTime TaxesPaidThroughDate
        {
            get
            {
                return _taxesPaidThroughDate;
            }
            set
            {
                _taxesPaidThroughDate = value;
                OnPropertyChanged(nameof(TaxesPaidThroughDate));

                // The flag reads the closing date and annual tax as they are at this moment;
                // setting ClosingDate or AnnualTaxAmount later does not re-evaluate it, so the
                // paid-through date has to be set last.
                if (_closingDate.Date > _taxesPaidThroughDate.Date && _annualTaxAmount > 0)
                {
                    // Example: closing is today plus 30 days, paid-through is today and the annual
                    // tax is 2,400, so the row is shown. If both dates fall on the same day, the
                    // strict > leaves it false.
                    _isPayingTaxAuthorityVisible = true;
                    // Both branches raise the event even when the flag keeps its old value.
                    OnPropertyChanged(nameof(IsPayingTaxAuthorityVisible));
                }
                else
                {
                    _isPayingTaxAuthorityVisible = false;
                    OnPropertyChanged(nameof(IsPayingTaxAuthorityVisible));
                }
            }
        }
        public string PropertyAddress
        {
            get
            {
                return _propertyAddress;
            }
            set
            {
                _propertyAddress = value;
                OnPropertyChanged(nameof(PropertyAddress));
            }
        }

        /// <summary>
        /// Writing here overrides the derived value only until TaxesPaidThroughDate is next
        /// assigned, which recomputes it.
        /// </summary>
        public bool IsPayingTaxAuthorityVisible
        {
            get
            {
                return _isPayingTaxAuthorityVisible;
            }
            set
            {
                _isPayingTaxAuthorityVisible = value;
                OnPropertyChanged(nameof(IsPayingTaxAuthorityVisible));
            }
        }

        /// <summary>
        /// A separate choice from the visibility flag above. It raises no notification and is not
        /// copied by Clone, so every clone gets true from the constructor.
        /// </summary>
        public bool IsPayingTaxAuthority { get; set; }

        public decimal DownPaymentAmount
        {
            get
            {
                return _downPaymentAmount;
            }
            set
            {
                _downPaymentAmount = value;
                OnPropertyChanged(nameof(DownPaymentAmount));

                // Shows mortgage insurance when the down payment is under 20% of the price, e.g.
                // 30,000 on 200,000 is 0.15. A zero price is excluded first so the division never
                // divides by zero, and a zero down payment hides it.
                if (_salePriceAmount > 0 && _downPaymentAmount > 0 && _downPaymentAmount / _salePriceAmount < 0.20M)
                {
                    // At exactly 20%, for example 40,000 on 200,000, the ratio is 0.20 and not
                    // below it, so the flag stays false.
                    _isPrivateMortgageInsuranceVisible = true;
                    OnPropertyChanged(nameof(IsPrivateMortgageInsuranceVisible));
                }
                else
                {
                    _isPrivateMortgageInsuranceVisible = false;
                    OnPropertyChanged(nameof(IsPrivateMortgageInsuranceVisible));
                }
            }
        }

        public decimal InterestRate
        {
            get
            {
                return _interestRate;
            }
            set
            {
                _interestRate = value;
                OnPropertyChanged(nameof(InterestRate));
            }
        }

        public decimal HomeInsuranceRate
        {
            get
            {
                return _homeInsuranceRate;
            }
            set
            {
                _homeInsuranceRate = value;
                OnPropertyChanged(nameof(HomeInsuranceRate));
            }
        }

        public decimal PrivateMortgageInsuranceRate
        {
            get
            {
                return _privateMortgageInsuranceRate;
            }
            set
            {
                _privateMortgageInsuranceRate = value;
                OnPropertyChanged(nameof(PrivateMortgageInsuranceRate));
            }
        }

        public int Years
        {
            get
            {
                return _years;
            }
            set
            {
                _years = value;
                OnPropertyChanged(nameof(Years));
            }
        }

        public Enums.MortgageType MortgageType
        {
            get
            {
                return _mortgageType;
            }
            set
            {
                _mortgageType = value;
                OnPropertyChanged(nameof(MortgageType));
            }
        }

        /// <summary>
        /// Three writers share this flag: its own setter, DownPaymentAmount and LoanAmount. The
        /// value is whatever the most recent of them wrote.
        /// </summary>
        public bool IsPrivateMortgageInsuranceVisible
        {
            get
            {
                return _isPrivateMortgageInsuranceVisible;
            }
            set
            {
                _isPrivateMortgageInsuranceVisible = value;
                OnPropertyChanged(nameof(IsPrivateMortgageInsuranceVisible));
            }
        }

        public decimal LoanAmount
        {
            get
            {
                return _loanAmount;
            }
            set
            {
                _loanAmount = value;
                OnPropertyChanged(nameof(LoanAmount));

                // Same 20% rule worked from the loan side: 170,000 borrowed on 200,000 leaves 0.15
                // equity, so the flag turns on. Whichever of DownPaymentAmount or LoanAmount is
                // set last decides the flag.
                if (_salePriceAmount > 0 && _loanAmount > 0 && (_salePriceAmount - _loanAmount) / _salePriceAmount < 0.20M)
                {
                    // A loan above the price gives a negative equity share, which is also below
                    // 0.20. For example, 210,000 on 200,000 gives -0.05, so the flag turns on.
                    _isPrivateMortgageInsuranceVisible = true;
                    OnPropertyChanged(nameof(IsPrivateMortgageInsuranceVisible));
                }
                else
                {
                    // A zero loan or a zero price always lands here and hides the flag.
                    _isPrivateMortgageInsuranceVisible = false;
                    OnPropertyChanged(nameof(IsPrivateMortgageInsuranceVisible));
                }
            }
        }

        /// <summary>
        /// Not copied by Clone, and neither are LoanAmount, UnpaidBalanceAmount,
        /// HomeEquityLoanAmount or ConsiderationAmount; a clone starts with these at 0.
        /// </summary>
        public decimal OriginalLoanAmount
        {
            get
            {
                return _originalLoanAmount;
            }
            set
            {
                _originalLoanAmount = value;
                OnPropertyChanged(nameof(OriginalLoanAmount));
            }
        }

        /// <summary>
        /// This is a separate value from the nullable UnpaidBalanceAmount in
        /// RefinanceDiscountPageModel. Setting one does not change the other.
        /// </summary>
        public decimal UnpaidBalanceAmount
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

        public decimal HomeEquityLoanAmount
        {
            get
            {
                return _homeEquityLoanAmount;
            }
            set
            {
                _homeEquityLoanAmount = value;
                OnPropertyChanged(nameof(HomeEquityLoanAmount));
            }
        }


        /// <summary>
        /// This flag and the three that follow are never derived inside this class. They change
        /// only when a caller sets them, and Clone leaves them false.
        /// </summary>
        public bool IsOriginalLoanAmountVisible
        {
            get
            {
                return _isOriginalLoanAmountVisible;
            }
            set
            {
                _isOriginalLoanAmountVisible = value;
                OnPropertyChanged(nameof(IsOriginalLoanAmountVisible));
            }
        }

        public bool IsUnpaidBalanceAmountVisible
        {
            get
            {
                return _isUnpaidBalanceAmountVisible;
            }
            set
            {
                _isUnpaidBalanceAmountVisible = value;
                OnPropertyChanged(nameof(IsUnpaidBalanceAmountVisible));
            }
        }

        public bool IsDeedRequired
        {
            get
            {
                return _isDeedRequired;
            }
            set
            {
                _isDeedRequired = value;
                OnPropertyChanged(nameof(IsDeedRequired));
            }
        }

        public bool IsConsiderationAmountVisible
        {
            get
            {
                return _isConsiderationAmountVisible;
            }
            set
            {
                _isConsiderationAmountVisible = value;
                OnPropertyChanged(nameof(IsConsiderationAmountVisible));
            }
        }

        public decimal ConsiderationAmount
        {
            get
            {
                return _considerationAmount;
            }
            set
            {
                _considerationAmount = value;
                OnPropertyChanged(nameof(ConsiderationAmount));
            }
        }

        /// <summary>
        /// Created with the model, so it is not null unless replaced. Clone does not copy it; a
        /// clone gets a new, empty instance.
        /// </summary>
        public RefinanceDiscountPageModel RefinanceDiscountPageModel { get; set; } = new RefinanceDiscountPageModel();

        /// <summary>
        /// These lists come from App.Settings in the constructor, so every instance built that way
        /// points at the same list objects.
        /// </summary>
        public System.Collections.Generic.List<PickerModel> PropertyTypeList { get; set; }
        public System.Collections.Generic.List<PickerModel> LivingHereList { get; set; }
        public System.Collections.Generic.List<PickerModel> OptionLoanList { get; set; }

        /// <summary>
        /// Plain indices into the lists above. They default to 0 and are not range-checked against
        /// the list sizes here.
        /// </summary>
        public int PropertyTypeSelectedIndex { get; set; }

        public int OwnerTypeSelectedIndex { get; set; }

        public int OptionLoanSelectedIndex { get; set; }

        public int MultipleOfferSelectedAgentId { get; set; }

        /// <summary>
        /// These start null and are not copied by Clone, and neither is HasMultipleLocations.
        /// </summary>
        public Models.FenriRoVendorFeeDetail FenriRoVendorFeeDetail { get; set; }
        public Models.SearchResultModelV2 SelectedAgent { get; set; }

        public bool HasMultipleLocations { get; set; }

        public PropertyInfoPageModel()
        {
            // ClosingDate is set before TaxesPaidThroughDate so that the tax-authority check in
            // that setter compares against the default closing date; at this point AnnualTaxAmount
            // is still zero, so the flag starts false.
            ClosingDate = DateTime.Today.AddDays(30);
            CommissionPercent = 6;
            IsCommissionPercent = true;
            TaxesPaidThroughDate = DateTime.Today;
            // App.Settings must already be set up before any instance is built, since these three
            // reads go straight through it.
            PropertyTypeList = App.Settings.PropertyTypes;
            LivingHereList = App.Settings.LivingHere;
            OptionLoanList = App.Settings.OptionLoan;

            // Assigned through the setter, so the initial value also raises a change notification.
            MortgageType = Enums.MortgageType.ConvARM;

            // Rates are whole percentages, so 4.5 means 4.5% a year, not 0.045.
            InterestRate = Convert.ToDecimal(4.5);
            HomeInsuranceRate = Convert.ToDecimal(1.0);
            PrivateMortgageInsuranceRate = Convert.ToDecimal(1.5);
            Years = 30;
            // Set last, and it touches no derived flag, so its position in the constructor has no
            // effect.
            IsPayingTaxAuthority = true;
        }

        /// <summary>
        /// Copies a subset of inputs into a new instance, which starts from the constructor
        /// defaults. The picker lists are shared by reference, not copied.
        /// </summary>
        public PropertyInfoPageModel Clone()
        {
            // Initializer order matters: ClosingDate and AnnualTaxAmount come before
            // TaxesPaidThroughDate so its setter rebuilds the tax-authority flag from copied
            // values; IsPrivateMortgageInsuranceVisible comes after DownPaymentAmount so the
            // copied flag overrides the one recomputed there.
            return new PropertyInfoPageModel
            {
                SalePriceAmount = this.SalePriceAmount,
                MortgagePayoffAmount = this.MortgagePayoffAmount,
                AnnualTaxAmount = this.AnnualTaxAmount,
                CreditToSeller = this.CreditToSeller,
                CreditToBuyer = this.CreditToBuyer,
                ZipCode = this.ZipCode,
                IsCommissionPercent = this.IsCommissionPercent,
                CommissionFlatAmount = this.CommissionFlatAmount,
                CommissionPercent = this.CommissionPercent,
                ClosingDate = this.ClosingDate,
                TaxesPaidThroughDate = this.TaxesPaidThroughDate,
                PropertyAddress = this.PropertyAddress,
                DownPaymentAmount = this.DownPaymentAmount,
                InterestRate = this.InterestRate,
                HomeInsuranceRate = this.HomeInsuranceRate,
                PrivateMortgageInsuranceRate = this.PrivateMortgageInsuranceRate,
                Years = this.Years,
                MortgageType = this.MortgageType,
                IsPrivateMortgageInsuranceVisible = this.IsPrivateMortgageInsuranceVisible,
                PropertyTypeList = this.PropertyTypeList,
                LivingHereList = this.LivingHereList,
                OptionLoanList = this.OptionLoanList,
                PropertyTypeSelectedIndex = this.PropertyTypeSelectedIndex,
                OwnerTypeSelectedIndex = this.OwnerTypeSelectedIndex,
                OptionLoanSelectedIndex = this.OptionLoanSelectedIndex,
                MultipleOfferSelectedAgentId = this.MultipleOfferSelectedAgentId
            };
        }
    }
}
