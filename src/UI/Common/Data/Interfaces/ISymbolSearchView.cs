/*
 * Describes a view that is given a search controller and receives symbol search results.
 */
using UI.Common.Contollers.Interfaces;

namespace UI.Common.Data.Interfaces
{
    public interface ISymbolSearchView
    {
        void SetController(ISymbolSearchController commonUIController);
        void SetSymbolSearchResult(SearchResult symbolSearchResult);
    }
}
