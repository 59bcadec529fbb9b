/*
 * Shows an office filter entry, with an optional view to its right, above a list of results whose
 * visibility follows the view model's IsCompanyFilterListVisible flag. The view model is the
 * binding context for the entry text, the list items and the selected item. A change to the flag
 * runs ShowHideCompanyFilterList, which clears or restores the entry. Picking an item or
 * completing the entry closes the list and awaits ApplyFilters(false), and focus and text changes
 * are forwarded through two events.
 */
using System;
using FenriRo.Cells;
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo
{
	public class FilterCompanyView : ContentView
	{
		private SearchResultsViewModel _viewModel;
		private string startPlaceholder = string.Empty;
		private View headerRightView;
		private ListView list;
		private TCEntry entry;
		private View header;
		private View body;

        public event EventHandler<TextChangedEventArgs> CompanyFilterTextChanged;
        public event EventHandler<EventArgs<bool>> CompanyFilterEntryFocused;
        public double StartX = 0;
        public double StartY = 0;

		public FilterCompanyView(SearchResultsViewModel viewModel, View headerRightView = null)
		{
			if (viewModel == null)
			{
				throw new InvalidOperationException("FilterCompanyView - ViewModel param should not be null.");
			}

			this.headerRightView = headerRightView;

			_viewModel = viewModel;
			this.BindingContext = _viewModel;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			VerticalOptions = LayoutOptions.Fill;
			Padding = 0;

			StackLayout mainStack = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = 0
			};

			header = GetHeader();
			body = GetBody();
			// The binding keeps the body's visibility in step with the flag, while the
			// PropertyChanged handler subscribed below makes the entry and header changes.
			body.SetBinding(IsVisibleProperty, "IsCompanyFilterListVisible");

			mainStack.Children.Add(header);
			mainStack.Children.Add(body);

			_viewModel.PropertyChanged += ViewModel_PropertyChanged;

			this.Content = mainStack;
		}

		void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			SearchResultsViewModel vm = sender as SearchResultsViewModel;

			if (vm == null)
			{
				return;
			}

            // Other property changes are ignored.
            if (e.PropertyName == nameof(SearchResultsViewModel.IsCompanyFilterListVisible))
			{
				ShowHideCompanyFilterList(vm.IsCompanyFilterListVisible);
			}
		}

		private View GetHeader()
		{
			StackLayout filterHeader = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness(5),
			};

			entry = new TCEntry()
			{
				Placeholder = " select an office ... ",
				BackgroundColor = Color.White,
				HintColor = UIConstants.HintColor,
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			entry.SetBinding(Entry.TextProperty, "CompanyFilterText");
			entry.Focused += CompanyEntry_Focused;
			entry.Unfocused += CompanyEntry_Unfocused;
			entry.TextChanged += CompanyEntry_TextChanged;
			entry.Completed += CompanyEntry_Completed;

			filterHeader.Children.Add(entry);

			// add the headView passed
			if (headerRightView != null)
			{
				filterHeader.Children.Add(headerRightView);
			}

			return filterHeader;
		}

		private View GetBody()
		{
			StackLayout filterBody = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false
			};

			list = new ListView
			{
				ItemTemplate = new DataTemplate(typeof(TCTextCell)),
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				SeparatorColor = Color.FromHex("eee")
			};

			list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "CompanyFilterListResults");
			list.SetBinding(ListView.SelectedItemProperty, "CompanyFilterSelectedItem");
			list.ItemSelected += List_ItemSelected;

			filterBody.Children.Add(list);

			return filterBody;
		}

		private async void List_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing list.SelectedItem when the list opens also raises ItemSelected with a null
			// item, so the cast gives null and nothing happens.
			TextCellViewModel vm = e.SelectedItem as TextCellViewModel;

			if (vm != null)
			{
				entry.Unfocus();
				TCEntryFunctions.CloseKeyboard();

				// The text is set before the list closes and ApplyFilters runs, so the entry and
				// its two-way bound CompanyFilterText already hold the chosen item's text.
				entry.Text = vm.Text;
				_viewModel.IsCompanyFilterListVisible = false;
				await _viewModel.ApplyFilters(false);
			}
		}

		private async void CompanyEntry_Completed(object sender, EventArgs e)
		{
			_viewModel.IsCompanyFilterListVisible = false;
			await _viewModel.ApplyFilters(false);
		}

        void CompanyEntry_Focused(object sender, FocusEventArgs e)
        {
            // The event is raised with true here and with false on unfocus, so one handler can
            // track both states.
            if (CompanyFilterEntryFocused != null)
            {
                CompanyFilterEntryFocused(this, new EventArgs<bool>(true));
            }
        }

        void CompanyEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (CompanyFilterEntryFocused != null)
            {
                CompanyFilterEntryFocused(this, new EventArgs<bool>(false));
            }
        }

		private void CompanyEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (CompanyFilterTextChanged != null)
			{
				// The entry is passed on as the sender, not this view.
				CompanyFilterTextChanged(sender, e);
			}
		}

        void ShowHideCompanyFilterList(bool showHide)
        {
            // Writing the flag keeps the view model in step when this is called directly; when the
            // property-change handler calls it, the value is already equal.
            _viewModel.IsCompanyFilterListVisible = showHide;

            if (showHide == true)
            {
                // The placeholder is saved and blanked and the text is cleared for a fresh search.
                // The selection is reset so that picking the same item again still raises
                // ItemSelected.
                startPlaceholder = entry.Placeholder;
                entry.Placeholder = string.Empty;
                entry.Text = string.Empty;
                list.SelectedItem = null;

                if (headerRightView != null)
                {
                    headerRightView.IsVisible = false;
                }

                // Expanding vertically lets the list take the space below the header, and the else
                // branch returns the view to plain Fill.
                VerticalOptions = LayoutOptions.FillAndExpand;
            }
            else
            {
                // Restores the placeholder saved on the last open; if the list closes before it
                // has ever opened, the saved value is still empty.
                entry.Placeholder = startPlaceholder;

                if (headerRightView != null)
                {
                    headerRightView.IsVisible = true;
                }

                VerticalOptions = LayoutOptions.Fill;
            }
        }
	}
}
