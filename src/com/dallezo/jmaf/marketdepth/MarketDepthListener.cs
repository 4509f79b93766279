/*
 * Callbacks for a whole-content change, for per-item add, update, delete and close of
 * MarketDepthData, and for trades. Each trade arrives both as numbers and as ready-made strings.
 */
using System;

namespace com.dallezo.jmaf.marketdepth {

    public interface MarketDepthListener {
        void OnMarketDepthContentChanged();

        void OnMarketDepthItemAdded(MarketDepthData data);
        void OnMarketDepthItemUpdated(MarketDepthData data);
        void OnMarketDepthItemDeleted(MarketDepthData data);
        void OnMarketDepthItemClosed(MarketDepthData data);
        void OnMarketDepthTrade(DateTime time, Double price, Int32 size, String timeStr, String priceStr, String sizeStr);
    }
}
