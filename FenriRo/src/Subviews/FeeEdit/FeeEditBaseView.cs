/*
 * Supplies the shared layout for fee edit rows: a vertical stack whose constructor builds a
 * header, a subclass-defined body and a footer in that order, then sets the view model as binding
 * context so the bindings added along the way resolve against it. The header shows the fee
 * description and, when help text exists, a help icon whose tap flips the model's
 * IsHelpTextVisible; the footer's help row binds its visibility to that same flag. The static
 * factory methods build the labels, entries and button that subclasses place in their bodies.
 */
using System;

using Xamarin.Forms;

using FenriRo.Enums;
using FenriRo.Utility;
using FenriRo.ViewModels;
using FenriRo.CustomControls;

namespace FenriRo.Subviews.FeeEdit
{
	public abstract class FeeEditBaseView : StackLayout
	{
		#region Abstract
		/// <summary>
		/// Runs inside the base constructor after Model is set and the header is added, so
		/// overrides can read Model but derived constructor bodies have not run yet.
		/// </summary>
		protected abstract void CreateBody();
		#endregion

		#region Properties
		public FeeEditViewModel Model { get; protected set; }

		/// <summary>
		/// False when there is no model or the help text is null, empty or only whitespace; header
		/// and footer both check it, so the icon and the help row appear together.
		/// </summary>
		protected bool HasHelpText 
		{ 
			get 
			{ 
				return Model != null && !string.IsNullOrWhiteSpace( Model.HelpText );
			} 
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Expects a non-null view model, since CreateHeader reads Model.DescriptionText without a
		/// check. BindingContext is set last, and the children added by the three create methods
		/// inherit it.
		/// </summary>
		public FeeEditBaseView(FeeEditViewModel viewModel)
		{
			Model = viewModel;
      Spacing = 0;
			Padding = 10;
			Orientation = StackOrientation.Vertical;

			CreateHeader();
			CreateBody();
			CreateFooter();
			BindingContext = viewModel;
		}

		/// <summary>
		/// Private, so derived classes can't chain to it and must go through the constructor that
		/// builds the layout.
		/// </summary>
		private FeeEditBaseView() { }
		#endregion

		#region Create Methods
		protected virtual void CreateHeader()
		{
			var headerStack = new StackLayout
			{
        Spacing = 0,
        Padding = 0,
        Orientation = StackOrientation.Horizontal
			};

			var descriptionLabel = new TCLabel
			{
				TextColor = Color.Black,
				Text = Model.DescriptionText,
				FontSize = App.LabelFontSize
			};
			headerStack.Children.Add( descriptionLabel );

			if( HasHelpText )
			{
				var helpIcon = GetHelpImage( Model );

				headerStack.Children.Add( helpIcon );
			}

			Children.Add( headerStack );
		}

		protected virtual void CreateFooter( )
		{
			if( HasHelpText )
			{
				var helpRow = GetHelpRow( Model.HelpText );

				// The row starts hidden; the binding then drives its visibility from
				// IsHelpTextVisible, which the header icon toggles.
				helpRow.SetBinding( IsVisibleProperty, nameof( Model.IsHelpTextVisible ) );

				Children.Add( helpRow );
			}
		}
		#endregion

		#region Type Specific Create Methods
		/// <summary>
		/// Captures the given model in the tap handler, so each tap flips that model's
		/// IsHelpTextVisible whatever the image's binding context is.
		/// </summary>
		protected static Image GetHelpImage(FeeEditViewModel model)
		{
			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += ( d, e ) =>
			{
				model.IsHelpTextVisible = !model.IsHelpTextVisible;
			};

			return new HelpImage()
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				GestureRecognizers = { tapGesture }
			};
		}

		protected static StackLayout GetHelpRow( string helpText )
		{
			var helpRow = new StackLayout()
			{
        Spacing = 0,
				Padding = new Thickness( 0, 10, 0, 0 ),
				IsVisible = false
			};

			var helpLabel = new TCLabel
			{
				Text = helpText,
				TextColor = Color.Black,
				FontSize = App.LabelFontSize
			};
			helpRow.Children.Add( helpLabel );

			return helpRow;
		}

