/*
 * Session facet that exposes a single SymbolCategoryProvider.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.symbolcategory {

    public interface SymbolCategorySession : SessionFacet {
        SymbolCategoryProvider SymbolCategoryProvider { get; }
    }
}
