/*
 * Keeps one shared, reference-counted cache of FilledTimeSeriesAdapter objects, keyed by a string
 * built from the symbol, time range, aggregation, fill option, time-of-day range, masks and time
 * reference type. The Get methods first look for a cached adapter. On a hit they re-request the
 * asked-for fields and add a reference. On a miss they call a Create method, which asks
 * RangedTimeSeriesCache for a ranged series, wraps it in a new adapter and then releases its own
 * reference to the ranged series. Requests that carry an explicit timeline skip the cache in both
 * directions. The index-time overload searches existing entries by predicate instead of by key.
 */
using System;
using System.Collections.Generic;
using DalleZo.Utility;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// A cache of RangedTimeSeries(es) that have possbly been filled by a FilledTimeSeriesAdapter.
    /// </summary>
    public class FilledTimeSeriesCache : RefCountedCache<FilledTimeSeriesAdapter>
    {
        /// <summary>
        /// Private, so the static instance below is the only one; all lookups and additions go
        /// through its shared table.
        /// </summary>
        private FilledTimeSeriesCache() : base(true)
        {
        }

        /// <summary>
        /// Created when the class is first used and shared by every caller through Instance.
        /// </summary>
        private static FilledTimeSeriesCache instance = new FilledTimeSeriesCache();

        public static FilledTimeSeriesCache Instance
        {
            get { return FilledTimeSeriesCache.instance; }
        }

        /// <summary>
        /// Creates a key for the hash table.
        /// </summary>
        public static string CreateFilledTimeSeriesKey(string symbol, DateTime startTime, DateTime endTime, int barCount, Aggregation aggregation, EFillOption? fill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType)
        {
            // Fields are joined by underscores, and undefined times or null fill and masks leave
            // an empty segment so later fields keep their place. The time-of-day segment carries
            // its own trailing underscore and vanishes when null, with U or L marking UTC or
            // local. Example: symbol X, undefined start and end, bar count 10, aggregation text A,
            // no fill, no masks, time ref T gives X___10_A____T.
            var key = symbol + "_" +
                (startTime.IsDefined() ? startTime.Ticks.ToString() : "") + "_" +
                (endTime.IsDefined() ? endTime.Ticks.ToString() : "") + "_" +
                barCount.ToString() + "_" +
                aggregation.ToString() + "_" +
                (fill.HasValue ? fill.ToString(): "") + "_" +
                (intradayTimeRange != null ? intradayTimeRange.ToString() + (intradayTimeRange.IsUTC ? "U" : "L") + "_" : "") +
                (dayOfWeekMask != null ? dayOfWeekMask.ToString_Digits() : "") + "_" +
                (monthMask != null ? monthMask.ToString() : "") + "_" +
                timeRefType;
            return key;
        }
        /// <summary>
        /// Same layout, but the caller supplies the start and end text. GetFilledTimeSeries uses it
        /// with the range's ToString and an empty end when either time is null.
        /// </summary>
        public static string CreateFilledTimeSeriesKey(string symbol, string startTimeString, string endTimeString, int barCount, Aggregation aggregation, EFillOption? fill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType)
        {
            var key = symbol + "_" +
                startTimeString + "_" +
                endTimeString + "_" +
                barCount.ToString() + "_" +
                aggregation.ToString() + "_" +
                (fill.HasValue ? fill.ToString() : "") + "_" +
                (intradayTimeRange != null ? intradayTimeRange.ToString() + (intradayTimeRange.IsUTC ? "U" : "L") + "_" : "") +
                (dayOfWeekMask != null ? dayOfWeekMask.ToString_Digits() : "") + "_" +
                (monthMask != null ? monthMask.ToString() : "") + "_" +
                timeRefType;
            return key;
        }

        /// <summary>
        /// Shifts fill time by some proper amount.
        /// </summary>
        private DateTime findRightValue(DateTime indexTime, Aggregation aggregation, ref int barCount)
        {
            // MinValue and MaxValue mark an open end; it is returned unchanged and barCount is not
            // increased.
            if (Is.OneOf(indexTime, new[] { DateTime.MinValue, DateTime.MaxValue }))
                return indexTime;
            // Daily series move 7 calendar days and add 7 bars; other aggregations step 5 bars.
            // Example: daily, 10 March becomes 17 March and barCount 20 becomes 27.
            if (aggregation.AggregationType == AggregationType.Daily)
            {
                barCount += 7;
                return indexTime.AddDays(7);
            }
            else
            {
                barCount += 5;
                return aggregation.IncrementDateTime(indexTime, 5);
            }
        }
        /// <summary>
        /// Shifts fill time by some proper amount.
        /// </summary>
        private DateTime findLeftValue(DateTime indexTime, Aggregation aggregation, ref int barCount)
        {
            // Mirror of findRightValue: open ends stay put, everything else moves earlier.
            if (Is.OneOf(indexTime, new[] { DateTime.MinValue, DateTime.MaxValue }))
                return indexTime;
            if (aggregation.AggregationType == AggregationType.Daily)
            {
                barCount += 7;
                return indexTime.AddDays(-7);
            }
            else
            {
                barCount += 5;
                return aggregation.IncrementDateTime(indexTime, -5);
            }
        }

        /// <summary>
        /// When we fill a time series, we will likely need more data to fill the series
        /// Currently the cache uses the exact timerange specification to produce a ranged
        /// time series. In this case, this method will adjust the timeRange incorporating
        /// the possibility that supplemental data may be needed.
        /// </summary>
        private TimeRangeSpec adjustTimeRangeForRangedAdapter(TimeRangeSpec timeRange, EFillOption? fill, Aggregation aggregation)
        {
            // Without filling there is nothing to pad, so the range is only copied.
            if (fill == null || fill == EFillOption.None)
            {
                // We don't need to do anything, just let the rangedTimeSeriesAdapter handle it
                return timeRange.Clone();  // Return a copy in case the code calling this modifies the timerange incorrectly
            }
            else if (timeRange.IsFixed)
            {
                // Fix requested - just return the exact range.
                return timeRange.Clone();
            }
            else
            {
                // Both ends are padded outward, each defined end adding its bars to barCount.
                // Example: daily range 1–31 March gives 22 February–7 April with barCount 14,
                // which the check below then resets to 0. Daily end-only range with 50 bars: the
                // start stays MinValue, the end moves 7 days later, and barCount becomes 57.
                var barCount = timeRange.BarCount;

                // We need movement, so we will always request extra bars compared to what the user requested
                var calculatedStartTime =(findLeftValue(timeRange.CalculateStartTime(() => DateTime.UtcNow), aggregation, ref barCount));
                var calculatedEndTime = (findRightValue(timeRange.CalculateEndTime(() => DateTime.UtcNow), aggregation, ref barCount));

                // If both ends are open, or both ends are defined, the range needs no bar count.
                if ((Is.OneOf(calculatedStartTime, new[] { DateTime.MinValue, DateTime.MaxValue }) &&
                    Is.OneOf(calculatedEndTime, new[] { DateTime.MinValue, DateTime.MaxValue })) ||
                    (!Is.OneOf(calculatedStartTime, new[] { DateTime.MinValue, DateTime.MaxValue }) &&
                    !Is.OneOf(calculatedEndTime, new[] { DateTime.MinValue, DateTime.MaxValue })))
                { 
                    // A count is kept only for one-sided ranges, where it says how many bars to
                    // reach from the defined end.
                    barCount = 0;
                }


                // Just move out date range a little
                var ret = new TimeRangeSpec(calculatedStartTime, calculatedEndTime, barCount);
                return ret;
            }
        }

        /// <summary>
        /// The padded range goes to the ranged cache, but the adapter is built with the caller's
        /// original timeRange. The ranged series gets downstreamFill as its fill option and is
        /// marked virtual whenever fill is non-null, even None. The result is not added to this
        /// cache; the Get methods do that.
        /// </summary>
        public FilledTimeSeriesAdapter CreateFilledTimeSeries(Kit kit, string symbol, TimeRangeSpec timeRange, Aggregation aggregation, EFillOption? fill, EFillOption? downstreamFill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType, List<DateTime> timeline = null, string[] fields = null, bool manualMode = false)
        {
            var adjustedTimeRange = adjustTimeRangeForRangedAdapter(timeRange, fill, aggregation);

            RangedTimeSeriesAdapter rangedResult = RangedTimeSeriesCache.Instance.GetRangedTimeSeries(
                kit,
                symbol, 
                adjustedTimeRange, 
                aggregation,
                downstreamFill != null ? downstreamFill.Value : EFillOption.None, 
                intradayTimeRange, 
                dayOfWeekMask, 
                monthMask, 
                timeRefType, 
                isVirtual: fill != null,
                            fields: fields, 
                            manualMode: manualMode);



            var result = new FilledTimeSeriesAdapter(rangedResult, timeRange, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, timeline);

            // Releases the reference GetRangedTimeSeries handed back, after the adapter has been
            // built around the series.
            rangedResult.DecrementRefCount();
            return result;
        }

        public FilledTimeSeriesAdapter GetFilledTimeSeries(Kit kit, string symbol, TimeRangeSpec timeRange, Aggregation aggregation, EFillOption? fill, EFillOption? downstreamFill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType, List<DateTime> timeline = null, string[] fields = null, bool manualMode = false)
        {
            FilledTimeSeriesAdapter filledTimeSeries;

            // With both times set, the key uses their ticks and the bar count. Otherwise it uses
            // the range's ToString, an empty end and bar count 0.
            var key = timeRange.StartTime.HasValue && timeRange.EndTime.HasValue ? CreateFilledTimeSeriesKey(symbol, timeRange.StartTime.Value, timeRange.EndTime.Value, timeRange.BarCount, aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType) : CreateFilledTimeSeriesKey(symbol, timeRange.ToString(), "", 0, aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType);
            // A caller-supplied timeline makes the adapter specific to that call, so it is neither
            // looked up nor stored.
            if (timeline == null && ContainsKey(key))
            {
                filledTimeSeries = this[key];

                // Request the fields
                if (fields != null)
                {
                    foreach (var field in fields)
                    {
                        filledTimeSeries.RequestField(field);
                    }
                }

                // Every returned adapter carries one reference for the caller, whether it was
                // found here or newly created.
                filledTimeSeries.IncrementRefCount();
            }
            else
            {
                filledTimeSeries = CreateFilledTimeSeries(kit, symbol, timeRange, aggregation, fill, downstreamFill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, timeline, fields, manualMode);
                if (timeline == null)
                {
                    Add(key, filledTimeSeries);
                    // Only adapters that were added to the table get the handler.
                    filledTimeSeries.Disposed += result_Disposed;
                }
            }

            return filledTimeSeries;
        }

        /// <summary>
        /// Unlike the TimeRangeSpec overload, this passes fill itself, not a separate downstream
        /// fill, as the ranged series' fill option. It sends start and end truncated by
        /// StartTimeToRequest and EndTimeToRequest, where a null or MaxValue-dated time becomes
        /// MinValue or MaxValue.
        /// </summary>
        public FilledTimeSeriesAdapter CreateFilledTimeSeries(Kit kit, string symbol, DateTime startTime, DateTime endTime, int barCount, Aggregation aggregation, EFillOption? fill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType, List<DateTime> timeline = null, string[] fields = null, bool manualMode = false)
        {
            // Kept unpadded, because this is the range the adapter reports; only adjustedTimeRange
            // is padded.
            var timeRange = new TimeRangeSpec(startTime, endTime, barCount);
            var adjustedTimeRange = adjustTimeRangeForRangedAdapter(timeRange, fill, aggregation);

            RangedTimeSeriesAdapter rangedResult = RangedTimeSeriesCache.Instance.GetRangedTimeSeries(
                kit,
                symbol, 
                adjustedTimeRange.StartTimeToRequest(aggregation),  
                adjustedTimeRange.EndTimeToRequest(aggregation), 
                adjustedTimeRange.BarCount,  
                aggregation,
                fill != null ? fill.Value : EFillOption.None,
                intradayTimeRange, 
                dayOfWeekMask,
                monthMask, 
                timeRefType, 
                isVirtual: fill != null,
                fields: fields, 
                manualMode: manualMode);

            var result = new FilledTimeSeriesAdapter(rangedResult, timeRange, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, timeline);

            rangedResult.DecrementRefCount();
            return result;
        }
        public FilledTimeSeriesAdapter GetFilledTimeSeries(Kit kit, string symbol, DateTime startTime, DateTime endTime, int barCount, Aggregation aggregation, EFillOption? fill, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType, List<DateTime> timeline = null, string[] fields = null, bool manualMode = false)
        {
            FilledTimeSeriesAdapter filledTimeSeries;
            // The key always uses the given DateTime values, whether defined or not.
            var key = CreateFilledTimeSeriesKey(symbol, startTime, endTime, barCount, aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType);
            if (timeline == null && ContainsKey(key))
            {
                filledTimeSeries = this[key];
                // As in the TimeRangeSpec overload, fields are re-requested on a cache hit here.
                if (fields != null)
                {
                    foreach (var field in fields)
                    {
                        filledTimeSeries.RequestField(field);
                    }
                }
                filledTimeSeries.IncrementRefCount();
            }
            else
            {
                filledTimeSeries = CreateFilledTimeSeries(kit, symbol, startTime, endTime, barCount, aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, timeline, fields, manualMode);
                if (timeline == null)
                {
                    Add(key, filledTimeSeries);
                    filledTimeSeries.Disposed += result_Disposed;
                }
            }

            return filledTimeSeries;
        }

        /// <summary>
        /// No key lookup here: the first cached adapter whose range contains indexTime and whose
        /// settings match is reused. A null fill and None count as equal. A cached entry with no
        /// month mask or a 12-character one, or with no weekday mask or ALL, matches any requested
        /// mask; otherwise the mask strings must be equal.
        /// </summary>
        internal FilledTimeSeriesAdapter GetFilledTimeSeries(Kit myKit, string symbol, Aggregation aggregation, EFillOption? fill, DateTime indexTime, TimeOfDayRange intradayTimeRange, DayOfWeekMask dayOfWeekMask, MonthMask monthMask, string timeRefType, string[] fields, bool manualMode)
        {
            var filledTimeSeries = Find(fts => fts.SymbolName == symbol && fts.Aggregation == aggregation
                    && (fts.Fill == fill || ((fts.Fill ?? EFillOption.None) == EFillOption.None && (fill ?? EFillOption.None) == EFillOption.None))
                    // Make sure the time of day ranges are identical in values. We should calculate the ranges just before we compare them
                    && fts.TimeOfDay?.ToStringUTC() == intradayTimeRange?.ToStringUTC()  
                    && fts.ContainsDateTimeInRange(indexTime)
                    && (fts.MonthMask == null || fts.MonthMask.ToString().Length == 12 || fts.MonthMask.ToString() == monthMask?.ToString())
                    && (fts.DayOfWeekMask == null || fts.DayOfWeekMask == DayOfWeekMask.ALL || fts.DayOfWeekMask.ToString() == dayOfWeekMask?.ToString())
                    && fts.TimeRefType == timeRefType);

            if (filledTimeSeries != null)
            {
                // Request the fields
                if (fields != null)
                {
                    foreach (var field in fields)
                    {
                        filledTimeSeries.RequestField(field);
                    }
                }

                filledTimeSeries.IncrementRefCount();
            }
            else // need to create this one
            {
                                // Both fill bounds start at indexTime and are widened in the
                                // direction the fill needs data from. Forward fills look earlier,
                                // Backwards looks later and Interpolate looks both ways. barCount
                                // therefore ends at 0, 5, 7, 10 or 14.
                                DateTime fillTimeLeft = indexTime;
                DateTime fillTimeRight = indexTime;
                var barCount = 0;

                if (fill != null)
                {
                    switch (fill)
                    {
                        case EFillOption.None:
                            break;
                        case EFillOption.Forward:
                        case EFillOption.ForwardEnd:
                        {
                            fillTimeLeft = findLeftValue(indexTime, aggregation, ref barCount);
                            break;
                        }
                        case EFillOption.Backwards:
                        {
                            fillTimeRight = findRightValue(indexTime, aggregation, ref barCount);
                            break;
                        }
                        case EFillOption.Interpolate:
                        {
                            fillTimeLeft = findLeftValue(indexTime, aggregation, ref barCount);
                            fillTimeRight = findRightValue(indexTime, aggregation, ref barCount);
                            break;
                        }
                        default:
                            break;
                    }
                }
                
                // A ranged series is reused only if it covers indexTime and both fill bounds and
                // has exactly the fill option that will be used.
                var rangedTimeSeries = RangedTimeSeriesCache.Instance.Find(rts => rts.SymbolName == symbol && rts.Aggregation == aggregation
                        && rts.ContainsDateTime(indexTime) && rts.ContainsDateTime(fillTimeLeft) && rts.ContainsDateTime(fillTimeRight)
                        // Make sure the time of day ranges are identical in values. We should calculate the ranges just before we compare them
                        && rts.IntradayTimeOfDayRange?.ToStringUTC() == intradayTimeRange?.ToStringUTC()
                        && (rts.MonthMask == null || rts.MonthMask.ToString().Length == 12 || rts.MonthMask.ToString() == monthMask?.ToString())
                        && (rts.DayOfWeekMask == null || rts.DayOfWeekMask == DayOfWeekMask.ALL || rts.DayOfWeekMask.ToString() == dayOfWeekMask?.ToString())
                        && rts.TimeRefType == timeRefType
                        && rts.FillOpt == (fill == null ? EFillOption.None : fill.Value));

                if (rangedTimeSeries != null)
                {
                    // Request the fields
                    if (fields != null)
                    {
                        foreach (var field in fields)
                        {
                            rangedTimeSeries.RequestField(field);
                        }
                    }

                    // Matches the reference a fresh GetRangedTimeSeries call returns, so the
                    // release below is balanced on both paths.
                    rangedTimeSeries.IncrementRefCount();
                }
                else
                {
                    // The new ranged series is requested around indexTime alone; the fill bounds
                    // computed above are used only in the search.
                    rangedTimeSeries = RangedTimeSeriesCache.Instance.GetRangedTimeSeries(myKit, symbol, indexTime, aggregation, fill == null ? EFillOption.None : fill.Value, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, isVirtual: fill != null, fields: fields, manualMode: manualMode);
                }

                // The adapter's range comes from what the ranged series reports as requested, not
                // from indexTime.
                TimeRangeSpec actualTimeRange = new TimeRangeSpec(rangedTimeSeries.RequestedStartTime, rangedTimeSeries.RequestedEndTime, rangedTimeSeries.RequestedBarCount);

                filledTimeSeries = new FilledTimeSeriesAdapter(rangedTimeSeries, actualTimeRange, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType, null);
                rangedTimeSeries.DecrementRefCount();

                // The key uses the ranged series' BarCount, not its RequestedBarCount, so a later
                // key-based Get matches only if its values agree with these.
                var key = CreateFilledTimeSeriesKey(symbol, rangedTimeSeries.RequestedStartTime, rangedTimeSeries.RequestedEndTime, rangedTimeSeries.BarCount, aggregation, fill, intradayTimeRange, dayOfWeekMask, monthMask, timeRefType);

                Add( key, filledTimeSeries);
                filledTimeSeries.Disposed += result_Disposed;
            }

            return filledTimeSeries;
        }

        /// <summary>
        /// Subscribed to the Disposed event of every stored adapter, but it does nothing in this
        /// class.
        /// </summary>
        private void result_Disposed(DalleZo.Utility.RefCounted obj)
        {
        }
    }
}
