/*
 * Pairs each predefined tick filter with a display text and a short numeric name, giving a fixed
 * set of choices. The No Filter choice carries a null filter.
 */
namespace com.dallezo.jmaf.timesales
{
	
	/// <summary> Contains information about derived filter for Time&sales.</summary>
	
	public class TimeSalesFilterInfos
    {
        /// <summary> Inner class for all time&sales filter.</summary>
        public class TimeSalesFilterInfo
        {
            public readonly ITimeSalesFilter filter;
            public readonly string name;
            public readonly string descKey;
				
            /// <summary>
            /// Note the argument order: display text first, then name, then filter.
            /// </summary>
            public TimeSalesFilterInfo(string descKey, string name, ITimeSalesFilter filter)
            {
                this.name = name;
                this.descKey = descKey;
                this.filter = filter;
            }
				
            public ITimeSalesFilter GetFilter()
            {
                return filter;
            }
				
            public string GetName()
            {
                return name;
            }

            /// <summary>
            /// Returns the display text, so a list of these shows No Filter, Trades and so on.
            /// </summary>
            public override string ToString()
            {
                return descKey;
            }
        }
		
        /// <summary> All the filter types are defined here.</summary>
        public static TimeSalesFilterInfo ALL_FILTER_INFO = new TimeSalesFilterInfo("No Filter", "0", null);
        /// <summary>
        /// Names run from 0 to 5 in this order, and each info holds a single shared filter
        /// instance.
        /// </summary>
        public static TimeSalesFilterInfo TRADES_FILTER_INFO = new TimeSalesFilterInfo("Trades","1", new TimeSalesTradeFilter() );
        public static TimeSalesFilterInfo BIDASK_FILTER_INFO = new TimeSalesFilterInfo("Bids and Asks", "2", new TimeSalesQuoteFilter());
        public static TimeSalesFilterInfo BID_FILTER_INFO = new TimeSalesFilterInfo("Bids", "3", new TimeSalesBidFilter() );
        public static TimeSalesFilterInfo ASK_FILTER_INFO = new TimeSalesFilterInfo("Asks", "4", new TimeSalesAskFilter() );
        public static TimeSalesFilterInfo BLOCKTRADES_FILTER_INFO = new TimeSalesFilterInfo("Block Trades", "5", new TimeSalesBlockTradesFilter() );
		
    }
}
