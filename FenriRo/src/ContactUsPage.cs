/*
 * Shows the contact phone number and postal address from App.Settings in a two-column grid above a
 * close bar. Tapping the number hands a tel: URI to the device, and tapping the address opens a
 * map search for it. Both URIs are built once in the constructor and used only by the tap commands
 * that CreateDetailForm attaches. The close button pops the page from the modal stack.
 */
using System;

using Xamarin.Forms;

using FenriRo.Pages.Base;

using ImageFromXamarinUI;

namespace FenriRo
{
    public class ContactUsPage : Pages.Base.BaseContentPage
    {
		/// <summary>
		/// Static, so these two are read from App.Settings once, when the type is first used, and
		/// pages built later do not see changes to the setting. Phone, an instance field, is read
		/// again for each page.
		/// </summary>
		private static readonly string address = App.Settings.Address;
		private static readonly string cityStateZip = App.Settings.CityStateZip;

		private readonly string addressUrl;
		private readonly string phoneUrl;

		private readonly Color keyFontColor = UIConstants.TextColorDark;
		private readonly string keyFont = "Helvetica-Bold";
		private readonly double keyFontSize = 16;

		private readonly Color valueFontColor = UIConstants.TextColorDark;
		private readonly string valueFont = "Helvetica";
		private readonly double valueFontSize = 16;

        private readonly string phone = App.Settings.Phone;
        /// <summary>
        /// Joins the two lines with a newline for the label. The map URL replaces that newline with
        /// ", ", so lines A and B are searched as "A, B".
        /// </summary>
        private readonly string addressCityStateZip = address + "\n" + cityStateZip;

        public ContactUsPage() : base(false, false, false)
        {
			// iOS opens the address in Apple Maps, other platforms in Google Maps. The address is
			// escaped into the query, so characters such as '&' or '#' in it stay part of it.
			this.addressUrl = (Device.RuntimePlatform == Device.iOS ? "http://maps.apple.com/?q=" : "http://maps.google.com/?q=") + Uri.EscapeDataString(addressCityStateZip.Replace("\n", ", "));
			// FixPhone's result is appended after the tel: scheme unchanged. If the resulting
			// string cannot be parsed, the Uri built in the tap command throws UriFormatException.
			this.phoneUrl = "tel:" + PCL.Helper.FixPhone(phone);

			NavigationBarView.Title = "contact";

			var detailsForm = CreateDetailForm();

			var closeButton = new TCButton("Close", UIConstants.PrimaryButtonColor, false)
			{
				TextColor = UIConstants.PrimaryButtonColorText,
				HorizontalOptions = LayoutOptions.End
			};

			closeButton.Clicked += closeButton_Clicked;

			var buttonLayout = new StackLayout()
			{
				BackgroundColor = UIConstants.SecondaryColor,
				Padding = 15
			};
			buttonLayout.Children.Add(closeButton);

			// Requests a 600-unit width and centres it, so on wide screens the details keep a
			// fixed column instead of stretching.
			var innerLayout = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 600,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};
			innerLayout.Children.Add(detailsForm);

			var mainLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			};
			// The navigation bar, details and close bar are stacked with no spacing. Because
			// innerLayout fills and expands vertically, it takes the spare height and pushes the
			// close bar to the bottom.
			mainLayout.Children.Add(NavigationBarView);
			mainLayout.Children.Add(innerLayout);
			mainLayout.Children.Add(buttonLayout);

			Content = mainLayout;
        }

		/*
		 * event functions
		 */

		#region private void closeButton_Clicked (object sender, EventArgs e)

		private void closeButton_Clicked(object sender, EventArgs e)
		{
			Navigation.PopModalAsync();
		}

		#endregion

		#region public Grid CreateDetailForm ()

		public Grid CreateDetailForm()
		{
			// Labels go in the 80-unit first column and values in the star column that takes the
			// rest of the width. The phone row is a fixed 35 units, while the address row is Auto
			// so its wrapped lines can make it taller.
			var layout = new Grid
			{
				Padding = 15,
				RowDefinitions =
				{
					new RowDefinition
					{
						Height = 35
					},
					new RowDefinition
					{
						Height = GridLength.Auto
					}
				},
				ColumnDefinitions =
				{
					new ColumnDefinition
					{
						Width = 80
					},
					new ColumnDefinition
					{
						Width = new GridLength(1, GridUnitType.Star)
					}
				}
			};

			layout.Children.Add(
			new Label
			{
				Text = "Phone:",
				FontSize = keyFontSize,
				FontFamily = keyFont,
				TextColor = keyFontColor,
				VerticalOptions = LayoutOptions.StartAndExpand
			}, 0, 0);

			var phoneLayout = new StackLayout();

			phoneLayout.Children.Add(
				new Label
				{
					Text = phone,
					FontSize = valueFontSize,
					FontFamily = valueFont,
					TextColor = valueFontColor,
					VerticalOptions = LayoutOptions.StartAndExpand,
					LineBreakMode = LineBreakMode.WordWrap
				});

			var phoneRecognizer = new TapGestureRecognizer();

			// The recognizer sits on the StackLayout around the number, so a tap anywhere in that
			// cell opens phoneUrl, which the platform passes to whatever handles tel: links.
			phoneRecognizer.Command = new Command(() =>
			{
				Device.OpenUri(new Uri(phoneUrl));
			});

            phoneLayout.GestureRecognizers.Add(phoneRecognizer);

			layout.Children.Add(phoneLayout, 1, 0);

			layout.Children.Add(
			new Label
			{
				Text = "Address:",
				FontSize = keyFontSize,
				FontFamily = keyFont,
				TextColor = keyFontColor,
				VerticalOptions = LayoutOptions.StartAndExpand
			}, 0, 1);

			var addressLayout = new StackLayout();

			addressLayout.Children.Add(new Label
			{
				Text = addressCityStateZip,
				FontSize = valueFontSize,
				FontFamily = valueFont,
				TextColor = valueFontColor,
				VerticalOptions = LayoutOptions.StartAndExpand,
				LineBreakMode = LineBreakMode.WordWrap
			});

            var addressRecognizer = new TapGestureRecognizer();

			// Follows the same pattern as the phone cell: a tap on the address cell opens the map
			// URL built in the constructor.
			addressRecognizer.Command = new Command(() =>
			{
				Device.OpenUri(new Uri(addressUrl));
			});

            addressLayout.GestureRecognizers.Add(addressRecognizer);

			layout.Children.Add(addressLayout, 1, 1);

			return layout;
		}

		#endregion
    }
}
