/*
 * Either opens the agent search results in a second mode or saves a fee estimate for App.vendor
 * and returns to the previous page. A shared tap flag blocks repeat taps while an action is
 * awaited, and a loading overlay covers the save.
 */
using System;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using FenriRo.PCL;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShopPage
    {
        /// <summary>
        /// Optional callback that stays null when none is given, so it is invoked with ?.
        /// </summary>
        private readonly Action _refreshGraph;
        private readonly SearchResultBase _agentList = new SearchResultBase();
        /// <summary>
        /// Shared by both buttons and cleared only after the awaited work finishes.
        /// </summary>
        private bool _isTapped;
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();

        public ShopPage(SearchResultBase agentList, Action refreshGraph = null)
        {
            InitializeComponent();

            if (refreshGraph != null)
            {
                _refreshGraph = refreshGraph;
            }

            _agentList = agentList;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebound on every appearance, so the bound agent is read again after returning from
            // pushed pages.
            BindingContext = App.SelectedAgent;
        }

        private async void ShopClosingAgent_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            await Navigation.PushAsync(new SearchResultsPage(_agentList, true));

            _isTapped = false;
        }

        private async void ShowMeTheMoney_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            await _baseLoadingPage.StartLoadingPage();

            // Recomputes the vendor's totals before they are saved; all three outputs are
            // discarded.
            PCL.Helper.CalcTotals(App.vendor, out _, out _, out _);
            await OrderControl.SaveFeeEstimateV2(App.vendor.Vendor.Token, App.vendor);
            _refreshGraph?.Invoke();

            await _baseLoadingPage.StopLoadingPage();

            await Navigation.PopAsync();

            _isTapped = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The base handler's result is passed to the loading page, which returns the final
            // answer.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}
