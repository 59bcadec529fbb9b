using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenriRo
{
	/// <summary>
	/// A header row with a title and an arrow, above a content view that a tap on the header shows
	/// or hides.
	/// </summary>
	public class ExpandableSectionView : ContentView
	{
		private StackLayout header;
		private Label mainLabel;
		private Xamarin.Forms.Image actionImage;
		public ContentView MainContentView { get; private set; }
		private ICommand ExpandCollapseCommand;

		// The arrow.
		private string default_expand_icon = "chevron_down";
		private string default_collapse_icon = "chevron_up";

		public ExpandableSectionView(string headerText, ContentView mainContent)
		{
			MainContentView = mainContent;

			// MainContentView is assigned before this check, but the exception stops construction
			// when mainContent is null.
			if (mainContent == null)
			{
				throw new InvalidOperationException("Please initialize MainContentView before passing in as parameter.");
			}

			var stackLayout = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand };

			// Add items to the main stack
			stackLayout.Children.Add(GetHeaderRow(headerText)); 
			stackLayout.Children.Add(mainContent); // add the main view

			// Subscribe to changes to set the icon
			MainContentView.PropertyChanged += MainContentView_PropertyChanged;
			// Must run after GetHeaderRow has created actionImage, or Source would be set on null.
			SetIcon();

			this.Content = stackLayout;
		}

		/// <summary>
		/// Gets the main header row for the expandable view
		/// </summary>
		/// <param name="headerText">The text for the title.</param>
		private StackLayout GetHeaderRow(string headerText)
		{
			// Create the header
			header = new StackLayout()
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(11, 5, 10, 5),
				Spacing = 0,
				Orientation = StackOrientation.Horizontal
			};

			mainLabel = new Label
			{
				Text = headerText,
				FontSize = 14,
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			// add the arrow icon
			actionImage = new Xamarin.Forms.Image
			{
				WidthRequest = 25,
				HeightRequest = 25,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};

			// setup command and gesture to expand collapse.
			ExpandCollapseCommand = new Command(() => this.MainContentView.IsVisible = !this.MainContentView.IsVisible);
			var tapGestureRecognizer = new TapGestureRecognizer()
			{
				NumberOfTapsRequired = 1,
				Command = ExpandCollapseCommand
			};

			// Add items to the header
			header.Children.Add(mainLabel);
			header.Children.Add(actionImage);
			header.GestureRecognizers.Add(tapGestureRecognizer);

			return header;
		}

		private void MainContentView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is ContentView))
				return;
			if (e.PropertyName == "IsVisible")
			{
				SetIcon();
			}
		}

		private bool SetIcon()
		{
			bool expand = MainContentView.IsVisible;
			// Visible content shows the "up" icon, meaning a tap collapses; hidden content shows
			// "down".
			actionImage.Source = expand ? default_collapse_icon : default_expand_icon;
			return IsVisible;
		}
	}
}
