/*
 * Looks up a symbol's int category and can request a missing one, naming the listener to notify.
 */
namespace com.dallezo.jmaf.symbolcategory {

    public interface SymbolCategoryProvider {
        int GetCategoryFor(string symbol, SymbolCategoryListener symbolCategoryListener, bool requestIfMissing);
        bool IsCategoryAvailable(string symbol);
    }
}
