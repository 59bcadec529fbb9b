/*
 * Builds a labelled form for first name, last name, email and phone, and checks those fields on
 * demand. The constructor gives every field the same layout: a label in column 0, and in column 1
 * a stack holding the input over its ValidationLayout, with the input framed on Android. The
 * inputs and their validation layouts are exposed as properties, and ValidateGrid reads the same
 * inputs to decide which messages to show or hide.
 */
using System;
using System.Text.RegularExpressions;
using FenriRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.MaskedEntry;

namespace FenriRo
{
	public class CustomerDetailsGrid : Grid
	{
		public TCEntry FirstNameEntry { get; set; }
		public TCEntry LastNameEntry { get; set; }
		public TCEntry EmailEntry { get; set; }
		public MaskedEntry PhoneEntry { get; set; }
		public ValidationLayout FirstNameValidation { get; set; }
		public ValidationLayout LastNameValidation { get; set; }
		public ValidationLayout EmailValidation { get; set; }
		public ValidationLayout PhoneValidation { get; set; }

		/// <summary>
		/// White on iOS and light grey on other platforms; it is applied to the three text entries,
		/// while the phone entry and its frame are always white.
		/// </summary>
		public Color entryBackground = Device.RuntimePlatform == Device.iOS ? Color.White : Color.FromRgb(240, 240, 240);
		private int fontSize = 14;
		private Color textColor = Color.Black;

		/// <summary>
		/// This could be used when entering new Customer (not Sellers / Buyers) data, for example org contact.
		/// </summary>
		public CustomerDetailsGrid(bool mandatory = false)
		{
			VerticalOptions = LayoutOptions.Center;
			RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition {Height = GridLength.Auto},
				new RowDefinition {Height = GridLength.Auto},
				new RowDefinition {Height = GridLength.Auto},
				new RowDefinition {Height = GridLength.Auto},
				new RowDefinition {Height = GridLength.Auto}
			};
			// The Auto column takes the width of the longest label, and the star column gives each
			// input all of the remaining width.
			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition {Width = GridLength.Auto},
				new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
			};

			// The flag only appends an asterisk to each label, so mandatory true gives "First
			// Name*"; ValidateGrid treats all four fields as required either way.
			var mandatoryMark = mandatory ? "*" : "";

