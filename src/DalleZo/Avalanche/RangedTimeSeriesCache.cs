/*
 * Keeps one shared cache of RangedTimeSeriesAdapter objects, so that repeated requests for the
 * same symbol, range and filter settings reuse an existing adapter instead of building a new one.
 * Each GetRangedTimeSeries overload first looks for a reusable adapter, either by an exact string
 * key or by a predicate that checks whether a cached adapter's range covers the requested times.
 * On a hit it requests any extra fields and increments the adapter's reference count. On a miss it
 * builds a new adapter, stores it under a key and subscribes to its Disposed event, so that
 * disposal removes the entry from the cache.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche
{
    /// <summary>
    /// The lookup and storage members used here (ContainsKey, the indexer, Add, Find,
    /// ContainsValue, RemoveValue) come from the Cache base class.
    /// </summary>
    public class RangedTimeSeriesCache : Cache<RangedTimeSeriesAdapter>
	{
        /// <summary>
        /// The instance is created eagerly when the type is first used, and the private constructor
        /// below means it is the only one, reachable through Instance.
        /// </summary>
        static RangedTimeSeriesCache instance = new RangedTimeSeriesCache();
        private RangedTimeSeriesCache() { }

        public static RangedTimeSeriesCache Instance
        {
		    get { return instance; }
	    }
        
        /// <summary>
        /// Builds the key by joining parts that each end in "_": symbol, start ticks, end ticks,
        /// bar count, aggregation, fill, intraday range with "U" or "L", day mask digits, month
        /// mask and time ref type. An undefined time leaves its segment empty. For example,
        /// undefined start, end ticks 5 and bar count 0 give "SYM__5_0_...". When the intraday
        /// range is null it adds nothing, including its own separator.
        /// </summary>
        public static string CreateRangedTimeSeriesKey(string symbol, DateTime startTime, DateTime endTime, int barCount, 
            Aggregation aggregation, EFillOption fill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, 
            MonthMask monthMask, string timeRefType, bool isVirtual)
        {
            string s_ret = symbol + "_" +
                (Value.IsDefined(startTime) ? startTime.Ticks.ToString() : "") + "_" +
                (Value.IsDefined(endTime) ? endTime.Ticks.ToString() : "") + "_" +
                barCount.ToString() + "_" +
                aggregation.ToString() + "_" +
                fill.ToString() + "_" +
                (intradayTimeRange != null ?
                intradayTimeRange.ToString() + (intradayTimeRange.IsUTC ? "U" : "L") + "_" : "") +
                (dayOfWeekMask != null ? dayOfWeekMask.ToString_Digits() : "") + "_" +
                (monthMask != null ? monthMask.ToString() : "") + "_" +
                timeRefType + "_";
            return s_ret;
	    }

        /// <summary>
        /// Uses the same layout as the DateTime overload, but inserts the time strings verbatim.
        /// Keys match those from the other overload only when these strings equal the tick strings
        /// it would produce.
        /// </summary>
        public static string CreateRangedTimeSeriesKey(string symbol, string startTimeString, string endTimeString, int barCount,
            Aggregation aggregation, EFillOption fill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask,
            MonthMask monthMask, string timeRefType, bool isVirtual)
        {
            string s_ret = symbol + "_" +
                startTimeString + "_" +
                endTimeString + "_" +
                barCount.ToString() + "_" +
                aggregation.ToString() + "_" +
                fill.ToString() + "_" +
                (intradayTimeRange != null ?
                intradayTimeRange.ToString() + (intradayTimeRange.IsUTC ? "U" : "L") + "_" : "") +
                (dayOfWeekMask != null ? dayOfWeekMask.ToString_Digits() : "") + "_" +
                (monthMask != null ? monthMask.ToString() : "") + "_" +
                timeRefType + "_";
            return s_ret;
        }
        
        /// <summary>
        /// This overload matches only on the exact key, and has no containment search.
        /// </summary>
        public RangedTimeSeriesAdapter GetRangedTimeSeries(Kit kit, 
            string symbol, 
            DateTime startTime, 
            DateTime endTime, 
            int barCount,
            Aggregation aggregation, 
            EFillOption fill,
            TimeOfDayRange intradayTimeRange,
            DayOfWeekMask dayOfWeekMask,
            MonthMask monthMask,
            string timeRefType,
            bool isVirtual,
            string[] fields,
            bool manualMode)
        {
            RangedTimeSeriesAdapter rts;

            string s_key = CreateRangedTimeSeriesKey(symbol, startTime, endTime, barCount, 
                            aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, 
                            timeRefType, isVirtual);
            

            // On a hit, each requested field is added to the cached adapter so that it also serves
            // this caller's fields. The reference count is raised because the caller now holds
            // another reference.
            if (ContainsKey(s_key))
            {
                rts = this[s_key];
                if (fields != null)
                {
                    foreach (String s_field in fields)
                        rts.RequestField(s_field);
                }

                rts.IncrementRefCount();
            }
            else
            {
                // The kit is passed through an "as" cast, so a kit that is not a TimeSeriesFacet
                // reaches the constructor as null.
                rts = new RangedTimeSeriesAdapter(kit as TimeSeriesFacet, symbol, startTime, endTime, barCount, aggregation, fill,
                    intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual, fields, manualMode);
                Add(s_key, rts);

                // Subscribing here lets result_Disposed drop the entry from the cache once the
                // adapter is disposed.
                rts.Disposed += new RefCountedDisposed(result_Disposed);
            }
            return rts;
        }

        public RangedTimeSeriesAdapter GetRangedTimeSeries(Kit kit,
            String symbol, 
            TimeRangeSpec timeRange,
            Aggregation aggregation, 
            EFillOption fill,
            TimeOfDayRange intradayTimeRange,
            DayOfWeekMask dayOfWeekMask,
            MonthMask monthMask,
            string timeRefType,
            bool isVirtual,
            string[] fields,
            bool manualMode)
        {
            RangedTimeSeriesAdapter rts;

            // The key is built from the spec's calculated start and end and its bar count, so
            // specs that resolve to the same times share one entry.
            string s_key = CreateRangedTimeSeriesKey(symbol, timeRange.CalculatedStartTime, timeRange.CalculatedEndTime, 
                            timeRange.BarCount, aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual);
            
            if (ContainsKey(s_key))
            {
                rts = this[s_key];
                if (fields != null)
                {
                    foreach (String s_field in fields)
                        rts.RequestField(s_field);
                }

                rts.IncrementRefCount();
            }
            else
            {
                // When the exact key is missing, Find returns a cached adapter that contains both
                // calculated endpoints and agrees on symbol, aggregation, fill and time ref type.
                // Intraday ranges are compared by their UTC strings, so two nulls count as equal.
                // A candidate whose day mask is ALL accepts any requested mask. Month masks must
                // both be null or have equal strings.
                rts = Find(delegate(RangedTimeSeriesAdapter rtsCandidate) 
                { 
                    if ((rtsCandidate.SymbolName == symbol) &&
                        (rtsCandidate.ContainsDateTime(timeRange.CalculatedStartTime)) &&
                        (rtsCandidate.ContainsDateTime(timeRange.CalculatedEndTime)) &&
                        (rtsCandidate.Aggregation == aggregation) &&
                        (rtsCandidate.FillOpt == fill) &&
                        (rtsCandidate.IntradayTimeOfDayRange?.ToStringUTC() == intradayTimeRange?.ToStringUTC()) &&
                        ((rtsCandidate.DayOfWeekMask == DayOfWeekMask.ALL) || (rtsCandidate.DayOfWeekMask?.ToString() == dayOfWeekMask?.ToString())) &&
                        (((rtsCandidate.MonthMask == null) && (monthMask == null)) || ((rtsCandidate.MonthMask != null) && (monthMask != null) && (rtsCandidate.MonthMask.ToString() == monthMask.ToString()))) &&
                        (rtsCandidate.TimeRefType == timeRefType))
                        return true;
                    else
                        return false;
                } );

                if (rts != null)
                {
                    if (fields != null)
                    {
                        foreach (String s_field in fields)
                            rts.RequestField(s_field);
                    }

                    rts.IncrementRefCount();
                }
                else
                {
                    // A new adapter is stored under the exact key computed above, not under a
                    // covering range.
                    rts = new RangedTimeSeriesAdapter(kit as TimeSeriesFacet, symbol, timeRange, aggregation, fill,
                        intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual, fields, manualMode);
                    Add(s_key, rts);

                    rts.Disposed += new RefCountedDisposed(result_Disposed);
                }
            }
            return rts;
        }

        public RangedTimeSeriesAdapter GetRangedTimeSeries(Kit kit,
            string symbol,
            DateTime dt,
            Aggregation aggregation,
            EFillOption fill,
            TimeOfDayRange intradayTimeRange,
            DayOfWeekMask dayOfWeekMask,
            MonthMask monthMask,
            string timeRefType,
            bool isVirtual,
            string[] fields,
            bool manualMode)
        {
            // The single-moment overload never builds a key to look up; it relies only on this
            // containment search for an adapter that holds dt.
            RangedTimeSeriesAdapter rts = Find(delegate(RangedTimeSeriesAdapter rtsCandidate) 
            {
                if ((rtsCandidate.SymbolName == symbol) &&
                    (rtsCandidate.Aggregation == aggregation) &&
                    (rtsCandidate.FillOpt == fill) &&
                    (rtsCandidate.ContainsDateTime(dt)) &&
                    (rtsCandidate.IntradayTimeOfDayRange?.ToStringUTC() == intradayTimeRange?.ToStringUTC()) &&
                    ((rtsCandidate.DayOfWeekMask == DayOfWeekMask.ALL) || (rtsCandidate.DayOfWeekMask?.ToString() == dayOfWeekMask?.ToString())) &&
                    (((rtsCandidate.MonthMask == null) && (monthMask == null)) || ((rtsCandidate.MonthMask != null) && (monthMask != null) && (rtsCandidate.MonthMask.ToString() == monthMask.ToString()))) &&
                    (rtsCandidate.TimeRefType == timeRefType))
                    return true;
                else
                    return false;
            } );

            if (rts == null)
            {
                DateTime dtStart, dtEnd;

                // Chooses a window for a moment already past, or for one inside the bar that
                // contains the current UTC time. The else branch handles moments further in the
                // future.
                if ((dt < DateTime.UtcNow) || aggregation.IsInsideBar(dt, DateTime.UtcNow))
                {
                    if (aggregation.IsIntraday)
                    {
                        // Bars of 30 minutes or longer take a whole week, from
                        // PreviousDoW(Saturday) to the last minute of the day returned by
                        // NextDoW(Friday).
                        if( aggregation.IntradayMinutes >= 30 )
                        {
                            // for intraday begin/end times far away from now, we need a whole week to catch all opening gap bars between
                            // Sunday 6:00 PM UTC (currently open, e.g. for Crude Oil) and Friday 
                            dtStart = dt.Date.PreviousDoW(DayOfWeek.Saturday);
                            dtEnd = dt.Date.NextDoW(DayOfWeek.Friday).AddDays(1).AddMinutes(-1);
                        }
                        else
                        {
                            // Shorter bars take only dt's day and end at the start of its last
                            // bar. For 5-minute bars that is 23:55.
                            dtStart = dt.Date;
                            dtEnd = dt.Date.AddDays(1).AddMinutes(-aggregation.IntradayMinutes);
                        }

                        // after all we only should need the data until
                        // the day of "dt" expires
                        if ((dtEnd > DateTime.UtcNow) && (!aggregation.IsInsideBar(dtEnd, DateTime.UtcNow)))
                            dtEnd = DateTime.MaxValue;
                    }
                    else if (aggregation.IsTickBar)
                    { 
                        // Tick bars fetch one minute on each side of dt.
                        dtStart = dt - new TimeSpan(0, 1, 0);
                        dtEnd = dt.AddMinutes(1);

                        if ((dtEnd > DateTime.UtcNow) && (!aggregation.IsInsideBar(dtEnd, DateTime.UtcNow)))
                            dtEnd = DateTime.MaxValue;
                    }
                    else if (aggregation.IsTick)
                    {
                        dtStart = dt - new TimeSpan(0, 1, 0);
                        dtEnd = dt.AddMinutes(1);

                        // Plain ticks open the end whenever it lies after now, without the
                        // IsInsideBar check.
                        if (dtEnd > DateTime.UtcNow)
                            dtEnd = DateTime.MaxValue;
                    }
                    else
                    {
                        // Daily and longer aggregations go back 500 days, and take their end from
                        // getLatestDateForSymbol.
                        dtStart = dt.AddDays(-500);
                        dtEnd = getLatestDateForSymbol(symbol, dt);

                        // If the requested start time shows that the futures expired, we likely are before the most recent rollover.
                        // In that case fetch back to the previously requested start time, yet at least at a time when the contract started trading.
                        if (dtStart > dtEnd.AddDays(-500))
                            dtStart = dtEnd.AddDays(-500);

                        if ((dtEnd > DateTime.UtcNow) && (!aggregation.IsInsideBar(dtEnd, DateTime.UtcNow)))
                        {
                            dtEnd = DateTime.MaxValue;

                            // Going into the future when latest available time is around nothing -
                            // we would open an RTS until 1899-12-30 which doesn't make sense;
                            // we thus bump up the front date

                            dtStart = DateTime.UtcNow.AddDays(-500).Date;
                        }

                        // A requested moment beyond the derived end would not be covered, so the
                        // end is opened.
                        if (dt > dtEnd)
                            dtEnd = DateTime.MaxValue;
                    }

                    rts = new RangedTimeSeriesAdapter(kit as TimeSeriesFacet, symbol, dtStart, dtEnd, 0, aggregation, fill,
                        intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual, fields, manualMode);
                    // This key always uses DateTime.MaxValue as its end and 0 as bar count,
                    // whatever dtEnd was computed. The exact-key overloads can find the entry only
                    // when they ask with those same values.
                    Add(RangedTimeSeriesCache.CreateRangedTimeSeriesKey(symbol, dtStart, DateTime.MaxValue, 0, aggregation, 
                        fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual), rts);
                }
                else
                {
                    // dt lies in the future beyond the current bar.
                    if (aggregation.IsIntraday)
                    {
                        DateTime dtStart2, dtEnd2;

                        if (aggregation.IntradayMinutes >= 30)
                        {
                            // for intraday begin/end times far away from now, we need a whole week to catch all opening gap bars between
                            // Sunday 6:00 PM UTC (currently open, e.g. for Crude Oil) and Friday 
                            dtStart2 = dt.Date.PreviousDoW(DayOfWeek.Saturday);
                            dtEnd2 = dt.Date.NextDoW(DayOfWeek.Friday).AddDays(1).AddMinutes(-1);
                        }
                        else
                        {
                            dtStart2 = dt.Date;
                            // Unlike the past branch, short intraday bars here always end at
                            // 23:59, whatever the bar size.
                            dtEnd2 = dt.Date.AddDays(1).AddMinutes(-1);
                        }

                        rts = new RangedTimeSeriesAdapter(kit as TimeSeriesFacet, symbol, dtStart2, dtEnd2, 0, aggregation, fill,
                            intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual, fields, manualMode);
                        Add(RangedTimeSeriesCache.CreateRangedTimeSeriesKey(symbol, dtStart2, DateTime.MaxValue, 0, aggregation,
                            fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual), rts);
                    }
                    else 
                    {
                        // The start is the current time truncated by the aggregation. The end is
                        // two years after the yearly truncation of dt.
                        DateTime dtStart3 = aggregation.TruncateDateTime(DateTime.UtcNow, DayOfWeek.Friday);
                        DateTime dtEnd3 = Aggregation.Annually.IncrementDateTime(Aggregation.Annually.TruncateDateTime(dt, DayOfWeek.Friday), 2);

                        rts = new RangedTimeSeriesAdapter(kit as TimeSeriesFacet, symbol, dtStart3, dtEnd3, 0, aggregation, fill,
                            intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual, fields, manualMode);
                        // Unlike the other branches, this key uses the computed end rather than
                        // DateTime.MaxValue.
                        Add(RangedTimeSeriesCache.CreateRangedTimeSeriesKey(symbol, dtStart3, dtEnd3, 0, aggregation, 
                            fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual), rts);
                    }
                }
                
                // Every adapter created in this overload is subscribed here once, after whichever
                // branch built it.
                rts.Disposed += new RefCountedDisposed(result_Disposed);
            }
            else
            {
                // A found adapter is reused exactly as in the other overloads: extra fields are
                // requested and the reference count is raised.
                if (fields != null)
                {
                    foreach (String s_field in fields)
                        rts.RequestField(s_field);
                }

                rts.IncrementRefCount();
            }

            return rts;
        }

        /// <summary>
        /// Defaults to December 31 of dt's year. When the symbol yields an expiration month and
        /// year, the result is capped at seven days after the first day of the month following
        /// expiration. For example, expiration month 3 gives the 8th of month 4 in that year, which
        /// is earlier than December 31 of the same year and so is used. An expiration in a later
        /// year leaves December 31 of dt's year in place.
        /// </summary>
        DateTime getLatestDateForSymbol(string symbol, DateTime dt)
        {
            ESignalSymbolNameSegmenter sns = new ESignalSymbolNameSegmenter(symbol, false);

            DateTime dt_ret = new DateTime(dt.Year, 12, 31);

            // techncially a historical future is valid for one common week after expiration, to not cut off
            // images,etc.  Due to this, when the requested rollover day is the day of expiration for 
            // example, during hour images, the wrong day may be found as a result of requesting the studies up to that
            // point.  Due to this, we check to make sure that there is a common ways for the future to 
            // be present for technically a whole week, so that we have all dates available in caches
            // before a second request
            if (sns.ExpMonth > 0 && sns.ExpYear > 0)
            {
                DateTime dt_expiration = new DateTime(sns.ExpYear, sns.ExpMonth, 1);
                // AddMonths(1) moves expiration month 12 into January of the next year, so the
                // year rolls over correctly.
                dt_expiration = dt_expiration.AddMonths(1);
                DateTime dt_week_late = dt_expiration.AddDays(7);

                if (dt_ret > dt_week_late)
                    dt_ret = dt_week_late;
            }

            return dt_ret;
        }

        void result_Disposed(RefCounted obj)
        {
            // The adapter is removed only while it is still stored. The "as" cast yields null for
            // any object that is not a RangedTimeSeriesAdapter.
            if (ContainsValue(obj as RangedTimeSeriesAdapter))
                RemoveValue(obj as RangedTimeSeriesAdapter);
        }
    }
}
