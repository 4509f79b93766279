/*
 * Walks dates in a half-open range [begin, end) at daily, weekly, monthly, quarterly or yearly
 * steps, with optional month, weekday and holiday filters. Each traverser answers Accept plus four
 * searches; FindGT and FindLT shift the start by one day and reuse FindGE and FindLE. The
 * extension methods build ordered enumeration on top of these by starting at FindMin or FindMax
 * and repeatedly asking for the next date strictly past the last one. CUDateTraverser is a factory
 * that picks the traverser class and fills in default filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU {

    public static class CUDateTraverserExtension {
        /// <summary>
        /// Searching upward from Date.MinValue yields the first accepted date; false when the
        /// traverser accepts nothing.
        /// </summary>
        public static bool FindMin(this ICUDateTraverser src, out Date result) {
            return src.FindGE(Date.MinValue, out result);
        }

        public static bool FindMax(this ICUDateTraverser src, out Date result) {
            return src.FindLE(Date.MaxValue, out result);
        }

        /// <summary>
        /// Yields in ascending order: each FindGT starts one day past the date just yielded, so
        /// every accepted date comes out exactly once. Nothing is yielded if FindMin fails, and the
        /// loop ends when FindGT returns false.
        /// </summary>
        public static IEnumerable<Date> Enumerate(this ICUDateTraverser src) {
            Date dCur;
            if (src.FindMin(out dCur)) {
                do {
                    yield return dCur;
                } while (src.FindGT(dCur, out dCur));
            }
        }

        /// <summary>
        /// Mirror of Enumerate: starts at FindMax and descends through FindLT, one day below each
        /// yielded date.
        /// </summary>
        public static IEnumerable<Date> EnumerateReversed(this ICUDateTraverser src) {
            Date dCur;
            if (src.FindMax(out dCur)) {
                do {
                    yield return dCur;
                } while (src.FindLT(dCur, out dCur));
            }
        }

        public static IEnumerable<Date> Enumerate(this ICUDateTraverser src, bool reverse) {
            return reverse ? src.EnumerateReversed() : src.Enumerate();
        }

        public static Date[] ToArray(this ICUDateTraverser src, bool reverse = false) {
            return src.Enumerate(reverse).ToArray();
        }

        public static List<Date> ToList(this ICUDateTraverser src, bool reverse = false) {
            return src.Enumerate(reverse).ToList();
        }

        /// <summary>
        /// Deferred filter: input is only checked against Accept as the result is enumerated,
        /// keeping input order and duplicates.
        /// </summary>
        public static IEnumerable<Date> Select(this ICUDateTraverser src, IEnumerable<Date> input) {
            foreach (Date d in input) {
                if (src.Accept(d)) {
                    yield return d;
                }
            }
        }

        /// <summary>
        /// Eager form of Select that walks the whole input at once into a new list.
        /// </summary>
        public static List<Date> SelectList(this ICUDateTraverser src, IEnumerable<Date> input) {
            var result = new List<Date>();
            foreach (Date d in input) {
                if (src.Accept(d)) {
                    result.Add(d);
                }
            }
            return result;
        }

        public static Date[] SelectArray(this ICUDateTraverser src, IEnumerable<Date> input) {
            return src.SelectList(input).ToArray();
        }
    }

    public class CUDateTraverser {

        /// <summary>
        /// holidays may be null; the daily traverser then substitutes CUDateSet.Empty.
        /// </summary>
        public static ICUDateTraverser GetDaily(
              Date begin, Date end
            , CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays) {
            return new CUDailyTraverser(begin, end, months, daysOfWeek, holidays);
        }

        public static ICUDateTraverser GetDaily(Date begin, Date end) {
            return new CUDailyTraverser(begin, end);
        }

        /// <summary>
        /// Only dates falling on weekBegining are produced, Saturday unless given.
        /// </summary>
        public static ICUDateTraverser GetWeekly(Date begin, Date end, CUMonthSet months, DayOfWeek weekBegining = DayOfWeek.Saturday) {
            return new CUWeeklyTraverser(begin, end, months, weekBegining);
        }

        public static ICUDateTraverser GetWeekly(Date begin, Date end, DayOfWeek weekBegining = DayOfWeek.Saturday) {
            return new CUWeeklyTraverser(begin, end, CUMonthSet.All, weekBegining);
        }

        public static ICUDateTraverser GetMonthly(Date begin, Date end, CUMonthSet months) {
            return new CUMonthlyTraverser(begin, end, months);
        }

        public static ICUDateTraverser GetMonthly(Date begin, Date end) {
            return new CUMonthlyTraverser(begin, end, CUMonthSet.All);
        }

        public static ICUDateTraverser GetQuarterly(Date begin, Date end) {
            return new CUQuarterlyTraverser(begin, end);
        }

        public static ICUDateTraverser GetYearly(Date begin, Date end) {
            return new CUYearlyTraverser(begin, end);
        }

        /// <summary>
        /// Each test builds a traverser over a span ending today and forces full enumeration into
        /// an array, running the search loops end to end.
        /// </summary>
        private static void testDaily()
        {
            // Passing null holidays exercises the fallback to CUDateSet.Empty.
            ICUDateTraverser q = CUDateTraverser.GetDaily(Date.Today - 100, Date.Today, CUMonthSet.All, CUDayOfWeekSet.Workdays, null);
            var a = q.Enumerate().ToArray();
        }

        private static void testWeekly() {
            ICUDateTraverser q = CUDateTraverser.GetWeekly(Date.Today - 366, Date.Today, DayOfWeek.Saturday);
            var a = q.Enumerate().ToArray();
        }

        private static void testMonthly() {
            ICUDateTraverser q = CUDateTraverser.GetMonthly(Date.Today - 365*5, Date.Today);
            var a = q.Enumerate().ToArray();
        }

        private static void testQuarterly() {
            ICUDateTraverser q = CUDateTraverser.GetQuarterly(Date.Today - 365 * 5, Date.Today);
            var a = q.Enumerate().ToArray();
        }

        private static void testYearly() {
            ICUDateTraverser q = CUDateTraverser.GetYearly(Date.Today - 365 * 5, Date.Today);
            var a = q.Enumerate().ToArray();
        }

        public static void UnitTest() {
            testDaily();
            testWeekly();
            testMonthly();
            testQuarterly();
            testYearly();
        }
    }


    /// <summary>
    /// Produces every day in [begin, end) that passes the month, weekday and holiday filters,
    /// scanning one day at a time.
    /// </summary>
    public class CUDailyTraverser : ICUDateTraverser {
        private Date myBegin;
        private Date myEnd;
        private CUMonthSet myMonths;
        private CUDayOfWeekSet myDaysOfWeek;
        /// <summary>
        /// Never null after construction, so Accept can call Contains without a guard.
        /// </summary>
        private ICUDateSet myHolidays;

        public CUDailyTraverser(Date begin, Date end, CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays) {
            myBegin = begin;
            myEnd = end;
            myMonths = months;
            myDaysOfWeek = daysOfWeek;
            myHolidays = holidays == null ? CUDateSet.Empty : holidays;
        }

        public CUDailyTraverser(Date begin, Date end) : this(begin, end, CUMonthSet.All, CUDayOfWeekSet.All, null) { }

        /// <summary>
        /// End defaults to Date.MaxValue, which itself is still excluded by the half-open check.
        /// </summary>
        public CUDailyTraverser(Date begin) : this(begin, Date.MaxValue) { }

        public CUDailyTraverser() : this(Date.MinValue) { }

        public bool IsEmpty {
            get {
                // Looks only at bounds and the month and weekday sets; holidays are not consulted,
                // so a non-empty traverser can still find nothing.
                return myBegin >= myEnd || myMonths.IsEmpty || myDaysOfWeek.IsEmpty;
            }
        }

        /// <summary>
        /// myBegin is accepted and myEnd is not.
        /// </summary>
        public bool Accept(Date d) {
            return d >= myBegin && d < myEnd && myMonths.Accept(d) && myDaysOfWeek.Accept(d) && !myHolidays.Contains(d);
        }

        /// <summary>
        /// Clamps the start up to myBegin, then tests each day until myEnd, so cost grows with the
        /// gap to the next accepted day. Example: from two days before myBegin, the scan starts at
        /// myBegin itself.
        /// </summary>
        public bool FindGE(Date from, out Date result) {
            Date dCur = @from >= myBegin ? @from : myBegin;
            for (; dCur < myEnd; dCur += 1) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            // On failure result holds myEnd, which is never an accepted date; only the returned
            // flag tells whether a date was found.
            result = myEnd;
            return false;
        }

        public bool FindGT(Date from, out Date result) {
            // from + 1 makes FindGE skip from itself, giving a strictly greater date.
            return FindGE(from + 1, out result);
        }

        public bool FindLE(Date from, out Date result) {
            // Clamps to myEnd - 1, the last day inside the range. Example: end on the 10th and
            // from on the 15th start the scan at the 9th.
            Date dCur = @from < myEnd ? @from : myEnd -1;
            for (; dCur >= myBegin; dCur -= 1) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindLT(Date from, out Date result) {
            return FindLE(from - 1, out result);
        }
    }

    /// <summary>
    /// Produces only dates on the week-start weekday that lie in [begin, end) and in an allowed
    /// month.
    /// </summary>
    public class CUWeeklyTraverser : ICUDateTraverser {
        private Date myBegin;
        private Date myEnd;
        private CUMonthSet myMonths;
        private DayOfWeek myWeekStart;

        public CUWeeklyTraverser(Date begin, Date end, CUMonthSet months, DayOfWeek weekStart) {
            myBegin = begin;
            myEnd = end;
            myMonths = months;
            myWeekStart = weekStart;
        }

        public CUWeeklyTraverser(Date begin, Date end) : this(begin, end, CUMonthSet.All, DayOfWeek.Saturday) { }

        public CUWeeklyTraverser(Date begin) : this(begin, Date.MaxValue) { }

        public CUWeeklyTraverser() : this(Date.MinValue) { }

        public bool IsEmpty {
            get {
                // Ignores the weekday, so a range shorter than a week can report non-empty yet
                // contain no week start.
                return myBegin >= myEnd || myMonths.IsEmpty;
            }
        }

        public bool Accept(Date d) {
            return d >= myBegin && d < myEnd && myMonths.Accept(d) && d.DayOfWeek == myWeekStart;
        }

        /// <summary>
        /// Steps forward at most six days to the first week-start weekday at or after d, stopping
        /// at Date.MaxValue so it never steps past the largest Date.
        /// </summary>
        private Date alignUp(Date d) {
            for (; d < Date.MaxValue && (d.DayOfWeek != myWeekStart); d += 1) { }
            return d;
        }

        private Date alignDown(Date d) {
            // Mirror of alignUp, stepping back and stopping at Date.MinValue.
            for (; d > Date.MinValue && (d.DayOfWeek != myWeekStart); d -= 1) { }
            return d;
        }

        /// <summary>
        /// After alignment every candidate already falls on the right weekday, so the loop advances
        /// seven days and Accept only filters by bounds and month. Example: Saturday weeks and from
        /// on a Wednesday align to the following Saturday, then later Saturdays are tried until one
        /// lies in an allowed month.
        /// </summary>
        public bool FindGE(Date from, out Date result) {
            Date dCur = @from >= myBegin ? @from : myBegin;
            dCur = alignUp(dCur);
            for (; dCur < myEnd; dCur += 7) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindGT(Date from, out Date result) {
            return FindGE(from + 1, out result);
        }

        public bool FindLE(Date from, out Date result) {
            // Clamps to the last day inside the range, aligns back to the previous week start,
            // then steps back by weeks while still at or after myBegin.
            Date dCur = from < myEnd ? from : myEnd - 1;
            dCur = alignDown(dCur);
            for (; dCur >= myBegin; dCur -= 7) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindLT(Date from, out Date result) {
            return FindLE(from - 1, out result);
        }
    }

    /// <summary>
    /// Produces the first day of each month in [begin, end) whose month passes the filter.
    /// </summary>
    public class CUMonthlyTraverser : ICUDateTraverser {
        private Date myBegin;
        private Date myEnd;
        private CUMonthSet myMonths;

        public CUMonthlyTraverser(Date begin, Date end, CUMonthSet months) {
            myBegin = begin;
            myEnd = end;
            myMonths = months;
        }

        public CUMonthlyTraverser(Date begin, Date end) : this(begin, end, CUMonthSet.All) { }

        public CUMonthlyTraverser(Date begin) : this(begin, Date.MaxValue) { }

        public CUMonthlyTraverser() : this(Date.MinValue) { }


        public bool IsEmpty {
            get {
                return myBegin >= myEnd || myMonths.IsEmpty;
            }
        }

        public bool Accept(Date d) {
            return d >= myBegin && d < myEnd && myMonths.Accept(d) && d.Day == 1;
        }

        private Date alignUp(Date d) {
            // A date past day 1 moves to the next month start, and a day-1 date stays.
            // Date.MaxValue is left as is, so NextMonthStart is never asked to go beyond it.
            // Example: the 15th of March becomes the 1st of April.
            return (d < Date.MaxValue && d.Day > 1) ? d.NextMonthStart : d;
        }


        private Date alignDown(Date d) {
            // MonthStart is at or before d, so rounding down never skips an eligible date; if it
            // lands before myBegin, the loop below simply ends.
            return d.MonthStart;
        }

        /// <summary>
        /// Example: begin on the 20th of January with only odd months allowed aligns to the 1st of
        /// February, which is rejected, then returns the 1st of March.
        /// </summary>
        public bool FindGE(Date from, out Date result) {
            Date dCur = @from >= myBegin ? @from : myBegin;
            dCur = alignUp(dCur);
            for (; dCur < myEnd; dCur = dCur.NextMonthStart) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindGT(Date from, out Date result) {
            return FindGE(from + 1, out result);
        }

        public bool FindLE(Date from, out Date result) {
            // myEnd - 1 keeps the excluded end out: with end on the 1st of April the search starts
            // on the 31st of March and aligns to the 1st of March.
            Date dCur = from < myEnd ? from : myEnd - 1;
            dCur = alignDown(dCur);
            for (; dCur >= myBegin; dCur = dCur.PrevMonthStart) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindLT(Date from, out Date result) {
            return FindLE(from - 1, out result);
        }
    }

    /// <summary>
    /// Produces quarter starts, the first day of January, April, July or October, in [begin, end).
    /// </summary>
    public class CUQuarterlyTraverser : ICUDateTraverser {
        private Date myBegin;
        private Date myEnd;

        public CUQuarterlyTraverser(Date begin, Date end) {
            myBegin = begin;
            myEnd = end;
        }

        public CUQuarterlyTraverser(Date begin) : this(begin, Date.MaxValue) { }

        public CUQuarterlyTraverser() : this(Date.MinValue) { }

        public bool IsEmpty {
            get {
                return myBegin >= myEnd;
            }
        }

        private static bool isQuarterBeginningMonth(int iMonth) {
            switch (iMonth) {
                case 1:
                case 4:
                case 7:
                case 10:
                    return true;
                default:
                    return false;
            }
        }

        private static bool isQuarterBeginning(Date d) {
            return d.Day == 1 && isQuarterBeginningMonth(d.Month);
        }

        public bool Accept(Date d) {
            return d >= myBegin && d < myEnd && isQuarterBeginning(d);
        }

        private Date alignUp(Date d) {
            // NextMonthStart from mid-month lands on the next day 1, and at most three steps reach
            // a quarter start. Example: the 15th of February goes to the 1st of March, then the
            // 1st of April.
            while(!isQuarterBeginning(d)) {
                d = d.NextMonthStart;
            }
            return d;
        }

        private Date alignDown(Date d) {
            // Rounding to the month start first makes the loop compare only day-1 dates. Example:
            // the 20th of May goes to the 1st of May, then the 1st of April.
            d = d.MonthStart;
            while (!isQuarterBeginning(d)) {
                d = d.PrevMonthStart;
            }
            return d;
        }

        public bool FindGE(Date from, out Date result) {
            Date dCur = @from >= myBegin ? @from : myBegin;
            dCur = alignUp(dCur);
            while (dCur < myEnd) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
                // Three month starts after a quarter start is the next quarter start, so alignment
                // is kept.
                dCur = dCur.NextMonthStart.NextMonthStart.NextMonthStart;
            }
            result = myEnd;
            return false;
        }

        public bool FindGT(Date from, out Date result) {
            return FindGE(from + 1, out result);
        }

        public bool FindLE(Date from, out Date result) {
            Date dCur = from < myEnd ? from : myEnd - 1;
            dCur = alignDown(dCur);
            while (dCur >= myBegin) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
                // Three month starts back from a quarter start is the previous quarter start.
                dCur = dCur.PrevMonthStart.PrevMonthStart.PrevMonthStart;
            }
            result = myEnd;
            return false;
        }

        public bool FindLT(Date from, out Date result) {
            return FindLE(from - 1, out result);
        }
    }

    /// <summary>
    /// Produces the dates in [begin, end) for which IsYearStart holds, stepping one year at a time.
    /// </summary>
    public class CUYearlyTraverser : ICUDateTraverser {
        private Date myBegin;
        private Date myEnd;

        public CUYearlyTraverser(Date begin, Date end) {
            myBegin = begin;
            myEnd = end;
        }

        public CUYearlyTraverser(Date begin) : this(begin, Date.MaxValue) { }

        public CUYearlyTraverser() : this(Date.MinValue) { }

        public bool IsEmpty {
            get {
                return myBegin >= myEnd;
            }
        }

        public bool Accept(Date d) {
            return d >= myBegin && d < myEnd && (d.IsYearStart);
        }

        private Date alignUp(Date d) {
            // A date already on a year start stays; any other date moves to the next year start.
            if (!d.IsYearStart) {
                d = d.NextYearStart;
            }
            return d;
        }


        private Date alignDown(Date d) {
            // May land before myBegin, in which case the loop in FindLE ends at once and returns
            // false.
            return d.YearStart;
        }

        public bool FindGE(Date from, out Date result) {
            Date dCur = @from >= myBegin ? @from : myBegin;
            dCur = alignUp(dCur);
            for (; dCur < myEnd; dCur = dCur.NextYearStart) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindGT(Date from, out Date result) {
            return FindGE(from + 1, out result);
        }

        public bool FindLE(Date from, out Date result) {
            Date dCur = from < myEnd ? from : myEnd - 1;
            dCur = alignDown(dCur);
            for (; dCur >= myBegin; dCur = dCur.PrevYearStart) {
                if (Accept(dCur)) {
                    result = dCur;
                    return true;
                }
            }
            result = myEnd;
            return false;
        }

        public bool FindLT(Date from, out Date result) {
            return FindLE(from - 1, out result);
        }
    }



}