			this.Children.Add(new Label { Text = $"First Name{mandatoryMark}", FontSize = fontSize, FontAttributes = FontAttributes.None, VerticalOptions = LayoutOptions.Center, TextColor = textColor }, 0, 0);
			FirstNameEntry = new TCEntry { BackgroundColor = entryBackground, TextColor = textColor, Keyboard = Keyboard.Create(KeyboardFlags.Spellcheck), HorizontalOptions = LayoutOptions.FillAndExpand };
			var firstNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = FirstNameEntry };
			FirstNameValidation = new ValidationLayout("Please enter a first name", false);
			var firstNameStack = new StackLayout();
			// On Android the entry sits inside a thin black-bordered frame; on other platforms the
			// bare entry is added and the frame built above stays out of the tree. The same branch
			// repeats for each field below.
			if (Device.RuntimePlatform == Device.Android)
			{
				firstNameStack.Children.Add(firstNameFrame);
			}
			else
			{
				firstNameStack.Children.Add(FirstNameEntry);
			}
			firstNameStack.Children.Add(FirstNameValidation);
			this.Children.Add(firstNameStack, 1, 0);

			this.Children.Add(new Label { Text = $"Last Name{mandatoryMark}", FontSize = fontSize, FontAttributes = FontAttributes.None, VerticalOptions = LayoutOptions.Center, TextColor = textColor }, 0, 1);
			LastNameEntry = new TCEntry { BackgroundColor = entryBackground, TextColor = textColor, Keyboard = Keyboard.Create(KeyboardFlags.Spellcheck), HorizontalOptions = LayoutOptions.FillAndExpand };
			var lastNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = LastNameEntry };
			LastNameValidation = new ValidationLayout("Please enter a last name", false);
			var lastNameStack = new StackLayout();
			if (Device.RuntimePlatform == Device.Android)
			{
				lastNameStack.Children.Add(lastNameFrame);
			}
			else
			{
				lastNameStack.Children.Add(LastNameEntry);
			}
			lastNameStack.Children.Add(LastNameValidation);
			this.Children.Add(lastNameStack, 1, 1);

			this.Children.Add(new Label { Text = $"Email{mandatoryMark}", FontAttributes = FontAttributes.None, TextColor = textColor, FontSize = fontSize, VerticalOptions = LayoutOptions.Center }, 0, 2);
			EmailEntry = new TCEntry { BackgroundColor = entryBackground, TextColor = textColor, HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Email };
			var emailFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = EmailEntry };
			EmailValidation = new ValidationLayout("Please enter an email", false);
			var emailStack = new StackLayout();
			if (Device.RuntimePlatform == Device.Android)
			{
				emailStack.Children.Add(emailFrame);
			}
			else
			{
				emailStack.Children.Add(EmailEntry);
			}
			emailStack.Children.Add(EmailValidation);
			this.Children.Add(emailStack, 1, 2);

			this.Children.Add(new Label { Text = $"Phone{mandatoryMark}", TextColor = textColor, FontAttributes = FontAttributes.None, FontSize = fontSize, VerticalOptions = LayoutOptions.Center }, 0, 3);
			// The mask has the same three-three-four hyphenated shape that regexPhone accepts, and
			// the phone frame is taller (40) than the other frames (25).
			PhoneEntry = new MaskedEntry { BackgroundColor = Color.White, TextColor = textColor, HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Telephone, MaxLength = 16, Mask = "XXX-XXX-XXXX" };
			var phoneFrame = new Frame { BackgroundColor = Color.White, HeightRequest = 40, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = PhoneEntry };
			PhoneValidation = new ValidationLayout("Please enter a phone number", false);
			var phoneStack = new StackLayout();
			if (Device.RuntimePlatform == Device.Android)
			{
				phoneStack.Children.Add(phoneFrame);
			}
			else
			{
				phoneStack.Children.Add(PhoneEntry);
			}
			phoneStack.Children.Add(PhoneValidation);
			this.Children.Add(phoneStack, 1, 3);
		}

		/// <summary>
		/// Validate grid entry fields
		/// </summary>
		/// <returns>true if valid otherwise false</returns>
		public bool ValidateGrid()
		{
			// Starts true and is only ever set to false, so each field is still checked and its
			// message updated after an earlier field fails.
			var isValid = true;

			// Neither pattern is anchored and Matches scans the whole text, so a field passes if
			// any part of it fits. For example, "555-123-4567" matches, and so does "(555)
			// 123-4567": the optional parentheses and the spaces allowed before the second and
			// third groups absorb the formatting.
			var regexPhone = new Regex(@"\(?\d{3}\)?-? *\d{3}-? *-?\d{4}", RegexOptions.IgnoreCase);
			var regexEmail = new Regex(@"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@" + @"(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?", RegexOptions.IgnoreCase);

			// Null text from an untouched entry and whitespace-only text both count as empty.
			if (String.IsNullOrWhiteSpace(FirstNameEntry.Text))
			{
				isValid = false;
				FirstNameValidation.Show();
			}
			else
				FirstNameValidation.Hide();
			if (String.IsNullOrWhiteSpace(LastNameEntry.Text))
			{
				isValid = false;
				LastNameValidation.Show();
			}
			else
				LastNameValidation.Hide();
			// A blank email shows the message given at construction again, even after an
			// invalid address replaced it.
			if (String.IsNullOrWhiteSpace(EmailEntry.Text))
			{
				isValid = false;
				EmailValidation.Text = "Please enter an email";
				EmailValidation.Show();
			}
			else if (regexEmail.Matches(EmailEntry.Text).Count == 0)
			{
				isValid = false;
				// This replaces the label text until the next blank-field failure.
				EmailValidation.Text = "Invalid email address";
				EmailValidation.Show();
			}
			else
				EmailValidation.Hide();
			if (string.IsNullOrWhiteSpace(PhoneEntry.Text))
			{
				isValid = false;
				PhoneValidation.Text = "Please enter a phone number";
				PhoneValidation.Show();
			}
			else if (regexPhone.Matches(PhoneEntry.Text).Count == 0)
			{
				isValid = false;
				// As with email, a later empty-field failure restores the original message.
				PhoneValidation.Text = "Invalid phone number";
				PhoneValidation.Show();
			}
			else
				PhoneValidation.Hide();

			// The result is true only if all four fields passed; which fields failed is shown only
			// through the visible messages.
			return isValid;
		}
	}
}
