/*
 * Session facet that exposes a single SymbolFundamentalsProvider.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.symbolfundamentals {

    public interface SymbolFundamentalsSession : SessionFacet {
        SymbolFundamentalsProvider SymbolFundamentalsProvider { get; }
    }
}
