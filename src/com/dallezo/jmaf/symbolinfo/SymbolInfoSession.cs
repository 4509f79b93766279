/*
 * Session facet that returns a SymbolInfoProvider for a symbol string.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.symbolinfo {

    public interface SymbolInfoSession : SessionFacet {
        SymbolInfoProvider GetSymbolInfoFor(string symbol);
    }
}
