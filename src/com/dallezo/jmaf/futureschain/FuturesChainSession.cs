/*
 * Session facet that returns a FuturesChain for a root string.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.futureschain {

    public interface FuturesChainSession : SessionFacet {
        FuturesChain GetFuturesChainFor(string root);
        bool SupportsQY();
    }
}
