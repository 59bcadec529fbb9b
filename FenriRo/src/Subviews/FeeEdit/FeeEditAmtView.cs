/*
 * Builds a fee row with a line label, a dollar sign and an amount field bound to the view model's
 * Amount, laid out horizontally between the base header and help footer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FenriRo.CustomControls;
using FenriRo.Enums;
using FenriRo.Utility;
using FenriRo.ViewModels;

namespace FenriRo.Subviews.FeeEdit
{
	public class FeeEditAmtView : FeeEditBaseView
	{
		public FeeEditAmtView( FeeEditViewModel viewModel ) : base( viewModel ) { }

		/// <summary>
		/// Called from the base constructor, so it runs before this class's own constructor body.
		/// </summary>
		protected override void CreateBody()
		{
			var lineStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Padding = new Thickness(5, 0, 0, 0)
			};

			var descriptionLabel = GetModeLabel( Model.Line1Text );
			var dollarLabel = GetDollarLabel( );

      View amountView = null;

      amountView = GetAmountEntry( bindToProperty: nameof( Model.Amount ) );

      lineStack.Children.Add( descriptionLabel );
			lineStack.Children.Add( dollarLabel );
			lineStack.Children.Add( amountView );

			Children.Add( lineStack );
		}
	}
}
