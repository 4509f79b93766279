/*
 * Produces instants spaced by a fixed millisecond step inside [begin, end) that also fall within a
 * time-of-day range, an allowed month set and an allowed day-of-week set, and are not holidays.
 * Accept tests one instant against every filter. FindGE and FindLE set a starting candidate and
 * snap it onto the step grid taken from the range's Begin. They then walk forward with
 * incrementTime or backward with decrementTime until Accept passes or a bound is crossed. The
 * walkers skip rejected months and days with the month and day helpers, and on reaching a new date
 * they restart at the range's Begin or just before its End.
 */
using System;

namespace CU
{
    public class CUIntradayTraverser : ICUTimeTraverser
    {
        private DateTime myBegin;
        private DateTime myEnd;
        private CUTimeOfDayRange myTimeOfDayRange;
        private CUMonthSet myMonths;
        private CUDayOfWeekSet myDaysOfWeek;
        private ICUDateSet myHolidays;
        private int myStepMS;

        public CUIntradayTraverser(DateTime begin, DateTime end, int stepMS, CUTimeOfDayRange todRange, CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays = null)
        {
            myBegin = begin;
            myEnd = end;
            myStepMS = stepMS;
            myTimeOfDayRange = todRange;
            myMonths = months;
            myDaysOfWeek = daysOfWeek;
            // A null holiday set becomes CUDateSet.Empty, so Accept and acceptDay can call
            // Contains without a null check.
            myHolidays = holidays == null ? CUDateSet.Empty : holidays;
        }

        /// <summary>
        /// incrementTime and decrementTime check this so that a filter that can never pass ends the
        /// search instead of skipping months and days without end.
        /// </summary>
        public bool IsEmpty =>
            myBegin >= myEnd || myMonths.IsEmpty || myDaysOfWeek.IsEmpty || myTimeOfDayRange.IsEmpty;

        public bool Accept(DateTime t)
        {
            return
                t >= myBegin && t < myEnd &&
                isAligned(t) &&
                myTimeOfDayRange.Accept((CUTimeOfDay)t) &&
                myMonths.Accept(t) &&
                myDaysOfWeek.Accept(t) &&
                !myHolidays.Contains(t)
                ;
        }

        public bool FindGE(DateTime t, out DateTime result)
        {
            // Starting from myBegin when t is earlier lets FindMin pass DateTime.MinValue.
            var dCur = t >= myBegin ? t : myBegin;
            dCur = alignUp(dCur);

            while (dCur < myEnd)
            {
                if (Accept(dCur))
                {
                    result = dCur;
                    return true;
                }
                if (!incrementTime(ref dCur))
                    break;
            }
            result = myEnd;
            return false;
        }

        public bool FindGT(DateTime t, out DateTime result)
        {
            // With a one-minute grid that includes 10:00, t = 10:00 becomes 10:00:00.001, which
            // FindGE aligns up to 10:01.
            return FindGE(t.AddMilliseconds(1), out result);
        }

        public bool FindLE(DateTime t, out DateTime result)
        {
            // End is exclusive, so a t at or past it starts one millisecond before myEnd.
            var dCur = t < myEnd ? t : myEnd.AddMilliseconds(-1);
            dCur = alignDown(dCur);

            while (dCur >= myBegin)
            {
                if (Accept(dCur))
                {
                    result = dCur;
                    return true;
                }
                if (!decrementTime(ref dCur))
                    break;
            }

            result = myEnd;
            return false;
        }

        public bool FindLT(DateTime t, out DateTime result)
        {
            return FindLE(t.AddMilliseconds(-1), out result);
        }

        private bool acceptMonth(DateTime t) => myMonths.Accept(t);
        private bool acceptDay(DateTime t) => acceptMonth(t) && myDaysOfWeek.Accept(t) && !myHolidays.Contains(t);

        private bool incrementMonthsIfNeeded(ref DateTime t)
        {
            while (!acceptMonth(t))
            {
                if (t >= myEnd)
                    return false;

                // Jumps to midnight on the first of the next month; incrementTime resets the time
                // of day afterwards because the date has changed.
                var dCur = t.AddMonths(1);
                t = new DateTime(dCur.Year, dCur.Month, 1);               
            }

            return true;
        }

        private bool decrementMonthsIfNeeded(ref DateTime t)
        {
            while (!acceptMonth(t))
            {
                if (t < myBegin)
                    return false;

                var dCur = t.AddMonths(-1);
                // Lands on the last day of the previous month at midnight, for example from March
                // 10 to February 28 or 29.
                t = new DateTime(dCur.Year, dCur.Month, DateTime.DaysInMonth(dCur.Year, dCur.Month));
            }

            return true;
        }

        private bool incrementDaysIfNeeded(ref DateTime t)
        {
            while (!acceptDay(t))
            {
                if (t >= myEnd)
                    return false;

                // A rejected month is skipped whole rather than day by day; otherwise the day
                // moves to the next midnight.
                if (!myMonths.Accept(t))
                {
                    if (!incrementMonthsIfNeeded(ref t))
                        return false;
                }
                else
                {
                    var dCur = t.AddDays(1);
                    t = new DateTime(dCur.Year, dCur.Month, dCur.Day);
                }
            }
            return true;
        }

        private bool decrementDaysIfNeeded(ref DateTime t)
        {
            while (!acceptDay(t))
            {
                if (t < myBegin)
                    return false;

                if (!myMonths.Accept(t))
                {
                    if (!decrementMonthsIfNeeded(ref t))
                        return false;
                }
                else
                {
                    var dCur = t.AddDays(-1);
                    t = new DateTime(dCur.Year, dCur.Month, dCur.Day);
                }
            }

            return true;
        }

        private bool incrementTime(ref DateTime t)
        {
            // Aligning down after the step keeps the candidate on the grid; when t is already
            // aligned, this is t plus one step.
            var dNew = alignDown(t.AddMilliseconds(myStepMS));

            if (Accept(dNew))
            {
                t = dNew;
                return true;
            }

            if (IsEmpty)
                return false;

            if (dNew >= myEnd)
                return false;

            if (!incrementDaysIfNeeded(ref dNew))
                return false;

            // After a day jump, the time restarts at the range's Begin on the new date, which is
            // the earliest candidate on that day.
            if (Date.From(t) != Date.From(dNew))
                dNew = myTimeOfDayRange.Begin.ToDateTime(dNew);

            t = dNew;
            return true;
        }

        private bool decrementTime(ref DateTime t)
        {
            var dNew = alignUp(t.AddMilliseconds(-myStepMS));

            if (Accept(dNew))
            {
                t = dNew;
                return true;
            }

            if (IsEmpty)
                return false;

            if (dNew < myBegin)
                return false;

            if (!decrementDaysIfNeeded(ref dNew))
                return false;

            if (Date.From(t) != Date.From(dNew))
                dNew = alignUp(myTimeOfDayRange.End.ToDateTime(dNew).AddMilliseconds(-myStepMS));

            t = dNew;
            return true;
        }

        /// <summary>
        /// All three use the grid from the range Begin and myStepMS, so Accept, FindGE and FindLE
        /// agree on which instants are grid points.
        /// </summary>
        private bool isAligned(DateTime t) => myTimeOfDayRange.Begin.IsAligned(t, myStepMS);
        private DateTime alignUp(DateTime t) => myTimeOfDayRange.Begin.AlignUp(t, myStepMS);
        private DateTime alignDown(DateTime t) => myTimeOfDayRange.Begin.AlignDown(t, myStepMS);
    }
}
