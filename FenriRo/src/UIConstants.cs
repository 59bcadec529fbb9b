/*
 * Holds the app's shared colors, fonts, width limit and option label strings, plus
 * ValidationLayout, a banner that shows one centered bold message in green success or red failure
 * colors read from UIConstants. The layout keeps the current color pair in fields so SetSuccess
 * and SetFailure can switch state: each replaces both colors and the text, then ResetColors
 * applies them to the layout and label. The banner starts hidden, and Show and Hide only toggle
 * visibility, so callers set the message first and then show it.
 */
using Xamarin.Forms;

namespace FenriRo
{
	public class ValidationLayout : StackLayout
	{
		Label _messageLabel;
		/// <summary>
		/// Cached so that ResetColors can reapply the current state's pair to the layout and label
		/// together.
		/// </summary>
		Color _textColor, _backgroundColor;

		public string Text
		{
			get => _messageLabel.Text;
			set => _messageLabel.Text = value;
		}

		public Color TextColor
		{
			get => _textColor;
			// The chained assignment updates the cached color and the label at once; a later
			// SetSuccess or SetFailure overwrites it with the state's own text color.
			set => _messageLabel.TextColor = _textColor = value;
		}

		/// <summary>
		/// With isValid left at its default of false, the banner starts in failure colors.
		/// </summary>
		public ValidationLayout(string text, bool isValid = false)
		{

			if (!isValid)
			{
				_textColor = UIConstants.FailTextRed;
				_backgroundColor = UIConstants.FailBackgroundRed;
			}
			else
			{
				_textColor = UIConstants.SuccessTextGreen;
				_backgroundColor = UIConstants.SuccessBackgroundGreen;
			}

			_messageLabel = new Label()
			{
				Text = text,
				FontSize = 14,
				TextColor = _textColor,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center
			};

			IsVisible = false;
			Padding = 5;
			Orientation = StackOrientation.Vertical;
			BackgroundColor = _backgroundColor;
			Children.Add(_messageLabel);
		}

		public void SetSuccess(string text)
		{
			_textColor = UIConstants.SuccessTextGreen;
			_backgroundColor = UIConstants.SuccessBackgroundGreen;
			Text = text;
			ResetColors();
		}

		public void SetFailure(string text)
		{
			_textColor = UIConstants.FailTextRed;
			_backgroundColor = UIConstants.FailBackgroundRed;
			Text = text;
			ResetColors();
		}

		/// <summary>
		/// Keeps the layout background and the label text color in the same success or failure
		/// state.
		/// </summary>
		void ResetColors()
		{
			BackgroundColor = _backgroundColor;
			_messageLabel.TextColor = _textColor;
		}

		public void Show() => IsVisible = true;
		public void Hide() => IsVisible = false;
	}

	/// <summary>
	/// The colors and fonts are public static fields, not readonly, so any assignment changes them
	/// app-wide; ValidationLayout reads them only when it is constructed or when SetSuccess or
	/// SetFailure runs, so later changes reach existing banners only on those calls.
	/// </summary>
	public class UIConstants
	{
		public static Color TextColorLight = Color.White;
		public static Color TextColorDark = Color.Black;

		public static Color TitleBarColor = Color.FromHex("#72279B");
		public static Color TitleBarTextColor = Color.Transparent;

		public static Color PrimaryColor = Color.FromHex("#72279B");
		public static Color PrimaryColorText = Color.Black;
		public static Color SecondaryColor = Color.FromHex("#ec6c22");
		public static Color SecondaryColorText = Color.Black;
		public static Color ThirdColor = Color.FromHex("#8dc63f");
		public static Color ThirdColorText = Color.Black;
		public static Color PrimaryTextColor = Color.FromHex("#000000");
		public static Color PrimaryBackgroundHintColor = Color.FromHex("#f5f5f5");
		public static Color HintColor = Color.FromHex("#515151");
		public static Color PrimaryButtonColor = Color.Transparent;
		public static Color PrimaryButtonColorText = Color.Transparent;
		public static Color SecondaryButtonColor = Color.Transparent;
		public static Color SecondaryButtonColorText = Color.Transparent;
		public static Color SearchPageContainerColor = Color.Transparent;
		public static Color SearchPageContainerColorText = Color.Transparent;
		public static Color MenuBackgroundColor = Color.Transparent;
		public static Color MenuBackgroundColorText = Color.Transparent;

		public static Color LightPurple = Color.FromHex("#EFE9F7");

		public static Color ContactUsBackgroundColor = Color.Transparent;
		public static Color ContactUsBackgroundText = Color.Transparent;

		public static Color DarkGrey = Color.FromHex("#656565");

		/// <summary>
		/// Color.FromHex accepts these hex strings without a leading '#', the same as the
		/// '#'-prefixed ones above.
		/// </summary>
		public static Color SuccessBackgroundGreen = Color.FromHex("def1d8");
		public static Color SuccessTextGreen = Color.FromHex("35783f");

		public static Color FailBackgroundRed = Color.FromHex("f3dede");
		public static Color FailTextRed = Color.FromHex("ad4042");

		public static Color CornflowerBlue = Color.FromHex("6495ED");


		public static Font TCFont = Font.OfSize("HelveticaNeue", 14);

		public static Font HelveticaLight = Font.OfSize("Helvetica-Light", 14);

		public static Color HUDRowPurple = Color.FromHex("efe6f5");

		/// <summary>
		/// Being const, this value and the option strings below are compiled into the code that
		/// uses them, so changing one means rebuilding that code as well.
		/// </summary>
		public const int MaxWidth = 600;

		public class SortOptions
		{
			public const string ProximityToMyProperty = "Proximity to My Property";

			public const string LowestToHighestPrice = "Lowest to Highest Price";
			public const string HighestToLowestPrice = "Highest to Lowest Price";

			public const string LowestToHighestConsumerRating = "Lowest to Highest Consumer Rating";
			public const string HighestToLowestConsumerRating = "Highest to Lowest Consumer Rating";
		}

		public class LocationOptions
		{
			public const string PhysicalLocation = "Physical location";
			public const string VirtualLocation = "Virtual location";
		}

		public class OwnershipTypeOptions
		{
			public const string WomanOwned = "Woman owned";
			public const string VeteranOwned = "Veteran owned";
		}
	}
}
