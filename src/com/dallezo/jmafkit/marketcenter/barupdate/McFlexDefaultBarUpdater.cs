/*
 * Builds chart bars from live record updates and places them in a supplier's bar series. Update
 * reads the tick field's current value from the supplier's record and writes it into a new bar.
 * For new tick updates it also stamps the bar with a time aligned to the supplier's aggregation.
 * Merge then finds the bar the new one belongs with, and either overwrites or merges that bar or
 * inserts the new bar into the supplier's list. Virtual hooks let subclasses add values or react
 * to inserted bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.session;
using LanriLia.CommonUtils;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter.barupdate
{
    public class McFlexDefaultBarUpdater : BarUpdater
    {
        private static readonly Logger m_logger = LoggerFactory.GetLogger(typeof(McFlexDefaultBarUpdater));

        /// <summary>
        /// Source of the active record, aggregation settings and session, and the bar list that
        /// Merge searches and inserts into.
        /// </summary>
        protected internal readonly BarUpdater_Supplier mySupplier;

        public McFlexDefaultBarUpdater(BarUpdater_Supplier barDataSupplier, FlexExchange exchange)
        {
            mySupplier = barDataSupplier;
            FlexExchange = exchange;
        }

        /// <summary>
        /// Supplies the per-field aggregation type used when two bars with the same time are
        /// merged.
        /// </summary>
        public FlexExchange FlexExchange { get; private set; }

        /// <summary>
        /// The default updater reacts only when the field it draws from is among the changed
        /// fields.
        /// </summary>
        public virtual bool CanDoUpdateWith(ActiveField updateField, HashSet<ActiveField> changedFields)
        {
            return changedFields.Contains(updateField);
        }

        /// <summary>
        /// Always returns true. When tickField is null, no value or time is written, so newBar
        /// receives only what AdditionalUpdate adds.
        /// </summary>
        public virtual bool Update(TimeSeriesField tickField, DateTime lastUpdateTime, bool newTickUpdate, GenericBarData newBar)
        {
            ActiveRecord record = mySupplier.ActiveRecord;
            string symbol = mySupplier.Symbol;
            Aggregation aggregation = mySupplier.Aggregation;
            int intra = mySupplier.Intraday;
            TimeSeriesField timeRefField = mySupplier.TimeSeriesReferenceField;

            if (tickField != null)
            {
                object value = ReadValue(record, tickField);
                CreateBar(lastUpdateTime, value, tickField, newBar, newTickUpdate);
            }

            AdditionalUpdate(tickField, record, newBar);

            return true;
        }

        /// <summary>
        /// Returns false only when no bar exists at or before the new bar's time; the new bar then
        /// goes to the front of the list. Every other path returns true.
        /// </summary>
        public virtual bool Merge(TimeSeriesField tickField, DateTime lastUpdateTime, bool newTickUpdate, GenericBarData newBar)
        {
            Aggregation aggregation = mySupplier.Aggregation;

            Tuple<GenericBarData, int> searchResult;

            // A new tick on tick aggregation with a daily, monthly or annual time reference takes
            // the last bar as its target without comparing times. Otherwise the search picks the
            // latest bar that is not after the new bar's time.
            if (newTickUpdate && aggregation == Aggregation.TICK && mySupplier.TimeReferenceFieldDailyMonthlyAnnualType && !mySupplier.Empty)
            {
                searchResult = new Tuple<GenericBarData, int>((GenericBarData)mySupplier.GetBar(mySupplier.BarCount - 1), mySupplier.BarCount - 1);
            }
            else
            {
                searchResult = SearchForBar(newBar.DateTime);
            }

            if (searchResult == null)
            {
                mySupplier.AddBar(0, newBar);
                return false;
            }

            GenericBarData barForMerge = searchResult.Item1;
            int index = searchResult.Item2;

            DateTime mergeBarTime = barForMerge.DateTime;

            // Intraday bars, and tick bars when the supplier asks for tick merging, coalesce on
            // equal times. Tick bars are replaced outright, while intraday bars are merged field
            // by field when a tick field is known. A later time inserts the new bar directly after
            // the target.
            if (aggregation == Aggregation.INTRADAY || (mySupplier.ShouldMergeTickUpdates() && aggregation == Aggregation.TICK))
            {
                var barTime = newBar.DateTime;
                if (barTime == mergeBarTime)
                {
                    if (aggregation == Aggregation.TICK)
                    {
                        barForMerge.Set(newBar);
                    }
                    else
                    {
                        if (tickField != null)
                        {
                            MergeIntradayBars(barForMerge, newBar, tickField);
                        }
                        else
                        {
                            barForMerge.Set(newBar);
                        }
                    }
                }
                else if (barTime > mergeBarTime)
                {
                    mySupplier.AddBar(index + 1, newBar);
                }
            }
            else if (aggregation == Aggregation.TICK)
            {
                OnTickUpdate(barForMerge, mergeBarTime, newBar, lastUpdateTime, index, newTickUpdate);
            }
            else
            {
                // Aggregation is daily, weekly, monthly, quarterly or annual

                var barTime = newBar.DateTime;
                if (barTime == mergeBarTime)
                {
                    if (tickField != null)
                    {
                        MergeDWMBars(barForMerge, newBar, tickField);
                    }
                    else
                    {
                        barForMerge.Set(newBar);
                    }
                }
                else if (barTime > mergeBarTime)
                {
                    // Only newly inserted daily-and-longer bars reach the OnNewDWMBarInserted
                    // hook; the intraday branch has no such hook.
                    mySupplier.AddBar(index + 1, newBar);
                    OnNewDWMBarInserted(newBar, tickField);
                }
            }

            return true;
        }

        public virtual void PreUpdateConfiguration(HashSet<ActiveField> changedFields)
        {
            // To be overridden.
        }
        public virtual void OnBarsReceived()
        {
            // To be overridden.
        }

        /// <summary>
        /// Null and non-integer values pass through unchanged. Int32 and Int64 values that
        /// Price.IsUndefined flags are replaced by Price.undefined, so sentinel integers become the
        /// shared undefined marker.
        /// </summary>
        public virtual object ReadValue(ActiveRecord record, TimeSeriesField tickField)
        {
            object value = record.ReadField(tickField.ActiveField);

            if (value == null)
            {
                return value;
            }

            if (value.GetType() == typeof(Int32))
            {
                return Price.IsUndefined((Int32)value) ? Price.undefined : (Int32)value;
            }

            if (value.GetType() == typeof(Int64))
            {
                return Price.IsUndefined((Int64)value) ? Price.undefined : (Int64)value;
            }

            return value;
        }

        /// <summary>
        /// Writes lastValue into the bar, and sets the bar's time only for a new tick update;
        /// otherwise newBar keeps the DateTime it already had.
        /// </summary>
        protected internal virtual void CreateBar(DateTime lastUpdateTime, object lastValue, TimeSeriesField tickField, GenericBarData newBar, bool newTickUpdate)
        {
            Aggregation aggregation = mySupplier.Aggregation;
            int intra = mySupplier.Intraday;
            FlexSession session = mySupplier.Session;

            // A Price is unwrapped to its Value so that the bar stores the raw number.
            lastValue = lastValue != null && lastValue.GetType() == typeof(Price) ? (object)((Price)lastValue).Value : lastValue;

            // Outside tick aggregation, a special field writes the same value into its first four
            // children. A single update therefore yields a bar whose four values are equal until a
            // subclass overrides some of them.
            if (tickField.IsSpecialField && aggregation != Aggregation.TICK)
            {
                var children = ((SpecialTimeSeriesField)tickField).Children;
                newBar.SetValueFor(children[0], lastValue);
                newBar.SetValueFor(children[1], lastValue);
                newBar.SetValueFor(children[2], lastValue);
                newBar.SetValueFor(children[3], lastValue);
            }
            else
            {
                newBar.SetValueFor(tickField, lastValue);
            }

            if (newTickUpdate)
            {
                if (aggregation == Aggregation.INTRADAY)
                {
                    DateTime alignmendTime = session.GetAlignmentTimeForIntraday(lastUpdateTime);
                    // Floors the elapsed minutes to a multiple of the intraday interval. With
                    // alignment 09:30, an update at 10:47 and an interval of 15, the 77 minutes
                    // become 75 and the bar time is 10:45. The integer division needs a nonzero
                    // Intraday.
                    var minutes = (long)((lastUpdateTime - alignmendTime).TotalMinutes);
                    minutes /= intra;
                    minutes *= intra;
                    alignmendTime += TimeSpan.FromMinutes((int)minutes);
                    // For daily, monthly or annual time references, the aligned time is treated as
                    // UTC and moved into the session's time zone.
                    if (mySupplier.TimeReferenceFieldDailyMonthlyAnnualType)
                    {
                        alignmendTime = TimeZoneInfo.ConvertTimeFromUtc(alignmendTime, session.TimeZone);
                    }
                    newBar.DateTime = alignmendTime;
                }
                else if (aggregation == Aggregation.DAILY)
                {
                    DateTime alignmentTime = session.GetAlignmentTimeForDaily(lastUpdateTime);
                    // Daily bars keep only the date part of the aligned time.
                    alignmentTime = alignmentTime.Date;
                    newBar.DateTime = alignmentTime;
                }
                else if (aggregation == Aggregation.WEEKLY || aggregation == Aggregation.MONTHLY || aggregation == Aggregation.QUARTERLY || aggregation == Aggregation.YEARLY)
                {
                    DateTime alignmentTime = session.GetAlignmentTimeForDaily(lastUpdateTime).Date;

                    var weeklyBarDay = mySupplier.WeeklyBarDay;

                    // Friday selects the overload that takes a flag derived from the session day
                    // map; any other weekly bar day is passed to the period move directly.
                    if (weeklyBarDay == DayOfWeek.Friday)
                    {
                        alignmentTime = DateUtils.MoveDateToAppropriatePeriod(aggregation, alignmentTime, mySupplier.Session.GetDayMap() <= 31);
                    }
                    else
                    {
                        alignmentTime = DateUtils.MoveDateToAppropriatePeriod(aggregation, alignmentTime, weeklyBarDay);
                    }

                    newBar.DateTime = alignmentTime;
                }
                else // Aggregation is TICK
                {
                    // Tick bars take the update time itself, converted from UTC into the session
                    // zone under the same condition as intraday bars.
                    if (mySupplier.TimeReferenceFieldDailyMonthlyAnnualType)
                    {
                        lastUpdateTime = TimeZoneInfo.ConvertTimeFromUtc(lastUpdateTime, session.TimeZone);
                    }
                    newBar.DateTime = lastUpdateTime;
                }
            }
        }

        /// <summary>
        /// Combines same-time daily-and-longer bars using the exchange's aggregation type for the
        /// field; subclasses can replace this.
        /// </summary>
        protected internal virtual void MergeDWMBars(GenericBarData barForMerge, GenericBarData newBar, TimeSeriesField tickField)
        {
            barForMerge.Merge(newBar, tickField, FlexExchange.GetFieldAggregationType(tickField));
        }

        protected virtual void OnNewDWMBarInserted(GenericBarData newBar, TimeSeriesField tickField)
        {
            // Default implementation does nothing. Can be overridden in subclasses.
        }

        protected internal virtual void MergeIntradayBars(GenericBarData barForMerge, GenericBarData newBar, TimeSeriesField tickField)
        {
            barForMerge.Merge(newBar, tickField, FlexExchange.GetFieldAggregationType(tickField));
        }

        /// <summary>
        /// A non-new update replaces the target bar in place. A new update is always inserted after
        /// the target. If its time is not after the target's, the new bar is restamped to the
        /// target time plus 1 ms: a target at 10:00:00.000 and an update at 09:59:59 give
        /// 10:00:00.001.
        /// </summary>
        protected internal virtual void OnTickUpdate(GenericBarData barForMerge, DateTime mergeBarTime, GenericBarData newBar, DateTime lastUpdateTime, int index, bool newTickUpdate)
        {
            // Aggregation is TICK
            if (!newTickUpdate)
            {
                barForMerge.Set(newBar);
                return;
            }

            if (mergeBarTime >= lastUpdateTime)
            {
                // The received update is in the past, so we need to create a new bar. We add 1ms in order
                // to ensure that the received update behaves correctly (i.e. is always displayed last) when
                // cluster bar does apply.
                mergeBarTime += TimeSpan.FromMilliseconds(1.0);
                newBar.DateTime = mergeBarTime;
                mySupplier.AddBar(index + 1, newBar);
            }
            else
            {
                mySupplier.AddBar(index + 1, newBar);
            }
        }

        /// <summary>
        /// Scans from the last bar backwards and returns the first bar whose time is not after the
        /// given time, together with its index. Returns null when the list is empty or every bar is
        /// later. Stopping at the first match from the end yields the latest such bar only if the
        /// bars are in ascending time order.
        /// </summary>
        public virtual Tuple<GenericBarData, int> SearchForBar(DateTime lastUpdateTime)
        {
            DateTime utcNow = DateTime.UtcNow;

            for (int i = mySupplier.BarCount - 1; i >= 0; i--)
            {
                GenericBarData bar = (GenericBarData)mySupplier.GetBar(i);

                if (bar.DateTime <= lastUpdateTime)
                {
                    return new Tuple<GenericBarData, int>(bar, i);
                }
            }

            return null;
        }

        /// <summary>
        /// Runs after CreateBar on every Update, including when tickField is null.
        /// </summary>
        protected virtual void AdditionalUpdate(TimeSeriesField tickField, ActiveRecord record, GenericBarData newBar)
        {
            // To be overridden.
        }
    }
}
