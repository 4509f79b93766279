/*
 * Static factories build ICUTimeTraverser instances. Intraday steps pass down a chain, from hours
 * to minutes to seconds to milliseconds, and end in CUIntradayTraverser. Overloads without filters
 * pass the Complete time-of-day range, all months, all days of the week and no holidays. Daily,
 * weekly, monthly, quarterly and yearly traversers come from CUDateTraverser and are wrapped in
 * CUTimeTraverserProxy, so they yield midnights as DateTime. UnitTest runs one enumeration of 100
 * units from today for six of the factory kinds.
 */
using System;
using System.Linq;

namespace CU
{
    public class CUTimeTraverser
    {
        static public ICUTimeTraverser GetSeconds(DateTime begin, DateTime end, int nSeconds, CUTimeOfDayRange todRange, CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays = null)
        {
            // The millisecond step is an int, so nSeconds times 1000 must stay within int range,
            // which allows up to 2,147,483 seconds.
            return new CUIntradayTraverser(begin, end, nSeconds * 1000, todRange, months, daysOfWeek, holidays);
        }

        static public ICUTimeTraverser GetSeconds(DateTime begin, DateTime end, int nSeconds = 1)
        {
            return CUTimeTraverser.GetSeconds(begin, end, nSeconds, CUTimeOfDayRange.Complete, CUMonthSet.All, CUDayOfWeekSet.All);
        }

        static public ICUTimeTraverser GetMinutes(DateTime begin, DateTime end, int nMinutes, CUTimeOfDayRange todRange, CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays = null)
        {
            // GetHours(begin, end, 2, ...) becomes 120 minutes, then 7200 seconds, then a step of
            // 7,200,000 ms.
            return CUTimeTraverser.GetSeconds(begin, end, nMinutes * 60, todRange, months, daysOfWeek, holidays);
        }

        static public ICUTimeTraverser GetMinutes(DateTime begin, DateTime end, int nMinutes = 1)
        {
            return CUTimeTraverser.GetSeconds(begin, end, nMinutes * 60);
        }

        static public ICUTimeTraverser GetHours(DateTime begin, DateTime end, int nHours, CUTimeOfDayRange todRange, CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays = null)
        {
            return CUTimeTraverser.GetMinutes(begin, end, nHours * 60, todRange, months, daysOfWeek, holidays);
        }

        static public ICUTimeTraverser GetHours(DateTime begin, DateTime end, int nHours = 1)
        {
            return CUTimeTraverser.GetMinutes(begin, end, nHours * 60);
        }

        static public ICUTimeTraverser GetDaily(Date begin, Date end, CUMonthSet months, CUDayOfWeekSet daysOfWeek, ICUDateSet holidays)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetDaily(begin, end, months, daysOfWeek, holidays));
        }

        static public ICUTimeTraverser GetDaily(Date begin, Date end)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetDaily(begin, end));
        }

        /// <summary>
        /// Weeks begin on Saturday unless weekBegining says otherwise.
        /// </summary>
        static public ICUTimeTraverser GetWeekly(Date begin, Date end, CUMonthSet months, DayOfWeek weekBegining = DayOfWeek.Saturday)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetWeekly(begin, end, months, weekBegining));
        }

        static public ICUTimeTraverser GetWeekly(Date begin, Date end, DayOfWeek weekBegining = DayOfWeek.Saturday)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetWeekly(begin, end, weekBegining));
        }

        static public ICUTimeTraverser GetMonthly(Date begin, Date end, CUMonthSet months)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetMonthly(begin, end, months));
        }

        static public ICUTimeTraverser GetMonthly(Date begin, Date end)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetMonthly(begin, end));
        }

        static public ICUTimeTraverser GetQuarterly(Date begin, Date end)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetQuarterly(begin, end));
        }

        static public ICUTimeTraverser GetYearly(Date begin, Date end)
        {
            return new CUTimeTraverserProxy(CUDateTraverser.GetYearly(begin, end));
        }

        static void testSeconds()
        {
            GetSeconds(DateTime.Today, DateTime.Today.AddSeconds(100), 1).Enumerate().ToArray();
        }

        static void testMinutes()
        {
            GetMinutes(DateTime.Today, DateTime.Today.AddMinutes(100), 1).Enumerate().ToArray();
        }

        static void testHours()
        {
            GetHours(DateTime.Today, DateTime.Today.AddHours(100), 1).Enumerate().ToArray();
        }

        static void testDaily()
        {
            // Uses the Workdays day set and a null holiday set.
            GetDaily(Date.Today, Date.Today + 100, CUMonthSet.All, CUDayOfWeekSet.Workdays, null).Enumerate().ToArray();
        }

        static void testWeekly()
        {
            GetWeekly(Date.Today, Date.Today + 100, DayOfWeek.Saturday).Enumerate().ToArray();
        }

        static void testMonthly()
        {
            GetMonthly(Date.Today, Date.Today + 100).Enumerate().ToArray();
        }

        /// <summary>
        /// Each test only forces a full enumeration with ToArray and drops the result, so a test
        /// fails only by throwing; GetQuarterly and GetYearly are not run.
        /// </summary>
        static public void UnitTest()
        {
            testSeconds();
            testMinutes();
            testHours();
            testDaily();
            testWeekly();
            testMonthly();
        }
    }
}
