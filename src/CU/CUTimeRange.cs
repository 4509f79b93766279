/*
 * Represents a span of time as a half-open interval [Begin, End) of DateTime values and offers a
 * day-level view of the same span through the Date type. Membership tests, stepping enumeration
 * and date enumeration all share that convention: End is excluded unless a method says it includes
 * it. The day-level members (BeginDate, EndDate, DayCount, EnumerateDates) round a partially
 * covered last day outward, so their bounds can be wider than the DateTime bounds. The struct is
 * immutable.
 */
using System;
using System.Collections.Generic;

namespace CU
{
    public struct CUTimeRange
    {
        /// <summary>
        /// Both bounds are the default DateTime (MinValue), so IsEmpty is true.
        /// </summary>
        public static readonly CUTimeRange Empty = default(CUTimeRange);
        public static readonly CUTimeRange Full = new CUTimeRange(DateTime.MinValue, DateTime.MaxValue);

        public readonly DateTime Begin;
        public readonly DateTime End;

        public CUTimeRange(CUTimeRange other)
        {
            this.Begin = other.Begin;
            this.End = other.End;
        }

        public CUTimeRange(DateTime begin, DateTime end)
        {
            Begin = begin;
            End = end;
        }

        /// <summary>
        /// A negative span gives End before Begin, which IsEmpty reports as empty.
        /// </summary>
        public CUTimeRange(DateTime begin, TimeSpan span)
        {
            Begin = begin;
            End = begin.Add(span);
        }

        public CUTimeRange(Date begin, Date end)
        {
            Begin = begin.ToDateTime();
            End = end.ToDateTime();
        }

        /// <summary>
        /// Initializes Dates in form of [begin, end).
        /// </summary>
        public CUTimeRange(Date begin, int dayCount)
        {
            Begin = begin.ToDateTime();
            End = (begin + dayCount).ToDateTime();
        }

        public TimeSpan Span { get { return End - Begin; } }
        /// <summary>
        /// Reversed ranges, where End precedes Begin, count as empty too.
        /// </summary>
        public bool IsEmpty { get { return End <= Begin; } }
        public bool IsFull { get { return Begin == DateTime.MinValue && End == DateTime.MaxValue; } }

        public bool Contains(DateTime dt) { return Begin <= dt && dt < End; }
        public bool ContainsOrEndsWith(DateTime dt) { return Begin <= dt && dt <= End; }
        public bool Contains(Date d) { return BeginDate <= d && d < EndDate; }
        public bool ContainsOrEndsWith(Date d) { return BeginDate <= d && d <= EndDate; }

        /// <summary>
        /// Left-inclusive, right-exclusive: [Begin, End)
        /// </summary>
        public IEnumerable<DateTime> Enumerate(TimeSpan step)
        {
            // Runs lazily on enumeration. The step must be positive, or time never reaches End; a
            // step that carries time past DateTime.MaxValue makes Add throw.
            for (DateTime time = this.Begin; time < this.End; time = time.Add(step))
            {
                yield return time;
            }
        }

        /// <summary>
        /// Left-inclusive, right-exclusive: [Begin, End)
        /// </summary>
        public IEnumerable<DateTime> Enumerate(TimeSpan step, Func<DateTime, bool> dAccept)
        {
            for (DateTime time = this.Begin; time < this.End; time = time.Add(step))
            {
                if (!dAccept(time)) continue;
                yield return time;
            }
        }

        /// <summary>
        /// DateTime ticks count from midnight of its first day, so a multiple of the day length
        /// means the time of day is exactly midnight.
        /// </summary>
        static bool isDateOnly(DateTime dt) { return dt.Ticks % CUTimeUnit.GetUnitTicks(CUTimeUnit.EID.Day) == 0; }

        public bool IsBeginDateOnly { get { return isDateOnly(Begin); } }
        public bool IsEndDateOnly { get { return isDateOnly(End); } }
        public bool IsDateOnly { get { return IsBeginDateOnly && IsEndDateOnly; } }


        public Date BeginDate { get { return Date.From(Begin); } }

        /// <summary>
        /// End Date boundary is exclusive.
        /// </summary>
        public Date EndDate
        {
            get
            {
                // When End carries a time of day, it is moved one day forward before conversion,
                // so the day End falls in is treated as covered.
                if (!IsEndDateOnly) return Date.From(End.AddDays(1));
                return Date.From(End);
            }
        }
        /// <summary>
        /// Example: Begin 1 Jan 00:00 and End 3 Jan 12:00. End is not midnight, so EndDate comes
        /// from 4 Jan 12:00. The count therefore includes the partial third day.
        /// </summary>
        public int DayCount { get { return EndDate - BeginDate; } }

        public IEnumerable<Date> EnumerateDates()
        {
            // The loop uses the rounded-out EndDate, so a range ending mid-day still yields the
            // date of that last partial day.
            for (Date date = BeginDate; date < EndDate; date += 1) yield return date;
        }

        public IEnumerable<Date> EnumerateDates(Func<Date, bool> dAccept)
        {
            for (Date date = this.BeginDate; date < EndDate; date += 1)
            {
                if (!dAccept(date)) continue;
                yield return date;
            }
        }

        public IEnumerable<Date> EnumerateDates(Func<DateTime, bool> dAccept)
        {
            for (Date date = this.BeginDate; date < EndDate; date += 1)
            {
                if (!dAccept(date.ToDateTime())) continue;
                yield return date;
            }
        }
    }

}
