/*
 * Depth items on two sides, chosen by a bid flag, readable by count and index or as a whole array.
 * TimeDisplayType is write-only, and the interface adds listeners, status and disposal.
 */
using com.dallezo.jmaf;
using System;

namespace com.dallezo.jmaf.marketdepth {
    public interface MarketDepthProvider : StatusSource, IDisposable {
        int TimeDisplayType { set; }
        int GetCount(bool bidQuotes);
        MarketDepthData GetMarketDepthData(int index, bool bidQuote);
        MarketDepthData[] GetMarketDepthData(bool bidQuotes);
        void AddMarketDepthListener(MarketDepthListener marketDepthListener);
        void RemoveMarketDepthListener(MarketDepthListener marketDepthListener);
    }
}
