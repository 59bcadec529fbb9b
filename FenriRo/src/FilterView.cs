/*
 * Builds a search-results filter panel that slides over a dimmed overlay and talks to a
 * SearchResultsViewModel, which is both the binding context and the target of direct calls. The
 * constructor builds the whole view tree once. InitializeComponents places the panel and a tap
 * strip. GetFilterPanel stacks a header, a scrollable body and a footer, and the body holds four
 * collapsible sections. Each list's tap handler passes the tapped item to the view model, then
 * gives the list a new ItemsSource so its rows redraw. The Clear and Apply buttons both await
 * ApplyFilters(false) and then hide the panel through IsFilterVisible.
 */
using System;
using System.Collections.Generic;



using Xamarin.Forms;

using FenriRo.ViewModels;

namespace FenriRo
{
    public class FilterView : ContentView
    {
        /// <summary>
        /// Root of the view tree; InitializeComponents creates it, and the constructor then assigns
        /// it as Content, so that order must hold.
        /// </summary>
        private RelativeLayout MainLayout;

        /// <summary>
        /// Fraction of the overlay width the panel covers; on a 400-wide screen the panel is 340
        /// wide and the tap strip beside it is 60.
        /// </summary>
        const double panelWidthPercent = .85;
        /// <summary>
        /// Footer height, also subtracted when sizing the scrollable body.
        /// </summary>
        const int filterFootHeight = 50;
        /// <summary>
        /// Height of the header row; it also serves as the row height of the language, location and
        /// ownership lists.
        /// </summary>
        const int clearFilterHeight = 40;
        /// <summary>
        /// Heights of the empty spacer labels placed above and below each section's content.
        /// </summary>
        const int sectionFillerTop = 5;
        const int sectionFillerBottom = 5;

        public SearchResultsViewModel ViewModel { get; private set; }

        /// <summary>
        /// Kept as a field because the TextChanged lambda and LanguageList_ItemTapped both read its
        /// current Text.
        /// </summary>
        private TCEntry languageEntry;
        /// <summary>
        /// Kept as a field so the entry's TextChanged lambda can replace its items on every
        /// keystroke.
        /// </summary>
        private ListView languageList;
        private ListView locationList;
        private ListView ownershipTypeList;

        public Int32 SortOption;
        public List<Int32> Languages;
        

        public FilterView(SearchResultsViewModel viewModel)
        {
            // The binding context is inherited by child elements, so the string-path bindings
            // below (CancelFilterCommand, SortOptions, SortSelectedItem) resolve against this view
            // model.
            this.BindingContext = viewModel;
            this.ViewModel = viewModel;

            // ViewModel must already be set here, because the section builders call
            // GetLanguagesFiltered and read LocationOptions and OwnershipTypeOptions while
            // building.
            InitializeComponents();

            this.Content = MainLayout;
        }

        void InitializeComponents()
        {

            this.Padding = 0;

            MainLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };

