using System;
using System.Threading.Tasks;
using FenriRo.Models;

namespace FenriRo.Cells
{
    public interface ISearchResultCellFunctions
    {
        Task GetMoreDetails(Guid Token);

        Task PlaceOrder(Guid Token);

        Task RateAndReview(Guid Token, string companyName);

        Task SelectAgent(SearchResultModelV2 selectedAgent);
    }
}
