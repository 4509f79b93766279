/*
 * Symbol search contract: start a search, clear the current one, and get the hit-count step.
 */
using UI.Common.Data;

namespace UI.Common.Contollers.Interfaces
{
    public interface ISymbolSearchController
    {
        void GetSymbolSearch(SearchDataRequest filterRequest);
        void Clear();
        int GetHitCountIncrement();
    }
}
