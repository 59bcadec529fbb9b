/*
 * Shows a full-screen notice that a newer app version exists, with a logo, a message and an Update
 * button that opens the platform's app store page. The constructor builds everything through
 * CreateLayout and sets it as the page content.
 */
using System;
using Xamarin.Forms;

namespace FenriRo
{
	public class ForceUpdatePage :ContentPage
	{
		
		public ForceUpdatePage ()
		{
			this.Content = CreateLayout ();
		}

		public StackLayout CreateLayout()
		{
			var logo = new Xamarin.Forms.Image {
				Source =  "logo.png"
			};
			// Sets the page's own background rather than the layout's, so the area around the
			// centered layout has the same color.
			BackgroundColor = UIConstants.PrimaryColor;

			var layout = new StackLayout ();
			layout.HorizontalOptions = LayoutOptions.CenterAndExpand;
			layout.VerticalOptions = LayoutOptions.CenterAndExpand;
			layout.BackgroundColor = UIConstants.PrimaryColor;
			layout.Spacing = 100;
			layout.Padding = 20;
			layout.BackgroundColor = UIConstants.PrimaryColor;

			var lblwarning = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = 24, TextColor = Xamarin.Forms.Color.White, Text = "There's a new version of FenriRo available!" };

			var updateButton = new TCButton ("Update",UIConstants.PrimaryColor,false)
			{
				BorderColor = Color.White,
				BorderWidth = 1,
				BorderRadius = 2,
				HorizontalOptions = LayoutOptions.Center};

			updateButton.Clicked += (sender, e) =>
			{
				// The arguments are taken in iOS, Android, Windows Phone order; on Windows Phone
				// the result is null, and the check below then opens nothing.
				var uri = Device.OnPlatform<Uri> (new Uri("itms-apps://itunes.apple.com/app/id977751602"), // iOS URI
					new Uri("market://details?id=com.mobile.fenriro"), // Android URI
					null); // WinPhone

				if (uri != null) {
					Device.OpenUri(uri);
				}
			};

			layout.Children.Add (logo);
			layout.Children.Add (lblwarning);
			layout.Children.Add (updateButton);

			return layout;
		}
	}
}
