/*
 * Turns a batch of incoming bars into bars at the chart's resolution and folds them into an
 * existing, time-ordered list of aggregated bars. Aggregate first runs DoAggregate, which gives
 * each tick a new bar stamped with the start of its period and merges neighbours that share a
 * stamp, producing a newest-first list. DoMerging then reverses that list and overlays it onto
 * aggregatedTicks, starting at the first existing bar at or after the earliest new bar, and
 * appends whatever remains. Period alignment, bar creation and the per-field merge type are
 * virtual hooks.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using LanriLia.CommonUtils;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator.aggregators
{
    /// <summary>
    /// This class is a default implementation of BarDataAggregator,
    /// it aggregates GenericBarData into custom timeframe data.
    /// </summary>
    public class GenericBarDataAggregator : BarDataAggregator
    {
        /// <summary>
        /// aggregatedTicks is updated in place and must be ordered oldest first, because
        /// DoMerging's backward scan relies on that order.
        /// </summary>
        public virtual void Aggregate(List<GenericBarData> newTicks, List<GenericBarData> aggregatedTicks, Aggregation aggregation, int intradayAggregation)
        {
            if (newTicks.Count == 0)
            {
                return;
            }

            // The first tick's field set is used to copy and merge values for every tick, so a
            // field that appears only in later ticks is ignored.
            HashSet<TimeSeriesField> tickFields = newTicks[0].Fields;

            // check GenericBarData received from tick stream and aggregate it by chart resolution
            List<GenericBarData> resultingAggregatedTicks = DoAggregate(newTicks, aggregation, intradayAggregation, tickFields);

            // check all the data that we have already aggregated
            // merge new data with old data if needed
            // and add new data to the end otherwise
            DoMerging(aggregatedTicks, resultingAggregatedTicks, tickFields);
        }

        /// <summary>
        /// Walks the ticks from last to first and merges only runs of adjacent ticks whose aligned
        /// times match. Example with 5-minute intraday bars and ticks at 10:01, 10:03 and 10:06:
        /// 10:06 opens a 10:05 bar; 10:03 aligns to 10:00, so the 10:05 bar is emitted; 10:01
        /// merges into the 10:00 bar. The result is [10:05, 10:00].
        /// </summary>
        protected virtual List<GenericBarData> DoAggregate(List<GenericBarData> newTicks, Aggregation aggregation, int intradayAggregation, HashSet<TimeSeriesField> tickFields)
        {
            var resultingAggregatedTicks = new List<GenericBarData>();
            GenericBarData prevBar = null;

            GenericBarData currentBar;
            DateTime currentTime;

            // move backward from the latest tick;
            for (int i = newTicks.Count - 1; i >= 0; i--)
            {
                GenericBarData currentTick = newTicks[i];
                // Each tick gets a fresh bar, and values are written only to that bar, never to
                // the input tick.
                currentBar = CreateGenericBar();
                InitializeBar(currentTick, tickFields, currentBar, aggregation);
                UpdateDateTime(aggregation, intradayAggregation, currentTick.DateTime, currentBar);

                if (prevBar == null)
                {
                    prevBar = currentBar;
                }
                else
                {
                    DateTime prevTime = prevBar.DateTime;
                    currentTime = currentBar.DateTime;

                    if (prevTime == currentTime)
                    {
                        MergeBars(prevBar, currentBar, tickFields);
                    }
                    else
                    {
                        resultingAggregatedTicks.Add(prevBar);
                        prevBar = currentBar;
                    }
                }
            }

            if (prevBar != null)
            {
                resultingAggregatedTicks.Add(prevBar);
            }
            return resultingAggregatedTicks;
        }

        protected internal virtual void DoMerging(List<GenericBarData> aggregatedTicks, List<GenericBarData> resultingAggregatedTicks, HashSet<TimeSeriesField> tickFields)
        {
            resultingAggregatedTicks.Reverse();

            if (resultingAggregatedTicks.Count > 0)
            {
                DateTime aggregatedTickTime = default(DateTime);
                int startPos = -1;
                foreach (GenericBarData newTick in resultingAggregatedTicks)
                {
                    // startPos is found once, from the earliest new bar, and afterwards it only
                    // advances.
                    if (startPos == -1)
                    {
                        // Scans back for the earliest existing bar at or after the first new bar's
                        // time; the scan stops at the first bar that is earlier than it.
                        for (int j = aggregatedTicks.Count - 1; j >= 0; j--)
                        {
                            aggregatedTickTime = aggregatedTicks[j].DateTime;
                            if (aggregatedTickTime < newTick.DateTime)
                            {
                                break;
                            }
                            startPos = j;
                        }

                        if (startPos == -1)
                        {
                            // Reached when aggregatedTicks is empty or every existing bar is
                            // earlier. startPos stays -1, and the AddRange below appends all new
                            // bars.
                            break; // new ticks are leading the aggregated ticks, so I can add them to the end
                        }
                    }

                    // New bars are paired with existing bars by position, not by time, starting at
                    // startPos. Example: existing 09:00, 09:05, 09:10 and new 09:05, 09:10, 09:15
                    // give startPos 1, so 09:05 and 09:10 update existing bars 1 and 2, and 09:15
                    // is appended.
                    if (startPos < aggregatedTicks.Count)
                    {
                        GenericBarData aggregatedTick = aggregatedTicks[startPos++];
                        // The existing bar's values are merged into the new bar, then copied back
                        // with Set, so the object already in the list is updated rather than
                        // replaced.
                        MergeBars(newTick, aggregatedTick, tickFields);
                        aggregatedTick.Set(newTick);
                    }
                    else
                    {
                        aggregatedTicks.Add(newTick);
                    }
                }

                if (startPos == -1)
                {
                    aggregatedTicks.AddRange(resultingAggregatedTicks);
                }
            }
        }

        private void InitializeBar(GenericBarData newTick, HashSet<TimeSeriesField> tickFields, GenericBarData barData, Aggregation aggregation)
        {
            foreach (TimeSeriesField field in tickFields)
            {
                object fieldValue = newTick.GetValueFor(field);

                // Outside tick aggregation, a special field's single value is written to each of
                // its four children, so one tick yields four equal child values.
                if (field.IsSpecialField && !Equals(aggregation, Aggregation.TICK))
                {
                    // here value is of type short bar data
                    TimeSeriesField[] childs = ((SpecialTimeSeriesField)field).Children;
                    barData.SetValueFor(childs[0], fieldValue);
                    barData.SetValueFor(childs[1], fieldValue);
                    barData.SetValueFor(childs[2], fieldValue);
                    barData.SetValueFor(childs[3], fieldValue);
                }
                else
                {
                    barData.SetValueFor(field, fieldValue);
                }
            }
        }

        /// <summary>
        /// Stamps the bar with the start of its period. Aggregations not listed here leave the
        /// bar's DateTime as CreateGenericBar made it.
        /// </summary>
        private void UpdateDateTime(Aggregation aggregation, int intraday, DateTime lastUpdateTime, GenericBarData newBar)
        {
            if (Equals(aggregation, Aggregation.INTRADAY))
            {
                DateTime alignmentTimeForIntraday = GetAlignmentTimeForIntraday(lastUpdateTime);
                // Takes the whole minutes since the alignment point and floors them to a multiple
                // of intraday. A tick at 10:37 with intraday 15 gives 637, then 42, then 630,
                // which is a 10:30 bar. intraday must be non-zero, since the long division throws
                // DivideByZeroException on zero.
                long intradayTimeShift = (long)(lastUpdateTime - alignmentTimeForIntraday).TotalMinutes;
                intradayTimeShift = intradayTimeShift / intraday;
                intradayTimeShift = intradayTimeShift * intraday;

                alignmentTimeForIntraday += TimeSpan.FromMinutes(intradayTimeShift);
                newBar.DateTime = alignmentTimeForIntraday;
            }
            else if (Equals(aggregation, Aggregation.DAILY))
            {
                DateTime alignmentTimeForDaily = GetAlignmentTimeForDaily(lastUpdateTime);
                alignmentTimeForDaily = alignmentTimeForDaily.Date;
                newBar.DateTime = alignmentTimeForDaily;
            }
            else if (Equals(aggregation, Aggregation.WEEKLY)
                || Equals(aggregation, Aggregation.MONTHLY)
                || Equals(aggregation, Aggregation.QUARTERLY)
                || Equals(aggregation, Aggregation.YEARLY))
            {
                DateTime alignmentTimeForDaily = GetAlignmentTimeForDaily(lastUpdateTime);
                alignmentTimeForDaily = alignmentTimeForDaily.Date;
                // Longer periods start from the aligned calendar date and are then moved by
                // MoveDateToAppropriatePeriod.
                alignmentTimeForDaily = MoveDateToAppropriatePeriod(alignmentTimeForDaily, aggregation);
                newBar.DateTime = alignmentTimeForDaily;
            }
        }

        private void MergeBars(GenericBarData prevBar, GenericBarData currentBar, HashSet<TimeSeriesField> tickFields)
        {
            foreach (TimeSeriesField field in tickFields)
            {
                prevBar.Merge(currentBar, field, ExtractAggregationTypeFor(field));
            }
        }

        /// <summary>
        /// Weekly dates go to DateUtils.GetNextFriday. Monthly dates go to the first of their
        /// month, quarterly dates to the first of the month given by DateUtils.GetQuarterlyMonth,
        /// and yearly dates to January 1. Any other aggregation returns the date unchanged.
        /// </summary>
        protected DateTime MoveDateToAppropriatePeriod(DateTime date, Aggregation aggregation)
        {
            if (Equals(aggregation, Aggregation.WEEKLY))
            {
                return DateUtils.GetNextFriday(date);
            }

            if (Equals(aggregation, Aggregation.MONTHLY))
            {
                return new DateTime(date.Year, date.Month, 1);
            }

            if (Equals(aggregation, Aggregation.QUARTERLY))
            {
                return new DateTime(date.Year, DateUtils.GetQuarterlyMonth(date.Month), 1);
            }

            if (Equals(aggregation, Aggregation.YEARLY))
            {
                return new DateTime(date.Year, 1, 1);
            }
            return date;
        }

        /// <summary>
        /// Intraday periods are counted from midnight of the tick's day, and an override can move
        /// this starting point.
        /// </summary>
        protected internal virtual DateTime GetAlignmentTimeForIntraday(DateTime tickTime)
        {
            return tickTime.Date;
        }

        /// <summary>
        /// Defaults to the intraday alignment, so overriding only GetAlignmentTimeForIntraday also
        /// changes daily and longer bars.
        /// </summary>
        protected internal virtual DateTime GetAlignmentTimeForDaily(DateTime tickTime)
        {
            return GetAlignmentTimeForIntraday(tickTime);
        }

        protected internal virtual GenericBarData CreateGenericBar()
        {
            return new GenericBarData();
        }

        /// <summary>
        /// Every field is merged with NONE unless a subclass overrides this.
        /// </summary>
        protected internal virtual TimeSeriesField.EAggregationType ExtractAggregationTypeFor(TimeSeriesField tickField)
        {
            return TimeSeriesField.EAggregationType.NONE;
        }
    }
}
