/*
 * Builds the start screen. After the XAML loads, the constructor applies optional branding from
 * App.CustomizationSettings to the background, the five action buttons and the logo, then hides
 * the navigation bar. Most settings are applied only when they hold a non-blank value, so a blank
 * one leaves the XAML look in place. The five click handlers each push a different page onto the
 * navigation stack. They share one _isTapped flag, so a second tap on any button while a push is
 * still being awaited is ignored.
 */
using System;
using FenriRo.Pages;
using Xamarin.Forms;

namespace FenriRo
{
	public partial class MainPage : ContentPage
	{
		/// <summary>
		/// Shared by all five click handlers. It is true from the start of a push until that push's
		/// await completes.
		/// </summary>
		bool _isTapped;
		public MainPage()
		{
			InitializeComponent ();
			// Must come after InitializeComponent, because it sets properties on the named
			// controls that the XAML creates.
			ApplyCustomizationSettings();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		private void ApplyCustomizationSettings()
		{
			// With no settings object nothing below runs, and the page keeps its XAML look.
			if (App.CustomizationSettings != null)
			{
				//Background
				if (!String.IsNullOrWhiteSpace(App.CustomizationSettings.MainScreenBackgroundColor))
				{
					// A configured colour takes the place of the background image; with no colour
					// set, the image is shown instead.
					MainBackgroundLayout.BackgroundColor = Color.FromHex(App.CustomizationSettings.MainScreenBackgroundColor);
					MainBackgroundImage.IsVisible = false;
				}
				else
                {
					MainBackgroundImage.IsVisible = true;
				}

				//Button Colors
				if (!String.IsNullOrWhiteSpace(App.CustomizationSettings.MainScreenButtonColor))
				{
					// The '#' is stripped before parsing, so "#336699" and "336699" give the same
					// colour.
					var buttonColor = Color.FromHex(App.CustomizationSettings.MainScreenButtonColor.Replace("#", String.Empty));
					SellerButton.BackgroundColor = buttonColor;
					BuyerButton.BackgroundColor = buttonColor;
					RefinanceButton.BackgroundColor = buttonColor;
					HomeEquityButton.BackgroundColor = buttonColor;
					LenderButton.BackgroundColor = buttonColor;
				}

				//Button Font Colors
				if (!String.IsNullOrWhiteSpace(App.CustomizationSettings.MainScreenButtonFontColor))
				{
					var fontColor = Color.FromHex(App.CustomizationSettings.MainScreenButtonFontColor.Replace("#", String.Empty));
					SellerButton.TextColor = fontColor;
					BuyerButton.TextColor = fontColor;
					RefinanceButton.TextColor = fontColor;
					HomeEquityButton.TextColor = fontColor;
					LenderButton.TextColor = fontColor;
				}

				//Button Border Colors
				if (!String.IsNullOrWhiteSpace(App.CustomizationSettings.MainScreenBorderColor))
				{
					var borderColor = Color.FromHex(App.CustomizationSettings.MainScreenBorderColor.Replace("#", String.Empty));
					SellerButton.BorderColor = borderColor;
					BuyerButton.BorderColor = borderColor;
					RefinanceButton.BorderColor = borderColor;
					HomeEquityButton.BorderColor = borderColor;
					LenderButton.BorderColor = borderColor;

					// This code sets a border width only together with a border colour, so the
					// border appears only when a colour is configured.
					SellerButton.BorderWidth = 1;
					BuyerButton.BorderWidth = 1;
					RefinanceButton.BorderWidth = 1;
					HomeEquityButton.BorderWidth = 1;
					LenderButton.BorderWidth = 1;
				}

				//Font Family
				if (!String.IsNullOrWhiteSpace(App.CustomizationSettings.CustomFontFamily))
				{
					SellerButton.FontFamily = App.CustomizationSettings.CustomFontFamily;
					BuyerButton.FontFamily = App.CustomizationSettings.CustomFontFamily;
					RefinanceButton.FontFamily = App.CustomizationSettings.CustomFontFamily;
					HomeEquityButton.FontFamily = App.CustomizationSettings.CustomFontFamily;
					LenderButton.FontFamily = App.CustomizationSettings.CustomFontFamily;
				}
				// Unlike the settings above, this runs whenever the settings object exists. True
				// gives regular text and false gives bold.
				SellerButton.FontAttributes = App.CustomizationSettings.ShowMainScreenFontRegular ? FontAttributes.None : FontAttributes.Bold;
				BuyerButton.FontAttributes = App.CustomizationSettings.ShowMainScreenFontRegular ? FontAttributes.None : FontAttributes.Bold;
				RefinanceButton.FontAttributes = App.CustomizationSettings.ShowMainScreenFontRegular ? FontAttributes.None : FontAttributes.Bold;
				HomeEquityButton.FontAttributes = App.CustomizationSettings.ShowMainScreenFontRegular ? FontAttributes.None : FontAttributes.Bold;
				LenderButton.FontAttributes = App.CustomizationSettings.ShowMainScreenFontRegular ? FontAttributes.None : FontAttributes.Bold;

				//Logo
				if (!string.IsNullOrWhiteSpace(App.CustomizationSettings.Logo))
				{
					// The Base64 text is decoded once here, and the stream factory below reuses
					// these same bytes.
					var imageBytes = Convert.FromBase64String(App.CustomizationSettings.Logo);
					// A new stream over the bytes each time the source asks for it, since a
					// stream that was read once is used up.
					MainLogo.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageBytes));
					MainLogo.Aspect = Aspect.AspectFit;
					MainLogo.IsVisible = true;
					// The logo takes the place of the welcome label.
					WelcomeHomeLabel.IsVisible = false;
				}
			}
		}

		async void Seller_Clicked(object sender, EventArgs e)
		{
			// Ignore the tap while any push from this page is still being awaited; the flag clears
			// once PushAsync completes.
			if (_isTapped) return;
			_isTapped = true;
			await Navigation.PushAsync(new SellerInfoPage());
			_isTapped = false;
		}
		async void Buyer_Clicked(object sender, EventArgs e)
		{
			if (_isTapped) return;
			_isTapped = true;
			await Navigation.PushAsync(new BuyerInfoPage());
			_isTapped = false;
		}
		async void Lender_Clicked(object sender, EventArgs e)
		{
			if (_isTapped) return;
			_isTapped = true;
			// The Lender button opens SearchPage2.
			await Navigation.PushAsync(new SearchPage2());
			_isTapped = false;
		}
		async void Refinance_Clicked(object sender, EventArgs e)
		{
			if (_isTapped) return;
			_isTapped = true;
			await Navigation.PushAsync(new RefinanceInfoPage());
			_isTapped = false;
		}
		async void HomeEquity_Clicked(object sender, EventArgs e)
		{
			if (_isTapped) return;
			_isTapped = true;
			await Navigation.PushAsync(new HomeEquityInfoPage());
			_isTapped = false;
		}
	}
}
