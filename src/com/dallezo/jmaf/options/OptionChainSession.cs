/*
 * Session facet that returns an OptionChain for a symbol and a signed byte type.
 */
using com.dallezo.jmaf.session;
using System;

namespace com.dallezo.jmaf.options {

    public interface OptionChainSession : SessionFacet {
        OptionChain GetOptionChainsFor(RawSymbolName symbol, SByte type);
    }
}
