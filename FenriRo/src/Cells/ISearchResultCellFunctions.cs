/*
 * Callbacks a search result cell raises for its actions. Most are keyed by the result's Guid
 * token, while SelectAgent takes the whole result model.
 */
using System;
using System.Threading.Tasks;
using FenriRo.Models;

namespace FenriRo.Cells
{
    public interface ISearchResultCellFunctions
    {
        Task GetMoreDetails(Guid token);

        Task PlaceOrder(Guid token);

        Task RateAndReview(Guid token, string companyName);

        Task SelectAgent(SearchResultModelV2 selectedAgent);
    }
}
