using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    public class MultiTicksBarSetter : DefaultBarsSetter
    {
        public override void OnBarsSet(List<GenericBarData> newBars, BarsSetter_BarsSupplier supplier)
        {
            if (newBars.Count == 0)
            {
                return; //send updated flag only when real changes applied - otherwise we get flicker on quote charts
            }
            OnStandardBarSet(newBars, supplier);
        }

        /// <summary>
        /// Forces strictly increasing tick times, since a tick with an equal time would be skipped
        /// when set into the bar series.
        /// </summary>
        protected internal override void CorrectDateTimes(List<GenericBarData> newTicks, Aggregation aggregation, BarsSetter_BarsSupplier supplier)
        {
            // We will modify some of the ticks to make sure we do not produce duplicate Tick.dateTime(s). In reality there is very small percent of duplicates.
            // If we will not take care of them, tick will be just skipped during setting into BarSeries. For convenience we will modify first of such duplicates.
            DateTime prevDate = new DateTime();
            // Both start at DateTime's default (its minimum), so the first tick is changed only if
            // it sits exactly at that minimum.
            DateTime curDate = new DateTime();
            foreach (GenericBarData bar in newTicks)
            {
                curDate = bar.DateTime;
                // Each clash moves the later tick to 1 ms past the previous one, e.g.
                // 10:00:00.000, 10:00:00.000, 10:00:00.000 become .000, .001, .002; an
                // earlier-than-previous tick is also pushed forward.
                if (curDate <= prevDate)
                {
                    curDate = prevDate;
                    curDate = curDate.AddMilliseconds(1);
                    bar.DateTime = curDate;
                }
                prevDate = curDate;
            }
        }
    }
}
