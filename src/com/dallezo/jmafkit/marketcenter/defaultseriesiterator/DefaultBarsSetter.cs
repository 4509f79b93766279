using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;
using System.Linq;
using LanriLia.CommonUtils;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    /// <summary>
    /// Merges incoming bars into the supplier's bar list by date. The new bars are expected in
    /// ascending time order, with the old list sorted the same way.
    /// </summary>
    public class DefaultBarsSetter : BarsSetter
    {
        /// <summary>
        /// Perform all steps necessary to correctly set new bars in the table
        /// </summary>
        /// <param name="newBars">given bar input</param>
        /// <param name="supplier"> bars supplier</param>
        public virtual void OnBarsSet(List<GenericBarData> newBars, BarsSetter_BarsSupplier supplier)
        {
            // An empty input leaves the supplier's bars unchanged. This also protects the bars[0]
            // access further on.
            if (newBars.Count == 0)
            {
                // do nothing
                return;
            }

            OnStandardBarSet(newBars, supplier);
        }

        /// <summary>
        /// On Standard means Set Bars for which Iterators exist (this is because others calendar set bars are not based on WhenAvailable nor valueAvailable mechs ...)
        /// </summary>
        /// <param name="bars"></param>
        /// <param name="supplier"></param>
        protected internal 
     virtual void OnStandardBarSet(List<GenericBarData> bars, BarsSetter_BarsSupplier supplier)
        {
            // Dates are corrected first. The searches below compare the corrected times against
            // the old bars.
            Aggregation aggregation = supplier.Aggregation;

            // just in case - fix DateTime of an newly added bars
            CorrectDateTimes(bars, aggregation, supplier);

            List<GenericBarData> oldBars = supplier.Bars;

            // The first result is where the new range starts in the old list. The second is
            // checked against zero to choose a path: a negative value sends control to the append
            // path.
            int oldBarNewStartPosition = FindBarPositionSmallerThanOrEqualTo(bars[0].DateTime, oldBars);
            int newBarNewStartPosition = FindBarPositionSmallerThanOrEqualTo(bars[bars.Count - 1].DateTime, oldBars);

            // Sized for the worst case, where every old and new bar is kept.
            List<GenericBarData> salvagedBars = supplier.CreateNewBars(bars.Count + oldBars.Count);

            if (newBarNewStartPosition >= 0)
            {
                // add missing bars
                int oldBarPosition = 0, newBarPosition = 0;
                DateTime oldTime = default(DateTime);
                DateTime newTime = default(DateTime);

                // stuff before replacement - add bars
                if (oldBarNewStartPosition > 0)
                {
                    // Old bars before the overlap are kept unchanged.
                    while (oldBarPosition < oldBarNewStartPosition)
                    {
                        salvagedBars.Add(oldBars[oldBarPosition]);
                        OnBarAdded(oldBars[oldBarPosition++]); // do something if any bars are added ....
                    }
                }

                // stuff inside (replacing)  DOUBLE check :(
                while (oldBarPosition < oldBars.Count)
                {
                    oldTime = oldBars[oldBarPosition].DateTime;

                    if (newBarPosition < bars.Count)
                    {
                        newTime = bars[newBarPosition].DateTime;
                        // A new bar between old bars is inserted. It is first flattened against
                        // the last kept bar so no price gap appears.
                        if (newTime < oldTime)
                        {
                            if (AvoidSessionCheckingFor(aggregation) || IsInSession(newTime))
                            {
                                if (salvagedBars.Count > 0)
                                {
                                    // use salvaged first - set close to open (flat line)
                                    bars[newBarPosition].Set(salvagedBars[salvagedBars.Count - 1], false);
                                }

                                // such a date is in session time (if it has been checked) - add bar & check input bar values
                                salvagedBars.Add(bars[newBarPosition]);
                                AdditionalChecker(bars[newBarPosition]); // do something if needed, e.g. check max of the bar values
                                OnBarAdded(bars[newBarPosition]);
                            }
                            newBarPosition++;
                            continue;
                        }
                        else if (newTime == oldTime)
                        {
                            GenericBarData fromOld = oldBars[oldBarPosition++];
                            fromOld.Set(bars[newBarPosition++]);
                            salvagedBars.Add(fromOld);
                            OnBarAdded(fromOld);
                            continue;
                        }
                    }
                    else
                    {
                        // all new bars processed - flatten the remaining old bars to the last new bar
                        GenericBarData fromOldOnly = oldBars[oldBarPosition++];
                        fromOldOnly.Set(bars[bars.Count - 1], false);
                        salvagedBars.Add(fromOldOnly);
                        continue;
                    }
                    // Reached when the new bar is later than the old one. The old bar is kept but
                    // flattened to the bar before it.
                    GenericBarData fromNew = oldBars[oldBarPosition++];

                    // this will only happen if there were no new bars given we are processing them - simply create flat out bar
                    if (salvagedBars.Count > 0)
                    {
                        // use salvaged first - set close to open (flat line)
                        fromNew.Set(salvagedBars[salvagedBars.Count - 1], false);
                    }
                    salvagedBars.Add(fromNew);
                    OnBarAdded(fromNew);
                }

                // stuff after replacement - add bars
                while (newBarPosition < bars.Count)
                {
                    GenericBarData leftNew = bars[newBarPosition++];
                    newTime = leftNew.DateTime;
                    if (AvoidSessionCheckingFor(aggregation) || IsInSession(newTime))
                    {
                        leftNew.Set(oldBars[oldBars.Count - 1], false); // correct leftNew open/high/low to close of the last old bar
                        salvagedBars.Add(leftNew);
                    }
                }
            }
            else
            {
                // just add them in
                DateTime dateTime = default(DateTime);
                // Append path: new bars are added first, and the old bars go after them.
                foreach (GenericBarData d in bars)
                {
                    dateTime = d.DateTime;
                    if (AvoidSessionCheckingFor(aggregation) || IsInSession(dateTime))
                    {
                        // add new bars
                        salvagedBars.Add(d);
                        AdditionalChecker(d); // do something if needed, i.e. check max of the bar values
                        OnBarAdded(d);
                    }
                }

                if (oldBars.Count > 0 && bars.Count > 0)
                {
                    // fill in old bars
                    {
                        // Every field of the last new bar is given a null value on old bars that
                        // lack it. The walk stops at the first old bar that already has all of
                        // them.
                        HashSet<TimeSeriesField> fields = bars[bars.Count - 1].Fields;
                        foreach (GenericBarData d in oldBars)
                        {
                            bool exit = true;
                            foreach (TimeSeriesField f in fields)
                            {
                                if (!d.ContainsValueFor(f))
                                {
                                    d.SetValueFor(f, null);
                                    exit = false;
                                }
                            }

                            if (exit)
                            {
                                break;
                            }
                        }
                    }

                    // finally - add old ones
                    salvagedBars.AddRange(oldBars);
                }
            }

            // Hands the merged list to the supplier as its bar table.
            supplier.UpdateBars(salvagedBars);
        }

        /// <summary>
        /// Make sure DateTimes are MOSTLY on "timezone center" representative value
        /// </summary>
        /// <param name="bars"></param>
        /// <param name="aggregation"></param>
        /// <param name="supplier"></param>
        protected internal 
     virtual void CorrectDateTimes(List<GenericBarData> bars, Aggregation aggregation, BarsSetter_BarsSupplier supplier)
        {
            // Only daily and larger aggregations are moved. Intraday times are kept as they are.
            if (Aggregation.IsDailyAndLarger(aggregation))
            {
                DateTime curDate = default(DateTime);
                DateTime lastDate = default(DateTime);
                DateTime last = default(DateTime);
                int  possibleDateMapValue = supplier.DayMap;
                DayOfWeek weeklyBarDay = supplier.WeeklyBarDay;
                foreach (GenericBarData bar in bars)
                {
                    curDate = bar.DateTime;
                    // Weekly bars ending on Friday use the day map, and other weekdays use the
                    // supplier's weekly bar day. The moved result is assigned back to curDate.
                    if (weeklyBarDay == DayOfWeek.Friday)
                    {
                        curDate = DateUtils.MoveDateToAppropriatePeriod(aggregation, curDate, possibleDateMapValue <=31);
                    }
                    else
                    {
                        curDate = DateUtils.MoveDateToAppropriatePeriod(aggregation, curDate, weeklyBarDay, true);
                    }

                    // When two bars land on the same day, the later one is pushed 1 ms past the
                    // previous one, so each bar keeps a distinct time.
                    if (last.Equals(curDate))
                    {
                        curDate = lastDate;
                        curDate += TimeSpan.FromMilliseconds(1);     // somehow prevent
                    }
                    bar.DateTime = curDate;
                    lastDate = curDate;
                    last = lastDate;
                    last = last.TruncatedToDayPrecision();
                    continue;
                }
            }
        }

        /// <summary>
        /// Is aggregation adequate for sessionSchedule checking etc ... for iteration/adding bars etc..
        /// </summary>
        /// <param name="aggregation"></param>
        /// <returns></returns>
        protected internal 
     virtual bool AvoidSessionCheckingFor(Aggregation aggregation)
        {
            // Only intraday aggregation is checked against sessions.
            return !(aggregation == Aggregation.INTRADAY);
        }

        /// <summary>
        /// Is given time part of a session time
        /// </summary>
        /// <param name="utc">time</param>
        /// <returns>true -> is</returns>
        protected internal 
     virtual bool IsInSession(DateTime utc)
        {
            // not yet needed - scopes not processed and we are not using them yet
            return true;
        }

        /// <summary>
        /// Check given new bar on thing we need to save, i.e. max/low etc ..
        /// </summary>
        /// <param name="newBar"></param>
        protected internal 
     virtual void AdditionalChecker(GenericBarData newBar)
        {
        }

        /// <summary>
        /// Each time any bar offset or other field is set combination
        /// No bar is aware if any other aspect has already been set well or not - since iterator is performing greedy reads of all fields / processes fields before scopes etc ...
        /// </summary>
        /// <param name="bar"></param>
        protected internal 
     virtual void OnBarAdded(GenericBarData bar)
        {
        }

        private void OnStaticBarSet(List<GenericBarData> bars)
        {
        }

        /// <summary>
        /// The index of the last old bar at or before d. A negative result is assumed to mean that
        /// no such bar exists.
        /// </summary>
        private int FindBarPositionSmallerThanOrEqualTo(DateTime d, List<GenericBarData> originalBars)
        {
            return new BarsSetter_FinderSmallerOrEqual(originalBars, d).Find(0, originalBars.Count - 1);
        }
    }
}
