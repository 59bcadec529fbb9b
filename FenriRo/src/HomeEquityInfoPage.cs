/*
 * Collects a zip code, sale price, home-equity loan amount, property type, occupancy and mortgage
 * type, then finds a title vendor and shows its fees. Calculate validates the inputs and starts a
 * background task that resolves the zip into the shared App.searchModel and fills it from the
 * page. LoadErnstQuestions then either opens a modal question page or searches vendors directly.
 * Both that search and ErnstFinished retry once as ConvARM when no vendors come back.
 * LoadSearchResults picks a vendor, loads its fee details, pushes the results page, and then saves
 * the estimate and reloads the details.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenriRo.Enums;
using FenriRo.Models;
using FenriRo.PCL;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace FenriRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeEquityInfoPage : ContentPage, ISearchPageFunctions
	{
		/// <summary>
		/// Binding context for the form; Calculate and LoadSearchResults read and write it, and the
		/// same instance is handed to the results page.
		/// </summary>
		private readonly PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();
		/// <summary>
		/// Loading overlay, started at the beginning of a calculation or ErnstFinished and stopped
		/// on every exit path shown here, including the exception path.
		/// </summary>
		private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
		/// <summary>
		/// Blocks a second Calculate run while one is in progress; it is cleared on validation or
		/// zip failure, on no results, on a fee-detail error, and after LoadErnstQuestions returns.
		/// </summary>
		private bool _isTapped;

		public HomeEquityInfoPage()
		{
			InitializeComponent();
			BindingContext = _propertyInfoPageModel;
			// Registers this page as the shared ISearchPageFunctions instance, so code that goes
			// through SearchPageHelper calls back into this page.
			SearchPageHelper.Helper = this;
			// Preselecting index 0 gives both pickers a SelectedItem before the casts to
			// PickerModel in Calculate.
			PropertyTypePicker.SelectedIndex = 0;
			OwnerOccupiedPicker.SelectedIndex = 0;
		}

		/// <summary>
		/// The four mortgage buttons act as one radio group: the tapped one gets DefaultButton, the
		/// other three get DisabledDefaultButton, and the model's MortgageType is set to match.
		/// </summary>
		private void ARM_Clicked(object sender, EventArgs e)
		{
			ArmButton.Style = (Style)Application.Current.Resources["DefaultButton"];
			FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			_propertyInfoPageModel.MortgageType = MortgageType.ConvARM;
		}

		private void FHA_Clicked(object sender, EventArgs e)
		{
			FhaButton.Style = (Style)Application.Current.Resources["DefaultButton"];
			ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			_propertyInfoPageModel.MortgageType = MortgageType.FHA;
		}

		private void VA_Clicked(object sender, EventArgs e)
		{
			VaButton.Style = (Style)Application.Current.Resources["DefaultButton"];
			ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			_propertyInfoPageModel.MortgageType = MortgageType.VA;
		}

		private void USDA_Clicked(object sender, EventArgs e)
		{
			USDAButton.Style = (Style)Application.Current.Resources["DefaultButton"];
			ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
			_propertyInfoPageModel.MortgageType = MortgageType.USDA;
		}

		private void Calculate_Clicked(object sender, EventArgs e)
		{
			if (_isTapped) return;
			_isTapped = true;

			if (!IsValidInput())
			{
				_isTapped = false;
				return;
			}

			// The network calls run off the UI thread, so any change to page controls is
			// marshalled back through Device.BeginInvokeOnMainThread.
			Task.Run(async () =>
			{
				await _baseLoadingPage.StartLoadingPage();
				await Task.Delay(100);

				var searchModel = new SearchModel();
				var searchModelPayload = await SearchControl.PopulateSearchModelByZip(_propertyInfoPageModel.ZipCode);
				// An errored or null payload shows the zip error label, stops the overlay and ends
				// the run without searching.
				if (!searchModelPayload.Errored && searchModelPayload.Payload != null)
				{
					searchModel = searchModelPayload.Payload;
				}
				else
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						ZipCodeValidLabel.IsVisible = true;
						await _baseLoadingPage.StopLoadingPage();
					});
					_isTapped = false;
					return;
				}

				// The zip-derived model becomes the shared App.searchModel; page inputs then
				// overwrite its amounts and types, and OriginalAmount and UnpaidBalance are reset
				// to zero.
				App.searchModel = searchModel;
				App.searchModel.SalesAmount = _propertyInfoPageModel.SalePriceAmount;
				App.searchModel.LoanAmount = _propertyInfoPageModel.HomeEquityLoanAmount;
				App.searchModel.SearchNeeds = 6;
				App.searchModel.OwnersTitleInsurance = true;
				App.searchModel.ResidenceType = ((PickerModel)PropertyTypePicker.SelectedItem).Value;
				App.searchModel.OwnerOccupiedType = ((PickerModel)OwnerOccupiedPicker.SelectedItem).Value;
				App.searchModel.OriginalAmount = default(decimal);
				App.searchModel.UnpaidBalance = default(decimal);

				// IsDeedRequired mirrors the deed switch through IsConsiderationAmountVisible.
				App.searchModel.IsDeedRequired = _propertyInfoPageModel.IsConsiderationAmountVisible;
				App.searchModel.ConsiderationAmount = _propertyInfoPageModel.ConsiderationAmount;
				App.searchModel.ClosingDate = _propertyInfoPageModel.ClosingDate;
				App.searchModel.ConsumerStreetAddress = _propertyInfoPageModel.PropertyAddress;
				App.searchModel.LoanType = (int)_propertyInfoPageModel.MortgageType;

				// The guard is cleared only after the whole chain, including any navigation, has
				// finished or failed.
				await LoadErnstQuestions();
				_isTapped = false;
			});
		}

		/// <summary>
		/// Shows one label per failing field and checks every field instead of stopping at the
		/// first failure, so all errors show at once.
		/// </summary>
		private bool IsValidInput()
		{
			bool isValid = true;
			// Each label is hidden before its check, so errors left from an earlier tap disappear
			// once that field is fixed.
			ZipCodeValidLabel.IsVisible = false;
			if (string.IsNullOrEmpty(_propertyInfoPageModel.ZipCode))
			{
				ZipCodeValidLabel.IsVisible = true;
				isValid = false;
			}

			SalesAmountValidLabel.IsVisible = false;
			// Zero and negative amounts both fail.
			if (_propertyInfoPageModel.SalePriceAmount <= decimal.Zero)
			{
				SalesAmountValidLabel.IsVisible = true;
				isValid = false;
			}

			LoanAmountValidLabel.IsVisible = false;
			if (_propertyInfoPageModel.HomeEquityLoanAmount <= decimal.Zero)
			{
				LoanAmountValidLabel.IsVisible = true;
				isValid = false;
			}

			return isValid;
		}

		private async Task LoadErnstQuestions()
		{
			try
			{
				string zip = App.searchModel.ZipCode;
				string stateAbbrev = App.searchModel.StateAbbrev;
				int residenceType = App.searchModel.ResidenceType;
				int ownerOccupiedType = App.searchModel.OwnerOccupiedType;
				int searchNeeds = App.searchModel.SearchNeeds;
				// A zero consideration amount falls back to the sale price. For example,
				// consideration 0 with sale 250000 sends 250000, while consideration 180000 sends
				// 180000.
				decimal? considerationAmount = App.searchModel.ConsiderationAmount == decimal.Zero ? App.searchModel.SalesAmount : App.searchModel.ConsiderationAmount;

				
				var ernstModelPayload = await SearchControl.GetErnstQuestions(new ErnstRequestViewModel
				{
					ZipCode = zip,
					StateAbbrev = stateAbbrev,
					ResidenceType = residenceType,
					OwnerOccupiedType = ownerOccupiedType,
					SearchNeeds = searchNeeds,
					SalesAmount = considerationAmount.Value,
					IsDeedRequired = App.searchModel.IsDeedRequired,
					ConsiderationAmount = App.searchModel.ConsiderationAmount,
					LoanAmount = Convert.ToDecimal(App.searchModel.LoanAmount)
				});

				// A missing payload is replaced by an empty model, so the checks below still run.
				var ernstModel = ernstModelPayload.Payload ?? new ErnstViewModel();


				var stateClosingDatePayload = await SearchControl.GetStatesWithClosingDate(App.searchModel.StateID);
				var stateClosingDateModel = stateClosingDatePayload.Payload ?? new StatesClosingDateModel();

				//Push to Ernst Page
				if (stateClosingDateModel.ShouldDisplay
					|| ernstModel.ErnstQuestions.Count > 0
					|| ernstModel.ErnstAdditionalLocations.Count > 1)
				{
					// The modal question page opens when the state needs a closing date, there is
					// at least one question, or there is more than one additional location.
					// Exactly one location with no questions goes straight to the vendor search,
					// and on the modal path no search is run here.
					Device.BeginInvokeOnMainThread(() =>
					{

						Navigation.PushModalAsync(new ErnstQuestionsPage2(ernstModel, false, stateClosingDateModel.ShouldDisplay));
					});

					await _baseLoadingPage.StopLoadingPage();
					return;
				}

				//Call search results page
				if (App.User != null)
				{
					// The tenant is copied only when a user is signed in.
					App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
				}

				// The Ernst recommendation and location from the question response are carried
				// into the vendor search.
				App.searchModel.ErnstPageRec = ernstModel.ErnstPageRec;
				App.searchModel.ErnstLocation = ernstModel.ErnstLocation;

				var searchResultsPayload = await SearchControl.GetSearchResults(App.searchModel);
				SearchResultBase agentList = new SearchResultBase();
				// An errored search keeps an empty SearchResultBase, which the vendor check below
				// treats as no results.
				if (!searchResultsPayload.Errored)
				{
					agentList = searchResultsPayload.Payload;
				}

				// With no vendors for a non-Conventional loan type, the search is retried once as
				// Conventional. If the loan type is already Conventional, or the retry finds none
				// too, the no-results message is shown instead.
				if (agentList.Vendors == null || agentList.Vendors.Count == 0) // not found
				{
					if (App.searchModel.LoanType != (int)MortgageType.ConvARM)
					{
						// trying search again with Conv loan type
						App.searchModel.LoanType = (int)MortgageType.ConvARM;
						searchResultsPayload = await SearchControl.GetSearchResults(App.searchModel);
						agentList = new SearchResultBase();
						if (!searchResultsPayload.Errored)
						{
							agentList = searchResultsPayload.Payload;
						}
					}
					if (agentList.Vendors == null || agentList.Vendors.Count == 0)
					{
						await _baseLoadingPage.StopLoadingPage();
						ShowNoResultsLabel();
						_isTapped = false;
						return;
					}
				}

				await LoadSearchResults(agentList);
			}
			catch (Exception)
			{
				// Any exception only stops the overlay and shows no message; Calculate still
				// clears the guard after this returns.
				await _baseLoadingPage.StopLoadingPage();
			}
		}

		/// <summary>
		/// Restarts the overlay and applies the same single ConvARM retry as LoadErnstQuestions. If
		/// the retry errors, the original empty results are kept and the no-results alert is shown.
		/// </summary>
		public async Task ErnstFinished(SearchResultBase searchResults)
		{
			await _baseLoadingPage.StartLoadingPage();

			if (searchResults.Vendors == null || searchResults.Vendors.Count == 0) // not found
			{
				if (App.searchModel.LoanType != (int)MortgageType.ConvARM)
				{
				// trying search again with Conv loan type
				App.searchModel.LoanType = (int)MortgageType.ConvARM;
				   var searchResultsPayload = await SearchControl.GetSearchResults(App.searchModel);
				   if (!searchResultsPayload.Errored)
				   {
					   searchResults = searchResultsPayload.Payload;
				   }
				}
				if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
				{
					await _baseLoadingPage.StopLoadingPage();
					ShowNoResultsLabel();
					_isTapped = false;
					return;
				}
			}
			await LoadSearchResults(searchResults);
		}

		private async Task LoadSearchResults(SearchResultBase agentList)
		{
			// Multiple locations are flagged only for title agents with more than one vendor.
			_propertyInfoPageModel.HasMultipleLocations = App.IsTitleAgent && agentList.Vendors.Count > 1;
			// A positive MultipleOfferSelectedAgentId selects that company; if it is not among the
			// vendors, the no-results message is shown. Otherwise the first vendor is used.
			_propertyInfoPageModel.SelectedAgent = _propertyInfoPageModel.MultipleOfferSelectedAgentId > 0 ? agentList.Vendors.FirstOrDefault(v => v.CompanyID == _propertyInfoPageModel.MultipleOfferSelectedAgentId) : agentList.Vendors.FirstOrDefault();
			if (_propertyInfoPageModel.SelectedAgent == null)
			{
				await _baseLoadingPage.StopLoadingPage();
				ShowNoResultsLabel();
				_isTapped = false;
				return;
			}

			// The chosen vendor is shared app-wide before its fee details are requested by its
			// token.
			App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;

			JsonPayload<FenriRoVendorFeeDetail> vendorDetailsPayload = (await CompanyControl.GetFeeDetailsV1(_propertyInfoPageModel.SelectedAgent.Token));
			// On a fee-detail error the overlay stops and the run ends without an alert.
			if (vendorDetailsPayload.Errored)
			{
				await _baseLoadingPage.StopLoadingPage();
				_isTapped = false;
				return;
			}
			var vendorDetails = vendorDetailsPayload.Payload;

			vendorDetails.SearchModel = App.searchModel;
			_propertyInfoPageModel.FenriRoVendorFeeDetail = vendorDetails;
			App.vendor = vendorDetails;
			// The question list returned with the vendor details replaces the app-wide copy.
			App.ReturnedErnstQuestions = vendorDetails.ErnstQuestions;

			var feeItems = vendorDetails.Fees.Where(f => f.FeeTypeId == 3).FirstOrDefault().Details; ;
			// no longer saving user input fees
			App.UserInputFees.Clear();
			vendorDetails.SearchModel = App.searchModel;
			_propertyInfoPageModel.FenriRoVendorFeeDetail = vendorDetails;
			App.vendor = vendorDetails;


			// Buyer, seller and borrower totals are computed from App.vendor.
			PCL.Helper.CalcTotals(App.vendor, out decimal buyerTotal, out decimal sellerTotal, out decimal borrowerTotal);
			Device.BeginInvokeOnMainThread(() =>
			{
				// The results page receives the same model instance, so the reloaded details
				// assigned below also reach that page's model.
				Navigation.PushAsync(new HomeEquityResultsPage(agentList, _propertyInfoPageModel));
			});

			// The overlay stops before the save and reload, so those two calls run after the
			// results page is pushed.
			await _baseLoadingPage.StopLoadingPage();

			// The fee estimate is saved under the selected vendor's token.
			bool saved = (await OrderControl.SaveFeeEstimateV2(App.vendor.Vendor.Token, App.vendor)).Errored == false;

			// call api get agents and relevant fees
			JsonPayload<FenriRoVendorFeeDetail> reloadedDetailsPayload = (await CompanyControl.GetFeeDetailsV1(App.vendor.Vendor.Token));
			// The reloaded details replace App.vendor and the model's details only on success;
			// otherwise the earlier details stay.
			if (!reloadedDetailsPayload.Errored)
			{
				var reloadedDetails = reloadedDetailsPayload.Payload;
				reloadedDetails.SearchModel = App.searchModel;
				_propertyInfoPageModel.FenriRoVendorFeeDetail = reloadedDetails;
				App.vendor = reloadedDetails;
			}
		}


		private void ShowNoResultsLabel()
		{
			// Shown as an alert, not a label. Title agents also get the order email from
			// App.Settings appended.
			string noResults = "We do not currently service this geographic area or quote is not available based upon parameters searched.";

			if (App.IsTitleAgent)
			{
				noResults = $"{noResults} Please contact {App.Settings.OrderEmail}";
			}

			Device.BeginInvokeOnMainThread(() => DisplayAlert("Message", noResults, "OK"));
		}

		private void IsDeedRequiredSwitch_Toggled(object sender, ToggledEventArgs e)
		{
			// The switch controls whether the consideration amount field is shown, and Calculate
			// copies that flag into IsDeedRequired.
			_propertyInfoPageModel.IsConsiderationAmountVisible = e.Value;
		}

		/// <summary>
		/// The back press goes to the loading page together with the base result, so that page
		/// decides the outcome while it is shown.
		/// </summary>
		protected override bool OnBackButtonPressed() => _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
	}
}
