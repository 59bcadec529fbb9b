/*
 * Callback that receives search results once the Ernst step finishes.
 */
using System.Threading.Tasks;
using FenriRo.Models;

namespace FenriRo.Pages
{
    public interface ISearchPageFunctions
    {
        Task ErnstFinished(SearchResultBase searchResults);
    }
}
