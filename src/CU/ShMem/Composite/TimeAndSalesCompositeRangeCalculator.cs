/*
 * Maps DateTime values to time buckets for the composite sorted array. Level 0 is the whole second
 * holding the value, and level 1 is the whole minute. Each comes as a begin and an end one unit
 * later. Sub-second parts are dropped because the date is rebuilt from its fields. For example,
 * 10:15:42.730 gives 10:15:42 to 10:15:43 at level 0, and 10:15:00 to 10:16:00 at level 1. Any
 * other level yields default DateTime values.
 */
using System;

namespace CU.ShMem.Composite
{
    internal class TimeAndSalesCompositeRangeCalculator : ICompositeRangeCalculator<DateTime>
    {
        /// <summary>
        /// A root node built with this calculator starts at level 2.
        /// </summary>
        public int LevelCount => 2;

        public DateTime CalculateBegin(int level, DateTime value)
        {
            switch (level)
            {
                // Built from its fields without a DateTimeKind, so the result has Kind Unspecified
                // whatever the input's Kind was.
                case 0: return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
                case 1: return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
            }
            return new DateTime();
        }

        public DateTime CalculateEnd(int level, DateTime value)
        {
            switch (level)
            {
                case 0: return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second).AddSeconds(1);
                case 1: return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0).AddMinutes(1);
            }
            return new DateTime();
        }

        public CompositeRange<DateTime> Calculate(int level, DateTime value)
        {
            switch (level)
            {
                case 0: var begin = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
                    var end = begin.AddSeconds(1);
                    return new CompositeRange<DateTime>(begin, end);
                case 1: var begin2 = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
                    var end2 = begin2.AddMinutes(1);
                    return new CompositeRange<DateTime>(begin2, end2);
            }
            return new CompositeRange<DateTime>();
        }
    }
}
