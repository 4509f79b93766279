/*
 * Translates an aggregation into the chart library's aggregation constant, picks the set of stored
 * fields and the default field for each aggregation type, and maps unadjusted fields and
 * end-of-day bid/ask fields onto the base fields they are kept under. All state is static,
 * readonly and only read, so the methods are independent and can be called in any order.
 */
using System.Collections.Generic;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace EvbeRix
{
    public class ELJTimeSeriesUtils
    {
        /// <summary>
        /// Used for daily, weekly and monthly data, and also as the fallback for every aggregation
        /// type that GetFieldsFor does not test for. Unlike the intraday set, it includes
        /// Settlement and OpenInterest.
        /// </summary>
        private static readonly TimeSeriesField[] DAILY_WEEKLY_MONTHLY_FIELD_STORAGE = new TimeSeriesField[]{ StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close,
            StandardFields.Last, StandardFields.Settlement, StandardFields.MidPoint, StandardFields.Volume, StandardFields.OpenInterest};

        private static readonly TimeSeriesField[] INTRADAY_FIELD_STORAGE= new TimeSeriesField[]{ StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close,
            StandardFields.Last, StandardFields.MidPoint, StandardFields.Volume};

        private static readonly TimeSeriesField[] TICK_FIELD_STORAGE = new TimeSeriesField[]{ StandardFields.Last, StandardFields.Close,StandardFields.Volume, StandardFields.Bid, StandardFields.Ask};

        private static readonly TimeSeriesField[] BATE_FIELD_STORAGE = new TimeSeriesField[]{ StandardFields.BidAskSettleOrTrade, StandardFields.Price,StandardFields.Size, StandardFields.BidAskSettleOrTradeFlags};

        /// <summary>
        /// Maps each unadjusted field to its adjusted counterpart. Its keys are also what
        /// IsUnadjustedField tests against.
        /// </summary>
        private static readonly Dictionary<TimeSeriesField, TimeSeriesField> ourUnadjustedMapping =
            new Dictionary<TimeSeriesField, TimeSeriesField>() { {StandardFields.UnadjustedOpen, StandardFields.Open},
                {StandardFields.UnadjustedHigh, StandardFields.High}, {StandardFields.UnadjustedLow, StandardFields.Low}, {StandardFields.UnadjustedClose, StandardFields.Close},
                {StandardFields.UnadjustedLast, StandardFields.Last}, {StandardFields.UnadjustedVolume, StandardFields.Volume} };


        /// <summary>
        /// End-of-day Bid is stored under Settlement and Ask under OpenInterest, so both fall
        /// within the daily storage set.
        /// </summary>
        private static readonly Dictionary<TimeSeriesField, TimeSeriesField> ourEODBidAskMapping =
            new Dictionary<TimeSeriesField, TimeSeriesField>() { {StandardFields.Bid, StandardFields.Settlement},
                {StandardFields.Ask, StandardFields.OpenInterest} };

        /// <summary>
        /// Each plain type maps one to one. TickBar is further split by TickBarType, so TickBar
        /// with Seconds gives SECONDSPERBAR. Any type or bar kind not listed gives NONE.
        /// </summary>
        public static com.dallezo.jmaf.charts.Aggregation EJAggFromAgg(Aggregation a)
        {
            switch(a.AggregationType)
            {
                case AggregationType.Intraday:
                    return com.dallezo.jmaf.charts.Aggregation.INTRADAY;
                case AggregationType.Daily:
                    return com.dallezo.jmaf.charts.Aggregation.DAILY;
                case AggregationType.Weekly:
                    return com.dallezo.jmaf.charts.Aggregation.WEEKLY;
                case AggregationType.Monthly:
                    return com.dallezo.jmaf.charts.Aggregation.MONTHLY;
                case AggregationType.Tick:
                    return com.dallezo.jmaf.charts.Aggregation.TICK;
                case AggregationType.TickBar:
                    switch(a.TickBarType)
                    {
                        case TickBarType.Seconds:
                            return com.dallezo.jmaf.charts.Aggregation.SECONDSPERBAR;
                        case TickBarType.Ticks:
                            return com.dallezo.jmaf.charts.Aggregation.TICKSPERBAR;
                        case TickBarType.Volume:
                            return com.dallezo.jmaf.charts.Aggregation.VOLUMESPERBAR;
                        case TickBarType.PriceChange:
                            return com.dallezo.jmaf.charts.Aggregation.PRICESPERBAR;
                    }
                    return com.dallezo.jmaf.charts.Aggregation.NONE;
            }
            // Reached by types with no case above, such as BidsAsksAndTrades.
            return com.dallezo.jmaf.charts.Aggregation.NONE;
        }


        /// <summary>
        /// The checks run in order and anything unmatched falls through to the daily set, so
        /// TickBar and Weekly both get DAILY_WEEKLY_MONTHLY_FIELD_STORAGE. The static array itself
        /// is returned each time, so a caller writing into it changes it for every later call.
        /// </summary>
        public static TimeSeriesField[] GetFieldsFor(Aggregation ag)
        {
            if(ag.AggregationType == AggregationType.Tick)
            {
                return TICK_FIELD_STORAGE;
            }
            if(ag.AggregationType == AggregationType.BidsAsksAndTrades)
            {
                return BATE_FIELD_STORAGE;
            }
            if(ag.AggregationType==AggregationType.Intraday)            
                return INTRADAY_FIELD_STORAGE;
            return DAILY_WEEKLY_MONTHLY_FIELD_STORAGE;
        }

        public static bool IsUnadjustedField(TimeSeriesField field)
        {
            return ourUnadjustedMapping.ContainsKey(field);
        }

        /// <summary>
        /// Non-unadjusted fields pass through unchanged. For example, UnadjustedHigh gives High and
        /// Close gives Close.
        /// </summary>
        public static TimeSeriesField GetBaseFieldForUnadjusted(TimeSeriesField unadjusted)
        {
            if(ourUnadjustedMapping.ContainsKey(unadjusted))
            {
                return ourUnadjustedMapping[unadjusted];
            }
            return unadjusted;
        }

        /// <summary>
        /// Bid gives Settlement and Ask gives OpenInterest. Any other field is returned as given.
        /// </summary>
        public static TimeSeriesField GetBaseFieldForEODBidAsk(TimeSeriesField eodba)
        {
            if (ourEODBidAskMapping.ContainsKey(eodba))
            {
                return ourEODBidAskMapping[eodba];
            }
            return eodba;
        }

        /// <summary>
        /// Bid/ask/trade data has no single default and gets StandardFields.None. Every other
        /// non-tick type, including TickBar, gets Last.
        /// </summary>
        public static TimeSeriesField GetDefaultFieldFor(Aggregation ag)
        {
            if(ag.AggregationType == AggregationType.Tick)
            {
                return StandardFields.Price;
            }
            if(ag.AggregationType == AggregationType.BidsAsksAndTrades)
            {
                return StandardFields.None;
            }
            return StandardFields.Last;
        }
    }
}
