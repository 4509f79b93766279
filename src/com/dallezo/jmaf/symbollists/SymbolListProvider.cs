/*
 * Disposable, status-reporting symbol list, plus futures items that can be narrowed to a category
 * subset.
 */
using com.dallezo.jmaf.futureschain;
using System;

namespace com.dallezo.jmaf.symbollists {

    public interface SymbolListProvider : StatusSource, IDisposable {

        String[] Symbols { get; }

        FuturesChainItem[] GetFutures();
        FuturesChainItem[] GetFutures(string categorySubset);
    }
}
