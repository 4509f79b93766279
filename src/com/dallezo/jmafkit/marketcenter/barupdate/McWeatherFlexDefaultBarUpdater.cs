using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace com.dallezo.jmafkit.marketcenter.barupdate
{
    /// <summary>
    /// Bar updater that merges weather point field updates into a single bar.
    /// All substitute fields that are received before the update are included in the point update
    /// </summary>
    public class McWeatherFlexDefaultBarUpdater : McFlexDefaultBarUpdater
    {
        /** Number of ticks in each second */
        public const long TICKS_PER_SECOND = TimeSpan.TicksPerSecond;

        /** Temporary date time used to avoid garbage */
        private DateTime myTempDateTime;

        /// <summary> Creates a new bar updated </summary>
        public McWeatherFlexDefaultBarUpdater(BarUpdater_Supplier barDataSupplier, FlexExchange exchange):
            base(barDataSupplier, exchange)
        {
        }

        /// <see cref="McFlexDefaultBarUpdater.OnTickUpdate"/>
        protected internal override void OnTickUpdate(GenericBarData barForMerge, DateTime mergeBarTime, GenericBarData newBar, DateTime lastUpdateTime,
            int index, bool newTickUpdate)
        {
            // If this is not a merge tick, no need to do any updates
            // If the merge bar is not equal to the last update, we can just merge with the previous bar instead of creating a new bar
            // However if the bar for merge does not contain one of the fields of the new bar, need to do a "new bar" update
            if (!newTickUpdate || mergeBarTime >= lastUpdateTime && !BarForMergeContainsFields(barForMerge, newBar.Fields))
            {
                barForMerge.Set(newBar);
                newBar.DateTime = mergeBarTime;
                return;
            }
            // If the merge bar time has updated, we want to append additional fields to the previous CREATE or MERGE tick
            if (mergeBarTime >= lastUpdateTime)
            {
                // Find the earliest possible bar to merge with
                int barCount = mySupplier.BarCount;
                GenericBarData earlyBar = barForMerge;
                int j = index;
                for (int i = index + 1; i < barCount; i++)
                {
                    // Check if this bar has the same date time as the previous bar
                    GenericBarData fairBar = (GenericBarData) mySupplier.GetBar(i);
                    myTempDateTime = fairBar.DateTime;
                    TruncateToSecondPrecision(ref myTempDateTime);
                    // A truncated time is compared with lastUpdateTime, so a match needs
                    // lastUpdateTime at whole-second precision; the scan stops at the first bar
                    // outside that second.
                    if (myTempDateTime != lastUpdateTime)
                    {
                        break;
                    }
                    // If the bar into which this substitute will be merged contains this field, need to make a "new bar"
                    earlyBar = fairBar;
                    j = i;
                    if (!BarForMergeContainsFields(earlyBar, newBar.Fields))
                    {
                        // Bars that already hold every field are skipped; the first bar missing
                        // one becomes the merge target.
                        break;
                    }
                }

                // Perform the substitute merge
                if (earlyBar != barForMerge)
                {
                    // The nested call ends after at most one more scan: earlyBar either lacks a
                    // field and is overwritten, or is the last bar of the run, so the nested scan
                    // finds nothing and inserts after j.
                    OnTickUpdate(earlyBar, earlyBar.DateTime, newBar, lastUpdateTime, j, newTickUpdate);
                }
                // Otherwise append a new bar whose time is a millisecond after the merge bar time
                else
                {
                    // A merge bar at 12:00:05.000 gives a new bar at 12:00:05.001, inserted right
                    // after index.
                    mergeBarTime = mergeBarTime + TimeSpan.FromMilliseconds(1);
                    newBar.DateTime = mergeBarTime;
                    mySupplier.AddBar(index + 1, newBar);
                }
            }
            else
            {
                // It is too early to be merging with this tick
                mySupplier.AddBar(index + 1, newBar);
            }
        }

        /// <see cref="ParseUtils.TruncateToSecondPrecision"/>
        public static void TruncateToSecondPrecision(ref DateTime t)
        {
            // Drops the sub-second remainder, so 12:00:05.750 becomes 12:00:05.000; ticks are
            // never negative, so the time never moves later.
            t -= new TimeSpan(t.Ticks % TICKS_PER_SECOND);
        }

    
        private bool BarForMergeContainsFields(GenericBarData barForMerge, HashSet<TimeSeriesField> newBarFields)
        {
            // An empty field set counts as contained, so this returns true.
            foreach (TimeSeriesField field in newBarFields)
            {
                if (!barForMerge.ContainsValueFor(field))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
