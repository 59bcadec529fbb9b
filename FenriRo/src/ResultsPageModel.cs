/*
 * Holds what the results screen binds to: formatted amount strings, agent contact details and
 * photo, four visibility flags, and a link to the inputs model behind the figures. Each setter
 * stores the value and raises OnPropertyChanged under the property's own name, and none of them
 * reads or changes another property. The constructor sets the shop and add-offer flags. Every
 * other value stays null or false until a caller fills it, so the caller decides what appears and
 * in what order.
 */
using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Display model for the results screen; every money figure is held as a string that has
    /// already been formatted, so no arithmetic is done here.
    /// </summary>
    public class ResultsPageModel : BaseViewModel
    {
        /// <summary>
        /// All start null. Nothing here supplies a placeholder, so a view shows whatever a null
        /// string produces until the caller sets a value.
        /// </summary>
        private string _salesPriceAmount, _sellerNetProceeds, _buyerCashNeededToClose, _buyerMonthlyMortgagePayments,
            _agentName, _agentAddressLine1, _agentAddressLine2, _agentPhone, _agentEmail, _propertyAddress,
            _cashOutOrCashToBringToCloseLabel, _cashOutOrCashToBringToCloseAmount;

        /// <summary>
        /// These are not tied to the data they guard. For example, the agent address flag does not
        /// look at whether the address lines are filled, so the caller must keep the two
        /// consistent.
        /// </summary>
        private bool _isAgentAddressVisible, _isShopVisible, _isAddOfferVisible, _isSelectLocationVisible;

        /// <summary>
        /// Null until a caller assigns an image; nothing here loads a default picture.
        /// </summary>
        private ImageSource _agentImage;

        /// <summary>
        /// Keeps a reference to the inputs model, not a copy, so edits made through it show up
        /// wherever else the same instance is used.
        /// </summary>
        private PropertyInfoPageModel _propertyInfoPageModel;

        /// <summary>
        /// This is display text only and is not linked to the decimal SalePriceAmount on the inputs
        /// model. Changing the input does not update this string.
        /// </summary>
        public string SalesPriceAmount
        {
            get
            {
                return _salesPriceAmount;
            }
            set
            {
                _salesPriceAmount = value;
                OnPropertyChanged(nameof(SalesPriceAmount));
            }
        }

        public string SellerNetProceeds
        {
            get
            {
                return _sellerNetProceeds;
            }
            set
            {
                _sellerNetProceeds = value;
                OnPropertyChanged(nameof(SellerNetProceeds));
            }
        }
        public string BuyerCashNeededToClose
        {
            get
            {
                return _buyerCashNeededToClose;
            }
            set
            {
                _buyerCashNeededToClose = value;
                OnPropertyChanged(nameof(BuyerCashNeededToClose));
            }
        }

        public string BuyerMonthlyMortgagePayments
        {
            get
            {
                return _buyerMonthlyMortgagePayments;
            }
            set
            {
                _buyerMonthlyMortgagePayments = value;
                OnPropertyChanged(nameof(BuyerMonthlyMortgagePayments));
            }
        }

        public string AgentName
        {
            get
            {
                return _agentName;
            }
            set
            {
                _agentName = value;
                OnPropertyChanged(nameof(AgentName));
            }
        }

        public bool IsAgentAddressVisible
        {
            get
            {
                return _isAgentAddressVisible;
            }
            set
            {
                _isAgentAddressVisible = value;
                OnPropertyChanged(nameof(IsAgentAddressVisible));
            }
        }
        public string AgentAddressLine1
        {
            get
            {
                return _agentAddressLine1;
            }
            set
            {
                _agentAddressLine1 = value;
                OnPropertyChanged(nameof(AgentAddressLine1));
            }
        }

        public string AgentAddressLine2
        {
            get
            {
                return _agentAddressLine2;
            }
            set
            {
                _agentAddressLine2 = value;
                OnPropertyChanged(nameof(AgentAddressLine2));
            }
        }

        public string AgentPhone
        {
            get
            {
                return _agentPhone;
            }
            set
            {
                _agentPhone = value;
                OnPropertyChanged(nameof(AgentPhone));
            }
        }

        public string AgentEmail
        {
            get
            {
                return _agentEmail;
            }
            set
            {
                _agentEmail = value;
                OnPropertyChanged(nameof(AgentEmail));
            }
        }
        public ImageSource AgentImage
        {
            get
            {
                return _agentImage;
            }
            set
            {
                _agentImage = value;
                OnPropertyChanged(nameof(AgentImage));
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
        /// Replacing the instance raises a notification here. Edits inside the referenced model
        /// raise events only on that model, not on this property.
        /// </summary>
        public PropertyInfoPageModel PropertyInfoPageModel
        {
            get
            {
                return _propertyInfoPageModel;
            }
            set
            {
                _propertyInfoPageModel = value;
                OnPropertyChanged(nameof(PropertyInfoPageModel));
            }
        }

        /// <summary>
        /// Public so a caller can override the value the constructor derived from App.IsTitleAgent.
        /// </summary>
        public bool IsShopVisible
        {
            get
            {
                return _isShopVisible;
            }
            set
            {
                _isShopVisible = value;
                OnPropertyChanged(nameof(IsShopVisible));
            }
        }

        public bool IsAddOfferVisible
        {
            get
            {
                return _isAddOfferVisible;
            }
            set
            {
                _isAddOfferVisible = value;
                OnPropertyChanged(nameof(IsAddOfferVisible));
            }
        }

        /// <summary>
        /// The only flag the constructor leaves alone, so it reads false until a caller sets it.
        /// </summary>
        public bool IsSelectLocationVisible
        {
            get
            {
                return _isSelectLocationVisible;
            }
            set
            {
                _isSelectLocationVisible = value;
                OnPropertyChanged(nameof(IsSelectLocationVisible));
            }
        }

        /// <summary>
        /// The label and amount are separate strings, so the caller has to set both together to
        /// keep the wording and figure consistent.
        /// </summary>
        public string CashOutOrCashToBringToCloseLabel
        {
            get
            {
                return _cashOutOrCashToBringToCloseLabel;
            }
            set
            {
                _cashOutOrCashToBringToCloseLabel = value;
                OnPropertyChanged(nameof(CashOutOrCashToBringToCloseLabel));
            }
        }

        /// <summary>
        /// The public name differs from its backing field; bindings must use this property name,
        /// which is also the name raised in the change event.
        /// </summary>
        public string CashOutOrCashToBringAmount
        {
            get
            {
                return _cashOutOrCashToBringToCloseAmount;
            }
            set
            {
                _cashOutOrCashToBringToCloseAmount = value;
                OnPropertyChanged(nameof(CashOutOrCashToBringAmount));
            }
        }
        /// <summary>
        /// Shop is shown only when the app is not running as a title agent.
        /// </summary>
        public ResultsPageModel()
        {
            // App.IsTitleAgent is read once here. A later change to it does not update this flag
            // on an existing instance.
            IsShopVisible = !App.IsTitleAgent;
            // Starts true for every instance; a caller has to set it false to hide the add-offer
            // control.
            IsAddOfferVisible = true;
        }
    }
}
