/*
 * Session facet that opens depth providers per symbol. A provider is selected either by type, view
 * and grouping codes, or by source, type, filter, view and grouping IDs.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.marketdepth {
    /// <summary>
    /// Three code families sit in separate ranges: book types from 0 to 11 plus 20, views at 100
    /// and 101, and groupings from 200 to 202. Each family has its own negative undefined value
    /// (-1, -100 and -200), so a code's range shows which family it belongs to.
    /// </summary>
    public static class MarketDepthSession_Fields {
        public const int MD_UNDEFINED = -1;

        public const int MD_TOTALVIEW = 0;
        public const int MD_LEVEL2 = 1;
        public const int MD_TSXBOOK = 2;
        public const int MD_NYOB = 3;
        public const int MD_ARCA = 4;
        public const int MD_CACOMBINED = 5;
        public const int MD_ATSALPHA = 6;
        public const int MD_ATSCA = 7;
        public const int MD_ATSPURE = 8;
        public const int MD_ATSOMEGA = 9;
        public const int MD_TSXBOOK_OLD = 10;
        public const int MD_PINK_SHEET = 11;
        public const int MD_REGIONALS = 20;

        public const int MD_VIEW_UNDEFINED = -100;
        public const int MD_VIEW_BOARD = 100;
        public const int MD_VIEW_ODD = 101;

        public const int MD_GTYPE_UNDEFINED = -200;
        public const int MD_GTYPE_ORDER = 200;
        public const int MD_GTYPE_PRICE = 201;
        public const int MD_GTYPE_BROKER = 202;
    }

    public interface MarketDepthSession : SessionFacet {
        MarketDepthInfoProvider GetMarketDepthInfoFor(string symbol);
        MarketDepthProvider GetMarketDepthFor(string symbol, int marketDepthType, int marketDepthView, int marketDepthGrouping);
        MarketDepthProvider GetMarketDepthFor(string symbol, int sourceId, int typeId, int filterId, int view, int grouping);
    }
}