            // Black at 40% alpha that covers the whole root layout and dims the results behind the
            // panel.
            RelativeLayout overlay = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.4),
                Padding = 0
            };

            // Transparent area to the right of the panel, used only as a tap target to dismiss it.
            RelativeLayout filterButton = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = 0
            };

            View filterPanel = GetFilterPanel();

            MainLayout.Children.Add(overlay,
                 Constraint.Constant(0),
                 Constraint.Constant(0),
                 Constraint.RelativeToParent((p) => { return p.Width; }),
                 Constraint.RelativeToParent((p) => { return p.Height; })
             );

            overlay.Children.Add(filterPanel,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => { return p.Width * panelWidthPercent; }),
                Constraint.RelativeToParent((p) => { return p.Height; })
            );

            // The strip starts at the panel's right edge and takes the remaining width; with a
            // 400-wide overlay and a 340-wide panel, x is 340 and the width is 60.
            overlay.Children.Add(filterButton,
               Constraint.RelativeToView(filterPanel, (RelativeLayout parent, View view) => { return view.X + view.Width; }),
               Constraint.Constant(0),
               Constraint.RelativeToView(filterPanel, (RelativeLayout parent, View view) => { return parent.Width - view.Width; }),
               Constraint.RelativeToParent((p) => { return p.Height; })
           );

            var tapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // A single tap on the strip runs CancelFilterCommand, resolved by path on the
            // inherited binding context.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "CancelFilterCommand");
            filterButton.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Fixes the header at the top (40 high) and the footer at the bottom (50 high), and fills
        /// the space between with the body. At a height of 700, the body starts at y=40 and is 610
        /// high, and the footer starts at y=650.
        /// </summary>
        View GetFilterPanel()
        {

            RelativeLayout filterBodyLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("f8f8f8"),
                Padding = 0
            };

            View topRow = GetFilterPanelHeader();

            View filterPanelBody = GetFilterPanelBody();

            View bottomRow = GetFilterPanelFooter();

            // The height lambda ignores its parent argument and always returns the constant 40.
            filterBodyLayout.Children.Add(topRow,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => { return p.Width; }),
                Constraint.RelativeToParent((x) => { return clearFilterHeight; })
            );

            filterBodyLayout.Children.Add(filterPanelBody,
                Constraint.Constant(0),
                Constraint.Constant(clearFilterHeight),
                Constraint.RelativeToParent((p) => { return p.Width; }),
                Constraint.RelativeToParent((p) => { return p.Height - clearFilterHeight - filterFootHeight; })
            );

            filterBodyLayout.Children.Add(bottomRow,
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => { return p.Height - filterFootHeight; }),
                Constraint.RelativeToParent((p) => { return p.Width; }),
                Constraint.RelativeToParent((p) => { return filterFootHeight; })
            );

            return filterBodyLayout;
        }

        View GetFilterPanelBody()
        {
            // A ScrollView, so the expanded sections can grow taller than the space left between
            // header and footer.
            ScrollView filterBody = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };

            var panel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };

            // An empty label used only as a 20-unit gap above the first section.
            var topMargin = new Label() { HeightRequest = 20 };

            View sortSection = GetSortSection();

            View languageSection = GetLanguageSection();

            View locationSection = GetLocationSection();

            View ownershipTypeSection = GetOwnershipTypeSection();

            // The order of these adds is the top-to-bottom order of the sections on screen.
            panel.Children.Add(topMargin);

            panel.Children.Add(sortSection);

            panel.Children.Add(languageSection);

            panel.Children.Add(locationSection);

            panel.Children.Add(ownershipTypeSection);

            filterBody.Content = panel;

            return filterBody;
        }


        View GetFilterPanelHeader()
        {

            // The header row is just this button, stretched across the panel's width.
            var clearButton = new TCButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = UIConstants.PrimaryColor,
                TextColor = Color.White,
                Text = "Clear Filters",
                CornerRadius = 0
            };
            clearButton.Clicked += ClearButton_Clicked;

            return clearButton;
        }

        /// <summary>
        /// Restores the original search, awaits ApplyFilters, and only then hides the panel, so it
        /// stays visible until the filtered results have been requested.
        /// </summary>
        async void ClearButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.RestoreToOriginalSearch();

            await ViewModel.ApplyFilters(false);

            ViewModel.IsFilterVisible = false;
        }

        View GetFilterPanelFooter()
        {

            var applyButton = new TCButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = UIConstants.PrimaryColor,
                TextColor = Color.White,
                Text = "Apply Filters",
                CornerRadius = 0
            };
            applyButton.Clicked += ApplyButton_Clicked;

            return applyButton;
        }

        /// <summary>
        /// Applies the current selections as they stand, without restoring the original search
        /// first.
        /// </summary>
        async void ApplyButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.ApplyFilters(false);

            ViewModel.IsFilterVisible = false;
        }

        View GetSortSection()
        {
            var panelLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerTop });

            // Fixed 220-unit height; the background is white on iOS and light grey on other
            // platforms.
            var sortList = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(RadioOptionCell)),
                HeightRequest = 220,
                BackgroundColor = Device.RuntimePlatform == Device.iOS ? Color.White : Color.FromRgb(240, 240, 240),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorColor = Color.FromHex("eee")
            };

            // The items and the selected item come from bindings on the view model, unlike the
            // other lists, which are given ItemsSource directly.
            sortList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "SortOptions");
            sortList.SetBinding(ListView.SelectedItemProperty, "SortSelectedItem");
            sortList.ItemTapped += SortList_ItemTapped;

            panelLayout.Children.Add(sortList);
            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerBottom });

            // The section content starts hidden and is handed, with its title, to
            // ExpandableSectionView.
            var panelView = new ContentView { IsVisible = false, Content = panelLayout };

            return new ExpandableSectionView("Sort", panelView);
        }

        /// <summary>
        /// Lets the view model record the tapped sort option, then asks it for the option list for
        /// that item's SortOptionId. Wrapping the result in a new List gives the ListView a new
        /// instance, so it rebuilds its rows and the radio cells show the new choice.
        /// </summary>
        void SortList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.SortItemTapped(e.Item as RadioCellViewModel);

            var item = (RadioCellViewModel)e.Item;

            List<RadioCellViewModel> options = ViewModel.GetSortOptions(item.SortOptionId);

            (sender as ListView).ItemsSource = new List<RadioCellViewModel>(options);
        }

        View GetLanguageSection()
        {
            var panelLayout = new StackLayout { Padding = 0 };
            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerTop });

            languageEntry = new TCEntry
            {
                Placeholder = "  type to filter the list...  ",
                BackgroundColor = Color.White,
                HintColor = Color.FromHex("#666666"),
                TextColor = Color.Black
            };
            // Re-filters the language list with the entry's current text on each change;
            // languageList is assigned just below, before any text can be typed.
            languageEntry.TextChanged += (sender, e) =>
            {
                languageList.ItemsSource = ViewModel.GetLanguagesFiltered(languageEntry.Text);
            };

            // Starts with GetLanguagesFiltered(null), the list before any filter text is entered.
            this.languageList = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(FilterCell)),
                RowHeight = clearFilterHeight,
                BackgroundColor = Device.RuntimePlatform == Device.iOS ? Color.White : Color.FromRgb(240, 240, 240),
                SeparatorColor = Color.FromHex("eee"),
                ItemsSource = ViewModel.GetLanguagesFiltered(null),
                Header = null,
                Footer = null
            };
            languageList.ItemTapped += LanguageList_ItemTapped;
     
            panelLayout.Children.Add(languageEntry);
            panelLayout.Children.Add(languageList);

            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerBottom });

            var panelView = new ContentView { IsVisible = false, Content = panelLayout };

            return new ExpandableSectionView("Language", panelView);
        }

        View GetLocationSection()
        {
            var panelLayout = new StackLayout { Padding = 0 };
            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerTop });

            this.locationList = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(FilterCell)),
                RowHeight = clearFilterHeight,
                BackgroundColor = Device.RuntimePlatform == Device.iOS ? Color.White : Color.FromRgb(240,240,240),
                SeparatorColor = Color.FromHex("eee"),
                ItemsSource = ViewModel.LocationOptions
            };
            locationList.ItemTapped += LocationList_ItemTapped;
            panelLayout.Children.Add(locationList);

            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerBottom });

            var panelView = new ContentView { IsVisible = false, Content = panelLayout };

            return new ExpandableSectionView("Location", panelView);
        }

        View GetOwnershipTypeSection()
        {
            var panelLayout = new StackLayout { Padding = 0 };
            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerTop });

            this.ownershipTypeList = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(FilterCell)),
                RowHeight = clearFilterHeight,
                BackgroundColor = Device.RuntimePlatform == Device.iOS ? Color.White : Color.FromRgb(240, 240, 240),
                SeparatorColor = Color.FromHex("eee"),
                ItemsSource = ViewModel.OwnershipTypeOptions
            };

            ownershipTypeList.ItemTapped += OwnershipTypeList_ItemTapped;

            panelLayout.Children.Add(ownershipTypeList);

            panelLayout.Children.Add(new Label { HeightRequest = sectionFillerBottom });

            var panelView = new ContentView { IsVisible = false, Content = panelLayout };

            return new ExpandableSectionView("Ownership Type", panelView);
        }

        /// <summary>
        /// Drops focus and closes the keyboard before toggling the item. It then queries again with
        /// the current entry text, so the list keeps its typed filter while the tapped row redraws.
        /// </summary>
        void LanguageList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            languageEntry.Unfocus();

            TCEntryFunctions.CloseKeyboard();
   
            ViewModel.LanguageItemTapped(e.Item as FilterCellViewModel);

            var options = ViewModel.GetLanguagesFiltered(languageEntry.Text);

            (sender as ListView).ItemsSource = new List<FilterCellViewModel>(options);
        }

        /// <summary>
        /// After the view model toggles the item, LocationOptions is copied into a new List so the
        /// ListView sees a new instance and refreshes its rows.
        /// </summary>
        void LocationList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.LocationItemTapped(e.Item as FilterCellViewModel);
   
            (sender as ListView).ItemsSource = new List<FilterCellViewModel>(ViewModel.LocationOptions);
        }
        
        /// <summary>
        /// Works the same way as the location handler, applied to OwnershipTypeOptions.
        /// </summary>
        void OwnershipTypeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.OwnershipTypeItemTapped(e.Item as FilterCellViewModel);
        
            (sender as ListView).ItemsSource = new List<FilterCellViewModel>(ViewModel.OwnershipTypeOptions);
        }
    }
}
