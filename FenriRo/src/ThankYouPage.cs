/*
 * Shows the confirmation screen after an order is submitted. The constructor stores the order id
 * and picks the contact email and phone: the settings values by default, or the selected agent's
 * when one is set. It then calls CreateDetailForm, which reads those fields into labels. The
 * result is a title bar above a centered column holding a white card and a button that calls
 * AppHelper.App.SetMainPage.
 */
using System;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo
{
	public class ThankYouPage : Pages.Base.BaseContentPage
    {
		/// <summary>
		/// Each page starts from the settings contact; the selected agent's details replace it
		/// below for this page only.
		/// </summary>
		private string OrderEmail = App.Settings.OrderEmail;
		private string OrderPhone = App.Settings.OrderPhone;

		private long OrderId { get; set; }

        public ThankYouPage(long orderId) : base(false, false, true)
        {
            // Set before CreateDetailForm runs, so the order label shows this id rather than the
            // default 0.
            OrderId = orderId;
            // A light gray page background, so the white card built in CreateDetailForm stands
            // out.
            BackgroundColor = Color.FromRgb(245, 245, 245);
            NavigationPage.SetHasNavigationBar(this, false);
            var titleLayout = new TitleLayout2("", false, false, true) { Title = "thank you" };
            if (App.SelectedAgent != null)
            {
                // The agent's contact replaces the settings contact on this page.
                OrderEmail = App.SelectedAgent.Email;
                OrderPhone = App.SelectedAgent.Phone;
            }

            // This must come after the agent check so the contact label reads the chosen values.
            var detailForm = CreateDetailForm();
            // Caps the detail column at 600 units wide and centers it horizontally.
            StackLayout content = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Children =
                {
                    detailForm,
                }
            };

            this.Content = new StackLayout()
            {
               Orientation = StackOrientation.Vertical,
               Spacing = 0,
               Children =
               {
                    titleLayout,
                    content,
               },
            };
        }


        /// <summary>
        /// Reads OrderId, OrderEmail and OrderPhone from the instance at call time. Each call
        /// builds a new set of controls.
        /// </summary>
        public StackLayout CreateDetailForm()
        {
            StackLayout stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical
            };

            Label txtPrompt = new Label() { Text = "THANK YOU FOR YOUR SUBMISSION!", FontSize = 18, TextColor = Color.Black };
            // The long is appended as text, so an id of 1234 reads "You're Order ID is: 1234".
            Label orderId = new Label() { Text = "You're Order ID is: " + OrderId, FontSize = 14, TextColor = Color.Black };
            Label message = new Label() { Text = "You will receive an email shortly with the information provided and your title fee estimate. Additionally, the closing service provider will contact you.", FontSize = 12, TextColor = Color.Black };
			// Email and phone go on two lines. A null value adds no text, so "Email : " would
			// appear with nothing after it.
			Label contact = new Label() { Text = "Email : " + OrderEmail + Environment.NewLine + "Phone : " + OrderPhone, FontSize = 12, TextColor = Color.Black };

			TCButton btnSubmit = new TCButton("Get Started on Another Search", UIConstants.PrimaryButtonColor, false)
            {
                TextColor = UIConstants.PrimaryButtonColorText,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
            btnSubmit.Clicked += (sender, e) =>
            {
                AppHelper.App.SetMainPage();
            };


            // Only the four labels sit inside the white card; the button is added below it.
            stackLayout.Children.Add(new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(8, 10, 8, 8),
                BackgroundColor = Color.White,
                Children =
                {
                    txtPrompt,
                    orderId,
                    message,
					contact
                }
            });
            stackLayout.Children.Add(btnSubmit);

            // On iOS the top padding is 25 and the other sides are 10; on other platforms all four
            // sides are 10.
            stackLayout.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 25, 10, 10) : new Thickness(10);
            return stackLayout;
        }

    }
}
