/*
 * Two sort orders, both by price first, then by size or by time.
 */
namespace com.dallezo.jmaf.marketdepth {
    public enum MarketDepthSortType {
        price_size_time, price_time_size
    }
}
