/*
 * Steps a bar timestamp backward and forward through a calendar grid set by an aggregation,
 * skipping times that a month mask, a day-of-week mask or an intraday time-of-day range reject.
 * The constructor truncates the start time to a bar boundary, picks a one-bar step function for
 * the aggregation type, then moves the time back onto a valid bar. Increment and Decrement apply
 * that step and then repeat it, or jump whole days, until the masks accept the time.
 * DateTime.MinValue and DateTime.MaxValue act as end markers where both methods stop moving.
 */
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.HistoricRecord
{
    class CalendarTimeIterator : TimeIterator
    {
        private Aggregation myAggregation;
        private DateTime myCurrentTime;
        /// <summary>
        /// Step function chosen once by createAddTimeFunction; it takes a bar count, positive to
        /// move forward and negative to move back, and returns the shifted time.
        /// </summary>
        private AddTimeDelegate addTimeFunction;
        private DayOfWeekMask myDayOfWeekMask;
        private TimeOfDayRange myIntradayFilter;
        private MonthMask myMonthMask;
        /// <summary>
        /// Days of week on which weekly bars fall; an empty set is replaced with Friday in the
        /// constructor.
        /// </summary>
        private HashSet<DayOfWeek> myWeeklyBarDays;

        public delegate DateTime AddTimeDelegate(DateTime time, int delta);

        public CalendarTimeIterator(
            Aggregation aggregation,
            MonthMask monthMask,
            DayOfWeekMask dayOfWeekMask,
            TimeOfDayRange intradayFilter,
            DateTime startTime,
            HashSet<DayOfWeek> weeklyBarDays)
        {
            myAggregation = aggregation;
            // Truncation uses the caller's set as passed, before the Friday default below is
            // applied.
            myCurrentTime = myAggregation.TruncateDateTime( startTime, weeklyBarDays);
            myWeeklyBarDays = weeklyBarDays;
            if (myWeeklyBarDays.Count == 0) myWeeklyBarDays = new HashSet<DayOfWeek>() { DayOfWeek.Friday };
            myMonthMask = monthMask;
            myDayOfWeekMask = dayOfWeekMask;
            myIntradayFilter = intradayFilter;
            // The step function has to be set before Increment or Decrement is called, since both
            // call it without checking.
            createAddTimeFunction();
            // Alignment moves backward, so a start on an excluded day or month lands on an earlier
            // allowed bar rather than a later one.
            adjustTimeToMask();
        }

        private void adjustTimeToMask()
        {
            // Nothing to align when the day-of-week mask is empty, no month mask is set, and there
            // is no intraday filter to apply.
            if (myDayOfWeekMask.IsEmpty() && (!myAggregation.IsIntraday || myIntradayFilter == null) && myMonthMask == null) return;
            if (myMonthMask != null) myCurrentTime = myMonthMask.DecrementToValidTime(myCurrentTime, myAggregation);
            // Weekly and longer bars skip the day-of-week mask, since each such bar already spans
            // a whole week or more.
            if (myDayOfWeekMask != null && !myAggregation.IsWeeklyOrGreater)
            {
                myCurrentTime = myDayOfWeekMask.DecrementToValidTime(myCurrentTime, myAggregation);
            }
            if (myAggregation.IsIntraday && myIntradayFilter != null)
            {
                myCurrentTime = myIntradayFilter.DecrementToValidTime(myCurrentTime);
                // Pulling the time back into the time-of-day range can cross midnight onto an
                // excluded day, so the day-of-week mask is applied once more.
                if (!myDayOfWeekMask.IsEmpty())
                {
                    myCurrentTime = myDayOfWeekMask.DecrementToValidTime(myCurrentTime, myAggregation);
                }
            }
        }

        private void createAddTimeFunction()
        {
            // Each case sets how far one step moves: for example Quarterly moves 3 months per
            // step, and Intraday moves IntradayMinutes minutes per step.
            switch(myAggregation.AggregationType)
            {
                case AggregationType.Annually: addTimeFunction = (DateTime time, int delta) => time.AddYears(delta); break;
                case AggregationType.Semiannually: addTimeFunction = (DateTime time, int delta) => time.AddMonths(delta * 6); break;
                case AggregationType.Quarterly: addTimeFunction = (DateTime time, int delta) => time.AddMonths(delta * 3); break;
                case AggregationType.Monthly:
                case AggregationType.MonthlyAverage: addTimeFunction = (DateTime time, int delta) => time.AddMonths(delta); break;
                case AggregationType.Weekly:
                case AggregationType.WeeklyAverage:
                    addTimeFunction = (DateTime time, int delta) =>
                       {
                           // With one bar day each step is a full week. With several, each step
                           // walks day by day to the next listed day: for {Monday, Friday}
                           // starting on a Friday, delta 1 gives the next Monday and delta 2 the
                           // Friday after.
                           if (myWeeklyBarDays.Count == 1) return time.AddDays(delta * 7);
                           int increment = delta < 0 ? -1 : 1;
                           int days = Math.Abs(delta);
                           DateTime tempTime = time;
                           for (int i = 0; i < days; i++)
                           {
                               tempTime = tempTime.AddDays(increment);
                               while (!myWeeklyBarDays.Contains(tempTime.DayOfWeek)) tempTime = tempTime.AddDays(increment);
                           }
                           return tempTime;
                       };
                    break;
                case AggregationType.Daily: addTimeFunction = (DateTime time, int delta) => time.AddDays(delta); break;
                case AggregationType.Intraday: addTimeFunction = (DateTime time, int delta) => time.AddMinutes(delta * myAggregation.IntradayMinutes); break;
                // Tick bars get a step function only when they are measured in seconds, moving one
                // second per step.
                case AggregationType.TickBar:
                    if (myAggregation.TickBarType == TickBarType.Seconds)
                    {
                        addTimeFunction = (DateTime time, int delta) => time.AddSeconds(delta);
                    }
                    break;
            }
        }


        public void Increment()
        {
            // At either end marker the time stays put, since stepping past DateTime's range would
            // throw.
            if (myCurrentTime == DateTime.MinValue || myCurrentTime == DateTime.MaxValue) return;
            myCurrentTime = addTimeFunction(Time, 1);

            if (myAggregation.IsIntraday && myIntradayFilter != null)
            {
                // Bars outside the time-of-day range are skipped one bar at a time, so intraday
                // bars walk through the closed hours until the range opens again.
                while (!myIntradayFilter.Contains(myCurrentTime))
                {
                    myCurrentTime = addTimeFunction(Time, 1);
                }
            }

            // Loops because fixing one mask can break the other: moving past an excluded weekday
            // can enter an excluded month, and moving past an excluded month can land on an
            // excluded weekday.
            while((myMonthMask != null && !myMonthMask.IsValid(myCurrentTime)) || 
                  (!myAggregation.IsWeeklyOrGreater && myDayOfWeekMask != null && !myDayOfWeekMask.IsValid(myCurrentTime)))
            {
                if (myMonthMask != null)
                {
                    while (!myMonthMask.IsValid(myCurrentTime))
                    {
                        myCurrentTime = addTimeFunction(Time, 1);
                    }
                }
                if (!myAggregation.IsWeeklyOrGreater && myDayOfWeekMask != null)
                {
                    while (!myDayOfWeekMask.IsValid(myCurrentTime))
                    {
                        // Intraday bars jump a whole day so the time of day found above is kept;
                        // daily bars use the normal one-bar step.
                        if (myAggregation.AggregationType == AggregationType.Weekly || myAggregation.AggregationType == AggregationType.WeeklyAverage) myCurrentTime = myCurrentTime.AddDays(1);
                        else if (myAggregation.IsIntraday) myCurrentTime = myCurrentTime.AddDays(1);
                        else myCurrentTime = addTimeFunction(Time, 1);
                    }
                }
            }

        }

        public void Decrement()
        {
            if (myCurrentTime == DateTime.MinValue || myCurrentTime == DateTime.MaxValue) return;
            // Mirrors Increment, but each loop also stops at DateTime.MinValue so a backward walk
            // that finds no valid time ends at the earliest date.
            myCurrentTime = addTimeFunction(myCurrentTime, -1);
            if (myAggregation.IsIntraday && myIntradayFilter != null)
            {
                while (!myIntradayFilter.Contains(myCurrentTime) && myCurrentTime != DateTime.MinValue)
                {
                    myCurrentTime = addTimeFunction(myCurrentTime, -1);
                }
            }
            while ((myMonthMask != null && !myMonthMask.IsValid(myCurrentTime)) && myCurrentTime != DateTime.MinValue ||
                    (!myAggregation.IsWeeklyOrGreater && myDayOfWeekMask != null && !myDayOfWeekMask.IsValid(myCurrentTime))  && myCurrentTime != DateTime.MinValue)
            {
                if (myMonthMask != null)
                {
                    while (!myMonthMask.IsValid(myCurrentTime) && myCurrentTime != DateTime.MinValue)
                    {
                        myCurrentTime = addTimeFunction(myCurrentTime, -1);
                    }
                }
                if (!myAggregation.IsWeeklyOrGreater && myDayOfWeekMask != null)
                {
                    while (!myDayOfWeekMask.IsValid(myCurrentTime) && myCurrentTime != DateTime.MinValue)
                    {
                        if (myAggregation.AggregationType == AggregationType.Weekly || myAggregation.AggregationType == AggregationType.WeeklyAverage) myCurrentTime = myCurrentTime.AddDays(-1);
                        else if (myAggregation.IsIntraday) myCurrentTime = myCurrentTime.AddDays(-1);
                        else myCurrentTime = addTimeFunction(myCurrentTime, -1);
                    }
                }
            }
        }

        public DateTime Time
        {
            get { return myCurrentTime; }
        }
        public TimeIterator MakeCopy()
        {
            // The copy is rebuilt through the constructor from the current time, so it goes
            // through truncation and mask alignment again and shares the same mask objects and
            // bar-day set.
            return new CalendarTimeIterator(myAggregation, myMonthMask, myDayOfWeekMask, myIntradayFilter, myCurrentTime, myWeeklyBarDays);
        }
    }
}