    protected static Label GetDollarLabel( )
    {
      return new TCLabel
      {
        Text = "$",
        TextColor = Color.Black,
        HorizontalOptions = LayoutOptions.End,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        FontSize = App.LabelFontSize
      };
    }

    /// <summary>
    /// On Android the entry is wrapped in a 75 by 25 frame with a black border and padding of 1;
    /// other platforms get the bare entry, which is why the return type is View. Without a property
    /// name the entry is left unbound.
    /// </summary>
    protected static View GetAmountEntry(  string bindToProperty = null )
		{
      var entry = new TCEntry()
      {
        TextColor = Color.Black,
        BackgroundColor = Color.Transparent,
        Text = string.Empty,
        HeightRequest = 25,
        WidthRequest = 75,
        MaxDecimalPlace = 2,
        Format = ValueFormat.Currency,
        FontSize = App.EntryFontSize,
        Keyboard = Keyboard.Numeric,
        TextAlign = InnerTextAlign.Right,
        HorizontalOptions = LayoutOptions.End
      };
      entry.Focused += Entry_Focused;
      if( !string.IsNullOrEmpty(bindToProperty ))
      {
        entry.SetBinding( Entry.TextProperty, bindToProperty );
      }

      if( Device.RuntimePlatform == Device.Android )
      {
        var borderFrame = new Frame();
        borderFrame = new Frame
        {
          BorderColor = Color.Black,
          HeightRequest = 25,
          WidthRequest = 75,
          Padding = 1,
          Content = entry
        };

        return borderFrame;
      }
      else
      {
        return entry;
      }
    }

		/// <summary>
		/// Read-only counterpart of the amount entry: the label sits in a stack requesting the same
		/// 75 width. With a property name it binds using the C2 format, so 1234.5 shows as
		/// $1,234.50 under a US culture.
		/// </summary>
		protected static StackLayout GetAmountLabel(string bindToProperty = null)
		{
			var amtLabel = new TCLabel()
			{
				TextColor = Color.Black,
				Text = string.Empty,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = App.LabelFontSize
			};

			var amountLayout = new StackLayout()
			{
				WidthRequest = 75,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Children = { amtLabel }
			};

			if( !string.IsNullOrEmpty( bindToProperty ) )
			{
				amtLabel.SetBinding( Label.TextProperty, bindToProperty, stringFormat: "{0:C2}" );
			}

			return amountLayout;
		}

		/// <summary>
		/// Same platform wrapping as the amount entry but 50 wide, with MaxAmount set to 100 and
		/// Number format; unlike the amount entry it sets no initial Text.
		/// </summary>
		protected static View GetPercentEntry(string bindToProperty = null)
		{
      var entry = new TCEntry()
      {  
        TextColor = Color.Black,
        BackgroundColor = Color.Transparent,
        WidthRequest = 50,
        MaxAmount = 100,
        Format = ValueFormat.Number,
        HorizontalOptions = LayoutOptions.End,
        HeightRequest = 25,
        TextAlign = InnerTextAlign.Right,
        FontSize = App.EntryFontSize,
        Keyboard = Keyboard.Numeric
      };
      entry.Focused += Entry_Focused;

      if( !string.IsNullOrEmpty( bindToProperty ) )
      {
        entry.SetBinding( Entry.TextProperty, bindToProperty );
      }

      if( Device.RuntimePlatform == Device.Android )
      {
        var borderFrame = new Frame
        {
          HeightRequest = 25,
          WidthRequest = 50,
          Padding = 1,
          BorderColor = Color.Black,
          Content = entry,
          HorizontalOptions = LayoutOptions.End
        };

        return borderFrame;
      }
      else
      {
        return entry;
      }
    }

		protected static View GetFeeDescriptionLabel(string bindToProperty = null)
		{
			var descriptionLabel = new Label
      {
        TextColor = Color.Black,
        BackgroundColor = Color.Transparent,
        Text = string.Empty,
        FontSize = App.EntryFontSize,
        HorizontalOptions = LayoutOptions.FillAndExpand
			};

			if( !string.IsNullOrEmpty(bindToProperty ))
			{
				descriptionLabel.SetBinding( Label.TextProperty, bindToProperty );
			}

			return descriptionLabel;
		}

