/*
 * Shows vendor results for a fee search and lets the user filter them, search by company name,
 * open average fees, compare chosen companies side by side and switch owner's coverage on or off.
 * The constructor either shows a no-fees message and stops, or starts LoadData. LoadData builds
 * the view model, makes this page the target of cell callbacks, and then builds the controls, lays
 * them out and wires their events, in that order. Compare mode swaps the utility bar for a
 * cancel/compare bar and adds a second tap handler, with the static CompareCount deciding when the
 * compare action may run. Selecting an agent fetches its fee details, merges the user's entered
 * fees into them, stores the vendor on App and pops this page.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FenriRo.Cells;
using FenriRo.CustomControls;
using FenriRo.Models;
using FenriRo.Pages.Base;
using FenriRo.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenriRo.Pages
{
    public class SearchResultsPage : Pages.Base.BaseContentPage, ISearchResultCellFunctions
    {
        /// <summary>
        /// Picks the cell template; it is checked before IsForMultipleLocations, so it wins when
        /// both are true.
        /// </summary>
        private bool IsPreviousPageShop { get; set; }

        private bool IsForMultipleLocations { get; set; }
        /// <summary>
        /// Set while SelectAgent is running so that repeated taps are ignored; it is cleared on
        /// both the error path and the success path.
        /// </summary>
        private bool _isTapped;
        private SearchResultsViewModel _viewModel;
        SearchResultBase searchResultsModel = null;
        /// <summary>
        /// Static, so one count is shared by every instance of this page; the handlers here reset
        /// it to 0 and read it.
        /// </summary>
        public static int CompareCount = 0;
        StackLayout containerLayout;
        StackLayout UtilityContainer;
        StackLayout separatorLayout;
        RelativeLayout compareModeButtonLayout;
        StackLayout utilityButtonLayout;
        StackLayout compareModeValidationLayout;
        TCButton showFilterButton;
        TCButton compareButton, cancelCompareModeButton,
               avgFeeButton, compareModeActionButton;
        TapGestureRecognizer imageTapped;
        Image TitleInfoImage;
        CustomRadioButton yesRadio;
        Switch opToggleSwitch;
        Label opToggleLabel;
        ListView SearchResultsList;
        const string CompareMessage = "Choose up to three companies to compare";
        ValidationLayout compareModeValidation;
        CustomRadioButton noRadio;

        Label noResultsLabel;
        StackLayout noResultsContainer;
        FilterView filterView;
        FilterCompanyView filterCompanyView;

        public SearchResultsPage(SearchResultBase searchResults, bool isPreviousPageShop = false, bool isForMultipleLocations = false, Action refreshGraph = null) : base(false, true, false)
        {
            IsPreviousPageShop = isPreviousPageShop;
            IsForMultipleLocations = isForMultipleLocations;
            if (refreshGraph != null)
            {
                _refreshGraph = refreshGraph;
            }

            // Only a non-null list with zero vendors takes this short path, which shows just the
            // navigation bar and a message. LoadData never runs, so _viewModel stays null and no
            // list, filter or compare controls exist.
            if (searchResults != null && searchResults.Vendors != null && searchResults.Vendors.Count == 0)
            {
                NavigationBarView.Title = "results";
                StackLayout noFeesLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                };
                Label noFeesLabel = new Label
                {
                    Text = "Fees are not available.  Please contact the agent for a quote.",
                    TextColor = Color.Black,

                };
                noFeesLabel.Margin = new Thickness(10);
                noFeesLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                noFeesLayout.Children.Add(NavigationBarView);
                noFeesLayout.Children.Add(noFeesLabel);
                Content = noFeesLayout;
                return;
            }



            Icon = ImageSource.FromFile("logo.png") as FileImageSource;
            Title = "Results";
            LoadData(searchResults);

        }
        /// <summary>
        /// Called after a successful SelectAgent merge, before the page pops, so the caller can
        /// redraw from the new App.vendor.
        /// </summary>
        private readonly Action _refreshGraph;


        /// <summary>
        /// Async void and not awaited by the constructor, so the page is shown first and its
        /// content arrives after the loading indicator.
        /// </summary>
        private async void LoadData(SearchResultBase searchResults)
        {
            await StartLoadingPage();
            App.languages = App.SqliteDB.Table<LanguageModel>().ToList();
            // The view model must exist before InitializeComponent and CreateLayout, because
            // bindings, FilterView and FilterCompanyView all take or bind to it.
            _viewModel = new SearchResultsViewModel(searchResults.Vendors);
            BindingContext = _viewModel;

            searchResultsModel = searchResults;
            // The owner's coverage switch and the app flag start from the company's setting.
            App.IncludeOP = App.SetOwnersPremiumAlwaysAs;
            App.searchModel.SearchID = searchResultsModel.SearchID;
            // Cells call GetMoreDetails, PlaceOrder, SelectAgent and RateAndReview through this
            // shared reference, so the most recently loaded page receives them.
            SearchResultCellHelper.CellFunctions = this;

            NavigationBarView.Title = "results";
            InitializeComponent();
            CreateLayout();
            RegisterEvents();

            Content = MasterLayout;
            await StopLoadingPage();
        }
        void InitializeComponent()
        {
            this.NavigationBarView.CustomBackButtonAction = async () =>
            {
                return await this.ExecuteNavigateBack();
            };

            containerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(245, 245, 245),
                Spacing = 0,
                Padding = new Thickness(0),
            };

            UtilityContainer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };

            separatorLayout = new StackLayout
            {
                HeightRequest = 2,
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.White,
            };

            compareModeButtonLayout = new RelativeLayout
            {
                IsVisible = false,
                BackgroundColor = Color.White,
                Padding = new Thickness(0, 0, 0, 0)
            };

            compareModeValidationLayout = new StackLayout
            {
                IsVisible = false,
                Padding = new Thickness(10),
            };

            utilityButtonLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 2,
            };



            showFilterButton = new TCButton("filter", UIConstants.PrimaryBackgroundHintColor, true)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                TextColor = Color.Black,
            };
            compareButton = new TCButton("compare", UIConstants.PrimaryBackgroundHintColor, true)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                TextColor = Color.Black,
            };

            cancelCompareModeButton = new TCButton("cancel", UIConstants.PrimaryBackgroundHintColor, true)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                TextColor = Color.Black,
            };
            avgFeeButton = new TCButton("avg fees", UIConstants.PrimaryBackgroundHintColor, true)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                TextColor = Color.Black,
            };

            compareModeActionButton = new TCButton("compare", UIConstants.PrimaryBackgroundHintColor, true)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                IsEnabled = false,
                TextColor = Color.Black
            };

            TitleInfoImage = new Image
            {
                WidthRequest = 30,
                HeightRequest = 30,
                IsVisible = true,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            opToggleSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            opToggleSwitch.IsToggled = App.SetOwnersPremiumAlwaysAs;
            App.IncludeOP = App.SetOwnersPremiumAlwaysAs;

            opToggleLabel = new Label
            {
                Text = " Include Owner's Coverage",
                TextColor = UIConstants.TextColorDark,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center

            };

            yesRadio = new CustomRadioButton
            {
                Text = "Yes",
                TextColor = Color.Black,

            };

            noRadio = new CustomRadioButton
            {
                Text = "No",
                TextColor = Color.Black,
            };

            SearchResultsList = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
            };


            if (IsPreviousPageShop)
            {
                SearchResultsList.ItemTemplate = new DataTemplate(typeof(SearchResultCell2));
            }
            else if (IsForMultipleLocations)
            {
                SearchResultsList.ItemTemplate = new DataTemplate(typeof(SearchResultCell3));
            }
            else
            {
                SearchResultsList.ItemTemplate = new DataTemplate(typeof(SearchResultCell));
            }

            noResultsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "No companies were found that match your search criteria."
            };

            noResultsContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 10, 0, 0),
                IsVisible = false,
                Children = {
                    noResultsLabel,
                }
            };
            noResultsContainer.SetBinding(IsVisibleProperty, "IsFilteredResultsEmpty");
            SearchResultsList.SetBinding(ListView.ItemsSourceProperty, "FilteredResults");
            compareModeValidation = new ValidationLayout(CompareMessage, false) { IsVisible = true };
        }
        /// <summary>
        /// Back press first closes the company filter list if it is open; returning true there
        /// means the back press was handled, keeping the user on this page. When the list
        /// is closed it returns false.
        /// </summary>
        private async Task<bool> ExecuteNavigateBack()
        {
            // Returns false when the company list is closed, which leaves the usual back
            // navigation to the caller.
            var handled = false;
            if (_viewModel.IsCompanyFilterListVisible)
            {
                _viewModel.IsCompanyFilterListVisible = false;
                // Clears the typed company text before filtering again, without switching compare
                // filtering.
                _viewModel.CompanyFilterText = null;
                await _viewModel.ApplyFilters(shouldToggleCompareFilter: false);
                handled = true;
            }

            return handled;
        }

        private void CreateLayout()
        {
            // Runs before layout, so it copies whatever Width avgFeeButton has at that moment.
            compareButton.WidthRequest = avgFeeButton.Width;
            // The two compare-mode buttons split the width with a 2-unit gap; for a parent 400
            // wide, cancel sits at x 0 with width 199 and the action button at x 201 with width
            // 199.
            compareModeButtonLayout.Children.Add(cancelCompareModeButton,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - 1; }),
                Constraint.Constant(30));

            compareModeButtonLayout.Children.Add(compareModeActionButton,
                Constraint.RelativeToParent((parent) => { return parent.Width - parent.Width / 2 + 1; }),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - 1; }),
                Constraint.Constant(30));

            compareModeValidationLayout.Children.Add(compareModeValidation);
            // Filtering is offered only when there are at least two vendors; a single result gets
            // no filter button.
            if (searchResultsModel != null && searchResultsModel.Vendors != null && searchResultsModel.Vendors.Count > 1)
            {
                utilityButtonLayout.Children.Add(showFilterButton);
            }
            // Title agents see neither average fees nor compare, so compare mode cannot be entered
            // for them.
            if (!App.IsTitleAgent)
            {
                utilityButtonLayout.Children.Add(avgFeeButton);
                utilityButtonLayout.Children.Add(compareButton);
            }

            imageTapped = new TapGestureRecognizer();
            imageTapped.Tapped += imageTapped_Tapped;

            // The icon is read from the embedded resources of the assembly that contains
            // SearchPage2.
            var assembly = typeof(SearchPage2).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("FenriRo.Resources.info-icon.png");
            TitleInfoImage.Source = ImageSource.FromStream(() => stream);
            TitleInfoImage.GestureRecognizers.Add(imageTapped);
            UtilityContainer.Children.Add(utilityButtonLayout);
            UtilityContainer.Children.Add(separatorLayout);

            filterCompanyView = GetFilterCompanyView();
            // Children stack in this order from top to bottom: the utility bar, the company
            // filter, the compare bar and message, the result list, then the no-results note.
            containerLayout.Children.Add(UtilityContainer);
            containerLayout.Children.Add(filterCompanyView);
            containerLayout.Children.Add(compareModeButtonLayout);
            containerLayout.Children.Add(compareModeValidationLayout);
            containerLayout.Children.Add(SearchResultsList);

            containerLayout.Children.Add(noResultsContainer);

            filterView = new FilterView(_viewModel);

            filterView.SetBinding(FilterView.IsVisibleProperty, $"{nameof(_viewModel.IsFilterVisible)}");
            // The filter panel floats in MasterLayout, starting 35 units below the navigation bar
            // and running to the bottom. With a parent 800 high and a bar at Y 0 that is 60 high,
            // it sits at Y 95 with a height of 705.
            MasterLayout.Children.Add(filterView,
                Constraint.Constant(0),
                Constraint.RelativeToView(NavigationBarView, (p, s) => s.Y + s.Height + 35),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToView(NavigationBarView, (p, v) => p.Height - v.Height - 35));

            MainLayout.Children.Add(containerLayout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));
        }

        void RegisterEvents()
        {
            avgFeeButton.Clicked += avgFeeButton_Clicked;
            cancelCompareModeButton.Clicked += cancelCompareButton_Clicked;
            compareModeActionButton.Clicked += compareActionButton_Clicked;
            compareButton.Clicked += compareButton_Clicked;
            // This handler stays attached in every mode; in compare mode CompareCell_ItemTapped
            // runs as well.
            SearchResultsList.ItemTapped += SearchResultsList_ItemTapped;
            opToggleSwitch.Toggled += opToggle_Toggled;
            yesRadio.CheckedChanged += OnCheckedChanged;
            noRadio.CheckedChanged += OnCheckedChanged;
            showFilterButton.BindingContext = _viewModel;
            // The filter button uses the view model's command instead of a Clicked handler, so the
            // view model decides whether the filter panel is open.
            showFilterButton.SetBinding(Button.CommandProperty, nameof(_viewModel.ToggleVisibilityCommand));
        }

        void OnCheckedChanged(object sender, EventArgs<bool> e)
        {

        }

        /// <summary>
        /// Opens as a modal, so the results page stays under it.
        /// </summary>
        public async Task GetMoreDetails(Guid token)
        {
            await Navigation.PushModalAsync(new GetMoreDetailsPage(token));
        }

        public async Task PlaceOrder(Guid token)
        {
            // The thank-you page gives the contact of the company the order goes to.
            App.SelectedAgent = _viewModel.FilteredResults.FirstOrDefault(v => v.Token == token);
            // SelectedAgent is null when the token is not in the current filtered list, because
            // FirstOrDefault finds no match.
            await Navigation.PushAsync(new FeeDetailPage(token));
        }



        /// <summary>
        /// Guarded by _isTapped so a double tap cannot start two fee loads and two pops.
        /// </summary>
        public async Task SelectAgent(SearchResultModelV2 selectedAgent)
        {
            if (_isTapped)
            {
                return;
            }
            // Set before the first await, so a second tap that arrives while the fee call is
            // pending hits the early return.
            _isTapped = true;
            await StartLoadingPage();

            // On error nothing is merged, the chosen agent and App.vendor stay as they were, and
            // the error is shown on this page.
            var json = await CompanyControl.GetFeeDetailsV1(selectedAgent.Token);
            if (!json.Errored)
            {
                App.SelectedAgent = selectedAgent;
                var vendor = json.Payload;
                vendor.SearchModel = App.searchModel; // Assosiating SearchId with Vendor, so that we could record SearchVendor events to keep track of conversion
                // Fee type 3 holds the buyer-rate details that user fees are merged into; a vendor
                // without that fee type gets an empty one.
                var buyerRates = vendor.Fees.Where(f => f.FeeTypeId == FeeType.Misc).FirstOrDefault();
                if (buyerRates == null)
                    vendor.Fees.Add(buyerRates = new Fee { FeeTypeId = FeeType.Misc, Details = new List<FeeDetail>() });
                var buyerRatesList = buyerRates.Details;

                // Each user fee either overwrites the matching detail (same LookupCode and Name)
                // or, for "N-OTH", adds a new detail fully paid by one side. A non-"N-OTH" fee
                // with no match is left out, as this vendor has no such line.
                foreach (var userInputFee in App.UserInputFees)
                {

                    // The name must match with case-sensitive string equality. If
                    // App.UserInputFees is empty, the vendor is stored unchanged apart from its
                    // search model.
                    var currentFee = buyerRatesList.FirstOrDefault(f => f.LookupCode == userInputFee.LookupCode && f.Name.Equals(userInputFee.Name));
                    if (currentFee == null && userInputFee.LookupCode != "N-OTH")
                        continue;

                    if (userInputFee.IsSellerFee)
                    {
                        // Each seller-side "N-OTH" entry adds its own line, so two such entries
                        // with the same name give two lines.
                        if (userInputFee.LookupCode == "N-OTH")
                        {
                            var newFee = new FeeDetail()
                            {
                                FeeType = FeeType.Misc,
                                LookupCode = "N-OTH",
                                FeeMode = HUDMode.Seller,
                                Name = userInputFee.MiscFeeDetail.Name,
                                HelpText = userInputFee.MiscFeeDetail.HelpText,
                                SellerPercent = 100,
                                SellerAmount = userInputFee.Amount,
                            };
                            buyerRatesList.Add(newFee);
                            continue;
                        }
                        currentFee.SellerAmount = userInputFee.Amount;
                        // For this code the seller amount is also mirrored as a negative buyer
                        // amount; for example, 250 sets SellerAmount 250 and BuyerAmount -250.
                        if (currentFee.LookupCode == "OTH-CB-P")
                            currentFee.BuyerAmount = userInputFee.Amount * (-1);
                    }
                    else
                    {
                        if (userInputFee.LookupCode == "N-OTH")
                        {
                            var newFee = new FeeDetail()
                            {
                                FeeType = FeeType.Misc,
                                LookupCode = "N-OTH",
                                FeeMode = HUDMode.Buyer,
                                Name = userInputFee.MiscFeeDetail.Name,
                                HelpText = userInputFee.MiscFeeDetail.HelpText,
                                BuyerPercent = 100,
                                BuyerAmount = userInputFee.Amount,
                            };
                            buyerRatesList.Add(newFee);
                            continue;
                        }

                        currentFee.BuyerAmount = userInputFee.Amount;

                        // This is the mirror of the seller case: a buyer amount of 120 on this
                        // code also sets SellerAmount to -120.
                        if (currentFee.LookupCode == "OTH-CS-P")
                            currentFee.SellerAmount = userInputFee.Amount * (-1);
                    }

                }
                // App.vendor is set only on success, and only then is the graph callback invoked
                // and the page popped.
                App.vendor = vendor;
                _refreshGraph?.Invoke();
            }
            else
            {
                await StopLoadingPage();
                _isTapped = false;
                await DisplayAlert("Message", json.Exception, "OK");
                return;
            }
            // The loading indicator is stopped after the pop, and the tap guard is cleared last.
            await Navigation.PopAsync();
            await StopLoadingPage();
            _isTapped = false;

        }

        public async Task RateAndReview(Guid token, string companyName)
        {
            await Navigation.PushModalAsync(new RateAndReviewPage(token, companyName));
        }

        void imageTapped_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new OwnersTitlePolicyPage());
        }

        void avgFeeButton_Clicked(object sender, EventArgs e)
        {
            // Average fees are looked up by the same search ID that LoadData copied into
            // App.searchModel.
            Navigation.PushModalAsync(new AverageFeesPage(App.searchModel.SearchID));
        }

        async void cancelCompareButton_Clicked(object sender, EventArgs e)
        {
            // Undoes compareButton_Clicked: resets the count, removes the compare tap handler, and
            // filters again without compare filtering. It then brings back the utility bar and
            // company filter and sets the message back to its starting failure text.
            CompareCount = 0;
            SearchResultsList.ItemTapped -= CompareCell_ItemTapped;
            await _viewModel.ApplyFilters(shouldToggleCompareFilter: false);
            compareModeActionButton.IsEnabled = false;
            compareModeValidationLayout.IsVisible = false;
            compareModeButtonLayout.IsVisible = false;
            filterCompanyView.IsVisible = true;
            UtilityContainer.IsVisible = true;
            compareModeValidation.SetFailure(CompareMessage);
            return;
        }

        void compareActionButton_Clicked(object sender, EventArgs e)
        {
            // At least two chosen companies are required; a click with fewer does nothing.
            if (CompareCount < 2)
            {
                return;
            }

            // The chosen companies are the items whose check image equals the checked image. Only
            // the token and average rating are passed on to ComparePage.
            if (!(SearchResultsList.ItemsSource is ObservableCollection<SearchResultModelV2> results)) return;
            List<FenriRoVendor> compareResults = results
                .Where(x => x.CheckImage == SearchResultModelV2.CheckedImage)
                .Select((x) => new FenriRoVendor
                {
                    Token = x.Token,
                    RatingAverage = x.RatingAverage,
                })
                .ToList();
            Navigation.PushModalAsync(new ComparePage(compareResults));

        }

        async void compareButton_Clicked(object sender, EventArgs e)
        {
            // Enters compare mode: resets the count, filters with compare filtering on, and hides
            // the utility bar, company filter and filter panel. It shows the cancel/compare bar
            // with its message and adds the compare tap handler, which cancelCompareButton_Clicked
            // removes again.
            CompareCount = 0;
            await _viewModel.ApplyFilters(shouldToggleCompareFilter: true);
            compareModeValidationLayout.IsVisible = true;
            compareModeButtonLayout.IsVisible = true;
            filterCompanyView.IsVisible = false;
            UtilityContainer.IsVisible = false;
            _viewModel.IsFilterVisible = false;
            SearchResultsList.ItemTapped += CompareCell_ItemTapped;
        }

        /// <summary>
        /// Clears the selection so that the same row can be tapped again.
        /// </summary>
        void SearchResultsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        void CompareCell_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Above three, the tap is ignored completely and the selection is not cleared either.
            if (CompareCount > 3)
                return;

            // Two or three chosen turns the message to success and enables the action button; for
            // example, with CompareCount 1 the message reads "Chosen (1)" as a failure.
            if (CompareCount >= 2)
            {
                compareModeValidation.SetSuccess("Chosen (" + CompareCount + ")");
                compareModeActionButton.IsEnabled = true;
            }
            else
            {
                compareModeValidation.SetFailure("Chosen (" + CompareCount + ")");
            }
            ((ListView)sender).SelectedItem = null;
        }

        async void opToggle_Toggled(object sender, ToggledEventArgs e)
        {
            // App.IncludeOP is set before the server call, which passes it together with the
            // search ID. The list is filtered again only after that call returns.
            App.IncludeOP = e.Value;
            _viewModel.IncludeOwnersCoverage = e.Value;
            await SearchControl.ToggleOP(App.IncludeOP, App.searchModel.SearchID);
            await _viewModel.ApplyFilters(shouldToggleCompareFilter: false);
        }

        FilterCompanyView GetFilterCompanyView()
        {
            // The inverse converter hides the result list and the utility bar while the company
            // filter list is open.
            SearchResultsList.SetBinding(IsVisibleProperty, $"{nameof(_viewModel.IsCompanyFilterListVisible)}", BindingMode.OneWay, converter: new InverseBoolConverter());
            UtilityContainer.SetBinding(IsVisibleProperty, $"{nameof(_viewModel.IsCompanyFilterListVisible)}", BindingMode.OneWay, converter: new InverseBoolConverter());

            View opToggleView = null;
            if (ShouldShowOpToggle())
            {
                opToggleView = GetOpToggleView();
            }

            var filterCompanyView = new FilterCompanyView(_viewModel, opToggleView);
            filterCompanyView.CompanyFilterEntryFocused += (s, e) =>
            {
                // Focusing the entry only opens the list; losing focus never closes it, which is
                // left to ExecuteNavigateBack.
                if (e.Value) _viewModel.IsCompanyFilterListVisible = e.Value;
            };

            int throttleTimeMs = 500;

            // Typed text is debounced. Only the last value after 500 ms without a change passes,
            // so typing "ab" and pausing runs the command once with "ab". A null value becomes an
            // empty string, and results return to the synchronization context that was current
            // when this method ran.
            Observable.FromEventPattern<TextChangedEventArgs>(filterCompanyView, "CompanyFilterTextChanged")
                    .Select(t => t.EventArgs.NewTextValue ?? String.Empty)
                    .Throttle(TimeSpan.FromMilliseconds(throttleTimeMs))
                    .ObserveOn(SynchronizationContext.Current)
                    .Where(newText => _viewModel.CompanyTextChangedCommand.CanExecute(null))
                    .Subscribe(newText =>
                    {
                        _viewModel.CompanyTextChangedCommand.Execute(newText);
                    });
            return filterCompanyView;
        }
        View GetOpToggleView()
        {
            var opToggleStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
            };
            // Reuses the page's own switch and label, so the Toggled handler that RegisterEvents
            // attaches later still applies to this view.
            opToggleSwitch.WidthRequest = 50;
            opToggleLabel.WidthRequest = 100;
            opToggleStack.Children.Add(opToggleLabel);
            opToggleStack.Children.Add(opToggleSwitch);

            return opToggleStack;
        }
        bool ShouldShowOpToggle()
        {
            // The toggle view is built only when SearchNeeds is 4 or less; otherwise
            // FilterCompanyView receives null for it.
            return App.searchModel.SearchNeeds <= 4;
        }

    }
}
