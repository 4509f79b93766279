/*
 * Date arithmetic and lookups for time series bucketed by a DLAggregation. ToAggregationDateTime
 * snaps a time to the start of its bucket, Add and Sub step between buckets, and
 * GetDateTimeComparison gives a comparison under which times in one bucket are equal. The searches
 * use such a comparison on Recognition lists ordered by SentDate. BinarySearch finds a bucket's
 * first entry, MaxSmallerOrEqualOrDefault finds the nearest bucket at or before a date, and the
 * sequence searches gather first, last, min and max of one symbol within a bucket. Intraday
 * buckets are counted from midnight.
 */
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Recognition.TimeSeries
{
    public static class Extensions
    {
        /// <summary>
        /// Calendar aggregations step one unit whatever Count is, a week being seven days. Other
        /// aggregations step Count seconds for Second and Count minutes otherwise, and never leave
        /// the day: forward steps stop at the next midnight, and backward steps that cross midnight
        /// land on the previous day's last bucket.
        /// </summary>
        public static DateTime Add(this DateTime dateTime, DLAggregation aggregation, string symbol, bool negative = false)
        {
            switch( aggregation.ID )
            {
                case EDLAggregationID.Year:
                    return dateTime.AddYears(negative ? -1 : 1);
                case EDLAggregationID.Month:
                    return dateTime.AddMonths(negative ? -1 : 1);
                case EDLAggregationID.Week:
                    return dateTime.AddDays(negative ? -7 : 7);
                case EDLAggregationID.Day:
                    return dateTime.AddDays(negative ? -1 : 1);
                default:
                    if( negative )
                    {
                        var openTime = dateTime.GetOpenSessionTime(symbol);
                        var nextTime = ( aggregation.ID == EDLAggregationID.Second ) ? dateTime.AddSeconds(-aggregation.Count) : dateTime.AddMinutes(-aggregation.Count);
                        // With Minute and Count 15, 00:10 gives 23:55 of the previous day, which
                        // is before 00:00. So 23:59 of that day is snapped to its grid: 1439 / 15
                        // = 95 buckets, 1425 minutes, giving 23:45. A result exactly at midnight
                        // is kept.
                        if( DateTime.Compare(nextTime, openTime) < 0 )
                        {
                            return ( aggregation.ID == EDLAggregationID.Second ? openTime.AddSeconds(-1) : openTime.AddMinutes(-1) ).ToAggregationDateTime(aggregation, symbol);
                        }
                        else
                        {
                            return nextTime;
                        }
                    }
                    else
                    {
                        var closeTime = dateTime.GetCloseSessionTime(symbol);
                        var nextTime = ( aggregation.ID == EDLAggregationID.Second ) ? dateTime.AddSeconds(aggregation.Count) : dateTime.AddMinutes(aggregation.Count);
                        // Forward steps are clamped: 23:50 plus 15 minutes passes the close, so
                        // the next midnight is returned.
                        return ( DateTime.Compare(nextTime, closeTime) >= 0 ) ? closeTime : nextTime;
                    }
            }
        }

        public static DateTime Sub(this DateTime dateTime, DLAggregation aggregation, string symbol)
        {
            return dateTime.Add(aggregation, symbol, true);
        }

        public static DateTime ToAggregationDateTime(this DateTime dateTime, DLAggregation aggregation, string symbol)
        {
            switch( aggregation.ID )
            {
                case EDLAggregationID.Year:
                    return new DateTime(dateTime.Year, 1, 1);
                case EDLAggregationID.Month:
                    return new DateTime(dateTime.Year, dateTime.Month, 1);
                case EDLAggregationID.Week:
                    // Weeks run Sunday to Saturday and are labelled by their Friday, since
                    // DayOfWeek counts from Sunday = 0. A Sunday moves forward five days and a
                    // Saturday moves back one.
                    return dateTime.Date.AddDays((int)DayOfWeek.Friday - (int)dateTime.DayOfWeek);
                case EDLAggregationID.Day:
                    return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
                case EDLAggregationID.Minute:
                    {
                        var openTime = dateTime.GetOpenSessionTime(symbol);
                        // TotalMinutes is truncated before dividing, so 10:37:20 with Count 15
                        // gives 637 / 15 = 42 buckets, which is 10:30. Count must be positive.
                        var elapsedAggs = (long)( dateTime - openTime ).TotalMinutes / aggregation.Count;
                        return openTime.AddMinutes(elapsedAggs * aggregation.Count);
                    }
                case EDLAggregationID.Second:
                    {
                        var openTime = dateTime.GetOpenSessionTime(symbol);
                        var elapsedAggs = (long)( dateTime - openTime ).TotalSeconds / aggregation.Count;
                        return openTime.AddSeconds(elapsedAggs * aggregation.Count);
                    }
                default:
                    return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
            }
        }

        /// <summary>
        /// Returns -1 when dateTime is exactly one Add step after referentTime, 1 when it is one
        /// step before, and 0 otherwise, equal times included. The step is added to the earlier
        /// time and must equal the later one tick for tick; for Day, Jan 1 against Jan 2 gives -1.
        /// </summary>
        public static int IsNextTo(this DateTime referentTime, DateTime dateTime, DLAggregation aggregation, string symbol)
        {
            int r;

            DateTime sTime, eTime;
            if( referentTime < dateTime )
            {
                sTime = referentTime;
                eTime = dateTime;
                r = -1;
            }
            else
            {
                sTime = dateTime;
                eTime = referentTime;
                r = 1;
            }

            if( DateTime.Equals(sTime.Add(aggregation, symbol), eTime) )
                    return r;

            return 0;
        }

        /// <summary>
        /// Every symbol's session is the calendar day, from midnight to the next midnight.
        /// </summary>
        public static DateTime GetOpenSessionTime(this DateTime dateTime, string symbol)
        {
            return dateTime.Date;
        }

        public static DateTime GetCloseSessionTime(this DateTime dateTime, string symbol)
        {
            return dateTime.Date.AddDays(1);
        }

        /// <summary>
        /// Year to Day, and Second or Minute with Count 1, compare fields down to the unit. Wider
        /// intraday buckets compare their snapped starts, so 10:31 and 10:44 are equal for Minute
        /// with Count 15. Other aggregations give null.
        /// </summary>
        public static Comparison<DateTime> GetDateTimeComparison(this DLAggregation aggregation, string symbol)
        {
            switch( aggregation.ID )
            {
                case EDLAggregationID.Year:
                    return DateTimeComparisons.YearComparison;
                case EDLAggregationID.Month:
                    return DateTimeComparisons.MonthComparison;
                case EDLAggregationID.Week:
                    return DateTimeComparisons.WeekComparison;
                case EDLAggregationID.Day:
                    return DateTimeComparisons.DayComparison;
                case EDLAggregationID.Second:
                    return aggregation.Count == 1 ? (Comparison<DateTime>)DateTimeComparisons.SecondComparison : ( fst, snd) => DateTime.Compare(fst.ToAggregationDateTime(aggregation, symbol), snd.ToAggregationDateTime(aggregation, symbol));
                case EDLAggregationID.Minute:
                    return aggregation.Count == 1 ? (Comparison<DateTime>)DateTimeComparisons.MinuteComparison : (fst, snd) => DateTime.Compare(fst.ToAggregationDateTime(aggregation, symbol), snd.ToAggregationDateTime(aggregation, symbol));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Step helpers passed as nextSequence: each returns the next index in its direction, or -1
        /// once past the limit, which ends the callers' loops.
        /// </summary>
        static int GetNextIndex(int current, int endIndex)
        {
            ++current;
            if (current <= endIndex)
            {
                return current;
            }

            return -1;
        }

        static int GetPreviousIndex(int current, int startIndex)
        {
            --current;
            if (current >= startIndex)
            {
                return current;
            }

            return -1;
        }

        /// <summary>
        /// Scans from leftIndexLimit toward rightIndexLimit to the first entry in searchDate's
        /// bucket. It then reads the entries of that bucket whose Symbol equals symbol, ignoring
        /// case: first is the first value met, last is the final one, and min and max span them
        /// all. Returns -1 when the start is out of range or the scan passes the bucket; with no
        /// entry for the symbol, the outputs stay null.
        /// </summary>
        static int SequenceSearch<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int leftIndexLimit, int rightIndexLimit, string symbol, out double? first, out double? last, out double? min, out double? max, Func<int, int, int> nextSequence) where T : Context.Entities.Recognition
        {
            first = last = min = max = default(double?);

            //  binary search
            var current = leftIndexLimit;
            // sgn is +1 for a forward scan and -1 for a backward one, so cmp * sgn < 0 means the
            // scan is already past searchDate in SentDate order. When the start equals the limit,
            // sgn is 0 and only the start entry is checked.
            var sgn = Math.Sign(rightIndexLimit - leftIndexLimit);
            if (current >= 0 && current < context.Count)
            {
                do
                {
                    var cmp = comparison(searchDate, context[current].SentDate);
                    if (cmp == 0)
                        break;
                    if( cmp * sgn < 0)
                        return -1;
                    current = nextSequence(current, rightIndexLimit);
                }
                while (current >= 0 );
            }

            if (current < 0 || current >= context.Count)
                return -1;

            //  lookup for the symbol 
            do
            {
                if (string.Equals(symbol, context[current].Symbol, StringComparison.OrdinalIgnoreCase))
                {
                    first = context[current].Value;
                    break;
                }
                current = nextSequence(current, rightIndexLimit);

            } while (current >= 0 && comparison(searchDate, context[current].SentDate) == 0);

            int firstIndex = current, lastIndex = current;

            // Restarts at the first match, so that value also counts toward min and max.
            for (; current >= 0; current = nextSequence(current, rightIndexLimit))
            {
                if (comparison(searchDate, context[current].SentDate) != 0)
                    break;

                if (string.Equals(symbol, context[current].Symbol, StringComparison.OrdinalIgnoreCase))
                {
                    var value = context[current].Value;

                    last = value;
                    if (!min.HasValue || value < min) min = value;
                    if (!max.HasValue || value > max) max = value;

                    lastIndex = current;
                }
            }

            // Forward this is the first match, backward it is the last one met; either way it is
            // the lowest index of a matching entry.
            return Math.Min(firstIndex, lastIndex);
        }

        public static int ForwardSequenceSearch<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int startIndex, string symbol, out double? first, out double? last, out double? min, out double? max) where T : Context.Entities.Recognition
        {
            return context.SequenceSearch<T>(searchDate, comparison, startIndex, context.Count - 1, symbol, out first, out last, out min, out max, GetNextIndex);
        }

        public static int BackwardSequenceSearch<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int startIndex, string symbol, out double? first, out double? last, out double? min, out double? max) where T : Context.Entities.Recognition
        {
            // first and last are swapped because the backward scan meets entries in descending
            // index order, so callers still get them in list order.
            return context.SequenceSearch<T>(searchDate, comparison, startIndex, 0, symbol, out last, out first, out min, out max, GetPreviousIndex);
        }

        public static int BinarySearch<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int startIndex = 0) where T : Context.Entities.Recognition
        {
            return context.BinarySearch(searchDate, comparison, startIndex, context.Count - 1);
        }

        /// <summary>
        /// Returns the lowest index in range whose SentDate is in searchDate's bucket, or -1 when
        /// there is none, an empty list included. After a hit, a narrower search between minIndex
        /// and the hit looks for an earlier equal entry, and a final walk steps back over equal
        /// predecessors.
        /// </summary>
        public static int BinarySearch<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int startIndex, int endIndex) where T : Context.Entities.Recognition
        {
            int foundAt = -1;
            var minIndex = startIndex;
            var maxIndex = endIndex;
            while (minIndex <= maxIndex)
            {
                var currentIndex = (minIndex + maxIndex) / 2;
                var cmp = comparison(context[currentIndex].SentDate, searchDate);
                if (cmp < 0)
                {
                    minIndex = currentIndex + 1;
                }
                else if (cmp > 0)
                {
                    if (comparison(context[minIndex].SentDate, searchDate) > 0)
                        break;

                    maxIndex = currentIndex - 1;
                }
                else
                {
                    // p1 is the highest index known to be in another bucket. A differing midpoint
                    // raises p1; a matching one becomes the hit and maxIndex, and the search
                    // resumes from p1. It ends when the midpoint stops moving past p1.
                    foundAt = maxIndex = currentIndex;
                    int p1 = minIndex;
                    while (minIndex < maxIndex)
                    {
                        minIndex = (minIndex + maxIndex) / 2;
                        if (comparison(context[minIndex].SentDate, context[maxIndex].SentDate) != 0)
                        {
                            if (p1 >= minIndex)
                                break;
                            p1 = minIndex;
                        }
                        else
                        {
                            foundAt = maxIndex = minIndex;
                            minIndex = p1;
                        }
                    }
                    break;
                }
            }

            while (foundAt > 0 && comparison(context[foundAt - 1].SentDate, context[foundAt].SentDate) == 0)
                --foundAt;

            return foundAt;
        }

        public static DateTime? MaxSmallerOrEqualOrDefault<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison) where T : Context.Entities.Recognition
        {
            return context.MaxSmallerOrEqualOrDefault(searchDate, comparison, 0, context.Count - 1, out var foundAt);
        }

        static DateTime? MaxSmallerOrEqualOrDefault<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int startIndex, int endIndex) where T : Context.Entities.Recognition
        {
            return context.MaxSmallerOrEqualOrDefault(searchDate, comparison, startIndex, endIndex, out int foundAt);
        }

        public static DateTime? MaxSmallerOrEqualOrDefault<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, out int index) where T : Context.Entities.Recognition
        {
            return context.MaxSmallerOrEqualOrDefault(searchDate, comparison, 0, context.Count - 1, out index);
        }

        /// <summary>
        /// Binary search that remembers the latest entry before searchDate's bucket. If an entry
        /// falls in that bucket, it returns searchDate itself with that entry's index, which is not
        /// necessarily the bucket's first. Otherwise it returns the latest earlier SentDate and its
        /// index, or null and -1 when all entries are later. Day dates 1, 3, 5 searched with 4 give
        /// 3 at index 1.
        /// </summary>
        static DateTime? MaxSmallerOrEqualOrDefault<T>(this IList<T> context, DateTime searchDate, Comparison<DateTime> comparison, int startIndex, int endIndex, out int index) where T : Context.Entities.Recognition
        {
            DateTime? foundAt = default(DateTime?);
            index = -1;
            var minIndex = startIndex;
            var maxIndex = endIndex;
            while (minIndex <= maxIndex)
            {
                var currentIndex = (minIndex + maxIndex) / 2;
                var cmp = comparison(context[currentIndex].SentDate, searchDate);
                if (cmp < 0)
                {
                    foundAt = context[currentIndex].SentDate;
                    index = currentIndex;
                    minIndex = currentIndex + 1;
                }
                else if (cmp > 0)
                {
                    if (comparison(context[minIndex].SentDate, searchDate) > 0)
                        break;

                    maxIndex = currentIndex - 1;
                }
                else
                {
                    index = currentIndex;
                    return searchDate;
                }
            }

            return foundAt;
        }
         
        /// <summary>
        /// Lists the fields of the shared collection whose Type equals this entry's Type.
        /// </summary>
        public static IEnumerable<RecognitionTimeSeriesField> GetAllTimeSeriesFields(this Context.Entities.Recognition vallaria)
        {
            return RecognitionTimeSeriesFieldCollection.Instance.Fields.Where(it => it.Type == vallaria.Type);
        }

        /// <summary>
        /// Returns the field of that kind for this entry's type, or null when none matches.
        /// </summary>
        public static RecognitionTimeSeriesField GetTimeSeriesField(this Context.Entities.Recognition vallaria, FieldType type)
        {
            return vallaria.GetAllTimeSeriesFields().FirstOrDefault(it => it.VallariaFieldType == type);
        }
    }
}