		protected static View GetFeeDescriptionEntry( string bindToProperty = null )
		{
			var entry = new TCEntry()
			{
				TextColor = Color.Black,
        BackgroundColor = Color.Transparent,
        Text = string.Empty,
				FontSize = App.EntryFontSize,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			if( !string.IsNullOrEmpty( bindToProperty ) )
			{
				entry.SetBinding( Entry.TextProperty, bindToProperty );
			}

			if( Device.RuntimePlatform == Device.Android )
			{
				var borderFrame = new Frame
				{
					Content = entry,
					BorderColor = Color.Black,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          Padding = 1,
          HeightRequest = 25,
          WidthRequest = 25
				};

				return borderFrame;
			}
			else
			{
				return entry;
			}
		}

		/// <summary>
		/// Sets the button's BindingContext to the view model; the click handler reads the model
		/// back from the sender's BindingContext rather than the parameter, and does nothing if the
		/// sender isn't a Button, the context isn't a FeeEditViewModel or it has no DeleteCommand.
		/// </summary>
		protected static View GetRemoveButton( FeeEditViewModel viewModel )
		{
			var removeButton = new TCButton
			{
				Text = "Remove",
				HorizontalOptions = LayoutOptions.End,
				HeightRequest = 25,
        CornerRadius = 5,
        BorderWidth = 1.0,
        Padding = 2,
				BindingContext = viewModel
			};
			removeButton.Clicked += ( s, e ) =>
			{
				var btn = s as Button;
				if( btn != null )
				{
					var aModel = btn.BindingContext as FeeEditViewModel;
					if( aModel != null )
					{
						if( aModel.DeleteCommand != null )
						{
							// Passes the model as the command parameter; the view model's
							// DeleteCommand marks that parameter as deleted.
							aModel.DeleteCommand.Execute( aModel );
						}
					}
				}
			};

			// On Android the button gets a frame in UIConstants.SecondaryColor rather than a black
			// one.
			if( Device.RuntimePlatform == Device.Android )
			{
				var borderFrame = new Frame
				{
					Content = removeButton,
					Padding = 1,
          BorderColor = UIConstants.SecondaryColor,
					HeightRequest = 25,
					HorizontalOptions = LayoutOptions.End
				};

				return borderFrame;
			}
			else
			{
				return removeButton;
			}
		}

		/// <summary>
		/// Wraps the label in a horizontal StartAndExpand stack so it takes the leftover width and
		/// pushes the End-aligned dollar sign and amount to the row's end.
		/// </summary>
		protected static StackLayout GetModeLabel(string text)
		{
			var label = new TCLabel()
			{
				Text = text,
				TextColor = Color.Black,
				FontSize = App.LabelFontSize
			};

			var modeLabelStack = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			modeLabelStack.Children.Add( label );

			return modeLabelStack;
		}

		protected static StackLayout GetLineLabel( string text )
		{
			var label = new TCLabel()
			{
				Text = text,
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = App.LabelFontSize
			};

			var labelStack = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			labelStack.Children.Add( label );

			return labelStack;
		}

		protected static Label GetPercentLabel()
		{
			return new TCLabel()
			{
				Text = "%",
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = App.LabelFontSize
			};
		}

		protected static Label GetTotalAmountLabel()
		{
			return new TCLabel()
			{
				FontSize = App.LabelFontSize,
				TextColor = Color.Black,
				Text = "Total Amount :",
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
		}

		/// <summary>
		/// Binds without a format string, unlike GetAmountLabel, so the value shows in its default
		/// text form.
		/// </summary>
		protected static Label GetPercentValueLabel(string bindToProperty = null)
		{
			var label = new TCLabel()
			{
				Text = string.Empty,
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = App.LabelFontSize
			};

			if( !string.IsNullOrEmpty( bindToProperty ) )
			{
				label.SetBinding( Label.TextProperty, bindToProperty );
			}

			return label;
		}
    #endregion

    /// <summary>
    /// Clears the text of the focused Entry, so each focus starts from an empty field. Any
    /// exception, such as a sender that isn't an Entry, is caught and ignored.
    /// </summary>
    protected static void Entry_Focused(object sender, FocusEventArgs e)
    {
      try
      {
        ((Entry)sender).Text = "";
      }
      catch (Exception)
      {

      }
    }
	}
}
