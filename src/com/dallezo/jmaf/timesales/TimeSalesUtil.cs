/*
 * Shared helpers for time-and-sales ticks: time zone offsets and parsing of export dates.
 * UpdateTrendInfo marks each tick with its price direction and, for trades, shows where the price
 * falls against the last bid and ask. UpdateTrendInfo reads and updates a running prices object.
 * Ticks therefore have to go through it in arrival order, with one prices instance per stream, for
 * the marks to compare each tick with its real predecessor.
 */
using System;
using System.Globalization;

using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.timesales
{
	
	
	public class TimeSalesUtil
    {
		/// <summary>
		/// Tick type codes compared with TypeId: 0 for bid, 1 for ask, 2 for trade.
		/// </summary>
		private const int TICKTYPE_BID = 0;
		private const int TICKTYPE_ASK = 1;
		private const int TICKTYPE_TRADE = 2;

		/// <summary>Quote types of bid and ask ticks (BarData.TicType).</summary>
		public const sbyte QUOTE_BID = TICKTYPE_BID;
		public const sbyte QUOTE_ASK = TICKTYPE_ASK;

		/// <summary>
		/// Range codes for trades run from -2 (below the bid) to 2 (above the ask). Quotes get -9,
		/// since a range applies only to trades.
		/// </summary>
		private const int RANGE_TYPE_UNKNOWN = -9;
		private const int RANGE_TYPE_UNDER = -2;
		private const int RANGE_TYPE_BID = -1;
		private const int RANGE_TYPE_INSIDE = 0;
		private const int RANGE_TYPE_ASK = 1;
		private const int RANGE_TYPE_OVER = 2;

		/// <summary>Used for exporting dates.</summary>
		private static readonly string dateFormat = "MM/dd/yy";

		/// <summary>Gets the raw utc offset</summary>
		public static long RawUTCOffset => (long) TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMilliseconds;

        /// <summary>
        /// Offset of the current time zone at the given moment, in milliseconds.
        /// </summary>
        public static long GetUTCOffsetFor(DateTime utcDateTime)
        {
            return (long)TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime).TotalMilliseconds;
        }

        public static DateTime GetUtcFromLocalTime(DateTime localTime)
        {
			return localTime.ToUniversalTime();
		}
		
		/// <summary>
		/// Parses MM/dd/yy with the invariant culture. Any parse failure, including a null input,
		/// returns MinValue.
		/// </summary>
		public static DateTime GetDateFromString(string dateString)
		{
		    try
		    {
                return DateTime.ParseExact(dateString, dateFormat, CultureInfo.InvariantCulture);
		    }
		    catch (Exception)
		    {
		        // ignore
		    }
		    return DateTime.MinValue;
		}

	    /// <summary>Get the block size for the exchange.</summary>
		public static double GetMinBlockTradeSize(String exchange)
		{
			// Returns 1 for every exchange; the argument is not read.
			return 1;
		}

        /// <summary>
        /// Sets Trend to -1, 0 or 1 against the previous price of the same tick type, with 0 when
        /// no earlier price is stored (still 0). For example, a previous ask of 10.5 and a new ask
        /// of 10.4 give -1. Ticks with any other TypeId are left unchanged.
        /// </summary>
        public static void UpdateTrendInfo(TimeSalesData timeSalesData, AskBidTradePrices prices)
		{
			switch (timeSalesData.TypeId)
			{
				case TICKTYPE_ASK:
				{
					double price = timeSalesData.Price;
					timeSalesData.Trend = (sbyte) (prices.ask == 0?0:price == prices.ask?0:price < prices.ask?- 1:1);
				    timeSalesData.RangeType = RANGE_TYPE_UNKNOWN;
					prices.ask = price;
				    break;
				}
			    case TICKTYPE_BID:
			    {
			        double price = timeSalesData.Price;
			        timeSalesData.Trend = (sbyte) (prices.bid == 0?0:price == prices.bid?0:price < prices.bid?- 1:1);
			        timeSalesData.RangeType = RANGE_TYPE_UNKNOWN;
			        prices.bid = price;
			        break;
			    }
			    case TICKTYPE_TRADE:
			    {
			        double price = timeSalesData.Price;
			        timeSalesData.Trend = (sbyte) (prices.trade == 0?0:price == prices.trade?0:price < prices.trade?- 1:1);
			        prices.trade = price;
			        // The ask is tested first. With bid 10.4 and ask 10.5, trades at 10.6, 10.5,
			        // 10.45, 10.4 and 10.3 get 2, 1, 0, -1 and -2. A zero bid or ask skips that
			        // test.
			        if (prices.ask != 0 && price >= prices.ask)
			        {
			            if (price > prices.ask)
			                timeSalesData.RangeType = RANGE_TYPE_OVER;
			            else
			                timeSalesData.RangeType = RANGE_TYPE_ASK;
			        }
			        else if (prices.bid != 0 && price <= prices.bid)
			        {
			            if (price == prices.bid)
			                timeSalesData.RangeType = RANGE_TYPE_BID;
			            else
			                timeSalesData.RangeType = RANGE_TYPE_UNDER;
			        }
			        else
			        {
			            timeSalesData.RangeType = RANGE_TYPE_INSIDE;
			        }
			        break;
			    }
			}
		}
		
		/// <summary>Used to keep track of time sales request information.  Exists as a cache key for reusing time sales requests</summary>
		public class DateTimeInfo
		{
		    internal DateTime timeFrom;
		    internal DateTime timeTo;
		    internal bool unlimitedHistory;

		    /// <summary>
		    /// Defaults to today, from midnight to 23:59:59, with unlimited history.
		    /// </summary>
		    public DateTimeInfo()
		    {
		        var date = DateTime.Now.Date;
		        timeFrom = date;
		        timeTo = date + TimeSpan.FromDays(1) - TimeSpan.FromSeconds(1);
		        unlimitedHistory = true;
		    }
		    
			public DateTimeInfo(DateTime timeFrom, DateTime timeTo, bool unlimitedHistory)
			{
				this.timeFrom = timeFrom;
				this.timeTo = timeTo;
				this.unlimitedHistory = unlimitedHistory;
			}

			/// <summary>
			/// All three values take part in the comparison, matching what GetHashCode mixes.
			/// </summary>
			public override bool Equals(Object obj)
			{
				if (!(obj is DateTimeInfo))
					return false;
				DateTimeInfo info = (DateTimeInfo) obj;
				return (timeFrom == info.timeFrom && timeTo == info.timeTo && unlimitedHistory == info.unlimitedHistory);
			}
			
			public override int GetHashCode()
			{
				// Mixes the three hashes with seed 17 and multiplier 23, over the same fields that
				// Equals compares.
				return ((((17 * 23) + this.timeFrom.GetHashCode()) * 23) + this.timeTo.GetHashCode()) * 23 + this.unlimitedHistory.GetHashCode();
			}
			
			virtual public DateTime TimeFrom => timeFrom;

            virtual public DateTime TimeTo => timeTo;

            virtual public bool UnlimitedHistory => unlimitedHistory;
        }
    }
}
