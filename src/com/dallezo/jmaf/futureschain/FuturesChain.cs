/*
 * Disposable, status-reporting chain of futures under one root. GetContracts can restrict itself
 * to live contracts, and GetContract looks one up by symbol.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.futureschain {

    public interface FuturesChain : StatusSource, IDisposable {
        string Root { get; }
        List<FuturesChainItem> GetContracts(bool onlyLiveContracts);
        FuturesChainItem GetContract(string symbol);
        void AddFuturesChainListener(FuturesChainListener futuresChainListener);
        void RemoveFuturesChainListener(FuturesChainListener futuresChainListener);
    }
}
