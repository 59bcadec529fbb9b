using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenriRo.Models;
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Filter, sort and office filter of a search result list. ApplyFilters rebuilds
    /// FilteredResults each time from the server's answer for the search (or the vendors given to
    /// the constructor), so restoring only has to clear the choices.
    /// </summary>
    public class SearchResultsViewModel : BaseViewModel
    {
        /// <summary>
        /// Sort ids in the order the options are listed.
        /// </summary>
        const int ProximitySort = 0;
        const int LowestPriceSort = 1;
        const int HighestPriceSort = 2;
        const int LowestRatingSort = 3;
        const int HighestRatingSort = 4;

        const int PhysicalLocationId = 0;
        const int VirtualLocationId = 1;
        const int WomanOwnedId = 0;
        const int VeteranOwnedId = 1;

        private readonly List<SearchResultModelV2> _originalVendors;
        private readonly List<FilterCellViewModel> _languageOptions;
        private int _sortOptionId = ProximitySort;

        public SearchResultsViewModel(List<SearchResultModelV2> vendors)
        {
            _originalVendors = vendors ?? new List<SearchResultModelV2>();

            _languageOptions = App.languages
                .Select(l => new FilterCellViewModel { Id = l.LanguageID, Text = l.Name, IsSelected = false })
                .ToList();
            LocationOptions = new List<FilterCellViewModel>
            {
                new FilterCellViewModel { Id = PhysicalLocationId, Text = UIConstants.LocationOptions.PhysicalLocation },
                new FilterCellViewModel { Id = VirtualLocationId, Text = UIConstants.LocationOptions.VirtualLocation }
            };
            OwnershipTypeOptions = new List<FilterCellViewModel>
            {
                new FilterCellViewModel { Id = WomanOwnedId, Text = UIConstants.OwnershipTypeOptions.WomanOwned },
                new FilterCellViewModel { Id = VeteranOwnedId, Text = UIConstants.OwnershipTypeOptions.VeteranOwned }
            };
            SortOptions = GetSortOptions(_sortOptionId);
            SortSelectedItem = SortOptions.FirstOrDefault(o => o.IsSelected);

            FilteredResults = new ObservableCollection<SearchResultModelV2>(_originalVendors);
            CompanyFilterListResults = GetCompanyNames(null);

            ToggleVisibilityCommand = new Command(() => IsFilterVisible = !IsFilterVisible);
            CancelFilterCommand = new Command(() => IsFilterVisible = false);
            CompanyTextChangedCommand = new Command<string>(text => CompanyFilterListResults = GetCompanyNames(text));
        }

        #region Bindable Properties

        private ObservableCollection<SearchResultModelV2> _filteredResults;
        public ObservableCollection<SearchResultModelV2> FilteredResults
        {
            get { return _filteredResults; }
            private set { SetField(ref _filteredResults, value, new List<string> { nameof(IsFilteredResultsEmpty) }); }
        }

        public bool IsFilteredResultsEmpty => FilteredResults.Count == 0;

        private bool _isFilterVisible;
        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { SetField(ref _isFilterVisible, value); }
        }

        private bool _isCompanyFilterListVisible;
        public bool IsCompanyFilterListVisible
        {
            get { return _isCompanyFilterListVisible; }
            set { SetField(ref _isCompanyFilterListVisible, value); }
        }

        private string _companyFilterText;
        public string CompanyFilterText
        {
            get { return _companyFilterText; }
            set { SetField(ref _companyFilterText, value); }
        }

        private List<TextCellViewModel> _companyFilterListResults;
        public List<TextCellViewModel> CompanyFilterListResults
        {
            get { return _companyFilterListResults; }
            set { SetField(ref _companyFilterListResults, value); }
        }

        private TextCellViewModel _companyFilterSelectedItem;
        public TextCellViewModel CompanyFilterSelectedItem
        {
            get { return _companyFilterSelectedItem; }
            set { SetField(ref _companyFilterSelectedItem, value); }
        }

        private bool _includeOwnersCoverage;
        public bool IncludeOwnersCoverage
        {
            get { return _includeOwnersCoverage; }
            set { SetField(ref _includeOwnersCoverage, value); }
        }

        private List<RadioCellViewModel> _sortOptions;
        public List<RadioCellViewModel> SortOptions
        {
            get { return _sortOptions; }
            set { SetField(ref _sortOptions, value); }
        }

        private RadioCellViewModel _sortSelectedItem;
        public RadioCellViewModel SortSelectedItem
        {
            get { return _sortSelectedItem; }
            set { SetField(ref _sortSelectedItem, value); }
        }

        public List<FilterCellViewModel> LocationOptions { get; }

        public List<FilterCellViewModel> OwnershipTypeOptions { get; }

        public ICommand ToggleVisibilityCommand { get; }

        public ICommand CancelFilterCommand { get; }

        public ICommand CompanyTextChangedCommand { get; }

        #endregion

        /// <summary>
        /// Rebuilds FilteredResults: the server is asked for the search's vendors that match the
        /// location, language and ownership choices, priced as the search now stands (with or
        /// without the owner's coverage); if it cannot answer, the vendors given to the constructor
        /// are used. Then the office text and location are applied and the chosen sort. Compare
        /// mode gives every row an empty tick box; leaving it removes the boxes. A new collection
        /// is set each time, so the list makes new cells for the rows.
        /// </summary>
        public async Task ApplyFilters(bool shouldToggleCompareFilter)
        {
            bool physical = LocationOptions.Any(o => o.Id == PhysicalLocationId && o.IsSelected);
            bool isVirtual = LocationOptions.Any(o => o.Id == VirtualLocationId && o.IsSelected);
            var json = await SearchControl.FilterAndSortSearchResults(new SearchFilterModel
            {
                SearchID = App.searchModel.SearchID,
                LanguageIDs = _languageOptions.Where(o => o.IsSelected).Select(o => o.Id).ToList(),
                WomenMinorityOwned = OwnershipTypeOptions.Any(o => o.Id == WomanOwnedId && o.IsSelected),
                VeteranOwned = OwnershipTypeOptions.Any(o => o.Id == VeteranOwnedId && o.IsSelected),
                PhysicalBranch = physical,
                MobileServices = isVirtual,
                SortType = _sortOptionId
            });
            IEnumerable<SearchResultModelV2> results = !json.Errored && json.Payload != null && json.Payload.Vendors != null
                ? json.Payload.Vendors
                : _originalVendors;

            if (!string.IsNullOrWhiteSpace(CompanyFilterText))
            {
                results = results.Where(v => v.Name != null && v.Name.IndexOf(CompanyFilterText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
            }

            // A vendor without an address serves virtually. Choosing both kinds, or neither, keeps
            // all of them.
            if (physical != isVirtual)
            {
                results = results.Where(v => (v.Address != null) == physical);
            }

            switch (_sortOptionId)
            {
                case ProximitySort:
                    // Virtual vendors have no distance and go after the ones with an address.
                    results = results.OrderBy(v => v.Address == null).ThenBy(v => v.Address?.Distance ?? 0);
                    break;
                case LowestPriceSort:
                    results = results.OrderBy(v => v.Total);
                    break;
                case HighestPriceSort:
                    results = results.OrderByDescending(v => v.Total);
                    break;
                case LowestRatingSort:
                    results = results.OrderBy(v => v.RatingAverage);
                    break;
                case HighestRatingSort:
                    results = results.OrderByDescending(v => v.RatingAverage);
                    break;
            }

            var list = results.ToList();
            foreach (var vendor in list)
            {
                vendor.CompareMode = shouldToggleCompareFilter;
                vendor.CheckImage = shouldToggleCompareFilter ? SearchResultModelV2.UncheckedImage : SearchResultModelV2.NoImage;
            }

            FilteredResults = new ObservableCollection<SearchResultModelV2>(list);
        }

        /// <summary>
        /// Clears every choice; the caller applies the filters afterwards to show the list again.
        /// </summary>
        public void RestoreToOriginalSearch()
        {
            _sortOptionId = ProximitySort;
            SortOptions = GetSortOptions(_sortOptionId);
            SortSelectedItem = SortOptions.FirstOrDefault(o => o.IsSelected);

            foreach (var option in _languageOptions.Concat(LocationOptions).Concat(OwnershipTypeOptions))
            {
                option.IsSelected = false;
            }

            CompanyFilterText = null;
            CompanyFilterListResults = GetCompanyNames(null);
        }

        /// <summary>
        /// The languages whose name contains the text, in any case; blank text gives all of them.
        /// </summary>
        public List<FilterCellViewModel> GetLanguagesFiltered(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return _languageOptions.ToList();
            }

            return _languageOptions
                .Where(o => o.Text != null && o.Text.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }

        /// <summary>
        /// New option rows each call, with only the given sort id selected.
        /// </summary>
        public List<RadioCellViewModel> GetSortOptions(int selectedSortOptionId)
        {
            var titles = new[]
            {
                UIConstants.SortOptions.ProximityToMyProperty,
                UIConstants.SortOptions.LowestToHighestPrice,
                UIConstants.SortOptions.HighestToLowestPrice,
                UIConstants.SortOptions.LowestToHighestConsumerRating,
                UIConstants.SortOptions.HighestToLowestConsumerRating
            };

            return titles
                .Select((title, id) => new RadioCellViewModel { Title = title, SortOptionId = id, IsSelected = id == selectedSortOptionId })
                .ToList();
        }

        public void SortItemTapped(RadioCellViewModel item)
        {
            if (item == null)
            {
                return;
            }

            _sortOptionId = item.SortOptionId;
            SortOptions = GetSortOptions(_sortOptionId);
            SortSelectedItem = SortOptions.FirstOrDefault(o => o.IsSelected);
        }

        public void LanguageItemTapped(FilterCellViewModel item) => Toggle(item);

        public void LocationItemTapped(FilterCellViewModel item) => Toggle(item);

        public void OwnershipTypeItemTapped(FilterCellViewModel item) => Toggle(item);

        private static void Toggle(FilterCellViewModel item)
        {
            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        /// <summary>
        /// The distinct vendor names that contain the text, for the office pick list.
        /// </summary>
        private List<TextCellViewModel> GetCompanyNames(string text)
        {
            return _originalVendors
                .Select(v => v.Name)
                .Where(name => !string.IsNullOrEmpty(name))
                .Where(name => string.IsNullOrWhiteSpace(text) || name.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                .Distinct()
                .Select(name => new TextCellViewModel { Id = name, Text = name, TextColor = Color.Black })
                .ToList();
        }
    }
}
