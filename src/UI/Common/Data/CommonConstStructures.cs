/*
 * Provides a static table that turns each of seven time-and-sales tick filter values into a
 * string. Most strings echo the value's name, but ETSTFQuotes maps to "BidsAndAsks". Indexing the
 * dictionary with a filter value that is not among the seven throws KeyNotFoundException, so
 * callers needing a fallback should use TryGetValue.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class CommonConstStructures
    {
        public CommonConstStructures()
        {
        }

        public static readonly Dictionary<ETimeAndSalesTickTypeFilter, String> FilterTypeStrings =
            new Dictionary<ETimeAndSalesTickTypeFilter, String>
            {
                { ETimeAndSalesTickTypeFilter.ETSTFAllData, "All" },
                { ETimeAndSalesTickTypeFilter.ETSTFTrades, "Trades" },
                { ETimeAndSalesTickTypeFilter.ETSTFTradesNoSettles, "TradesNoSettles" },
                { ETimeAndSalesTickTypeFilter.ETSTFBlocks, "Blocks" },
                { ETimeAndSalesTickTypeFilter.ETSTFQuotes, "BidsAndAsks" },
                { ETimeAndSalesTickTypeFilter.ETSTFBids, "Bids" },
                { ETimeAndSalesTickTypeFilter.ETSTFAsks, "Asks" }
            };
    }
}
