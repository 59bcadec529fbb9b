using System;
using System.IO;
using System.Threading.Tasks;
using FenriRo.Models;
using FenriRo.PCL;

namespace FenriRo
{
    public static class SearchControl
    {
        public static async Task<JsonPayload<SearchModel>> PopulateSearchModelByZip(string zip)
        {
            return await WebControl.GetAsyncPayload<SearchModel>(string.Format(WebConstants.LookupCityStateByZipV1, zip), null, null);
        }

        public static async Task<JsonPayload<ErnstViewModel>> GetErnstQuestions(ErnstRequestViewModel model)
        {
            return await WebControl.PostAsync<ErnstViewModel>(WebConstants.GetErnstQuestionsV1, model, true, null);
        }

        public static async Task<JsonPayload<SearchResultBase>> GetSearchResults(SearchModel model)
        {
            return await WebControl.PostAsync<SearchResultBase>(WebConstants.GetSearchResultsV1, model, true, null);
        }

        /// <summary>
        /// The refinance search; it carries the Florida and Texas discount fields of the model.
        /// </summary>
        public static async Task<JsonPayload<SearchResultBase>> GetSearchResultsV3(SearchModel model)
        {
            return await WebControl.PostAsync<SearchResultBase>(WebConstants.GetSearchResultsV3, model, true, null);
        }

        /// <summary>
        /// Asks the server which vendors of an earlier search match the filter; the search is named
        /// by the filter's SearchID.
        /// </summary>
        public static async Task<JsonPayload<SearchResultBase>> FilterAndSortSearchResults(SearchFilterModel filter)
        {
            return await WebControl.PostAsync<SearchResultBase>(WebConstants.FilterAndSortSearchResultsV1, filter, true, null);
        }

        /// <summary>
        /// A null state id is formatted as an empty value.
        /// </summary>
        public static async Task<JsonPayload<StatesClosingDateModel>> GetStatesWithClosingDate(int? stateId)
        {
            return await WebControl.GetAsyncPayload<StatesClosingDateModel>(string.Format(WebConstants.GetStatesClosingDate, stateId), null, null);
        }

        public static async Task<JsonPayload<AverageFeesModel>> GetAverageFees(Guid searchId)
        {
            return await WebControl.GetAsyncPayload<AverageFeesModel>(string.Format(WebConstants.GetAverageFeesV1, searchId), null, null);
        }

        /// <summary>
        /// Tells the server whether the search's estimates include the owner's coverage.
        /// </summary>
        public static async Task<JsonPayload<bool>> ToggleOP(bool includeOP, Guid searchId)
        {
            return await WebControl.GetAsyncPayload<bool>(string.Format(WebConstants.ToggleOP, includeOP, searchId), null, null);
        }

        /// <summary>
        /// Downloads the image whole, so the returned stream can be read after the connection is
        /// gone.
        /// </summary>
        public static async Task<Stream> GetImageAsync(Uri uri)
        {
            byte[] image = await WebControl.DownloadFile(uri.AbsoluteUri);
            return new MemoryStream(image);
        }

        public static async Task<JsonPayload<byte[]>> GetLoanEstimate(string token)
        {
            return await WebControl.GetAsyncPayload<byte[]>(string.Format(WebConstants.LoanEstimate, token), null, null);
        }

        public static async Task<JsonPayload<byte[]>> GetClosingDisclosure(string token)
        {
            return await WebControl.GetAsyncPayload<byte[]>(string.Format(WebConstants.ClosingDisclosure, token), null, null);
        }

        /// <summary>
        /// Like every other /restapi/titlevendors call, this one goes to RealAPI.
        /// </summary>
        public static async Task<JsonPayload<byte[]>> DownloadDocuments(string token, string documentType)
        {
            return await WebControl.GetAsyncPayload<byte[]>(string.Format(WebConstants.DownloadDocuments, token, documentType), WebConstants.RealAPI, null);
        }
    }
}
