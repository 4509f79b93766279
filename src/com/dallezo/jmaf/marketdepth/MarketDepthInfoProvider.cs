/*
 * Disposable, status-reporting provider of a symbol's depth info and its display types.
 */
using System;

namespace com.dallezo.jmaf.marketdepth {
    public interface MarketDepthInfoProvider : StatusSource, IDisposable {
		String Symbol { get; }
		MarketDepthInfo MarketDepthInfo { get; }
        MarketDepthTypeInfo[] GetDisplayTypes();
    }
}
