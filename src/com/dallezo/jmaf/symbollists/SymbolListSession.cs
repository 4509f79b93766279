/*
 * Session facet that returns a symbol list provider for a symbol and an int list type.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.symbollists {

    public interface SymbolListSession : SessionFacet {
        SymbolListProvider GetSymbolListsProvider(string symbol, int symbolListType);
    }
}
