/*
 * Builds the parts of a fee-editing row: an outer container whose visibility follows the fee, a
 * name label with optional help text that a tap shows or hides, and numeric entries for
 * percentages or dollar amounts. GetRow stacks an input layout supplied by the caller under the
 * label. Both entry builders clear their text on focus and, on iOS, wrap the entry in an outlined
 * Frame, so callers receive a View rather than a specific entry type.
 */
using System;
using FenriRo.CustomControls;
using FenriRo.Helper;
using FenriRo.Models;
using FenriRo.ViewModels;
using Xamarin.Forms;
namespace FenriRo.Helper
{
	public static class EditFeeRowFactory
	{
		/// <summary>
		/// Returns an empty container that is hidden when the view model says so, when the fee is
		/// optional, or when the fee is left out of the estimate; for example, IsVisible true with
		/// FeeType Optional still gives a hidden row.
		/// </summary>
		public static StackLayout Create(FeeEditViewModel viewModel)
		{
			var rowContainer = new StackLayout ();
			rowContainer.IsVisible = viewModel.IsVisible;

			if (viewModel.FeeDetail.FeeType == FeeType.Optional) {
				rowContainer.IsVisible = false;
			}

			if (viewModel.FeeDetail.IncludeInFeeEstimate == false) {
				rowContainer.IsVisible = false;
			}

			return rowContainer;
		}

		/// <summary>
		/// Entry for a percentage capped at 100; when bindToProperty is non-empty, the entry text
		/// is bound to that property of the inherited binding context.
		/// </summary>
		internal static View GetPercentEntryView(string bindToProperty=null)
		{
			var entry = new TCEntry{
				TextColor = Color.Black,
				BackgroundColor = Color.Transparent,
				WidthRequest = 45,
				HorizontalOptions = LayoutOptions.End,
				HeightRequest= 25, 
				MaxAmount = 100,
				Format = ValueFormat.Number,
				TextAlign = InnerTextAlign.Right,
				Keyboard = Keyboard.Numeric,
				FontSize = App.EntryFontSize
			};

			entry.Focused += Entry_Focused; 

			if (!String.IsNullOrEmpty (bindToProperty)) {
				entry.SetBinding (Entry.TextProperty, new Binding (bindToProperty));
			}

			// On iOS the entry sits inside a Frame of the same 45 by 25 size with padding 1, which
			// gives it a visible black outline.
			if (Device.OS == TargetPlatform.iOS) {
				Frame frame = new Frame ();
				frame.HeightRequest = 25;
				frame.WidthRequest = 45;
				frame.Padding = 1;
				frame.OutlineColor = Color.Black;
				frame.Content = entry;
				frame.HorizontalOptions = LayoutOptions.End;
				return frame;
			}


			return entry;
		}

		/// <summary>
		/// Clears the focused entry so the user types a new value instead of editing the old one or
		/// the Loading placeholder; any exception from the cast or the assignment is discarded.
		/// </summary>
		private static void Entry_Focused (object sender, FocusEventArgs e)
		{
			try
			{
				var entry = (TCEntry) sender;
				entry.Text = "";
			}
			catch (Exception)
			{
			}
		}

		internal static StackLayout GetRow(IFeeDetail fee, StackLayout inputLayout)
		{
			var lbl = new TCLabel{
				TextColor = Color.Black,
				Text = fee.Name,
				FontSize = App.LabelFontSize
			};

			var stackRow = new StackLayout { Orientation = StackOrientation.Vertical , Spacing = 0};
			stackRow.Padding = new Thickness (10);
			var labelRow = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
			labelRow.Padding=0;

			labelRow.Children.Add (lbl);
			stackRow.Children.Add (labelRow);

			// When help text exists, the help row goes below the input and starts hidden, and each
			// tap on the image added to the label row toggles it.
			if (! String.IsNullOrWhiteSpace(fee.HelpText)) {
				var helpRow = CreateHelpRow (fee.HelpText);
				var helpImg = CreateHelpImage(helpRow);
				labelRow.Children.Add (helpImg);
				stackRow.Children.Add (inputLayout);
				stackRow.Children.Add (helpRow);
			} else {
				stackRow.Children.Add (inputLayout);
			}

			return stackRow;
		}

		internal static Image CreateHelpImage(StackLayout helpRow)
		{
			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += (sender,args)=>{
				helpRow.IsVisible = !helpRow.IsVisible;
			};

			var img = new HelpImage {
				HorizontalOptions = LayoutOptions.EndAndExpand,
			};

			img.GestureRecognizers.Add (tapGesture);


			return img;
		}

		internal static StackLayout CreateHelpRow(string helpText)
		{
			var helpRow = new StackLayout { Spacing=0, Padding = new Thickness(0, 10, 0, 0), IsVisible = false };

			var helpLabel = new TCLabel {  Text = helpText, TextColor = Color.Black, FontSize = App.LabelFontSize };


			helpRow.Children.Add(helpLabel);

			return helpRow;
		}
		internal static Label GetDollarLabel()
		{
			return new TCLabel{
				Text = "$",
				TextColor = Color.Black,
				HorizontalOptions =  LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = App.LabelFontSize
			};
		}

		internal static View GetAmountEntry()
		{
			var loadingLabel = new TCLabel{
				TextColor = Color.Black,
				Text ="Loading...",
				HorizontalOptions =  LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = App.LabelFontSize
			};

			var loadingLayout = new StackLayout { 
				WidthRequest = 65,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			loadingLayout.Children.Add (loadingLabel);

			// The entry shows Loading... until other code replaces the text; it uses currency
			// format limited to two decimal places.
			var entry = new TCEntry{
				TextColor =  Color.Black,
				BackgroundColor = Color.Transparent,
				Text = "Loading...",
				HeightRequest = 25,
				WidthRequest = 50,
				MaxDecimalPlace = 2,
				Format = ValueFormat.Currency,
				Keyboard =  Keyboard.Numeric,
				TextAlign = InnerTextAlign.Right,
				FontSize = App.EntryFontSize
			};

			entry.Focused += Entry_Focused; 

			if (Device.OS == TargetPlatform.iOS) {
				Frame frame = new Frame ();
				frame.OutlineColor = Color.Black;
				frame.HeightRequest = 25;
				frame.WidthRequest = 50;
				frame.Padding = 1;
				frame.Content = entry;
				return frame;
			}


			return entry;
		}
	}
}
