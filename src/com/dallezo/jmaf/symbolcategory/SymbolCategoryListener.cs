/*
 * Callback that reports a symbol together with its int category.
 */
namespace com.dallezo.jmaf.symbolcategory {

    public interface SymbolCategoryListener {
        void OnSymbolCategoryDiscovered(string symbol, int category);
    }
}
