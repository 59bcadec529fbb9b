/*
 * Wraps one fee detail for editing from either the seller or buyer side, chosen by a mode passed
 * to Create. The constructor copies the fee's values into backing fields without raising change
 * events, then subscribes to its own PropertyChanged, so only later edits mark the model modified
 * and trigger the recalculations in PropertyChangedHandler. UpdateFeeDetail writes the edited
 * values back to the fee, splitting a total between seller and buyer by percent; views bind to the
 * properties and use DeleteCommand to mark a row deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using FenriRo.CustomControls;
using FenriRo.Enums;
using FenriRo.Extensions;
using FenriRo.Models;
using Xamarin.Forms;

namespace FenriRo.ViewModels
{
  public class FeeEditViewModel : BaseViewModel
  {
    /// <summary>
    /// Properties whose change sets IsModified. IsModified itself is left out, so setting it does
    /// not loop back; the list is rebuilt on every access.
    /// </summary>
    private List<string> isModifiedProperties => new List<string>
    {
      nameof( DescriptionText ),
      nameof( TotalAmount ),
      nameof( Percent ),
      nameof( Commission ),
      nameof( Amount ),
      nameof( IsDeleted )
    };

    private IFeeDetail fee;
    private HUDMode mode;


    #region Backing Fields
    decimal _totalAmount;
    decimal _amount;
    decimal _percent;
    int _commission;
    string _helpText;

    private bool _isModified;
    private bool _isNew;
    private bool _isDeleted;
    private bool _isVisible;
    private bool _isHelpTextVisible;
    private string _descriptionText;
    private string _line1Text;
    private string _line2Text;
    private Color _backgroundColor;

    public class Constants
    {
      public const string IsVisible = "IsVisible";
      public const string IsNew = "IsNew";
      public const string IsHelpTextVisible = "IsHelpTextVisible";
      public const string BackgroundColor = "BackgroundColor";
      public const string DescriptionText = "DescriptionText";
      public const string TotalAmount = "TotalAmount";
      public const string Percent = "Percent";
      public const string Commission = "Commission";
      public const string Amount = "Amount";
      public const string IsDeleted = "IsDeleted";
    }
    #endregion

    public ICommand DeleteCommand { get; private set; }

    #region Bindable Properties
    public decimal TotalAmount
    {
      get { return _totalAmount; }
      set { SetField( ref _totalAmount, value ); }
    }

    public decimal Amount
    {
      get { return _amount; }
      set { SetField( ref _amount, value ); }
    }

    /// <summary>
    /// Values outside 0 to 100 are dropped without notice, so setting 150 leaves the old percent in
    /// place; Commission below does the same.
    /// </summary>
    public decimal Percent
    {
      get { return _percent; }
      set
      {
        if ( value > 100 || value < 0 )
          return;
        SetField( ref _percent, value );
      }
    }

    public int Commission
    {
      get { return _commission; }
      set
      {
        if ( value > 100 || value < 0 )
          return;
        SetField( ref _commission, value );
      }
    }

    public string HelpText
    {
      get { return _helpText; }
      set { SetField( ref _helpText, value ); }
    }

    public bool IsVisible
    {
      get { return _isVisible; }
      set { SetField( ref _isVisible, value ); }
    }

    public bool IsModified
    {
      get { return _isModified; }
      set { SetField( ref _isModified, value ); }
    }

    public bool IsHelpTextVisible
    {
      get { return _isHelpTextVisible; }
      set { SetField( ref _isHelpTextVisible, value ); }
    }

    public bool IsNew
    {
      get { return _isNew; }
      set { SetField( ref _isNew, value ); }
    }

    public bool IsDeleted
    {
      get { return _isDeleted; }
      set { SetField( ref _isDeleted, value ); }
    }

    public Color BackgroundColor
    {
      get { return _backgroundColor; }
      set { SetField( ref _backgroundColor, value ); }
    }

    public string DescriptionText
    {
      get { return _descriptionText; }
      set { SetField( ref _descriptionText, value ); }
    }

    public string Line1Text
    {
      get { return _line1Text; }
      set { SetField( ref _line1Text, value ); }
    }

    public string Line2Text
    {
      get { return _line2Text; }
      set { SetField( ref _line2Text, value ); }
    }

    public IFeeDetail FeeDetail => fee;

    public EditFeeRowType EditFeeRowType { get; private set; }

    public LookupCodeGroup LookupCodeGroup => fee.GetLookupCodeGroup();

    public bool IsCredit => fee.LookupCode == LookupCode.CreditsSellerToBuyer || fee.LookupCode == LookupCode.CreditsBuyerToSeller;

    private bool? _isChild;
    /// <summary>
    /// Caches whether the fee is a ChildFeeDetail on first read; with no fee it returns false and
    /// stays uncached.
    /// </summary>
    public bool IsChild
    {
      get
      {
        if( _isChild == null && fee != null )
          _isChild = fee is ChildFeeDetail;

        return _isChild.GetValueOrDefault( );
      }
    }
    #endregion 

    /// <summary>
    /// Order matters: fee and mode are stored and EditFeeRowType read before InitBackingFields,
    /// because the line texts depend on all three, and the handler is attached last so the initial
    /// values don't set IsModified.
    /// </summary>
    private FeeEditViewModel( IFeeDetail fee, HUDMode mode )
    {
      this.fee = fee;
      this.mode = mode;
      EditFeeRowType = fee.GetEditFeeRowType();
      InitBackingFields();

      // The command acts on its parameter, not on this instance; the remove button passes its own
      // model.
      DeleteCommand = new Command<FeeEditViewModel>( o => o.IsDeleted = true );

      PropertyChanged += PropertyChangedHandler;
    }

    private void PropertyChangedHandler( object sender, PropertyChangedEventArgs e )
    {
      if( isModifiedProperties.Contains( e.PropertyName ) )
      {
        IsModified = true;
      }

      // Cascades edits: a Percent or TotalAmount change recomputes Amount, and a Commission change
      // recomputes TotalAmount, which in turn recomputes Amount when its change event fires. With
      // SalesAmount 300000, Commission 6 and Percent 50, TotalAmount becomes 18000 and Amount
      // 9000.
      switch( e.PropertyName )
      {
        case nameof( IsDeleted ):
          IsVisible = GetIsVisible();
          IsNew = false;
          break;
        case nameof( Percent ):
        case nameof( TotalAmount ):
          Amount = TotalAmount * (Percent / 100);
          break;
        case nameof( Commission ):
          // Commission is an int, so dividing by 100m keeps the math in decimal; 6 / 100 in
          // integers would give 0.
          TotalAmount = fee.SalesAmount * (Commission / 100m);
          break;
      }
    }

    #region Create with helper methods
    private void InitBackingFields()
    {
      _totalAmount = fee.BuyerAmount + fee.SellerAmount;

      // decimal.ToInt32 truncates toward zero, so a commission of 5.75 loads as 5; the percents
      // below are truncated the same way.
      _commission = decimal.ToInt32( fee.CommissionPercent );
      _descriptionText = fee.Name;
      _helpText = fee.HelpText;

      _line1Text = GetLine1Text();
      _line2Text = GetLine2Text();

      _isVisible = GetIsVisible();

      if( mode == HUDMode.Seller )
      {
        _amount = fee.SellerAmount;
        _percent = decimal.ToInt32( fee.SellerPercent );
      }
      else
      {
        _amount = fee.BuyerAmount;
        _percent = decimal.ToInt32( fee.BuyerPercent );
      }
    }

    /// <summary>
    /// Sets IsPopulating on the fee for the length of the write-back. The total depends on the row
    /// type: percent and new-charge rows use TotalAmount, the RefiHomeEquity row gives this side
    /// 100 percent of Amount, and EditAmount and the remaining types add the other side's current
    /// amount to Amount. The other side's percent is always 100 minus this side's, and both amounts
    /// are the total split by those percents.
    /// </summary>
    public void UpdateFeeDetail( )
    {
      fee.IsPopulating = true;
      decimal tempTotalAmount = 0.0m;

      if( mode == HUDMode.Seller )
      {
        if( EditFeeRowType == EditFeeRowType.EditCommissionAndPercentOfAmount || EditFeeRowType == EditFeeRowType.EditPercentOfAmount || EditFeeRowType == EditFeeRowType.EditNewOtherCharge )
          tempTotalAmount = TotalAmount;
        else if( EditFeeRowType == EditFeeRowType.EditAmount )
        {
          // Example: seller Amount 300 with BuyerAmount 100 gives a total of 400 and a percent of
          // 75, so the fee ends with SellerAmount 300 and BuyerAmount 100. A zero total keeps the
          // old percent, avoiding division by zero.
          tempTotalAmount = Amount + fee.BuyerAmount;
          if( tempTotalAmount != 0m )
            _percent = ( Amount / tempTotalAmount ) * 100;
        }
        else if( EditFeeRowType == EditFeeRowType.EditNewOtherChargeRefiHomeEquity )
        {
          // Writes the field directly, so no change event fires and Amount is not recomputed.
          _percent = 100;
          tempTotalAmount = Amount;
        }
        else
          tempTotalAmount = Amount + fee.BuyerAmount;
        fee.SellerPercent = Percent;
        fee.BuyerPercent = 100 - fee.SellerPercent;
      }
      else
      {
        if( EditFeeRowType == EditFeeRowType.EditCommissionAndPercentOfAmount || EditFeeRowType == EditFeeRowType.EditPercentOfAmount || EditFeeRowType == EditFeeRowType.EditNewOtherCharge )
          tempTotalAmount = TotalAmount;
        else if( EditFeeRowType == EditFeeRowType.EditAmount )
        {
          tempTotalAmount = Amount + fee.SellerAmount;
          if( tempTotalAmount != 0m )
            _percent = ( Amount / tempTotalAmount ) * 100;
        }
        else if( EditFeeRowType == EditFeeRowType.EditNewOtherChargeRefiHomeEquity )
        {
          _percent = 100;
          tempTotalAmount = Amount;
        }
        else
          tempTotalAmount = Amount + fee.SellerAmount;

        fee.BuyerPercent = Percent;
        fee.SellerPercent = 100 - fee.BuyerPercent;
      }

      fee.SellerAmount = tempTotalAmount * ( fee.SellerPercent / 100 );
      fee.BuyerAmount = tempTotalAmount * ( fee.BuyerPercent / 100 );

      fee.CommissionPercent = Commission;
      fee.Name = DescriptionText;

      fee.IsPopulating = false;
    }

    private bool GetIsVisible()
    {
      return !IsDeleted;
    }

    private string GetLine1Text()
    {
      // For a credit in Seller mode this yields "Seller Credit :".
      string what = IsCredit ? "Credit" : "Paid";

      return mode.ToString() + " " + what + " :";
    }

    private string GetLine2Text()
    {
      if( EditFeeRowType == EditFeeRowType.EditCommissionAndPercentOfAmount )
        return "Commission :";
      if( EditFeeRowType == EditFeeRowType.EditNewOtherCharge )
        return "Total Amount :";

      return string.Empty;
    }

    public static FeeEditViewModel Create( IFeeDetail fee, HUDMode mode )
    {
      return new FeeEditViewModel( fee, mode );
    }
    #endregion

  }
}
